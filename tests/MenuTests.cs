/*
 * Drives the menu scene as a player would, one xUnit fact per feature. Every fact starts with
 * Scenes.Boot, writes saved progress through Play.Save, opens screens and presses buttons. It then
 * checks shown objects, label texts, PlayerPrefs values and log lines. Store purchases end in
 * failure unless UnityPurchasing.TestMarkPaid marked that product first. The daily bonus is moved
 * to a new day through TimeServer.Days.
 */
using System.Linq;
using GooglePlayGames;
using KHD;
using UnitySocial;
using UnitySocial.Entities;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

public class MenuTests
{
	/// <summary>
	/// Each read searches the scene again, so none of these four keeps a component from a scene
	/// that has since been reloaded.
	/// </summary>
	static BikeScreenScript BikeScreen => Find<BikeScreenScript> ("BikeScreenScript");
	static UpgradeScreenScript UpgradeScreen => Find<UpgradeScreenScript> ("UpgradeScreenScript");
	static StageScreenScript StageScreen => Find<StageScreenScript> ("StageScreenScript");
	static CoinStoreScreenScript CoinStore => Find<CoinStoreScreenScript> ("CoinStoreScreenScript");

	/// <summary>
	/// A first tap selects a bike and shows its name, unlock price, coins per metre and lock. A
	/// second tap on an unlocked bike goes on to the upgrade screen. Grand Pappa shows no big lock,
	/// so it is unlocked on a fresh save.
	/// </summary>
	[Fact]
	public void M1_BikeScreenShowsATappedBikeAndGoesOn ()
	{
		Scenes.Boot ();
		Tap ("Retro Rider");
		Assert.Equal ("Retro Rider", Text ("BikeScreenScript", "bikeNameText"));
		Assert.Equal ("1,600", Text ("BikeScreenScript", "unlockPriceText"));
		Assert.Equal ("2/m", Text ("BikeScreenScript", "wheelieCoinsText"));
		Assert.True (Shown ("BikeScreenScript", "bigLock"));
		Assert.True (BikeScreen.lockImage [1].activeSelf);
		// With the pointer moved 40 units between down and up, the press is not taken as a tap, so
		// Retro Rider stays selected.
		Tap ("Grand Pappa", 40);
		Assert.Equal ("Retro Rider", Text ("BikeScreenScript", "bikeNameText"));
		Tap ("Grand Pappa");
		Assert.False (Shown ("BikeScreenScript", "bigLock"));
		Tap ("Grand Pappa");
		Assert.True (Menu.upgradeScreen.activeSelf);
		Assert.False (Menu.bikeScreen.activeSelf);
		Open ("bikeScreen");
		// The scroll is eased over several frames; after 30 it has reached the right end, 1.
		BikeScreen.MoveRightScrollbar ();
		Frames (30);
		Assert.Equal (1f, BikeScreen.scrollRect.horizontalNormalizedPosition);
	}

	/// <summary>
	/// Tapping a locked bike twice opens its unlock window. With no coins, the 1,600 price is the
	/// whole shortfall and only Buy Coins shows. With 2000 coins, Unlock shows and leaves 2000 −
	/// 1600 = 400.
	/// </summary>
	[Fact]
	public void M2_UnlockABikeWithCoinsOrSeeTheShortfall ()
	{
		Scenes.Boot ();
		Tap ("Retro Rider");
		Tap ("Retro Rider");
		Assert.True (Shown ("BikeScreenScript", "unlockWindow"));
		Assert.Equal ("You need 1,600 more coins.", Text ("BikeScreenScript", "youNeedCoinsText"));
		Assert.True (Shown ("BikeScreenScript", "unlockWindowButtonBuyCoins"));
		Assert.False (Shown ("BikeScreenScript", "unlockWindowButtonUnlock"));
		BikeScreen.ClickUnlockCancel ();
		Assert.False (Shown ("BikeScreenScript", "unlockWindow"));
		Save (p => p.coins = 2000);
		// Reopened so the screen reads the coins just saved.
		Open ("bikeScreen");
		Tap ("Retro Rider");
		Tap ("Retro Rider");
		Assert.True (Shown ("BikeScreenScript", "unlockWindowButtonUnlock"));
		BikeScreen.ClickUnlock ();
		// Reloaded from PlayerPrefs so the asserts check what ClickUnlock saved, not values still
		// held in memory.
		Prefs.Load ();
		Assert.False (Prefs.bikeLocked [1]);
		Assert.Equal (400, Prefs.coins);
		Assert.Equal ("400", Text ("BikeScreenScript", "coinsText"));
		// Now unlocked and already selected, one tap is enough to go on to the upgrade screen.
		Tap ("Retro Rider");
		Assert.True (Menu.upgradeScreen.activeSelf);
	}

