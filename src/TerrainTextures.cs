/*
 * Builds a 2D strip of terrain for the selected stage and textures it. Start reads the saved stage
 * name through PlayerPrefsManager, picks one of nine editor-assigned textures, loads height values
 * for stageNumber through LoadTerrainTxt, and turns each value into one quad. The quads' vertices,
 * triangles and UVs are written into a new mesh on this object's MeshFilter.
 */
using UnityEngine;

public class TerrainTextures : MonoBehaviour {

    private string stageselection;      //Read hier exakt wie in Prefs eingestellt

    public int stageNumber;             //Index setzen um das max. x-te Segment des Terrains zu laden, 1 = alles

    private float terrainScale;

    private LoadTerrainTxt loadTerrainTxt;

    /// <summary>
    /// Height values from LoadTerrainTxt, one per quad; scaled by terrainScale before use.
    /// </summary>
    private float[] terrainArray;

    private MeshRenderer meshRenderer;

    public Texture2D textureStage1;
    public Texture2D textureStage2;     //Entsprechende Stage Texturen per Editor einpflegen
    public Texture2D textureStage3;
    public Texture2D textureStage4;
    public Texture2D textureStage5;
    public Texture2D textureStage6;
    public Texture2D textureStage7;
    public Texture2D textureStage8;
    public Texture2D textureStage9;

    private void Start()
    {
        // Must run first: stageselection is only set here, and a null value would throw at the
        // first Equals below.
        this.loadSettings();
        terrainScale = 0.5f;
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        Mesh mesh = new Mesh();
        meshFilter.mesh = mesh;

        //laden der Texture
        meshRenderer = GetComponent<MeshRenderer>();

        // Names are tried in turn; index 7 is tested before 6, but each index still maps to its
        // own texture, and an unmatched name falls back to textureStage1.
        if (stageselection.Equals(PlayerPrefsManager.instance.stageName[0]))
        {
            meshRenderer.material.mainTexture = textureStage1;
        }
        else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[1]))
        {
            meshRenderer.material.mainTexture = textureStage2;
        }
        else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[2]))
        {
            meshRenderer.material.mainTexture = textureStage3;
        }
        else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[3]))
        {
            meshRenderer.material.mainTexture = textureStage4;
        }
        else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[4]))
        {
            meshRenderer.material.mainTexture = textureStage5;
        }
        else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[5]))
        {
            meshRenderer.material.mainTexture = textureStage6;
        }
        else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[7]))
        {
            meshRenderer.material.mainTexture = textureStage8;
        }
        else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[6]))
        {
            meshRenderer.material.mainTexture = textureStage7;
        }
        else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[8]))
        {
            meshRenderer.material.mainTexture = textureStage9;
        }
        else
        {
            meshRenderer.material.mainTexture = textureStage1;
        }

        //setzen des Terrains
        loadTerrainTxt = new LoadTerrainTxt();
        // The array needs at least one value, since terrainArray[0] is read below.
        terrainArray = loadTerrainTxt.loadTerrain(stageNumber);
        int terrainArrayLength = terrainArray.Length;


        // Four vertices per height value, one quad each.
        Vector3[] vertices = new Vector3[terrainArrayLength * 4];
        float nextMapPoint;


        // Quad width: 2 × 0.5 = 1 world unit.
        float mapPoints = 2 * terrainScale;

        float startPoint = (stageNumber - 1) * 3999;  //Verschiebung aktueller Terrain auf X-Achse(Startpunkt)

        // Example: stageNumber 2 gives startPoint 3999 and horizPoint 1 + 3999 − 0.4 = 3999.6, so
        // the first quad spans x 3998.6 to 3999.6.
        float horizPoint = mapPoints + startPoint - 0.4f;                  //Übergabe horizontaler Mappunkt

        // Seeding with the first value makes the first quad's left and right edges equally high.
        float verticPoint = ((terrainArray[0] * terrainScale));    //Übergabe vertikaler Mappunkt auf Scale /2


        for (int i = 0; i < terrainArrayLength; i++)                 //Flächen als Rechteck bilden
        {
            nextMapPoint = ((terrainArray[i] * terrainScale));

            // Order per quad: bottom-left, bottom-right, top-left, top-right; bottoms sit 40 below
            // the height, tops 0.5 below.
            vertices[i * 4] = new Vector3(horizPoint - mapPoints, verticPoint - 40, -2.9f);
            vertices[i * 4 + 1] = new Vector3(horizPoint, nextMapPoint - 40, -2.9f);
            vertices[i * 4 + 2] = new Vector3(horizPoint - mapPoints, verticPoint - 0.5f, -2.9f);
            vertices[i * 4 + 3] = new Vector3(horizPoint, nextMapPoint - 0.5f, -2.9f);
            horizPoint += mapPoints;
            // The right height becomes the next quad's left height, so neighbouring quads meet
            // without gaps.
            verticPoint = nextMapPoint;
        }

        int[] triangles = new int[terrainArrayLength * 6];

        for (int i = 0; i < terrainArrayLength; i++)
        {
            // Both triangles wind clockwise as seen from negative z, the side Unity renders for a
            // camera looking along +z.
            triangles[i * 6] = i * 4;
            triangles[i * 6 + 1] = 2 + i * 4;
            triangles[i * 6 + 2] = 1 + i * 4;

            triangles[i * 6 + 3] = 1 + i * 4;
            triangles[i * 6 + 4] = 2 + i * 4;
            triangles[i * 6 + 5] = 3 + i * 4;
        }

        Vector2[] uvs = new Vector2[terrainArrayLength * 4];                                 // Verpacken der Terrain-Koordinaten in sich wiederholenden Quadraten x0 bis x1     

        for (int i = 0; i < terrainArrayLength; i++)
        {
            // Each quad covers 1/30 of the texture width, so the texture repeats every 30 quads;
            // e.g. i = 31 gives u from 0.0333 to 0.0666.
            float offsetTerrainTexture = ((i % 30) / 30.0f);
            uvs[i * 4] = new Vector2(offsetTerrainTexture, 0);
            uvs[i * 4 + 1] = new Vector2(offsetTerrainTexture + 0.0333f, 0);
            uvs[i * 4 + 2] = new Vector2(offsetTerrainTexture, 1);
            uvs[i * 4 + 3] = new Vector2(offsetTerrainTexture + 0.0333f, 1);
        }

        // Vertices go in before triangles, because Unity rejects triangle indices beyond the
        // current vertex count.
        mesh.vertices = vertices;
        mesh.triangles = triangles;
        mesh.uv = uvs;
    }
    private void loadSettings()
    {
        // Reloading the prefs before reading keeps stageselection up to date with the saved value.
        PlayerPrefsManager.instance.Load();
        stageselection = PlayerPrefsManager.instance.stageselection;
    }
}
