// The example: starts the game and plays the engine's part from typed commands, one a line (# starts
// a comment). See the README for the commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnitySocial;
using UnitySocial.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	static List<string> Words (string line)
	{
		List<string> words = new List<string> ();
		for (int i = 0; i < line.Length; i++) {
			if (line [i] == ' ')
				continue;
			int end = line [i] == '"' ? line.IndexOf ('"', i + 1) : line.IndexOf (' ', i);
			if (end < 0)
				end = line.Length;
			words.Add (line.Substring (line [i] == '"' ? i + 1 : i, end - i - (line [i] == '"' ? 1 : 0)));
			i = end;
		}
		return words;
	}

	static GameObject Active (string name)
	{
		return GameObject.Find (name) ?? throw new ArgumentException ("no active object " + name);
	}

	static float Number (string text) => float.Parse (text, CultureInfo.InvariantCulture);

	static string PathOf (Transform t) => t.parent == null ? t.gameObject.name : PathOf (t.parent) + "/" + t.gameObject.name;

	static object Argument (Type type, List<string> words)
	{
		if (type == typeof (int))
			return int.Parse (words [2]);
		if (type == typeof (float))
			return Number (words [2]);
		if (type == typeof (PointerEventData))
			return new PointerEventData { position = new Vector2 (Number (words [2]), 0) };
		return string.Join (" ", words.Skip (2));
	}

	static void Click (List<string> words)
	{
		foreach (Component c in Active (words [0]).GetComponents<Component> ()) {
			MethodInfo method = c.GetType ().GetMethods ().FirstOrDefault (m => m.Name == words [1] && m.GetParameters ().Length == (words.Count > 2 ? 1 : 0));
			if (method != null) {
				method.Invoke (c, words.Count > 2 ? new[] { Argument (method.GetParameters () [0].ParameterType, words) } : null);
				Host.RunFrames (1);
				return;
			}
		}
		throw new ArgumentException ("no method " + words [1] + " on " + words [0]);
	}

	static void Show (List<string> words)
	{
		if (words.Count == 0) {
			foreach (Text text in Host.Objects.Where (g => g.activeInHierarchy).Select (g => g.GetComponent<Text> ()).Where (t => t != null))
				Console.WriteLine (PathOf (text.transform) + ": " + text.text);
			return;
		}
		GameObject go = Host.Objects.Where (g => ("/" + PathOf (g.transform)).EndsWith ("/" + words [0])).OrderBy (g => !g.activeInHierarchy).FirstOrDefault ()
			?? throw new ArgumentException ("no object " + words [0]);
		string shown = go.GetComponent<Text> ()?.text ?? go.GetComponent<TextMesh> ()?.text;
		Console.WriteLine (PathOf (go.transform) + (go.activeInHierarchy ? " (active)" : " (inactive)") + (shown == null ? string.Empty : ": " + shown));
	}

	static void Run (string line)
	{
		List<string> words = Words (line);
		string command = words [0];
		words.RemoveAt (0);
		switch (command) {
		case "frames":
			Host.RunFrames (int.Parse (words [0]));
			break;
		case "click":
			Click (words);
			break;
		case "hold":
			Host.Hold (Enum.Parse<KeyCode> (words [0], true));
			break;
		case "release":
			Host.Release (Enum.Parse<KeyCode> (words [0], true));
			break;
		case "velocity":
			Active (words [0]).GetComponent<Rigidbody2D> ().velocity = new Vector2 (Number (words [1]), Number (words [2]));
			break;
		case "move":
			Active (words [0]).transform.position = new Vector3 (Number (words [1]), Number (words [2]));
			break;
		case "touch":
			Host.Touch (Active (words [0]), Active (words [1]), words.Count > 3 ? new Vector2 (Number (words [2]), Number (words [3])) : new Vector2 ());
			break;
		case "untouch":
			Host.Untouch (Active (words [0]), Active (words [1]));
			break;
		case "challenge":
			Challenges.onChallengeStarted.Invoke (new ChallengeStatus {
				name = words [0],
				opponents = new[] { new ChallengeParticipant { user = new User { username = "you#0001" } },
					new ChallengeParticipant { user = new User { username = words [1] }, bestTry = words.Count > 2 ? new ChallengeScore { sessionId = words [2] } : null } }
			});
			Host.RunFrames (1);
			break;
		case "show":
			Show (words);
			break;
		case "days":
			TimeServer.Days += int.Parse (words [0]);
			break;
		case "prefs":
			foreach (var pref in Host.Prefs.OrderBy (p => p.Key, StringComparer.Ordinal))
				Console.WriteLine (pref.Key + " = " + pref.Value);
			break;
		default:
			throw new ArgumentException ("unknown command " + command);
		}
	}

	// The one argument, if any, is the platform the game runs on (Android, IPhonePlayer).
	public static void Main (string[] args)
	{
		Scenes.Boot (args.Length > 0 ? Enum.Parse<RuntimePlatform> (args [0], true) : RuntimePlatform.LinuxPlayer);
		string line;
		while (!Host.QuitRequested && (line = Console.ReadLine ()) != null) {
			line = Regex.Replace (line, @"(^|\s)#.*$", string.Empty).Trim ();
			if (line.Length == 0)
				continue;
			Console.WriteLine ("> " + line);
			try {
				Run (line);
			} catch (Exception e) when (e is ArgumentException || e is FormatException || e is ArgumentOutOfRangeException) {
				Console.WriteLine ("? " + e.Message);
			}
		}
	}
}
