// Stand-in for the Unity engine (UnityEngine): maths, time, input, application, saved prefs,
// resources, JSON and web requests (see WWW), with the members the game calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public float magnitude => (float)Math.Sqrt (x * x + y * y);
		public static Vector2 operator * (Vector2 v, float f) => new Vector2 (v.x * f, v.y * f);
		public static implicit operator Vector3 (Vector2 v) => new Vector3 (v.x, v.y, 0);
		public override string ToString () => "(" + x + ", " + y + ")";
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3 (float x, float y, float z = 0)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public float magnitude => (float)Math.Sqrt (x * x + y * y + z * z);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static implicit operator Vector2 (Vector3 v) => new Vector2 (v.x, v.y);
		public override string ToString () => "(" + x + ", " + y + ", " + z + ")";
	}

	public struct Quaternion
	{
		public static Quaternion identity => new Quaternion ();
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color (float r, float g, float b, float a = 1)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white => new Color (1, 1, 1, 1);
		public override string ToString () => "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")";
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect (float x, float y, float width, float height)
		{
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public static class Mathf
	{
		public static float Abs (float f) => Math.Abs (f);
		public static float Clamp (float value, float min, float max) => Math.Clamp (value, min, max);
		public static float Lerp (float a, float b, float t) => a + (b - a) * Math.Clamp (t, 0, 1);
		public static float Pow (float f, float p) => (float)Math.Pow (f, p);
	}

	public static class Random
	{
		static readonly System.Random random = new System.Random ();

		// The maximum is excluded.
		public static int Range (int min, int max) => random.Next (min, max);
		public static float Range (float min, float max) => min + (float)random.NextDouble () * (max - min);
	}

	public static class Time
	{
		public static float deltaTime => fixedDeltaTime;
		public static float fixedDeltaTime => 0.02f;
		public static float timeScale = 1;
		public static float time => Engine.frame * fixedDeltaTime;
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Host.Log.Add ("" + message);
			Console.WriteLine (message);
		}
	}

	public enum KeyCode
	{
		None, A, D, X, Z, Escape, LeftArrow, RightArrow, UpArrow, DownArrow, Space, Return
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode> ();
		internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode> ();

		static KeyCode Parse (string name) => Enum.Parse<KeyCode> (name, true);
		public static bool GetKey (KeyCode key) => held.Contains (key);
		public static bool GetKey (string name) => GetKey (Parse (name));
		public static bool GetKeyUp (KeyCode key) => released.Contains (key);
		public static bool GetKeyUp (string name) => GetKeyUp (Parse (name));

		public static float GetAxis (string axis)
		{
			if (axis == "Horizontal")
				return (GetKey (KeyCode.RightArrow) ? 1 : 0) - (GetKey (KeyCode.LeftArrow) ? 1 : 0);
			return (GetKey (KeyCode.UpArrow) ? 1 : 0) - (GetKey (KeyCode.DownArrow) ? 1 : 0);
		}

		internal static void EndFrame () => released.Clear ();
	}

	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor
	}

	public enum NetworkReachability
	{
		NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork
	}

	public enum SystemLanguage
	{
		English, German, French, Finnish, Italian, Spanish, Portuguese, Unknown
	}

	public static class Application
	{
		public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability { get; internal set; }

		public static SystemLanguage systemLanguage {
			get {
				string english = new CultureInfo (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName).EnglishName;
				return Enum.TryParse (english, out SystemLanguage language) ? language : SystemLanguage.Unknown;
			}
		}

		public static void OpenURL (string url) => Debug.Log ("OpenURL: " + url);

		public static void Quit ()
		{
			Debug.Log ("Application.Quit");
			Host.QuitRequested = true;
		}
	}

	// Kept in memory for the process.
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> values = new Dictionary<string, object> ();

		public static bool HasKey (string key) => values.ContainsKey (key);
		public static int GetInt (string key) => values.TryGetValue (key, out object v) && v is int i ? i : 0;
		public static float GetFloat (string key) => values.TryGetValue (key, out object v) && v is float f ? f : 0;
		public static string GetString (string key) => values.TryGetValue (key, out object v) && v is string s ? s : string.Empty;
		public static void SetInt (string key, int value) => values [key] = value;
		public static void SetFloat (string key, float value) => values [key] = value;
		public static void SetString (string key, string value) => values [key] = value;
	}

	public class TextAsset : Object
	{
		public byte[] bytes;
		public string text => System.Text.Encoding.UTF8.GetString (bytes);
	}

	public static class Resources
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object> ();

		public static T Load<T> (string path) where T : Object => Load (path, typeof (T)) as T;
		public static Object Load (string path) => Load (path, typeof (Object));

		// An object registered at the path, else a text file shipped under Resources/, else null.
		public static Object Load (string path, Type type)
		{
			if (assets.TryGetValue (path, out Object asset))
				return type.IsInstanceOfType (asset) ? asset : null;
			if (!type.IsAssignableFrom (typeof (TextAsset)))
				return null;
			string file = new[] { ".txt", ".json" }.Select (e => Path.Combine (AppContext.BaseDirectory, "Resources", path + e)).FirstOrDefault (File.Exists);
			return file == null ? null : new TextAsset { name = path, bytes = File.ReadAllBytes (file) };
		}
	}

	public static class JsonUtility
	{
		public static T FromJson<T> (string json) => JsonSerializer.Deserialize<T> (json, new JsonSerializerOptions { IncludeFields = true });
	}

	// Serves the time server's stand-in in-process; there is no network for any other address.
	public class WWW
	{
		public WWW (string url)
		{
			if (url == TimeServer.Address)
				text = TimeServer.Answer ();
			else
				error = "Cannot resolve destination host";
		}

		public bool isDone => true;
		public string text { get; } = string.Empty;
		public string error { get; }
	}
}