	/// <summary>
	/// On Android, Road Fighter is bought through the store. Its first tap shows a buy button, and
	/// the second opens the unlock window with another. An unpaid purchase logs the failure, and
	/// bike 10 stays locked.
	/// </summary>
	[Fact]
	public void M3_RoadFighterIsBoughtOnlyWhenTheStoreIsPaid ()
	{
		Scenes.Boot (RuntimePlatform.Android);
		Tap ("Road Fighter");
		Assert.True (Shown ("BikeScreenScript", "buyNowButton2"));
		Tap ("Road Fighter");
		Assert.True (Shown ("BikeScreenScript", "buyNowButton"));
		Assert.True (Shown ("BikeScreenScript", "unlockWindow"));
		BikeScreen.BuyRoadFighter ();
		Assert.True (Logged ("Purchasing product asychronously: 'road_fighter'"));
		Assert.True (Logged ("OnPurchaseFailed: FAIL. Product: 'road_fighter'"));
		Assert.True (Prefs.bikeLocked [10]);
		// Only the next purchase of road_fighter is paid. The store hands the product to
		// ProcessPurchase, which unlocks bike 10 and closes the window.
		UnityPurchasing.TestMarkPaid ("road_fighter");
		BikeScreen.BuyRoadFighter ();
		Prefs.Load ();
		Assert.False (Prefs.bikeLocked [10]);
		Assert.False (Shown ("BikeScreenScript", "unlockWindow"));
	}

	/// <summary>
	/// Escape takes effect on the frame after it is pressed and released. Cancel closes the exit
	/// window. Yes asks the host to quit, even though it is called here after the window was
	/// closed.
	/// </summary>
	[Fact]
	public void M4_EscapeOpensTheExitWindow ()
	{
		Scenes.Boot ();
		Host.Hold (KeyCode.Escape);
		Host.Release (KeyCode.Escape);
		Frames (1);
		Assert.True (Shown ("BikeScreenScript", "exitWindow"));
		BikeScreen.ClickExitCancel ();
		Assert.False (Shown ("BikeScreenScript", "exitWindow"));
		BikeScreen.ClickExitYes ();
		Assert.True (Host.QuitRequested);
	}

	/// <summary>
	/// On a fresh save, the Power help arrow shows and Strength reads Not available, so selecting
	/// it opens no window. Traction level 1 costs 49, so 1000 − 49 = 951 coins remain. The level is
	/// stored per bike under tiresGrand Pappa, the bar grows to 14 and the wheel friction becomes
	/// 0.169.
	/// </summary>
	[Fact]
	public void M5_UpgradeScreenBuysALevel ()
	{
		Scenes.Boot ();
		Save (p => p.coins = 1000);
		Open ("upgradeScreen");
		Assert.True (Shown ("UpgradeScreenScript", "helpArrowPower"));
		Assert.Equal ("Not available", Text ("UpgradeScreenScript", "costStrengthText"));
		UpgradeScreen.ClickSelectUpgrade ("Strength");
		Assert.False (Shown ("UpgradeScreenScript", "windowUpgrade"));
		UpgradeScreen.ClickSelectUpgrade ("Traction");
		Assert.Equal ("Better grip of tires.", Text ("UpgradeScreenScript", "windowUpgradeDescriptionText"));
		Assert.Equal ("COST: 49", Text ("UpgradeScreenScript", "windowCostText"));
		UpgradeScreen.ClickAddUpgrade (1);
		Assert.Equal (1, PlayerPrefs.GetInt ("tiresGrand Pappa"));
		Assert.Equal (951, PlayerPrefs.GetInt ("coins"));
		Assert.Equal (14, ((RectTransform)UpgradeScreen.tiresBar.transform).sizeDelta.x);
		Assert.Equal (0.169f, UpgradeScreen.wheelMaterial.friction, 4);
		// The rear wheel in the ride carries the same friction, so the upgrade reaches the
		// physics.
		Ride ();
		Assert.Equal (0.169f, GameObject.Find ("rearwheel").GetComponent<Collider2D> ().sharedMaterial.friction, 4);
		World.ClickMenu ();
		Frames (2);
		// With 10 coins, Power cannot be bought: the need-coins window opens and the level stays
		// 0.
		Save (p => p.coins = 10);
		Open ("upgradeScreen");
		UpgradeScreen.ClickSelectUpgrade ("Power");
		UpgradeScreen.ClickAddUpgrade (1);
		Assert.True (Shown ("UpgradeScreenScript", "windowNeedCoins"));
		Assert.Equal ("You need 49 more coins.", Text ("UpgradeScreenScript", "needCoinsText"));
		Assert.Equal (0, PlayerPrefs.GetInt ("powerGrand Pappa"));
		// On Custom Bike with 5000 coins, Strength is priced, at 649, where Grand Pappa showed it
		// as not available.
		Save (p => {
			p.bikeselection = "Custom Bike";
			p.coins = 5000;
		});
		Open ("upgradeScreen");
		Assert.True (Shown ("UpgradeScreenScript", "helpArrowPower"));
		Assert.Equal ("COST 649", Text ("UpgradeScreenScript", "costStrengthText"));
	}

