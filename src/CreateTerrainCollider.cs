/*
 * Builds a ground collider from terrain heights for one stage. The heights are loaded through
 * LoadTerrainTxt, turned into evenly spaced points on a new EdgeCollider2D, and the collider is
 * given the terrain material. Each stage's points are shifted right by 3999 units per stage
 * number, so consecutive stages line up end to end.
 */
using UnityEngine;
using System.Collections.Generic;	
			


public class CreateTerrainCollider : MonoBehaviour {

    public int stageNumber;

	private string stageselection;

	public float[] terrainArray;
	
	private List<Vector2> newVerticies = new List<Vector2>();
	
	public PhysicsMaterial2D terrainMaterial;
	
	private LoadTerrainTxt loadTerrainTxt;
	private float[] positionsArray;
	private EdgeCollider2D col;
	
	private float terrainScale;
    private string bikeselection;

	// Use this for initialization
	void Start () {
        terrainScale = 0.5f;
        loadTerrainTxt = new LoadTerrainTxt();
		terrainArray = loadTerrainTxt.loadTerrain(stageNumber);
        if(stageNumber == 1)
        {
            LoadSettings();
        }
		col = gameObject.AddComponent<EdgeCollider2D>();
		
		float meter = 2 * terrainScale;

        float whereBegin = (stageNumber - 1) * 3999;
        
        float position = meter;
		for (int i = 0; i < terrainArray.Length; i ++){
			// Points are 1 unit apart and heights are halved. For stage 2 and i = 0, x = 1 + 3999
			// = 4000, and a height of 10 gives y = 5.
			position = meter * i + meter + whereBegin;
			newVerticies.Add (new Vector2 (position, terrainArray[i]*terrainScale));
        }

		col.points = newVerticies.ToArray();
		col.sharedMaterial = terrainMaterial;
		
	}

    private void LoadSettings()
    {
        PlayerPrefsManager.instance.Load();
        bikeselection = PlayerPrefsManager.instance.bikeselection;
        stageselection = PlayerPrefsManager.instance.stageselection;
    }
}
