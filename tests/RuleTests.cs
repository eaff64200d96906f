/*
 * Checks the game's rules one at a time on a booted game: what stays unlocked, how tuning levels
 * change energy use, damage and torque, prices, pickup values, coin multipliers, goals, the finish
 * screen timing and reward routing. Facts set PlayerPrefs or use Save, ride and advance frames,
 * then compare World, Prefs, screen texts or spawned clones with worked numbers.
 */
using System.Linq;
using FyberPlugin;
using UnitySocial;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class RuleTests
{
	/// <summary>
	/// Matches instantiated copies by exact name, as in RideTests.
	/// </summary>
	static GameObject[] Clones (string prefab) => Host.Objects.Where (g => g.name == prefab + "(Clone)").ToArray ();

	[Fact]
	public void FirstBikeAndStageAreAlwaysUnlockedAndStarsComeFromRecords ()
	{
		Scenes.Boot ();
		// Saved locks on the first bike and stage are ignored on Load, while a saved 0 unlocks
		// bike 3.
		PlayerPrefs.SetInt ("Grand PappaLocked", 1);
		PlayerPrefs.SetInt ("stage0Locked", 1);
		PlayerPrefs.SetInt ("MonsterLocked", 0);
		PlayerPrefs.SetFloat ("bestRecordAlps", 750);
		PlayerPrefs.SetFloat ("bestRecordGreece", 1000);
		PlayerPrefs.SetFloat ("bestRecordRock", 399);
		PlayerPrefs.SetFloat ("bestRecordCanyon", 800);
		Prefs.Load ();
		Assert.False (Prefs.bikeLocked [0]);
		Assert.False (Prefs.stageLocked [0]);
		Assert.False (Prefs.bikeLocked [3]);
		Assert.True (Prefs.bikeLocked [2]);
		// The expected star total is one term per record set above, in the same order.
		Assert.Equal (3 + 2 + 0 + 1, Prefs.GetStarsQuantity ());
		// An unknown stage name yields 0, as does an unknown bike selection.
		Assert.Equal (0, Prefs.GetStageNumber ("Moon"));
		Prefs.bikeselection = "Unicycle";
		Assert.Equal (0, Prefs.GetBikeId ());
	}

	[Fact]
	public void BikeTuningSetsEnergyUseAndDamage ()
	{
		Scenes.Boot ();
		// Energy level 5 gives an energy multiplier of 5.2.
		Save (p => p.energyLevel = 5);
		Ride ();
		Assert.Equal (5.2f, World.energyMultiplier, 3);
		// Grand Pappa takes no strength loss from this damage.
		World.AddDamage (8);
		Assert.Equal (100, World.strength);
		Save (p => {
			p.bikeselection = "Custom Bike";
			p.strengthLevel = 5;
		});
		Ride ("Alps", "Custom Bike");
		// With strength level 5, the Custom Bike loses 6 of 10 damage, but only 3 during a
		// wheelie: 100, then 94, then 91.
		World.AddDamage (10);
		Assert.Equal (94, World.strength, 3);
		Touch ("terrainCollider1", "rearwheel");
		Frames (2);
		World.AddDamage (10);
		Assert.Equal (91, World.strength, 3);
	}

	[Fact]
	public void TorqueIsReducedOnceWhenTheBestIsPassedAndCompounds ()
	{
		Scenes.Boot ();
		// A best of 1 m is passed as soon as the trunk moves 2 m ahead.
		PlayerPrefs.SetFloat ("bestRecordAlps", 1);
		Ride ("Alps", "Retro Rider");
		Rigidbody2D trunk = Trunk.GetComponent<Rigidbody2D> ();
		Host.Hold (KeyCode.D);
		Frames (1);
		float before = trunk.torque;
		Frames (1);
		// Gas adds 27 torque per frame before the best is passed.
		Assert.Equal (27, trunk.torque - before, 3);
		Trunk.transform.position = new Vector3 (82.6f + 8, 370);
		Frames (2);
		before = trunk.torque;
		Frames (1);
		// Passing the best scales torque by 0.9 × 0.95 = 0.855, applied once.
		Assert.Equal (27 * 0.9f * 0.95f, trunk.torque - before, 3);
		Find<BikeControls> ("WorldController").SetTrunkTorque ();
		before = trunk.torque;
		Frames (1);
		// Calling SetTrunkTorque again applies 0.855 again: 27 × 0.855 × 0.855 ≈ 19.74.
		Assert.Equal (27 * 0.855f * 0.855f, trunk.torque - before, 3);
	}

	[Fact]
	public void UpgradePricesFollowTheBikeAndLevel ()
	{
		Scenes.Boot ();
		Save (p => {
			p.bikeselection = "Monster";
			p.powerLevel = 2;
			p.energyLevel = 10;
		});
		Open ("upgradeScreen");
		// Prices are formatted with thousands separators; a maxed level shows "FULL" and opening
		// its upgrade window does nothing.
		Assert.Equal ("COST 2,479", Text ("UpgradeScreenScript", "costPowerText"));
		Assert.Equal ("FULL", Text ("UpgradeScreenScript", "costEnergyText"));
		Assert.Equal ("COST 899", Text ("UpgradeScreenScript", "costStrengthText"));
		Find<UpgradeScreenScript> ("UpgradeScreenScript").ClickSelectUpgrade ("Fuel");
		Assert.False (Shown ("UpgradeScreenScript", "windowUpgrade"));
	}

	[Fact]
	public void WheeliesHalveEnergyUse ()
	{
		Scenes.Boot ();
		Ride ();
		Host.Hold (KeyCode.D);
		Touch ("terrainCollider1", "rearwheel");
		Frames (2);
		float energy = World.energy;
		Frames (10);
		float wheelieUse = energy - World.energy;
		Touch ("terrainCollider1", "frontwheel");
		Frames (1);
		energy = World.energy;
		Frames (10);
		// The energy used in 10 frames with both wheels down is twice the use during a wheelie.
		Assert.Equal (2 * wheelieUse, energy - World.energy, 3);
	}

	[Fact]
	public void TheHighestMultiplierWithRidesLeftIsUsedAndGoalsPayOnce ()
	{
		Scenes.Boot ();
		Save (p => {
			// Only the x8 multiplier is used and spent: its rides go from 3 to 2 while x2 keeps 2,
			// so 20 coins pay 160.
			p.coinMultiX8 = 3;
			p.coinMultiX2 = 2;
			p.stageLocked [4] = false;
		});
		PlayerPrefs.SetFloat ("bestRecordWinter", 950);
		Ride ("Winter");
		World.AddCoins (20);
		// 2200 m on Winter earns goals 2 to 4 but not goal 1, paying 7000 and 10000 on top of the
		// 160 coins and unlocking bike 8.
		Trunk.transform.position = new Vector3 (82.6f + 4 * 2200, 1490);
		Frames (1);
		Crash ();
		Assert.Equal (8 * 20, World.tempCoins);
		Assert.False (World.earnedGoal1);
		Assert.True (World.earnedGoal2 && World.earnedGoal3 && World.earnedGoal4);
		Prefs.Load ();
		Assert.Equal (2, Prefs.coinMultiX8);
		Assert.Equal (2, Prefs.coinMultiX2);
		Assert.Equal (8 * 20 + 7000 + 10000, Prefs.coins);
		Assert.False (Prefs.bikeLocked [8]);
		Assert.Equal (1, Prefs.goalAwardOwned [4]);
	}

	[Fact]
	public void ALowerDistanceKeepsTheRecordAndShowsNoNotice ()
	{
		Scenes.Boot ();
		PlayerPrefs.SetFloat ("bestRecordAlps", 210);
		Ride ();
		// 100 m stays under the best of 210, so no star, no notice and the stored record is kept.
		Trunk.transform.position = new Vector3 (82.6f + 4 * 100, 370);
		Frames (1);
		Crash ();
		Frames (120);
		FinishScreen finish = World.finishScreen.GetComponent<FinishScreen> ();
		Assert.Equal (0, finish.bestRecordNotification.color.a);
		Assert.False (finish.star1.activeSelf);
		Assert.Equal (210, PlayerPrefs.GetFloat ("bestRecordAlps"));
	}

	[Fact]
	public void FinishScreenRevealsInTime ()
	{
		Scenes.Boot ();
		Ride ();
		Trunk.transform.position = new Vector3 (82.6f + 4 * 450, 370);
		Frames (1);
		Crash ();
		FinishScreen finish = World.finishScreen.GetComponent<FinishScreen> ();
		// After 8 frames the headers are just fading in while the metres stay hidden.
		Frames (8);
		Assert.InRange (finish.yourDistanceHeader.color.a, 0.04f, 0.1f);
		Assert.InRange (finish.yourWheelieHeader.color.a, 0.04f, 0.1f);
		Assert.Equal (0, finish.yourDistanceMeters.color.a);
		Assert.False (finish.star1.activeSelf);
		Frames (30);
		Assert.True (finish.yourWheelieMeters.color.a > 0 && finish.yourWheeliePercent.color.a > 0);
		Assert.True (finish.star1.activeSelf);
		// A star appears large and shrinks to about full size over the next 30 frames.
		Assert.InRange (finish.star1.transform.localScale.x, 2.2f, 2.5f);
		Assert.False (finish.star2.activeSelf);
		Frames (30);
		Assert.InRange (finish.star1.transform.localScale.x, 1, 1.1f);
		Assert.True (finish.star2.activeSelf);
		Assert.False (finish.goal1.activeSelf);
		Frames (30);
		Assert.True (finish.goal1.activeSelf);
		Assert.False (finish.buttonPlayAgain.activeSelf);
	}

	[Fact]
	public void GoldBehindTheRecordAndWrenchesInAChallengeAreLeftOut ()
	{
		Scenes.Boot ();
		PlayerPrefs.SetFloat ("bestRecordAlps", 200);
		Ride ("Alps", "Monster");
		// x 401 is about 80 m past the spawn point, short of the best of 200, so no gold is placed
		// behind the record while wrenches still are.
		Trunk.transform.position = new Vector3 (401, 370);
		Frames (20);
		Assert.Empty (Clones ("goldPrefab"));
		Assert.NotEmpty (Clones ("damagePrefab"));
		Assert.Equal ("99m", Text ("Decorations", "damageDistanceText"));
		World.ClickMenu ();
		Frames (2);
		// In a challenge ride no wrenches are placed.
		Challenges.onChallengeStarted.Invoke (Challenge ("Alps", "Rival#5678"));
		Frames (3);
		Trunk.transform.position = new Vector3 (400, 370);
		Frames (10);
		Assert.Empty (Clones ("damagePrefab"));
	}

	[Fact]
	public void CoinTagsPayTheirAmountsOnlyBeforeACrash ()
	{
		Scenes.Boot ();
		Ride ();
		var amounts = new[] { ("coin1Prefab", 5), ("coin5Prefab", 10), ("coin10Prefab", 20), ("coin15Prefab", 50), ("coin20Prefab", 80), ("coin25Prefab", 100), ("coin30Prefab", 150), ("goldPrefab", 500) };
		Decorations decorations = Find<Decorations> ("Decorations");
		// The pickups pay 5+10+20+50+80+100+150+500 = 915 coins in all.
		foreach (var (prefab, amount) in amounts) {
			int before = World.tempCoins;
			GameObject pickup = (GameObject)typeof (Decorations).GetField (prefab).GetValue (decorations);
			Host.Touch (Trunk, Object.Instantiate (pickup), new Vector2 ());
			Assert.Equal (before + amount, World.tempCoins);
		}
		// After a crash a coin30 pickup pays nothing, so the total stays 915.
		World.PlayerCrashed ();
		Host.Touch (Trunk, Object.Instantiate (decorations.coin30Prefab), new Vector2 ());
		Assert.Equal (915, World.tempCoins);
	}

	[Fact]
	public void SpecialStagesChooseTheirBoxesByStageAndType ()
	{
		Scenes.Boot ();
		Ride ("Stone");
		// Stone uses stone boxes for every type and places one gold and no wood boxes.
		Assert.Equal (1930, Clones ("boxStonePrefab").Length);
		Assert.Equal (40, Clones ("boxStonedynamicPrefab").Length);
		Assert.Equal (20, Clones ("triangleStonePrefab").Length);
		Assert.Single (Clones ("goldPrefab"));
		Assert.Empty (Clones ("boxWoodPrefab"));
	}

	[Fact]
	public void AMissingLanguageFileShowsTheKeysAsWritten ()
	{
		Scenes.Boot ();
		// With no file for "xx", keys come back unchanged and the manager still reports ready.
		Menu.SetLanguage ("xx");
		Assert.Equal ("COINS", LocalizationManager.instance.GetLocalizedValue ("COINS"));
		Assert.True (LocalizationManager.instance.GetIsReady ());
	}

	[Fact]
	public void RewardsAreRoutedByVideoProduct ()
	{
		Scenes.Boot (RuntimePlatform.Android);
		Save (p => p.coins = 100);
		Open ("upgradeScreen");
		FyberManager fyber = FyberManager.Instance ();
		// Any product other than the free upgrade pays no coins, and only the text shows the
		// press.
		fyber.videoProduct = "somethingElse";
		fyber.ShowVideo ();
		Frames (2);
		Assert.Equal (100, PlayerPrefs.GetInt ("coins"));
		Assert.Equal ("Pressed", fyber.text.text);
		Find<UpgradeScreenScript> ("UpgradeScreenScript").OpenFreeUpgradeWindow ("Traction");
		// The free upgrade video sets its product name, and one frame later the Traction upgrade
		// raises the tires level of the current bike.
		Find<UpgradeScreenScript> ("UpgradeScreenScript").ClickFreeUpgradeVideo ();
		Assert.Equal ("freeUpgrade", fyber.videoProduct);
		Frames (1);
		Assert.Equal (1, PlayerPrefs.GetInt ("tiresGrand Pappa"));
	}
}