	/// <summary>
	/// On the default boot platform, both bonus videos pay at once. 250 metres reach the 200 m
	/// goal, so the drive bonus shows. The daily video grants one 2X ride. The drive video adds 100
	/// coins and hides the drive bonus.
	/// </summary>
	[Fact]
	public void M6_DailyAndDriveBonusesAreGrantedAtOnceOnADesktop ()
	{
		Scenes.Boot ();
		Save (p => p.bonusMeters = 250);
		Open ("upgradeScreen");
		Assert.True (Shown ("UpgradeScreenScript", "driveBonus"));
		Assert.Equal ("250m/\n200m", Text ("UpgradeScreenScript", "driveBonusGoalText"));
		UpgradeScreen.ClickDailyBonusVideo ();
		Assert.Equal (1, PlayerPrefs.GetInt ("coinMultiX2"));
		Assert.Equal ("You got 2X coins for 1 ride!", UpgradeScreen.windowGetDailyBonus.transform.Find ("GetCoinsText").GetComponent<Text> ().text);
		UpgradeScreen.ClickDriveBonusVideo ();
		Assert.Equal (100, PlayerPrefs.GetInt ("coins"));
		Assert.True (UpgradeScreen.windowGetDriveBonus.activeSelf);
		Assert.False (Shown ("UpgradeScreenScript", "driveBonus"));
		// Reloading the menu scene shows that the claimed drive bonus stays hidden from saved
		// state.
		SceneManager.LoadScene ("Menu");
		Frames (2);
		Open ("upgradeScreen");
		Assert.False (Shown ("UpgradeScreenScript", "driveBonus"));
	}

	/// <summary>
	/// The daily bonus depends on the day the time server reports. On the first day, no
	/// not-available window opens, and after a crashed ride no daily bonus is offered. With the
	/// server one day on, it is offered in the first pass, claimed, and not offered in the second
	/// pass on that same day.
	/// </summary>
	[Fact]
	public void M6_TheDailyBonusIsOfferedOnceOnANewDay ()
	{
		Scenes.Boot ();
		Frames (1);
		Open ("upgradeScreen");
		foreach (string window in new[] { "windowDailyBonusNotAvailable", "windowMeterBonusNotAvailable", "windowGetDriveBonus" })
			Assert.False (Shown ("UpgradeScreenScript", window));
		Ride ();
		Crash ();
		World.ClickMenu ();
		Frames (2);
		Assert.False (Shown ("UpgradeScreenScript", "dailyBonus"));
		TimeServer.Days = 1;
		// Leaving a ride unfinished opens the menu on the bike screen, which asks the time.
		for (int day = 0; day < 2; day++) {
			Ride ();
			World.ClickMenu ();
			// Three frames pass so the bike screen's time request is answered before the upgrade
			// screen is opened.
			Frames (3);
			Open ("upgradeScreen");
			Assert.Equal (day == 0, Shown ("UpgradeScreenScript", "dailyBonus"));
			UpgradeScreen.ClickDailyBonusVideo ();
		}
	}

	/// <summary>
	/// With countDrive at 10 and the game screen as origin, the menu opens on the upgrade screen
	/// with Power marked FREE. The free video grants Power level 1 to the selected bike, and coins
	/// stay 0.
	/// </summary>
	[Fact]
	public void M7_FreeUpgradeIsOfferedEveryTenthRide ()
	{
		Scenes.Boot ();
		Save (p => {
			p.countDrive = 10;
			p.fromGameScreen = 1;
		});
		SceneManager.LoadScene ("Menu");
		Frames (1);
		Assert.True (Menu.upgradeScreen.activeSelf);
		Assert.Equal ("FREE!", Text ("UpgradeScreenScript", "costPowerText"));
		UpgradeScreen.ClickSelectUpgrade ("Power");
		Assert.True (Shown ("UpgradeScreenScript", "windowFreeUpgrade"));
		UpgradeScreen.ClickFreeUpgradeVideo ();
		Assert.Equal (1, PlayerPrefs.GetInt ("powerGrand Pappa"));
		Assert.Equal (0, PlayerPrefs.GetInt ("coins"));
	}

