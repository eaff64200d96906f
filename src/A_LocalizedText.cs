/*
 * Swaps a UI Text's authored content, used as a lookup key, for its LocalizationManager
 * translation at start, and can shrink the font to fit.
 */
using UnityEngine;
using UnityEngine.UI;

public class A_LocalizedText : MonoBehaviour {

	private string key;

	private Text text;

	public bool fitFontSize;

	// Use this for initialization
	void Start () {
		text = GetComponent<Text>();
		key = text.text;

		string value = LocalizationManager.instance.GetLocalizedValue(key);
		text.text = value;
		if (fitFontSize)
			FitFontSize();
	}

	private void FitFontSize() {
		RectTransform rectTransform = GetComponent<RectTransform>();
		float width = rectTransform.rect.width;
		float preferredWidth = text.preferredWidth;
		// Runs at most 41 times, one font point each, so very long text can still overflow the
		// rect width.
		for (int i=0 ; i<=40 && width < preferredWidth ; i++) {
			text.fontSize--;
			preferredWidth = text.preferredWidth;
		}
	}
}
