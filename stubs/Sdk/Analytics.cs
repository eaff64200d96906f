// Stand-ins for the analytics SDKs: AppsFlyer (global AppsFlyer) and Flurry (KHD.FlurryAnalytics).
// Nothing is sent: calls are logged, and Flurry keeps its sessions and events in order in memory
// so that a run can read them back.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
	public static void setIsDebug (bool value) => Debug.Log ("AppsFlyer.setIsDebug " + value);
	public static void init (string devKey) => Debug.Log ("AppsFlyer.init " + devKey);
	public static void setAppID (string appId) => Debug.Log ("AppsFlyer.setAppID " + appId);
	public static void loadConversionData (string callbackObject) => Debug.Log ("AppsFlyer.loadConversionData " + callbackObject);
	public static void setGCMProjectNumber (string number) => Debug.Log ("AppsFlyer.setGCMProjectNumber " + number);
}

namespace KHD
{
	public class FlurryAnalytics
	{
		public static FlurryAnalytics Instance { get; private set; } = new FlurryAnalytics ();
		public readonly List<string> sessions = new List<string> ();
		public readonly List<(string name, Dictionary<string, string> parameters)> events = new List<(string, Dictionary<string, string>)> ();

		static FlurryAnalytics ()
		{
			Host.OnReset += () => Instance = new FlurryAnalytics ();
		}

		public void SetDebugLogEnabled (bool enabled)
		{
		}

		public void StartSession (string iosKey, string androidKey, bool sendErrors)
		{
			sessions.Add (Application.platform == RuntimePlatform.IPhonePlayer ? iosKey : androidKey);
			Debug.Log ("Flurry session started");
		}

		public void LogEventWithParameters (string eventName, Dictionary<string, string> parameters)
		{
			events.Add ((eventName, parameters));
			Debug.Log ("Flurry event " + eventName + " " + string.Join (", ", parameters ?? new Dictionary<string, string> ()));
		}
	}
}