	/// <summary>
	/// Custom Bike is unlocked with 14000 coins, then ridden and crashed twice, which brings up the
	/// special offer of 18,000 coins. With all four levels at 4, the upgrade screen offers Road
	/// Fighter. Its buy button shows the bike on the bike screen. Next there stays on that screen,
	/// and the saved selection remains Custom Bike.
	/// </summary>
	[Fact]
	public void M8_SpecialOfferTwoRidesAfterAnUnlockAndRoadFighterOffer ()
	{
		Scenes.Boot ();
		Save (p => {
			p.coins = 14000;
			p.countDrive = 3;
		});
		Open ("bikeScreen");
		Tap ("Custom Bike");
		Tap ("Custom Bike");
		BikeScreen.ClickUnlock ();
		for (int ride = 0; ride < 2; ride++) {
			Open ("bikeScreen");
			BikeScreen.ClickNext ();
			Ride ("Alps", "Custom Bike");
			Crash ();
			World.ClickMenu ();
			Frames (2);
		}
		Assert.True (Shown ("UpgradeScreenScript", "windowSpecialOffer"));
		Assert.Equal ("18,000", Text ("UpgradeScreenScript", "specialOfferCoinsText"));
		// The chained assignment sets all four upgrade levels to 4.
		Save (p => p.powerLevel = p.tiresLevel = p.energyLevel = p.strengthLevel = 4);
		Open ("upgradeScreen");
		Assert.True (Shown ("UpgradeScreenScript", "windowBuyRoadFighter"));
		UpgradeScreen.BuyRoadFighter ();
		Assert.True (Menu.bikeScreen.activeSelf);
		Assert.Equal ("Road Fighter", Text ("BikeScreenScript", "bikeNameText"));
		BikeScreen.ClickNext ();
		Assert.True (Menu.bikeScreen.activeSelf);
		Assert.Equal ("Custom Bike", PlayerPrefs.GetString ("bikeselection"));
	}

	/// <summary>
	/// A 250 m best record on Alps shows on the stage screen and earns the first goal star. Picking
	/// Greece shows its name, the 5,000 price and the lock. It also puts background image 1 in the
	/// fading background, which is fully opaque after 30 frames.
	/// </summary>
	[Fact]
	public void M9_StageScreenShowsTheSelectedStage ()
	{
		Scenes.Boot ();
		PlayerPrefs.SetFloat ("bestRecordAlps", 250);
		Open ("stageScreen");
		Assert.Equal ("250 m", Text ("StageScreenScript", "bestRecordText"));
		Assert.True (Shown ("StageScreenScript", "goalStars1"));
		StageScreen.clickStage ("Greece");
		Assert.Equal ("Greece", Text ("StageScreenScript", "stageNameText"));
		Assert.Equal ("5,000", Text ("StageScreenScript", "unlockPriceText"));
		Assert.True (Shown ("StageScreenScript", "bigLock"));
		Assert.Same (StageScreen.backgroundImages [1], StageScreen.fadingBg.sprite);
		Frames (30);
		Assert.True (StageScreen.fadingBg.color.a >= 1);
		// The goal window lists Greece's goals: 1000m for the second and 1600 coins for the third.
		StageScreen.ClickGoalsButton ();
		Assert.Equal ("GOALS for Greece", Text ("StageScreenScript", "goalWindowHeaderText"));
		Assert.Equal ("1000m", Text ("StageScreenScript", "goalMetersText2"));
		Assert.Equal ("1600 COINS", Text ("StageScreenScript", "goalCoinsText3"));
		StageScreen.MoveRightScrollbar ();
		Frames (30);
		Assert.Equal (1f, StageScreen.scrollRect.horizontalNormalizedPosition);
	}

