/*
 * Builds a textured strip mesh that follows the stage's terrain. It picks the material texture by
 * matching the saved stage name against PlayerPrefsManager's stage names. It then loads the height
 * samples for stageNumber through LoadTerrainTxt and emits one quad per sample. Each quad is 1
 * unit wide and covers a band from 0.7 below to 0.1 above the scaled height. Its left edge uses
 * the previous sample's height, so neighbouring quads join.
 */
using System;
using UnityEngine;

public class GrassTextures : MonoBehaviour {
	string stageselection;
	public int stageNumber;
	LoadTerrainTxt loadTerrainTxt;
	float[] terrainArray;
	public float width;
	public float height;
	public float y1;
	public float y2;
	MeshFilter mf;
	Mesh mesh;
	float terrainScale;
	public MeshRenderer meshRenderer;
	public Texture2D textureStage1;
	public Texture2D textureStage2;
	public Texture2D textureStage3;
	public Texture2D textureStage4;
	public Texture2D textureStage5;
	public Texture2D textureStage6;
	public Texture2D textureStage7;
	public Texture2D textureStage8;
	public Texture2D textureStage9;
	// Use this for initialization
	void Start () {
		loadSettings();

		terrainScale = 0.5f;
		mf = GetComponent<MeshFilter> ();
		mesh = new Mesh ();
		mf.mesh = mesh;

		meshRenderer = GetComponent<MeshRenderer> ();

		// The names are tested in the order written, and a name with no match falls back to
		// textureStage1.
		if (stageselection.Equals(PlayerPrefsManager.instance.stageName[0])) {
			meshRenderer.material.mainTexture = textureStage1;
		} else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[1])) {
			meshRenderer.material.mainTexture = textureStage2;
		} else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[2])) {
			meshRenderer.material.mainTexture = textureStage3;
		} else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[3])) {
			meshRenderer.material.mainTexture = textureStage4;
		} else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[4])) {
			meshRenderer.material.mainTexture = textureStage5;
		} else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[5])) {
			meshRenderer.material.mainTexture = textureStage6;
		} else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[7])) {
			meshRenderer.material.mainTexture = textureStage8;
		} else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[6])) {
			meshRenderer.material.mainTexture = textureStage7;
		} else if (stageselection.Equals(PlayerPrefsManager.instance.stageName[8])) {
			meshRenderer.material.mainTexture = textureStage9;
		} else { 
			//default
			meshRenderer.material.mainTexture = textureStage1;
		}

		loadTerrainTxt = new LoadTerrainTxt();
		// loadTerrain always returns 4000 entries, so the mesh gets 16000 vertices and 24000
		// indices; samples past the file's end are 0.
		terrainArray = loadTerrainTxt.loadTerrain (stageNumber);
		int count = terrainArray.Length;
		Vector3[] newVertices = new Vector3[count*4];

		float w = 2.0f * terrainScale;
		// Here w is 1 and each part is shifted by 3999 in x; for stageNumber 2, w0 is 3999 and the
		// first quad spans x 3999 to 4000.
		float w0 = (stageNumber-1)*3999;
		float posX = w + w0;
		// Starting posY0 at sample 0 gives the first quad a level top, because both of its edges
		// use sample 0.
		float posY0 = terrainArray[0]*terrainScale;
		for(int i=0; i<count; i++){
			float posY1 = terrainArray[i]*terrainScale;
			// In each quad the vertices are 0 bottom-left, 1 bottom-right, 2 top-left and 3
			// top-right, all at z = -3.
			newVertices [i*4] = new Vector3 (posX-w,posY0-0.7f,-3);
			newVertices [i*4+1] = new Vector3 (posX,posY1-0.7f,-3);
			newVertices [i*4+2] = new Vector3 (posX-w,posY0+0.1f,-3);
			newVertices [i*4+3] = new Vector3 (posX,posY1+0.1f,-3);
			posX = posX+w;
			posY0 = posY1;
		}


		int[] newTriangles = new int[count*6];
		for(int i=0; i<count; i++){
			// The triangles (0,2,1) and (1,2,3) run clockwise when viewed from -z, which is the
			// side Unity renders.
			newTriangles [i*6] = (i*4);
			newTriangles [i*6+1] = (2+i*4);
			newTriangles [i*6+2] = (1+i*4);
			newTriangles [i*6+3] = (1+i*4);
			newTriangles [i*6+4] = (2+i*4);
			newTriangles [i*6+5] = (3+i*4);
		}

		Vector2[] newUV0Coordinates = new Vector2[count*4];
		// Each quad maps the whole texture once, so the texture repeats every unit along x.
		for(int i=0; i<count; i++){
			newUV0Coordinates[i*4] = new Vector2 (0, 0);
			newUV0Coordinates[i*4+1] = new Vector2 (1, 0);
			newUV0Coordinates[i*4+2] = new Vector2 (0, 1);
			newUV0Coordinates[i*4+3] = new Vector2 (1, 1);
		}

		// Vertices are set before triangles because Unity checks triangle indices against the
		// current vertex array.
		mesh.vertices = newVertices;
		mesh.triangles = newTriangles;
		mesh.uv = newUV0Coordinates;
	}
	/// <summary>
	/// Load refreshes PlayerPrefsManager before its stageselection is read.
	/// </summary>
	void loadSettings() {

		PlayerPrefsManager.instance.Load();
		stageselection = PlayerPrefsManager.instance.stageselection;

	}
}
