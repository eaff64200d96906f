/*
 * Connects the game to Google Play Games. Start builds a default configuration, activates the
 * platform so Social.Active uses it, and signs in. The sign-in result is stored in
 * PlayerPrefsManager.loggedIn and saved. SetCurrentLeaderboard picks a leaderboard ID from a stage
 * name; showing the leaderboard and reporting scores both use that ID, so it must be chosen first.
 * Awake stores the static instance returned by Instance.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using UnityEngine.SceneManagement;

public class GooglePGames : MonoBehaviour
{
	private static GooglePGames singleton = null;
	private string leaderboardID;
	private Dictionary<string, string> levelToLeaderboardId;

	private Dictionary <string, int> idToRank;

	//test
	public Text firstPlayer;
	public Text secondPlayer;
	public Text thirdPlayer;


	public static GooglePGames Instance() {
		return singleton;
	}

	private void Awake ()
	{
		singleton = this;
	}

	void Start(){
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder ().Build ();

		PlayGamesPlatform.InitializeInstance (config);
		// Enable debugging output (recommended)
		PlayGamesPlatform.DebugLogEnabled = true;

		// Activate the Play Games platform. This will make it the default
		// implementation of Social.Active
		PlayGamesPlatform.Activate ();

		LogIn ();
	}

	public void SetCurrentLeaderboard(string stageName)
	{
		// Set before the chain so any stage name that matches no case exactly, case-sensitive,
		// keeps this first value.
		leaderboardID = "YOUR_LEADERBOARD_ID_ALPS";

		if (stageName.Equals("Alps"))
		{
			leaderboardID = "YOUR_LEADERBOARD_ID_ALPS";
		} 
		else if (stageName.Equals("Rock"))
		{
			leaderboardID = "YOUR_LEADERBOARD_ID_ROCK";
		} 
		else if (stageName.Equals("Greece"))
		{
			leaderboardID = "YOUR_LEADERBOARD_ID_GREECE";
		} 
		else if (stageName.Equals("Canyon"))
		{
			leaderboardID = "YOUR_LEADERBOARD_ID_CANYON";
		} 
		else if (stageName.Equals("Western"))
		{
			leaderboardID = "YOUR_LEADERBOARD_ID_WESTERN";
		} 
		else if (stageName.Equals("Island"))
		{
			leaderboardID = "YOUR_LEADERBOARD_ID_ISLAND";
		} 
		else if (stageName.Equals("Winter"))
		{
			leaderboardID = "YOUR_LEADERBOARD_ID_WINTER";
		} 
		else if (stageName.Equals("Desert"))
		{
			leaderboardID = "YOUR_LEADERBOARD_ID_DESERT";
		} 
		else if (stageName.Equals("Mountain"))
		{
			leaderboardID = "YOUR_LEADERBOARD_ID_MOUNTAIN";
		} 
	}

	public void LogIn()
	{
		// The callback runs when authentication completes; the flag is saved whether sign-in
		// succeeded or failed.
		Social.localUser.Authenticate ((bool success) => {
			// handle success or failure
			if (success) {
				PlayerPrefsManager.instance.loggedIn = true;
			} else {
				PlayerPrefsManager.instance.loggedIn = false;
			}
			PlayerPrefsManager.instance.Save ();
		});
	}

	//show bult in leaderBoard ui
	public void OnShowLeaderBoard()
	{
		((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(leaderboardID);
	}

	public void OnAddScoreToLeaderBoard(long score)
	{
		// Scores are sent only when the local user is signed in; otherwise the call does nothing,
		// and the report's success result is not used.
		if (Social.localUser.authenticated)
		{
			Social.ReportScore (score, leaderboardID, (bool success) => {
			});
		}
	}

	public void OnLogOut()
	{
		((PlayGamesPlatform)Social.Active).SignOut();
	}
}