	/// <summary>
	/// Greece costs 5000. With 1200 coins, 5000 − 1200 = 3,800 are missing and Buy Coins shows.
	/// With 6000 coins, Unlock shows and leaves 6000 − 5000 = 1000.
	/// </summary>
	[Fact]
	public void M10_UnlockAStageWithCoinsOrSeeTheShortfall ()
	{
		Scenes.Boot ();
		Save (p => p.coins = 1200);
		Open ("stageScreen");
		StageScreen.clickStage ("Greece");
		StageScreen.clickStage ("Greece");
		Assert.Equal ("You need 3,800 more coins.", Text ("StageScreenScript", "youNeedCoinsText"));
		Assert.True (Shown ("StageScreenScript", "buttonBuyCoins"));
		StageScreen.ClickUnlockCancel ();
		Save (p => p.coins = 6000);
		Open ("stageScreen");
		StageScreen.clickStage ("Greece");
		Assert.True (Shown ("StageScreenScript", "buttonUnlock"));
		StageScreen.ClickUnlock ();
		Prefs.Load ();
		// Index 1 of stageLocked is Greece.
		Assert.False (Prefs.stageLocked [1]);
		Assert.Equal (1000, Prefs.coins);
		Assert.False (Shown ("StageScreenScript", "bigLock"));
	}

	/// <summary>
	/// With no rides counted, Play opens the tutorial and hides the top panel, and the tutorial's
	/// Play reaches GameRunning a frame later. After a fresh boot with countDrive 3, Play goes
	/// straight into the ride.
	/// </summary>
	[Fact]
	public void M11_PlayOpensTheTutorialInTheFirstRidesThenTheRide ()
	{
		Scenes.Boot ();
		Open ("stageScreen");
		StageScreen.ClickPlay ();
		Assert.True (Menu.tutorialScreen.activeSelf);
		Assert.False (Menu.panelTop.activeSelf);
		Frames (1);
		Find<TutorialScreenScript> ("TutorialScreenScript").ClickPlay ();
		Frames (1);
		Assert.Equal ("GameRunning", Host.ActiveScene);
		Scenes.Boot ();
		Save (p => p.countDrive = 3);
		Open ("stageScreen");
		StageScreen.ClickPlay ();
		Frames (1);
		Assert.Equal ("GameRunning", Host.ActiveScene);
	}

	/// <summary>
	/// The rate window shows at 11 rides and not again once rated; on the default boot it links the
	/// App Store page. On Android, with one prompt already shown and 21 rides, it shows again,
	/// raises rateOpened to 2 and links Google Play.
	/// </summary>
	[Fact]
	public void M12_RatePromptAfterTenAndTwentyRides ()
	{
		Scenes.Boot ();
		Save (p => p.countDrive = 11);
		Open ("stageScreen");
		Assert.True (Shown ("StageScreenScript", "rateWindow"));
		StageScreen.ClickRate ();
		Assert.False (Shown ("StageScreenScript", "rateWindow"));
		Assert.True (Logged ("OpenURL: https://itunes.apple.com/us/app/wheelie-racing"));
		Open ("stageScreen");
		Assert.False (Shown ("StageScreenScript", "rateWindow"));
		Scenes.Boot (RuntimePlatform.Android);
		Save (p => {
			p.countDrive = 21;
			p.rateOpened = 1;
		});
		Open ("stageScreen");
		Assert.True (Shown ("StageScreenScript", "rateWindow"));
		Assert.Equal (2, PlayerPrefs.GetInt ("rateOpened"));
		Frames (1);
		StageScreen.ClickRate ();
		Assert.True (Logged ("OpenURL: https://play.google.com/store/apps/details?id=com.example.wheelie"));
	}

	/// <summary>
	/// coins_multiplier4 sells an 8x multiplier for 20 races. Unpaid, it logs a failure and stores
	/// nothing. Paid, coinMultiX8 holds 20 rides, countIAP counts 1, a FirstIAP event is sent and
	/// the menu label shows it. The two Test buttons grant 500 coins and one 2X ride without the
	/// store.
	/// </summary>
	[Fact]
	public void M13_CoinStoreSellsMultipliersOnlyWhenPaid ()
	{
		Scenes.Boot ();
		Open ("coinStoreScreen");
		CoinStore.OpenBuyMultiplierWindow ("coins_multiplier4");
		Assert.Equal ("Boost the coin income 8x \n for next 20 races!", CoinStore.buyMultiplierText.text);
		CoinStore.ClickBuyCoins ();
		Assert.True (Logged ("OnPurchaseFailed"));
		Assert.Equal (0, PlayerPrefs.GetInt ("coinMultiX8"));
		UnityPurchasing.TestMarkPaid ("coins_multiplier4");
		CoinStore.OpenBuyMultiplierWindow ("coins_multiplier4");
		CoinStore.ClickBuyCoins ();
		Assert.Equal (20, PlayerPrefs.GetInt ("coinMultiX8"));
		Assert.Equal (1, PlayerPrefs.GetInt ("countIAP"));
		Assert.Contains (FlurryAnalytics.Instance.events, e => e.name == "FirstIAP");
		Assert.Equal ("8X COINS\n20 RIDES", Text ("MenuController", "coinMultiplierText"));
		CoinStore.ClickBuyCoinsTest (500);
		Assert.Equal (500, PlayerPrefs.GetInt ("coins"));
		CoinStore.ClickBuyCoinsMultiplierTest ();
		Assert.Equal (1, PlayerPrefs.GetInt ("coinMultiX2"));
		CoinStore.ClickBack ();
		Assert.True (Menu.bikeScreen.activeSelf);
		Assert.False (Menu.coinStoreScreen.activeSelf);
	}

