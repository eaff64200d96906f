/*
 * Loads a JSON file from Resources/Localization into a string dictionary and answers lookups,
 * falling back to the key itself. It can also shrink a UI Text's font until the text fits its
 * rect. GetIsReady turns true after the first load attempt, found file or not.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LocalizationManager : MonoBehaviour
{

    public static LocalizationManager instance = null;

    private Dictionary<string, string> localizedText;
    private bool isReady = false;
    private string missingTextString = "none";

    void Awake() {
        if (instance == null)
        {
            instance = this;
        } else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }

	public void LoadLocalizedText(string fileName) {
		// Each call replaces the table, and a missing file leaves it empty so every lookup returns
		// its key. A duplicate key makes Add throw.
		localizedText = new Dictionary<string, string> ();
		TextAsset localizationFile = Resources.Load<TextAsset> ("Localization/" + fileName);
		if (localizationFile != null) {
			string json = localizationFile.text;
			LocalizationData loadedData = JsonUtility.FromJson<LocalizationData> (json);

			for (int i = 0; i < loadedData.items.Length; i++) {
				localizedText.Add (loadedData.items [i].key, loadedData.items [i].value);
			}
		} else {

		}
		isReady = true;
		return;
	}

	public string GetLocalizedValue(string key) {
		string result = key;
		if (localizedText != null && localizedText.ContainsKey (key)) {
			result = localizedText [key];
		}
			return result;
	}
	public void FitFontSize(Text text) {
		RectTransform textContainer = text.rectTransform;
		float width = textContainer.rect.width;
		float requiredWidth = text.preferredWidth;
		int safeguardCounter = 0;
		// Shrinks the font one point per pass, at most 41 passes, because the counter runs from 0
		// through 40.
		while (width < requiredWidth && safeguardCounter <= 40) {
			text.fontSize--;
			requiredWidth = text.preferredWidth;
			safeguardCounter++;
		}
	}
	public bool GetIsReady() {
		return isReady;
	}
}
