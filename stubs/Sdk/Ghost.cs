// Stand-in for the ghost recording and replay plugin (GhostPlayerFeature), small and for real:
// the recorder stamps values with the recording's time and writes them to bytes; a started replay
// raises "begin", then each value under its name when its time comes, frame by frame, then "end".
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace GhostPlayerFeature
{
	public class EventEntry
	{
		public string name;
		public float time;
		public Vector3 valueVector3;
	}

	public class GhostRecorder
	{
		readonly List<EventEntry> entries = new List<EventEntry> ();
		float startTime;
		public bool isRecording { get; private set; }
		public float currentTime => Time.time - startTime;

		public void Start ()
		{
			entries.Clear ();
			startTime = Time.time;
			isRecording = true;
		}

		public void Stop () => isRecording = false;

		public void RecordValue (string name, Vector3 value)
		{
			entries.Add (new EventEntry { name = name, time = currentTime, valueVector3 = value });
		}

		public byte[] GetRecordedData ()
		{
			MemoryStream stream = new MemoryStream ();
			BinaryWriter writer = new BinaryWriter (stream);
			writer.Write (entries.Count);
			foreach (EventEntry e in entries) {
				writer.Write (e.name);
				writer.Write (e.time);
				writer.Write (e.valueVector3.x);
				writer.Write (e.valueVector3.y);
				writer.Write (e.valueVector3.z);
			}
			return stream.ToArray ();
		}
	}

	public class GhostReplayer
	{
		List<EventEntry> entries = new List<EventEntry> ();
		readonly Dictionary<string, List<Action<EventEntry>>> handlers = new Dictionary<string, List<Action<EventEntry>>> ();
		float time;
		int next;
		public bool isReplaying { get; private set; }
		public bool hasReplayData => entries.Count > 0;
		public float duration => entries.Count == 0 ? 0 : entries.Max (e => e.time);

		public void Subscribe (string name, Action<EventEntry> handler)
		{
			if (!handlers.ContainsKey (name))
				handlers [name] = new List<Action<EventEntry>> ();
			handlers [name].Add (handler);
		}

		void Raise (EventEntry entry)
		{
			if (handlers.TryGetValue (entry.name, out List<Action<EventEntry>> list))
				foreach (Action<EventEntry> handler in list.ToArray ())
					handler (entry);
		}

		public void Load (byte[] data)
		{
			BinaryReader reader = new BinaryReader (new MemoryStream (data));
			entries = new List<EventEntry> ();
			for (int count = reader.ReadInt32 (); count > 0; count--)
				entries.Add (new EventEntry { name = reader.ReadString (), time = reader.ReadSingle (), valueVector3 = new Vector3 (reader.ReadSingle (), reader.ReadSingle (), reader.ReadSingle ()) });
		}

		public void Reset () => entries = new List<EventEntry> ();

		public void Start ()
		{
			time = 0;
			next = 0;
			isReplaying = true;
			Raise (new EventEntry { name = "begin" });
		}

		public void Stop () => isReplaying = false;

		internal void Tick ()
		{
			if (!isReplaying)
				return;
			time += Time.deltaTime;
			while (next < entries.Count && entries [next].time <= time)
				Raise (entries [next++]);
			if (next >= entries.Count) {
				isReplaying = false;
				Raise (new EventEntry { name = "end", time = time });
			}
		}
	}

	public static class GhostManager
	{
		public static GhostRecorder recording = new GhostRecorder ();
		public static GhostReplayer replaying = new GhostReplayer ();

		static GhostManager ()
		{
			Engine.Tick += () => replaying.Tick ();
			Host.OnReset += () => {
				recording = new GhostRecorder ();
				replaying = new GhostReplayer ();
			};
		}
	}
}