	/// <summary>
	/// ClickSoundOn stores sound 0 and shows the off button, and with sound at 0 no click sound
	/// plays. ClickMusicOff starts the menu music and ClickMusicOn stops it. Unlocking Retro Rider
	/// from 1800 coins leaves 1800 − 1600 = 200.
	/// </summary>
	[Fact]
	public void M14_MenuFrameTogglesSoundMusicLoginAndBadges ()
	{
		Scenes.Boot ();
		Open ("coinStoreScreen");
		Open ("bikeScreen");
		Menu.ClickSoundOn ();
		Assert.Equal (0, PlayerPrefs.GetInt ("sound"));
		Assert.True (Menu.soundButtonOff.activeSelf);
		BikeScreen.ClickUnlockCancel ();
		Assert.False (SoundMenuManager.instance.clickSound.isPlaying);
		Save (p => p.coins = 1800);
		Open ("bikeScreen");
		Tap ("Retro Rider");
		Tap ("Retro Rider");
		BikeScreen.ClickUnlock ();
		Menu.ClickSoundOff ();
		Assert.Equal (200, PlayerPrefs.GetInt ("coins"));
		Menu.ClickMusicOff ();
		Assert.True (SoundMenuManager.instance.menuMusic.isPlaying);
		Menu.ClickMusicOn ();
		Assert.False (SoundMenuManager.instance.menuMusic.isPlaying);
		// The game starts signed in, so Login only reports that. After LogOut, Social reports the
		// user as not authenticated, and Login then reports not logged in.
		Menu.ClickLogin ();
		Assert.False (Menu.windowLoginGoogle.transform.Find ("ButtonLogin").GetComponent<Button> ().interactable);
		Assert.Equal ("You are logged in.", Menu.windowLoginGoogle.transform.Find ("TextNotLoggedIn").GetComponent<Text> ().text);
		Menu.ClickLogOut ();
		Assert.False (Social.localUser.authenticated);
		Menu.ClickLogin ();
		Assert.Equal ("You are not logged in.", Menu.windowLoginGoogle.transform.Find ("TextNotLoggedIn").GetComponent<Text> ().text);
		Menu.ClickInfo ();
		Assert.True (Menu.windowInfo.activeSelf);
		// Three rides of 4X set the label text. With no stars earned, the star count reads 0 of
		// 27.
		Save (p => p.coinMultiX4 = 3);
		Menu.SetCoinMultiplierText ();
		Assert.Equal ("4X COINS\n3 RIDES", Menu.coinMultiplierText.text);
		Assert.True (Menu.coinMultiplierBg.activeSelf);
		Assert.Equal ("0/27", Menu.starsText.text);
		Assert.True (Menu.heyplayButton.activeSelf);
		Open ("stageScreen");
		Assert.True (Menu.stageScreen.activeSelf);
		Assert.False (Menu.bikeScreen.activeSelf);
	}

	/// <summary>
	/// Clothes replaces the upgrade screen with the clothes screen.
	/// </summary>
	[Fact]
	public void M15_ClothesScreenOpens ()
	{
		Scenes.Boot ();
		Open ("upgradeScreen");
		UpgradeScreen.ClickClothes ();
		Assert.True (Menu.clothesScreen.activeSelf);
		Assert.False (Menu.upgradeScreen.activeSelf);
	}

	/// <summary>
	/// Pressing sets the button image to pressedColor, and releasing sets it back to normalColor.
	/// </summary>
	[Fact]
	public void M16_MenuButtonsTintWhilePressed ()
	{
		Scenes.Boot ();
		MenuButton button = Find<MenuButton> ("ButtonNext");
		button.OnPointerDown (new PointerEventData ());
		Assert.Equal (button.pressedColor, button.GetComponent<Image> ().color);
		button.OnPointerUp (new PointerEventData ());
		Assert.Equal (button.normalColor, button.GetComponent<Image> ().color);
	}

