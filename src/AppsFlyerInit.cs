/*
 * Keeps one instance alive across scene loads and, on that instance's first Start, sets up the
 * AppsFlyer SDK in debug mode and asks for conversion data.
 */
using UnityEngine;

public class AppsFlyerInit : MonoBehaviour {
	private static AppsFlyerInit instance = null;
	private bool tokenSent;
	void Start () {
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
			// A duplicate returns before setup, so the SDK calls run only once.
			return;
		}
		AppsFlyer.setIsDebug (true);
		AppsFlyer.init ("YOUR_APPSFLYER_DEV_KEY");
		AppsFlyer.setAppID ("YOUR_APP_ID"); // iOS only!
		AppsFlyer.loadConversionData ("AppsFlyerTrackerCallbacks");
		AppsFlyer.setGCMProjectNumber ("YOUR_GCM_PROJECT_NUMBER");
	}
	// Update is called once per frame
	void Update () {
	}

}
