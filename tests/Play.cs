// Test helpers: the game is started and driven as a player and the physics would, through the
// example's scene code.
using System;
using System.Linq;
using UnitySocial.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Tests import this class with using static, so they call these helpers unqualified.
/// </summary>
static class Play
{
	public static PlayerPrefsManager Prefs => PlayerPrefsManager.instance;
	/// <summary>
	/// Menu and World are looked up on each read, so they follow scene loads.
	/// </summary>
	public static MenuController Menu => Find<MenuController> ("MenuController");
	public static WorldController World => Find<WorldController> ("WorldController");
	public static GameObject Trunk => GameObject.Find ("trunk");

	public static T Find<T> (string name) => GameObject.Find (name).GetComponent<T> ();

	public static GameObject Child (string parent, string child) => GameObject.Find (parent).transform.Find (child).gameObject;

	public static string Text (string parent, string child) => Child (parent, child).GetComponent<Text> ().text;

	public static bool Shown (string parent, string child) => Child (parent, child).activeSelf;

	public static void Frames (int count) => Host.RunFrames (count);

	public static bool Logged (string text) => Host.Log.Any (line => line.Contains (text));

	/// <summary>
	/// The pointer goes down at x 100 and up at 100 + moveX. With moveX 0 this is a tap; MenuTests
	/// shows that a move of 40 is not taken as one.
	/// </summary>
	public static void Tap (string bike, float moveX = 0)
	{
		ButtonSelectBike button = Find<ButtonSelectBike> (bike);
		button.OnPointerDown (new PointerEventData { position = new Vector2 (100, 0) });
		button.OnPointerUp (new PointerEventData { position = new Vector2 (100 + moveX, 0) });
		Frames (1);
	}

	// Changes saved progress; a screen reads it when it opens.
	public static void Save (Action<PlayerPrefsManager> change)
	{
		// Loading first makes change edit the latest saved values. Both saves then write them
		// back, the bike levels included.
		Prefs.Load ();
		change (Prefs);
		Prefs.Save ();
		Prefs.SaveBikeLevels ();
	}

	public static void Open (string screen)
	{
		// One frame lets the opened screen run its update before asserts.
		Menu.OpenScreen (screen);
		Frames (1);
	}

	// From the stage screen's Play (through the tutorial in the first rides) into the ride.
	public static void Ride (string stage = "Alps", string bike = "Grand Pappa")
	{
		// When a ride is running, it is left for the menu first, so the stage screen exists.
		if (Host.ActiveScene == "GameRunning") {
			World.ClickMenu ();
			Frames (2);
		}
		Save (p => {
			p.stageselection = stage;
			p.bikeselection = bike;
			// The stage is unlocked so that Play starts it, whatever the saved locks.
			p.stageLocked [p.GetStageNumber (stage)] = false;
		});
		Open ("stageScreen");
		Find<StageScreenScript> ("StageScreenScript").ClickPlay ();
		Frames (1);
		// The tutorial screen only appears in the first rides; otherwise Play has already gone on.
		if (GameObject.Find ("TutorialScreenScript") != null)
			Find<TutorialScreenScript> ("TutorialScreenScript").ClickPlay ();
		Frames (2);
		Assert.Equal ("GameRunning", Host.ActiveScene);
	}

	// The head hits the ground; the round ends a second later.
	public static void Crash ()
	{
		Touch ("terrainCollider1", "head");
		Frames (52);
	}

	/// <summary>
	/// The first participant is the player; the second is the opponent. Without a session, bestTry
	/// is null, so there is no ghost payload to load.
	/// </summary>
	public static ChallengeStatus Challenge (string stage, string opponent, string session = null)
	{
		return new ChallengeStatus {
			name = stage,
			opponents = new[] {
				new ChallengeParticipant { user = new User { username = "me#0001" } },
				new ChallengeParticipant { user = new User { username = opponent }, bestTry = session == null ? null : new ChallengeScore { sessionId = session } }
			}
		};
	}

	public static void Touch (string a, string b, float rvx = 0, float rvy = 0)
	{
		// rvx and rvy go to Host.Touch as one Vector2, zero by default.
		Host.Touch (GameObject.Find (a), GameObject.Find (b), new Vector2 (rvx, rvy));
	}
}