	/// <summary>
	/// The boot signs in. Google posts to the id of the current board, Rock. After OnLogOut a
	/// second score is not posted, so exactly one remains. Apple posts Winter scores under
	/// winter.leaderboard. After Menu.ClickLogOut, AuthenticateUser saves loggedIn again.
	/// </summary>
	[Fact]
	public void M17_LeaderboardsSignInPostAndShow ()
	{
		Scenes.Boot ();
		Assert.True (Prefs.loggedIn);
		PlayGamesPlatform platform = (PlayGamesPlatform)Social.Active;
		GooglePGames google = GooglePGames.Instance ();
		google.SetCurrentLeaderboard ("Rock");
		google.OnAddScoreToLeaderBoard (42);
		Assert.Equal (42, platform.scores ["YOUR_LEADERBOARD_ID_ROCK"].Single ());
		google.OnShowLeaderBoard ();
		Assert.True (Logged ("ShowLeaderboardUI YOUR_LEADERBOARD_ID_ROCK"));
		google.OnLogOut ();
		google.OnAddScoreToLeaderBoard (50);
		Assert.Single (platform.scores ["YOUR_LEADERBOARD_ID_ROCK"]);
		AppleGameCenter apple = AppleGameCenter.Instance ();
		apple.SetCurrentLeaderboard ("Winter");
		apple.PostScoreOnLeaderBoard (7);
		Assert.Equal (7, platform.scores ["winter.leaderboard"].Single ());
		Assert.True (apple.loginSuccessful);
		apple.AddAchievement ("first_ride");
		Assert.True (Logged ("AddAchievement(first_ride)"));
		Menu.ClickLogOut ();
		apple.AuthenticateUser ();
		Prefs.Load ();
		Assert.True (Prefs.loggedIn);
	}

	/// <summary>
	/// Unlocking Monster with coins, or the Rock stage, reports its achievement at progress 100.
	/// After signing out of Google, an achievement report is logged as unsuccessful.
	/// </summary>
	[Fact]
	public void M18_AchievementsAreSentOnUnlocks ()
	{
		Scenes.Boot ();
		Save (p => p.coins = 100000);
		Open ("bikeScreen");
		Tap ("Monster");
		Tap ("Monster");
		BikeScreen.ClickUnlock ();
		Assert.True (Logged ("ReportProgress monster_unlocked 100"));
		Assert.Equal (100, ((UnityEngine.SocialPlatforms.LocalSocialPlatform)Social.Active).progress ["monster_unlocked"]);
		Open ("stageScreen");
		StageScreen.clickStage ("Rock");
		StageScreen.clickStage ("Rock");
		StageScreen.ClickUnlock ();
		Assert.True (Logged ("ReportProgress rock_unlocked 100"));
		GooglePGames.Instance ().OnLogOut ();
		iOsAchievements.instance.SendAchievement ("rock_unlocked");
		Assert.True (Logged ("unsuccessful report achievement"));
	}

	/// <summary>
	/// On Android, no rewarded video is ready until the upgrade screen is opened. The daily video
	/// claims it for dailyBonus, so the drive video meanwhile gets the not-available window. The 2X
	/// reward lands one frame later, and a video is ready again the frame after.
	/// </summary>
	[Fact]
	public void M19_RewardedVideoIsRoutedByProductAndInterstitialsShow ()
	{
		Scenes.Boot (RuntimePlatform.Android);
		FyberManager fyber = FyberManager.Instance ();
		Assert.False (fyber.HasRewardedVideo ());
		Open ("upgradeScreen");
		Assert.True (fyber.HasRewardedVideo ());
		Assert.True (fyber.coinStore.videoAvailable);
		UpgradeScreen.ClickDailyBonusVideo ();
		Assert.Equal ("dailyBonus", fyber.videoProduct);
		UpgradeScreen.ClickDriveBonusVideo ();
		Assert.True (Shown ("UpgradeScreenScript", "windowMeterBonusNotAvailable"));
		Assert.Equal (0, PlayerPrefs.GetInt ("coinMultiX2"));
		Frames (1);
		Assert.Equal (1, PlayerPrefs.GetInt ("coinMultiX2"));
		Assert.Equal ("DAILY SUC", fyber.text.text);
		Frames (1);
		Assert.True (fyber.HasRewardedVideo ());
		Open ("coinStoreScreen");
		CoinStore.ShowVideo ();
		Frames (1);
		Assert.Equal ("STORE SUC", fyber.text.text);
		fyber.RequestInterstitial ();
		Frames (1);
		Assert.True (fyber.HasInterstitial ());
		fyber.ShowInterstitial ();
		Frames (1);
		Assert.True (Logged ("Interstitial closed with result: OK and message: CLOSE_FINISHED"));
	}

