/*
 * Spawns the selected bike when the scene wakes. It reloads settings, loads the prefab at the
 * Resources path "Bikes/" plus the bike name, and places it at a start point whose height depends
 * on the stage.
 */
using UnityEngine;

public class SelectBikeScript : MonoBehaviour {

	private string bikeselection;
	private string stageselection;

	private int bikesQuantity;
	private string[] bikeName;
 
	private GameObject bikePrefab;
	private float bikeX;
	private float bikeY;

	void Awake () {
		LoadSettings ();
		// The prefab file must be named exactly like the bike name stored in bikeselection.
		bikePrefab = (GameObject) Resources.Load ("Bikes/" + bikeselection);
 
		bikeX = 82.6f;
		bikeY = 182.5f;
		if (stageselection.Equals ("Canyon") || stageselection.Equals ("Rock") || stageselection.Equals ("Mountain")) {
			bikeX = 82.6f;
			bikeY = 743f;
		}

		Instantiate (bikePrefab, new Vector3 (bikeX, bikeY), Quaternion.identity);
	}

	private void  LoadSettings () {
		PlayerPrefsManager.instance.Load ();
 
		bikeselection = PlayerPrefsManager.instance.bikeselection;
		stageselection = PlayerPrefsManager.instance.stageselection;

		bikeName = PlayerPrefsManager.instance.bikeName;
		bikesQuantity = PlayerPrefsManager.instance.bikesQuantity;
	}
}
