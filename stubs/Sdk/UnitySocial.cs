// Stand-in for the Unity Social challenges SDK (UnitySocial, UnitySocial.Entities,
// UnitySocial.Events), a game's server: plain and in memory. Initialize answers onInitialized(true)
// on a later frame; a challenge is raised by whoever invokes Challenges.onChallengeStarted (the
// host's part or a test). Payloads are stored under the current play session's id.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnitySocial.Entities;
using UnitySocial.Events;

namespace UnitySocial.Events
{
	public class SocialEvent
	{
		readonly List<Action> listeners = new List<Action> ();

		public void AddListener (Action listener) => listeners.Add (listener);

		public void Invoke ()
		{
			foreach (Action listener in listeners.ToArray ())
				listener ();
		}
	}

	public class SocialEvent<T>
	{
		readonly List<Action<T>> listeners = new List<Action<T>> ();

		public void AddListener (Action<T> listener) => listeners.Add (listener);

		public void Invoke (T value)
		{
			foreach (Action<T> listener in listeners.ToArray ())
				listener (value);
		}
	}
}

namespace UnitySocial.Entities
{
	public class User
	{
		public string username;
	}

	public class ChallengeScore
	{
		public string sessionId;
	}

	public class ChallengeParticipant
	{
		public User user;
		public ChallengeScore bestTry;
	}

	public class ChallengeStatus
	{
		public string name;
		public ChallengeParticipant[] opponents;
	}

	public class SessionPayload
	{
		public byte[] data;
	}
}

namespace UnitySocial
{
	public static class SocialCore
	{
		public static bool isSupported;
		public static SocialEvent<bool> onInitialized = new SocialEvent<bool> ();
		public static SocialEvent onGameShouldPause = new SocialEvent ();
		public static SocialEvent onGameShouldResume = new SocialEvent ();

		static SocialCore ()
		{
			Host.OnReset += () => {
				isSupported = false;
				onInitialized = new SocialEvent<bool> ();
				onGameShouldPause = new SocialEvent ();
				onGameShouldResume = new SocialEvent ();
				Challenges.onChallengeStarted = new SocialEvent<ChallengeStatus> ();
				PlaySession.payloads.Clear ();
			};
		}

		public static void Initialize ()
		{
			isSupported = true;
			Engine.Later (() => onInitialized.Invoke (true));
		}
	}

	public static class Challenges
	{
		public static SocialEvent<ChallengeStatus> onChallengeStarted = new SocialEvent<ChallengeStatus> ();
	}

	public static class QuickMatch
	{
		public static void Start () => Debug.Log ("QuickMatch.Start");
	}

	public static class PlaySession
	{
		internal static readonly Dictionary<string, byte[]> payloads = new Dictionary<string, byte[]> ();
		static int count;
		public static string currentId { get; private set; }

		public static void Begin ()
		{
			currentId = "session" + ++count;
		}

		public static void End ()
		{
			Debug.Log ("PlaySession.End " + currentId);
		}

		public static void SendEvent (string name, float value, string[] tags)
		{
			Debug.Log ("PlaySession.SendEvent " + name + " " + value);
		}

		public static void StorePayload (byte[] data, Action<string> callback)
		{
			// Nothing is sent anywhere. The bytes stay in this process under currentId until
			// Host.OnReset clears them, and the callback gets a null error at once.
			payloads [currentId] = data;
			callback (null);
		}

		public static void LoadPayload (string sessionId, Action<object, SessionPayload> callback)
		{
			if (sessionId != null && payloads.TryGetValue (sessionId, out byte[] data))
				callback (null, new SessionPayload { data = data });
			else
				callback ("no payload stored for session " + sessionId, null);
		}
	}

	// Named values written to bytes and read back.
	public class ByteArrayDictionary
	{
		readonly Dictionary<string, byte[]> values = new Dictionary<string, byte[]> ();

		public void SetArray (string name, byte[] value) => values [name] = value;

		public byte[] GetArray (string name) => values.TryGetValue (name, out byte[] value) ? value : null;

		public void SetFloat (string name, float value) => values [name] = BitConverter.GetBytes (value);

		public byte[] ToArray ()
		{
			MemoryStream stream = new MemoryStream ();
			BinaryWriter writer = new BinaryWriter (stream);
			writer.Write (values.Count);
			foreach (KeyValuePair<string, byte[]> pair in values) {
				writer.Write (pair.Key);
				writer.Write (pair.Value.Length);
				writer.Write (pair.Value);
			}
			return stream.ToArray ();
		}

		public static ByteArrayDictionary FromArray (byte[] data)
		{
			ByteArrayDictionary dictionary = new ByteArrayDictionary ();
			BinaryReader reader = new BinaryReader (new MemoryStream (data));
			for (int count = reader.ReadInt32 (); count > 0; count--)
				dictionary.values [reader.ReadString ()] = reader.ReadBytes (reader.ReadInt32 ());
			return dictionary;
		}
	}
}