	/// <summary>
	/// Android prices come back empty and Road Fighter is not owned. An unknown product id is
	/// refused. Restore only goes ahead on iPhone, where it reports True. A paid special offer
	/// grants coins by the offered bike: 18000 for Custom Bike, then 178000 − 18000 = 160000 more
	/// for Road Fighter.
	/// </summary>
	[Fact]
	public void M20_PurchasesInitializeBuyRestoreAndRoutePaidProducts ()
	{
		Scenes.Boot (RuntimePlatform.Android);
		Save (p => {
			p.specialOfferEnabled = 1;
			p.specialOfferRideCount = 2;
			p.specialOfferBike = "Custom Bike";
		});
		Open ("upgradeScreen");
		// The Purchaser here is the component on the upgrade screen object.
		Purchaser purchaser = Find<Purchaser> ("UpgradeScreenScript");
		Assert.Equal (string.Empty, purchaser.GetPrice ("special_offer2"));
		Assert.False (purchaser.CheckRoadFighterOwned ());
		purchaser.BuyProductID ("no_such_product");
		Assert.True (Logged ("BuyProductID: FAIL. Not purchasing product"));
		purchaser.RestorePurchases ();
		Assert.True (Logged ("RestorePurchases FAIL. Not supported on this platform"));
		Host.SetPlatform (RuntimePlatform.IPhonePlayer);
		purchaser.RestorePurchases ();
		Assert.True (Logged ("RestorePurchases continuing: True"));
		UnityPurchasing.TestMarkPaid ("special_offer2");
		UpgradeScreen.ClickBuySpecialOffer ();
		Assert.True (Logged ("ProcessPurchase: PASS. Product: 'special_offer2'"));
		Assert.Equal (18000, PlayerPrefs.GetInt ("coins"));
		Save (p => {
			p.specialOfferEnabled = 1;
			p.specialOfferRideCount = 2;
			p.specialOfferBike = "Road Fighter";
		});
		Open ("upgradeScreen");
		UnityPurchasing.TestMarkPaid ("special_offer10");
		UpgradeScreen.ClickBuySpecialOffer ();
		Assert.Equal (178000, PlayerPrefs.GetInt ("coins"));
		Purchaser store = Menu.coinStoreScreenScript.GetComponent<Purchaser> ();
		store.buttonCoins1.text = "old";
		// With a network, opening the coin store overwrites the label's old text with the empty
		// price. Without one, InitPrices still runs and logs the empty price.
		Host.SetReachability (NetworkReachability.ReachableViaLocalAreaNetwork);
		Open ("coinStoreScreen");
		Frames (1);
		Assert.Equal (string.Empty, store.buttonCoins1.text);
		Host.SetReachability (NetworkReachability.NotReachable);
		Find<GetIapPrices> ("CoinStoreScreenScript").InitPrices ();
		Frames (1);
		Assert.True (Logged ("coinsMultiplier1: "));
	}

	/// <summary>
	/// A challenge whose session has no stored payload logs the load error, yet within three frames
	/// it starts a Greece ride marked as a challenge, with ghost recording on. A second challenge
	/// with no session, raised during that ride, moves it to Western a frame later.
	/// </summary>
	[Fact]
	public void M21_AChallengeLoadsTheGhostAndStartsTheRide ()
	{
		Scenes.Boot ();
		// QuickMatch.Start only logs, so the challenge below is raised by hand.
		Find<SocialController> ("SocialController").StartQuickMatch ();
		Assert.True (Logged ("QuickMatch.Start"));
		Challenges.onChallengeStarted.Invoke (Challenge ("Greece", "Rival#5678", "never-stored"));
		Assert.True (Logged ("Could not load payload due to error"));
		Frames (3);
		Assert.Equal ("GameRunning", Host.ActiveScene);
		Assert.True (Prefs.heyplayChallenge);
		Assert.Equal ("Greece", Prefs.stageselection);
		Assert.True (GhostPlayerFeature.GhostManager.recording.isRecording);
		Challenges.onChallengeStarted.Invoke (Challenge ("Western", "Al"));
		Frames (1);
		Assert.Equal ("Western", Prefs.stageselection);
		Assert.Equal ("GameRunning", Host.ActiveScene);
	}
}
