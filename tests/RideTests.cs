/*
 * Plays whole rides through the game's scenes and checks what appears on screen and in saved
 * progress. Most facts call Scenes.Boot first, start a ride with Ride, and advance the game with
 * Frames. They move the trunk, hold keys or fake collisions through Host, then assert on scene
 * objects, World state and PlayerPrefs. The last fact instead checks how a capture-capabilities
 * response reads and releases a native record created by VideoManager.
 */
using System;
using System.Linq;
using GhostPlayerFeature;
using GooglePlayGames;
using GooglePlayGames.Native.Cwrapper;
using GooglePlayGames.Native.PInvoke;
using UnitySocial;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class RideTests
{
	/// <summary>
	/// Unity names instantiated copies "&lt;prefab&gt;(Clone)", so this matches spawned copies
	/// only. The match is exact, so "coin1Prefab" never picks up "coin10Prefab" clones.
	/// </summary>
	static GameObject[] Clones (string prefab) => Host.Objects.Where (g => g.name == prefab + "(Clone)").ToArray ();

	[Fact]
	public void R1_TheChosenBikeIsSpawnedDressedOnItsStage ()
	{
		Scenes.Boot ();
		// Shirt 2 is expected to show shirtBodySprites[1], while hat 3 shows hatSprites[3], so the
		// two sprite lists are indexed differently.
		Save (p => {
			p.shirt = 2;
			p.hat = 3;
		});
		Ride ("Canyon", "Monster");
		GameObject bike = GameObject.Find ("Monster(Clone)");
		// The spawn x of 82.6 is the origin that later distance checks add 4 units per metre to.
		Assert.Equal (new Vector3 (82.6f, 743f), bike.transform.position);
		SelectClothesScript clothes = Find<SelectClothesScript> ("SelectClothesScript");
		Assert.Same (clothes.shirtBodySprites [1], Find<SpriteRenderer> ("shirtBody").sprite);
		Assert.Same (clothes.hatSprites [3], Find<SpriteRenderer> ("hat").sprite);
		GroundSelect ground = Find<GroundSelect> ("GroundSelect");
		Assert.Equal ("Canyon sky2", ground.skyObjects [1].GetComponent<SpriteRenderer> ().sprite.name);
		Assert.Same (Find<TerrainTextures> ("terrainTextures1").textureStage9, Find<MeshRenderer> ("terrainTextures1").material.mainTexture);
		// Canyon builds colliders up to terrainCollider5 and no terrainCollider6, and is not a
		// special stage.
		Assert.NotNull (GameObject.Find ("terrainCollider5"));
		Assert.Null (GameObject.Find ("terrainCollider6"));
		Assert.Null (GameObject.Find ("CreateSpecialStage"));
		Ride ("Rock");
		Assert.Same (Find<TerrainTextures> ("terrainTextures1").textureStage7, Find<MeshRenderer> ("terrainTextures1").material.mainTexture);
		Assert.Same (Find<GrassTextures> ("grassTextures1").textureStage7, Find<MeshRenderer> ("grassTextures1").material.mainTexture);
		// Stone is a special stage: the bike spawns lower, the regular stageObjects are gone and
		// CreateSpecialStage exists instead.
		Ride ("Stone");
		Assert.Equal (new Vector3 (82.6f, 182.5f), GameObject.Find ("Grand Pappa(Clone)").transform.position);
		Assert.Null (GameObject.Find ("stageObjects"));
		Assert.NotNull (GameObject.Find ("CreateSpecialStage"));
	}

	[Fact]
	public void R2_TerrainAndSpecialStagesAreBuiltFromTheirData ()
	{
		Scenes.Boot ();
		Ride ();
		Vector2[] points = GameObject.Find ("terrainCollider2").GetComponent<EdgeCollider2D> ().points;
		float[] heights = new LoadTerrainTxt ().loadTerrain (2);
		Assert.Equal (4000, points.Length);
		// The first collider point is expected at x 4000, with half the first height read from the
		// same terrain data.
		Assert.Equal (new Vector2 (4000, heights [0] * 0.5f), points [0]);
		Assert.Equal (16000, Find<MeshFilter> ("terrainTextures1").mesh.vertices.Length);
		Assert.Equal (24000, Find<MeshFilter> ("grassTextures1").mesh.triangles.Length);
		Assert.Equal (new Vector3 (20, 20, 0), Find<MeshFilter> ("DrawMesh").mesh.vertices [3]);
		Mesh dev = Find<MeshFilter> ("DrawMeshDev").mesh;
		Assert.Equal (new Vector3 (100, 100, 0), dev.vertices [2]);
		// t takes the values 0 and 3, so the first two triangles of DrawMeshDev are checked; the
		// expression is the z part of the cross product of their two edges.
		for (int t = 0; t < 6; t += 3) {
			Vector3 a = dev.vertices [dev.triangles [t + 1]] - dev.vertices [dev.triangles [t]], b = dev.vertices [dev.triangles [t + 2]] - dev.vertices [dev.triangles [t]];
			Assert.True (a.x * b.y - a.y * b.x < 0);       // clockwise to the camera: a front face
		}
		// German writes decimals with commas, so loading Upland under de-DE checks that positions
		// and scales in the stage data are not read with the current culture.
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo ("de-DE");
		Ride ("Upland");
		// Counts every spawned object whose name ends in "Prefab(Clone)" across the whole stage.
		Assert.Equal (2000, Host.Objects.Count (g => g.name.EndsWith ("Prefab(Clone)")));
		Assert.Equal (new Vector3 (55, 200), Clones ("triangleWoodPrefab") [0].transform.position);
		Assert.Equal (1f, Clones ("boxWoodPrefab") [0].transform.localScale.x);
		Assert.Single (Clones ("energyPrefab"));
		// The invariant culture is set back so later facts parse numbers as before.
		System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;
	}

	[Fact]
	public void R3_PickupsArePlacedAheadAndRemovedBehind ()
	{
		Scenes.Boot ();
		Ride ();
		Frames (10);
		Assert.NotEmpty (Clones ("coin1Prefab"));
		Assert.Empty (Clones ("energyPrefab"));
		// The text gives the distance to the next energy pickup while none is placed yet.
		Assert.Equal ("54m", Text ("Decorations", "energyDistanceText"));
		Assert.Empty (Clones ("damagePrefab"));
		// Jumping ahead makes the coins placed earlier fall behind and be removed, while the gold
		// ahead is placed.
		Trunk.transform.position = new Vector3 (600, 370);
		Frames (10);
		Assert.Empty (Clones ("coin1Prefab"));
		Assert.Single (Clones ("goldPrefab"));
		Trunk.transform.position = new Vector3 (900, 370);
		Frames (20);
		Assert.Single (Clones ("deco3"));
		Ride ("Canyon");
		Trunk.transform.position = new Vector3 (1000, 1491);
		Frames (30);
		// The final 3 is the decimal precision, so a scale near 2 passes.
		Assert.Equal (2, Clones ("square1") [0].transform.localScale.x, 3);
		Assert.Single (Clones ("swing"));
		Trunk.transform.position = new Vector3 (1000200, 1491);     // past the last record
		Frames (30);
		Assert.Empty (Clones ("swing"));
	}

	[Fact]
	public void R4_GasAndBrakeDriveTheRearWheel ()
	{
		Scenes.Boot ();
		Ride ();
		BikeControls controls = Find<BikeControls> ("WorldController");
		Assert.True (controls.gasArrow.activeSelf);
		Rigidbody2D trunk = Trunk.GetComponent<Rigidbody2D> ();
		// Holding D is read as gas: the rear wheel motor turns at -730, torque is added to the
		// trunk and the exhaust emits 50 particles.
		Host.Hold (KeyCode.D);
		Frames (1);
		Assert.True (World.gasButtonDown);
		Assert.False (controls.gasArrow.activeSelf);
		Assert.Equal (-730, trunk.GetComponents<WheelJoint2D> () [0].motor.motorSpeed);
		Assert.Equal (34, trunk.torque);
		Assert.Equal (50, controls.gasSystem.emission.rateOverTime.constant);
		Host.Release (KeyCode.D);
		// A brakes: the motor reverses to 730 and the emission drops to 10.
		Host.Hold (KeyCode.A);
		Frames (1);
		Assert.Equal (730, trunk.GetComponents<WheelJoint2D> () [0].motor.motorSpeed);
		Assert.Equal (10, controls.gasSystem.emission.rateOverTime.constant);
		Host.Release (KeyCode.A);
		// The on-screen gas button method gives the same motor speed as the key.
		controls.gasButtonDown ();
		Frames (1);
		Assert.Equal (-730, trunk.GetComponents<WheelJoint2D> () [0].motor.motorSpeed);
		// After a crash, gas is released and the motor loses all its torque.
		Crash ();
		Frames (1);
		Assert.False (World.gasButtonDown);
		Assert.Equal (0, trunk.GetComponents<WheelJoint2D> () [0].motor.maxMotorTorque);
	}

	[Fact]
	public void R5_TheCameraFollowsZoomsAndTheBackgroundScrolls ()
	{
		Scenes.Boot ();
		Ride ();
		Camera camera = Find<Camera> ("Main Camera");
		// Driving at 20 for 50 frames makes the camera zoom out past size 9 and lead the trunk by
		// 5.5 to 8 units.
		Trunk.GetComponent<Rigidbody2D> ().velocity = new Vector2 (20, 0);
		Frames (50);
		Assert.True (camera.orthographicSize > 9);
		Assert.InRange (camera.transform.position.x - Trunk.transform.position.x, 5.5f, 8);
		MoveCamera move = Find<MoveCamera> ("Main Camera");
		// Parallax worked number: ground1 sits at -11 minus a quarter of the trunk x times 0.12,
		// checked to one decimal.
		Assert.Equal (-11 - Trunk.transform.position.x / 4 * 0.12f, move.ground1.transform.localPosition.x, 1);
		Assert.Equal (camera.transform.position.x, move.backGround.transform.position.x);
		Assert.Equal ("Alps ground1", move.ground1.GetComponent<SpriteRenderer> ().sprite.name);
		Trunk.GetComponent<Rigidbody2D> ().velocity = new Vector2 ();
		// Moving shirtBody 10 units behind the trunk before the crash checks that the camera then
		// moves back from its lead.
		GameObject.Find ("shirtBody").transform.position = Trunk.transform.position + new Vector3 (-10, 0);
		Crash ();
		Assert.True (camera.transform.position.x < Trunk.transform.position.x + camera.orthographicSize - 3 - 3);
		// Holding Z zooms the camera out by one more step.
		Host.Hold (KeyCode.Z);
		float size = camera.orthographicSize;
		Frames (1);
		Assert.True (camera.orthographicSize > size);
	}

	[Fact]
	public void R6_PickupsAddCoinsEnergyAndStrengthAndFade ()
	{
		Scenes.Boot ();
		Ride ("Alps", "Monster");
		Trunk.transform.position = new Vector3 (250, 370);
		Frames (5);
		// Lowering energy and strength first lets each pickup show that it refills its value to
		// 100.
		World.energy = 10;
		World.strength = 10;
		GameObject coin = Clones ("coin5Prefab") [0];
		// coin5Prefab is worth 10 coins; RuleTests lists the other coin values.
		Host.Touch (Trunk, coin, new Vector2 ());
		Host.Touch (Trunk, Clones ("energyPrefab") [0], new Vector2 ());
		Host.Touch (Trunk, Clones ("damagePrefab") [0], new Vector2 ());
		Assert.Equal (10, World.tempCoins);
		Assert.Equal (100, World.energy);
		Assert.Equal (100, World.strength);
		Assert.False (coin.activeSelf);
		// The wrench that was touched grows, fades and is switched off within 15 frames.
		GameObject wrench = Clones ("damagePrefab") [0];
		Frames (5);
		Assert.True (wrench.transform.localScale.x > 1);
		Assert.True (wrench.GetComponent<SpriteRenderer> ().color.a < 1);
		Frames (10);
		Assert.False (wrench.activeSelf);
	}

	[Fact]
	public void R7_ContactsCrashCountWheeliesAndCostStrength ()
	{
		Scenes.Boot ();
		Ride ("Alps", "Custom Bike");
		// Rear wheel alone on the ground counts as a wheelie; at speed 20 for 10 frames about one
		// metre is counted.
		Touch ("terrainCollider1", "rearwheel");
		Trunk.GetComponent<Rigidbody2D> ().velocity = new Vector2 (20, 0);
		Frames (10);
		float wheelie = World.allWheelieMeters;
		Assert.InRange (wheelie, 0.9f, 1.1f);
		// With the front wheel down too, at most 0.11 more metres are added.
		Touch ("terrainCollider1", "frontwheel");
		Frames (10);
		Assert.InRange (World.allWheelieMeters, wheelie, wheelie + 0.11f);
		Host.Untouch (GameObject.Find ("terrainCollider1"), GameObject.Find ("rearwheel"));
		Host.Untouch (GameObject.Find ("terrainCollider1"), GameObject.Find ("frontwheel"));
		Frames (1);
		// A trunk hit with the extra arguments (10, 0) costs 8 strength, from 100 to 92.
		Touch ("trunk", "terrainCollider1", 10, 0);
		Assert.Equal (92, World.strength, 3);
		// The same contact with the colliders in reverse order is not expected to count as a
		// crash.
		Touch ("terrainCollider1", "trunk");
		Frames (1);
		Assert.False (World.playerCrashed);
		// With one strength left, the next hit runs strength out and crashes the rider.
		World.strength = 1;
		Touch ("trunk", "terrainCollider1", 10, 0);
		Frames (1);
		Assert.True (World.strengthOut);
		Assert.True (World.playerCrashed);
		Ride ("Stone");
		// On Stone, a box touching the head crashes the rider.
		Host.Touch (Clones ("boxStonePrefab") [0], GameObject.Find ("head"), new Vector2 ());
		Frames (1);
		Assert.True (World.playerCrashed);
	}

	[Fact]
	public void R8_TheRoundCountsTimeDistanceEnergyAndEnds ()
	{
		Scenes.Boot ();
		Ride ();
		// Time stays at zero while the bike stands before gas is given.
		Frames (10);
		Assert.Equal (0, World.seconds);
		Host.Hold (KeyCode.D);
		Trunk.GetComponent<Rigidbody2D> ().velocity = new Vector2 (4, 0);
		Frames (50);
		// 50 frames at speed 4 are expected to count as about one second and one metre.
		Assert.Equal (1, World.seconds, 1);
		Assert.Equal (1, World.maxMeters, 1);
		// The key is read after WorldController's first step, so 49 steps use fuel.
		Assert.Equal (100 - 5.7f * 1.3f * 0.98f, World.energy, 2);
		// A tiny energy value is used up within one frame, setting energyOut.
		World.energy = 0.01f;
		Frames (1);
		Assert.True (World.energyOut);
		// The round does not finish while the bike still moves; it ends once the bike has stood
		// still for 51 frames.
		Frames (60);
		Assert.False (World.finishScreen.activeSelf);
		Trunk.GetComponent<Rigidbody2D> ().velocity = new Vector2 ();
		Frames (51);
		Assert.True (World.challengeFinished);
		Assert.True (World.finishScreen.activeSelf);
	}

	[Fact]
	public void R9_TheFinishScreenRevealsAndTheRideIsSaved ()
	{
		Scenes.Boot ();
		// The stored best of 210 lets the 450 m ride set a new record.
		PlayerPrefs.SetFloat ("bestRecordAlps", 210);
		Ride ();
		// 82.6 plus 4 × 450 puts the trunk 450 m past the spawn point.
		Trunk.transform.position = new Vector3 (82.6f + 4 * 450, 370);
		Frames (1);
		Crash ();
		FinishScreen finish = World.finishScreen.GetComponent<FinishScreen> ();
		Assert.Equal ("450m", finish.yourDistanceMeters.text);
		Assert.True (finish.goal1CheckedGrey.activeSelf);
		Assert.False (finish.goal1Checked.activeSelf);
		Assert.True (finish.goal2Checked.activeSelf);
		// After 130 frames the reveal is done, and the saved record, ride count, bonus metres and
		// coins are checked.
		Frames (130);
		Assert.True (finish.star2.activeSelf);
		Assert.False (finish.star3.activeSelf);
		Assert.True (finish.bestRecordNotification.color.a > 0);
		Assert.True (finish.buttonPlayAgain.activeSelf);
		Assert.Equal (450, PlayerPrefs.GetFloat ("bestRecordAlps"), 1);
		Assert.Equal (1, PlayerPrefs.GetInt ("countDrive"));
		Assert.Equal (450, PlayerPrefs.GetFloat ("bonusMeters"), 1);
		Assert.Equal (600, PlayerPrefs.GetInt ("coins"));
		// Play again reloads the ride with the new best distance of 450.
		World.ClickPlayAgain ();
		Frames (2);
		Assert.Equal (450, World.bestDistance, 1);
		// The menu opens on the upgrade screen with the saved coins.
		World.ClickMenu ();
		Frames (2);
		Assert.Equal ("Menu", Host.ActiveScene);
		Assert.True (Menu.upgradeScreen.activeSelf);
		Assert.Equal ("600", Text ("UpgradeScreenScript", "coinsText"));
	}

	[Fact]
	public void R10_AChallengeRideRecordsTheRiderAndReplaysTheOpponent ()
	{
		Scenes.Boot ();
		// A challenge with no session starts a ride that records the rider.
		Challenges.onChallengeStarted.Invoke (Challenge ("Alps", "Rival#5678"));
		Frames (3);
		Trunk.GetComponent<Rigidbody2D> ().velocity = new Vector2 (40, 0);
		Frames (20);
		Trunk.GetComponent<Rigidbody2D> ().velocity = new Vector2 ();
		Crash ();
		// The recorded session id is reused as the opponent's ride in the second challenge.
		string session = PlaySession.currentId;
		Assert.False (Prefs.heyplayChallenge);
		World.ClickMenu ();
		Frames (2);
		Challenges.onChallengeStarted.Invoke (Challenge ("Alps", "Rival#5678", session));
		Assert.True (Logged ("Challenge payload loaded"));
		Frames (3);
		Assert.True (World.ghost.activeSelf);
		// The ghost label keeps the rival name only up to the '#', so "Rival#5678" shows as
		// "Rival#".
		Assert.Equal ("Rival#", World.ghostText.GetComponent<TextMesh> ().text);
		Frames (20);
		Assert.True (World.ghost.transform.position.x > 82.6f + 5);
		Assert.StartsWith ("Rival# ", World.opponentPosText.GetComponent<Text> ().text);
		// The ghost is switched off once its recorded ride has ended.
		Frames (100);
		Assert.False (World.ghost.activeSelf);
	}

	[Fact]
	public void R11_BlackTextPutsOneShadowBehindItsText ()
	{
		Scenes.Boot ();
		Ride ();
		Frames (5);
		// Single fails on zero or several copies, so exactly one shadow copy of RideLabel exists.
		GameObject shadow = Host.Objects.Single (g => g.name.StartsWith ("RideLabel("));
		Assert.Equal (GameObject.Find ("RideLabel").transform.position + new Vector3 (10, -10), shadow.transform.position);
		Assert.Equal ("WHEELIE", shadow.GetComponent<Text> ().text);
	}

	[Fact]
	public void R12_CaptureCapabilitiesResponseReadsAndReleasesTheNativeRecord ()
	{
		NativeVideoCapabilities capabilities = new NativeVideoCapabilities { cameraSupported = true };
		// VALID with cameraSupported data creates a live native record to read.
		IntPtr pointer = VideoManager.CreateCaptureCapabilitiesResponse (CommonErrorStatus.ResponseStatus.VALID, capabilities);
		GetCaptureCapabilitiesResponse response = GetCaptureCapabilitiesResponse.FromPointer (pointer);
		Assert.True (response.RequestSucceeded ());
		Assert.Same (capabilities, response.GetData ());
		// Dispose releases the native record; reading the status afterwards throws
		// InvalidOperationException.
		response.Dispose ();
		Assert.False (VideoManager.IsLive (pointer));
		Assert.Throws<InvalidOperationException> (() => response.GetStatus ());
		// A timeout status reads as a failed request even without data.
		IntPtr failed = VideoManager.CreateCaptureCapabilitiesResponse (CommonErrorStatus.ResponseStatus.ERROR_TIMEOUT, null);
		Assert.False (GetCaptureCapabilitiesResponse.FromPointer (failed).RequestSucceeded ());
		// A zero pointer yields no response object.
		Assert.Null (GetCaptureCapabilitiesResponse.FromPointer (IntPtr.Zero));
	}
}
