// Not engine API: the small surface the host's part (example/ and the tests) uses to play the
// engine's role. It registers scene builders and assets, loads the first scene, runs frames,
// holds and releases keys, passes on contacts, sets the platform and reachability, and resets
// everything between tests.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Host
	{
		public static bool QuitRequested;
		public static readonly List<string> Log = new List<string> ();
		internal static event Action OnReset;

		public static string ActiveScene => Engine.activeScene;
		public static int Frame => Engine.frame;
		public static IEnumerable<GameObject> Objects => Engine.Live ();

		public static void RegisterScene (string name, Action build)
		{
			Engine.scenes [name] = build;
		}

		public static void RegisterAsset (string path, Object asset)
		{
			Resources.assets [path] = asset;
		}

		// Marks an object as an asset (a prefab): it is in no scene, gets no messages and is only
		// cloned by Instantiate.
		public static T Prefab<T> (T go) where T : GameObject
		{
			go.asset = true;
			return go;
		}

		public static void Start (string scene)
		{
			Engine.LoadScene (scene);
		}

		public static void RunFrames (int count)
		{
			for (int i = 0; i < count && !QuitRequested; i++)
				Engine.Step ();
			// The next frame's input comes after its Starts.
			Engine.Starts ();
		}

		public static void Hold (KeyCode key)
		{
			Input.held.Add (key);
		}

		public static void Release (KeyCode key)
		{
			if (Input.held.Remove (key))
				Input.released.Add (key);
		}

		// A's components are told that B touched them: a trigger collider of B enters once;
		// anything else collides now and stays at every fixed step until Untouch.
		public static void Touch (GameObject a, GameObject b, Vector2 relativeVelocity)
		{
			Collider2D trigger = b.GetComponents<Collider2D> ().FirstOrDefault (c => c.isTrigger);
			if (trigger == null)
				Engine.contacts.Add ((a, b, relativeVelocity));
			foreach (Behaviour c in a.components.OfType<Behaviour> ().ToList ()) {
				if (trigger != null)
					Engine.Send (c, "OnTriggerEnter2D", trigger);
				else
					Engine.Send (c, "OnCollisionEnter2D", new Collision2D (b, relativeVelocity));
			}
		}

		public static void Untouch (GameObject a, GameObject b)
		{
			Engine.contacts.RemoveAll (c => c.a == a && c.b == b);
		}

		public static void SetPlatform (RuntimePlatform platform)
		{
			Application.platform = platform;
		}

		public static void SetReachability (NetworkReachability reachability)
		{
			Application.internetReachability = reachability;
		}

		public static Dictionary<string, object> Prefs => PlayerPrefs.values;

		public static void Reset ()
		{
			foreach (GameObject go in Engine.objects.ToList ())
				Engine.Destroy (go);
			Engine.objects.Clear ();
			Engine.coroutines.Clear ();
			Engine.contacts.Clear ();
			Engine.later.Clear ();
			Engine.scenes.Clear ();
			Engine.activeScene = string.Empty;
			Engine.pendingScene = null;
			Engine.frame = 0;
			Resources.assets.Clear ();
			PlayerPrefs.values.Clear ();
			Input.held.Clear ();
			Input.released.Clear ();
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.internetReachability = NetworkReachability.NotReachable;
			Time.timeScale = 1;
			Social.Active = new SocialPlatforms.LocalSocialPlatform ();
			QuitRequested = false;
			Log.Clear ();
			OnReset?.Invoke ();
		}
	}
}
