/*
 * Keeps a persistent instance in a static field and starts a Flurry session with debug logging
 * unless fromGameToMainMenu is set. LogEvent passes a named event and its string parameters to
 * Flurry.
 */
using KHD;
using System.Collections.Generic;
using UnityEngine;

public class FlurryManager : MonoBehaviour{
	public static FlurryManager instance = null;
    public static bool fromGameToMainMenu;
	void Awake(){
		if (instance == null) {
			instance = this;
		} else if(instance != this) {
			Destroy (gameObject);
		}
		DontDestroyOnLoad (gameObject);
        // The flag is static, so it keeps its value across scene loads and can skip the session
        // start on a later Awake.
        if (!fromGameToMainMenu)
        {
            FlurryAnalytics.Instance.SetDebugLogEnabled(true);
            FlurryAnalytics.Instance.StartSession("YOUR_FLURRY_IOS_API_KEY", "YOUR_FLURRY_ANDROID_API_KEY", true);
        }

	}
	public void LogEvent(string eventName, Dictionary<string,string> parameters){
		FlurryAnalytics.Instance.LogEventWithParameters(eventName, parameters);
	}
}
