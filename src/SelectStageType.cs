/*
 * Picks which stage scenery is active from the saved stage name. It reads the name in Awake, so
 * the objects are toggled before any Start method runs.
 */
using UnityEngine;

public class SelectStageType : MonoBehaviour
{
	public GameObject stageObjects, specialStages, changeBGColors, terrainCollider5,
		terrainCollider6, terrainCollider7, grassTextures5, grassTextures6, grassTextures7,
		terrainTextures5, terrainTextures6, terrainTextures7;
	private string stageselection;

	private void Awake()
	{
		LoadSettings();

		// A name that matches none of the branches leaves every object as the scene set it.
		if(stageselection.Equals("Alps") || stageselection.Equals("Greece") || stageselection.Equals("Western") ||
			stageselection.Equals("Island") || stageselection.Equals("Winter") || stageselection.Equals("Desert"))
		{
			stageObjects.SetActive(true);
			specialStages.SetActive(false);
			changeBGColors.SetActive(false);
		}
		else if(stageselection.Equals("Stone") || stageselection.Equals("Upland"))
		{
			stageObjects.SetActive(false);
			specialStages.SetActive(true);
			changeBGColors.SetActive(true);
		}
		else if(stageselection.Equals("Mountain") || stageselection.Equals("Rock") || stageselection.Equals("Canyon"))
		{
			stageObjects.SetActive(true);
			specialStages.SetActive(false);
			changeBGColors.SetActive(true);
			// For these stages only the objects ending in 6 and 7 are switched off. The ones
			// ending in 5 are left in their scene state.
			terrainCollider6.SetActive(false);
			terrainCollider7.SetActive(false);
			grassTextures6.SetActive(false);
			grassTextures7.SetActive(false);
			terrainTextures6.SetActive(false);
			terrainTextures7.SetActive(false);
		}
	}

	private void LoadSettings()
	{
		PlayerPrefsManager.instance.Load();

		stageselection = PlayerPrefsManager.instance.stageselection;
	}
}
