/*
 * Wraps Unity's Social API for login and leaderboard score posting, and exposes the last instance
 * to run Awake through a static accessor. A stage name picks the leaderboard ID that later score
 * reports use. Posting a score authenticates first when no login has succeeded yet.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

public class AppleGameCenter : MonoBehaviour {

	private static AppleGameCenter singleton = null;
	public bool loginSuccessful = false;

	private Dictionary<string, int> idToRank;

	private string leaderboardID = "test.leaderboard";

	public Text firstPlayer;
	public Text secondPlayer;
	public Text thirdPlayer;

	/// <summary>
	/// Returns null until some instance has run Awake.
	/// </summary>
	public static AppleGameCenter Instance() {
		return singleton;
	}

	void Awake() {
		singleton = this;
	}

	// Use this for initialization
	void Start () {
	}


	/// <summary>
	/// Any name not listed, including one differing only in case, falls back to the alps
	/// leaderboard; a null stageName throws.
	/// </summary>
	public void SetCurrentLeaderboard(string stageName) {
		leaderboardID = "alps.leaderboard";
		if (stageName.Equals("Alps"))
			leaderboardID = "alps.leaderboard";
		else if (stageName.Equals("Rock"))
			leaderboardID = "rock.leaderboard";
		else if (stageName.Equals("Greece"))
			leaderboardID = "greece.leaderboard";
		else if (stageName.Equals("Canyon"))
			leaderboardID = "canyon.leaderboard";
		else if (stageName.Equals("Western"))
			leaderboardID = "western.leaderboard";
		else if (stageName.Equals("Island"))
			leaderboardID = "island.leaderboard";
		else if (stageName.Equals("Winter"))
			leaderboardID = "winter.leaderboard";
		else if (stageName.Equals("Desert"))
			leaderboardID = "desert.leaderboard";
		else if (stageName.Equals("Mountain"))
			leaderboardID = "mountain.leaderboard";
	}

	/// <summary>
	/// On failure loginSuccessful keeps its earlier value while the saved loggedIn flag becomes
	/// false; both outcomes are saved.
	/// </summary>
	public void AuthenticateUser() {
		Social.localUser.Authenticate((bool success) => {
			if (success) {
				loginSuccessful = true;
				PlayerPrefsManager.instance.loggedIn = true;
				Debug.Log ("login successful");
			} else {
				PlayerPrefsManager.instance.loggedIn = false;
				Debug.Log ("login unsuccessful");
			}
			PlayerPrefsManager.instance.Save ();
		});
	}
		
	public void PostScoreOnLeaderBoard(int myScore) {
		if (loginSuccessful) {
			Social.ReportScore (myScore, leaderboardID, (bool success) => {
			if(success) {
				Debug.Log("Successfully uploaded");
			}
			if (!success) {
				Debug.Log ("unsuccessful post score");
			}
		});
		} else {
			// This path leaves PlayerPrefsManager untouched, and leaderboardID is read when the
			// callback runs, so a stage change in between redirects the score.
			Social.localUser.Authenticate((bool success) => {
				if (success) {
					loginSuccessful = true;
					Social.ReportScore (myScore, leaderboardID, (bool successful) => {
					if(successful) {
						Debug.Log("Successfully uploaded");
					}
					if (!successful) {
						Debug.Log ("unsuccessful post score");
					}
				});
				} else {
					Debug.Log ("unsuccessful post score");
				}
			});
		}
	}

	/// <summary>
	/// Only logs; nothing reaches the Social API.
	/// </summary>
	public void AddAchievement(string achievementId) {
		Debug.Log ("AddAchievement(" + achievementId + ")");
	}

	public void ShowLeaderBoard() {
		Social.ShowLeaderboardUI();
	}
}
