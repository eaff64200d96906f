/*
 * Connects the game to Unity Social challenges and ghost replays through a single instance that
 * survives scene loads. When a challenge starts, it clears any earlier replay, loads the second
 * opponent's best-try payload into GhostManager, and hands the challenge to the menu or world
 * controller depending on the active scene. In a challenge round, StartNewGame must run first to
 * cache the ghost and label objects. After that, Update records the player position and replay
 * events move the ghost. GameRoundEnded uploads the recording under the same "replay" key that is
 * read back when loading.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnitySocial;
using UnitySocial.Entities;
using UnitySocial.Events;
using GhostPlayerFeature;

public class SocialController : MonoBehaviour {

	private GameObject menuController;
	private GameObject worldController;
	private GameObject ghost;
	private GameObject opponentPosText;
	private string opponentName = string.Empty;

	private static SocialController instance = null;

	/// <summary>
	/// Any later copy destroys itself, so SDK initialisation and listener registration happen only
	/// once.
	/// </summary>
	void Awake(){
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
			SocialCore.Initialize ();
			SocialCore.onInitialized.AddListener (HandleInitialized);
			SocialCore.onGameShouldPause.AddListener (HandleGameShouldPause);
			SocialCore.onGameShouldResume.AddListener (HandleGameShouldResume);
			Challenges.onChallengeStarted.AddListener (HandleChallengeStarted);
		} else {
			Destroy (gameObject);
		}
	}

	void Start () {
		// The "playerPos" topic matches the key that Update records under, so replayed entries
		// reach HandlePayloadPlayerPosition.
		GhostManager.replaying.Subscribe ("begin", HandlePayloadReplayStarted);
		GhostManager.replaying.Subscribe ("end", HandlePayloadReplayCompleted);
		GhostManager.replaying.Subscribe ("playerPos", HandlePayloadPlayerPosition);
		menuController = GameObject.Find ("MenuController");
		menuController.GetComponent<MenuController> ().CheckSocialSupported ();
	}

	public void Init(){
	}

	/// <summary>
	/// Any running or loaded replay is cleared first, so an earlier ghost cannot play in the new
	/// challenge. Only challenges with at least two opponents proceed, and opponent index 1
	/// supplies the ghost and the name. The challenge starts whether or not the payload loads;
	/// after an error, or with no best try, there is no replay data.
	/// </summary>
	private void HandleChallengeStarted(ChallengeStatus status){
		if (GhostManager.replaying.isReplaying) {
			GhostManager.replaying.Stop ();
		}
		Debug.Log ("GhostManager.replaying.duration: " + GhostManager.replaying.duration);
		if (GhostManager.replaying.hasReplayData) {
			GhostManager.replaying.Reset ();
		}
		Debug.Log ("Challenge name: " + status.name);
		if (status.opponents.Length > 1) {
			Debug.Log ("Challenge!: " + status.opponents [0].user.username + " vs. " + status.opponents [1].user.username);
			// Drops the last four characters of the second opponent's username for display; a name
			// shorter than four characters shows empty.
			opponentName = status.opponents [1].user.username.Substring (0, System.Math.Max (0, status.opponents [1].user.username.Length - 4));
			ChallengeScore bestTry = status.opponents [1].bestTry;
			if (bestTry != null) {
				PlaySession.LoadPayload (bestTry.sessionId, (object error, SessionPayload data) => {
					if (error != null) {
						Debug.Log ("Could not load payload due to error: " + error);
						StartChallenge (status.name);
					} else {
						Debug.Log ("Challenge payload loaded");
						ByteArrayDictionary payload = ByteArrayDictionary.FromArray (data.data);
						GhostManager.replaying.Load (payload.GetArray ("replay"));
						StartChallenge (status.name);
					}
				});
			} else {
				StartChallenge (status.name);
			}
		}
	}

	/// <summary>
	/// Logs the start to Flurry with the challenge name, then forwards it to MenuController when
	/// the active scene is named "Menu" and to WorldController otherwise.
	/// </summary>
	private void StartChallenge(string name){
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		parameters.Add ("name", name);
		FlurryManager.instance.LogEvent ("HeyplayChallenge_started", parameters);
		if (SceneManager.GetActiveScene ().name.Equals ("Menu")) {
			menuController = GameObject.Find ("MenuController");
			menuController.GetComponent<MenuController> ().StartChallenge (name);
		} else {
			worldController = GameObject.Find ("WorldController");
			worldController.GetComponent<WorldController> ().StartChallenge (name);
		}
	}

	/// <summary>
	/// Caches the ghost and the position label that HandlePayloadPlayerPosition uses. Replay and
	/// recording start only in a challenge round, and recording is not restarted if it is already
	/// running.
	/// </summary>
	public void StartNewGame(){
		Debug.Log ("SocialController.StartNewGame() ===============================================================");
		worldController = GameObject.Find ("WorldController");
		ghost = worldController.GetComponent<WorldController> ().ghost;
		opponentPosText = worldController.GetComponent<WorldController> ().opponentPosText;
		PlaySession.Begin ();
		if (PlayerPrefsManager.instance.heyplayChallenge) {
			if (GhostManager.replaying.hasReplayData) {
				GhostManager.replaying.Start ();
			}
			if (!GhostManager.recording.isRecording) {
				GhostManager.recording.Start ();
			}
		}
	}

	/// <summary>
	/// Clears and saves the challenge flag so the next round is a normal one. Recording is stopped
	/// before its data is read, then packed with the elapsed time and uploaded. The meters event
	/// and the session end run for every round.
	/// </summary>
	public void GameRoundEnded(float playerScore){
		Debug.Log ("GameRoundEnded, meters: " + playerScore + " ===============================================================");
		PlayerPrefsManager.instance.heyplayChallenge = false;
		PlayerPrefsManager.instance.Save ();
		if (GhostManager.recording.isRecording) {
			GhostManager.recording.Stop ();
			ByteArrayDictionary payload = new ByteArrayDictionary ();
			payload.SetArray ("replay", GhostManager.recording.GetRecordedData ());
			payload.SetFloat ("time", GhostManager.recording.currentTime);
			PlaySession.StorePayload (payload.ToArray (), HandlePayloadStored);
		}
		PlaySession.SendEvent ("meters", playerScore, new string[0]);
		PlaySession.End ();
	}

	public void StartQuickMatch(){
		QuickMatch.Start ();
	}

	/// <summary>
	/// Relies on worldController having been set by StartNewGame, which runs before any recording
	/// starts.
	/// </summary>
	void Update () {
		if (GhostManager.recording.isRecording) {
			GhostManager.recording.RecordValue ("playerPos", worldController.GetComponent<WorldController> ().trunk.transform.position);
		}
	}

	private void HandlePayloadReplayStarted(EventEntry entry){
		worldController = GameObject.Find ("WorldController");
		worldController.GetComponent<WorldController> ().ghostText.GetComponent<TextMesh> ().text = opponentName;
		worldController.GetComponent<WorldController> ().ghost.SetActive (true);
		worldController.GetComponent<WorldController> ().opponentPosText.SetActive (true);
		worldController.GetComponent<WorldController> ().opponentPosText.GetComponent<Text> ().text = string.Empty;
	}

	private void HandlePayloadPlayerPosition(EventEntry entry){
		// Positions are applied only while the challenge flag is set, and GameRoundEnded clears
		// it. The distance offsets and scales x, then truncates toward zero: x = 122.6 gives
		// (122.6 - 82.6) / 4 = 10 m.
		if (PlayerPrefsManager.instance.heyplayChallenge) {
			ghost.transform.position = entry.valueVector3;
			opponentPosText.GetComponent<Text> ().text = opponentName + " " + (int)((entry.valueVector3.x - 82.6f) / 4f) + "m";
		}
	}

	/// <summary>
	/// Hides the ghost and its label once the replay ends.
	/// </summary>
	private void HandlePayloadReplayCompleted(EventEntry entry){
		worldController.GetComponent<WorldController> ().ghost.SetActive (false);
		worldController.GetComponent<WorldController> ().opponentPosText.SetActive (false);
	}

	private void HandleInitialized(bool success){
		Debug.Log ("Unity Social Initialized, success: " + success);
	}

	private void HandleGameShouldPause(){
		Debug.Log ("Game will pause");
	}

	private void HandleGameShouldResume(){
		Debug.Log ("Game will resume");
	}

	/// <summary>
	/// A null or empty error string is treated as success.
	/// </summary>
	private void HandlePayloadStored(string error){
		Debug.Log ("HandlePayloadStored(string error)");
		if (!string.IsNullOrEmpty (error)) {
			Debug.Log (error);
		}
	}
}
