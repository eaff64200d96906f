/*
 * Reads the terrain heights of one stage part from the text asset Stages/<saved
 * stage>/stage<part>. The asset's first line holds semicolon-separated numbers, which are parsed
 * in invariant culture.
 */
using System.IO;
using UnityEngine;

public class LoadTerrainTxt {
	string stageselection;
	private int terrainSteps;
	private string[] levels;
	string levelPath;
	public LoadTerrainTxt(){
	}
	public float[] loadTerrain(int stagePart){
		LoadSettings ();
		terrainSteps = 4000;
		// The array has a fixed 4000 entries. Entries past the file's count stay 0, and a file
		// with more than 4000 values throws IndexOutOfRangeException.
		float[] terrain = new float[terrainSteps];

		levelPath = "Stages/"+stageselection+"/stage"+stagePart;


		TextAsset finallevelsTextAsset = Resources.Load<TextAsset>(levelPath);
		if(finallevelsTextAsset != null)
			using (StreamReader fileStream = new StreamReader (new MemoryStream(finallevelsTextAsset.bytes)))
		{
				var line = fileStream.ReadLine();
				levels = line.Split (';');
				fileStream.Close ();
		}


		for (int i = 0; i < levels.Length; i++) {
			terrain [i] = float.Parse (levels [i], System.Globalization.CultureInfo.InvariantCulture)*1.0f;
		}
		return terrain;
	}
	void LoadSettings() {

		PlayerPrefsManager.instance.Load();
		stageselection = PlayerPrefsManager.instance.stageselection;

	}
}
