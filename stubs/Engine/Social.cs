// Stand-in for the Unity engine's social API (UnityEngine.Social, UnityEngine.SocialPlatforms).
// The default platform is a plain local sign-in stand-in: it signs in at once, keeps the scores
// reported per board and each achievement's progress in memory so that a run can read them back,
// and logs the leaderboard UI.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active = new LocalSocialPlatform ();
		public static ILocalUser localUser => Active.localUser;

		public static void ReportScore (long score, string board, Action<bool> callback)
		{
			Active.ReportScore (score, board, callback);
		}

		public static void ReportProgress (string achievementID, double progress, Action<bool> callback)
		{
			Active.ReportProgress (achievementID, progress, callback);
		}

		public static void ShowLeaderboardUI ()
		{
			Active.ShowLeaderboardUI ();
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		void Authenticate (Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportScore (long score, string board, Action<bool> callback);
		void ReportProgress (string achievementID, double progress, Action<bool> callback);
		void ShowLeaderboardUI ();
	}

	public class LocalSocialPlatform : ISocialPlatform, ILocalUser
	{
		public readonly Dictionary<string, List<long>> scores = new Dictionary<string, List<long>> ();
		public readonly Dictionary<string, double> progress = new Dictionary<string, double> ();

		public ILocalUser localUser => this;
		public bool authenticated { get; protected set; }

		public void Authenticate (Action<bool> callback)
		{
			authenticated = true;
			callback (true);
		}

		public void ReportScore (long score, string board, Action<bool> callback)
		{
			if (!authenticated) {
				callback (false);
				return;
			}
			if (!scores.ContainsKey (board))
				scores [board] = new List<long> ();
			scores [board].Add (score);
			Debug.Log ("ReportScore " + score + " to " + board);
			callback (true);
		}

		public void ReportProgress (string achievementID, double percent, Action<bool> callback)
		{
			if (!authenticated) {
				callback (false);
				return;
			}
			progress [achievementID] = percent;
			Debug.Log ("ReportProgress " + achievementID + " " + percent);
			callback (true);
		}

		public void ShowLeaderboardUI ()
		{
			Debug.Log ("ShowLeaderboardUI");
		}
	}
}
