/*
 * Checks what the game sets up when it starts and keeps across scene loads: one instance each of
 * the persistent managers, saved progress and its defaults, the texts chosen from the system or
 * saved language, scheduled notifications and the analytics session. Each fact calls Scenes.Boot,
 * sometimes after changing the UI culture, and then reads managers, PlayerPrefs and screen texts.
 */
using System.Globalization;
using System.Linq;
using KHD;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Play;

public class StartupTests
{
	[Fact]
	public void S1_PersistentManagersStartOnceAndSurviveSceneLoads ()
	{
		Scenes.Boot ();
		PlayerPrefsManager prefs = Prefs;
		SoundMenuManager sound = SoundMenuManager.instance;
		Ride ();
		Find<WorldController> ("WorldController").ClickMenu ();
		Frames (2);
		Assert.Equal ("Menu", Host.ActiveScene);
		// Loading the Menu scene keeps the same manager instances, and exactly one of each
		// persistent object exists.
		Assert.Same (prefs, Prefs);
		Assert.Same (sound, SoundMenuManager.instance);
		Assert.NotNull (LocalizationManager.instance);
		Assert.NotNull (FlurryManager.instance);
		Assert.Single (Host.Objects, g => g.name == "SocialController");
		Assert.Single (Host.Objects, g => g.name == "PlayerPrefsManager");
	}

	[Fact]
	public void S2_SavedProgressLoadsDefaultsAndSavesLocksClothesAndLevels ()
	{
		Scenes.Boot ();
		Assert.Equal ("Grand Pappa", Prefs.bikeselection);
		Assert.Equal ("Alps", Prefs.stageselection);
		Assert.False (Prefs.bikeLocked [0]);
		Assert.True (Prefs.bikeLocked [1]);
		Save (p => {
			p.bikeLocked [3] = false;
			p.stageLocked [2] = false;
			p.hat = 4;
			p.specialBonus [2] = 1;
			p.bikeselection = "Monster";
			p.powerLevel = 6;
		});
		// Coins changed without saving are replaced by the stored 0 when Load runs.
		Prefs.coins = 99;
		Prefs.Load ();
		Assert.False (Prefs.bikeLocked [3]);
		Assert.False (Prefs.stageLocked [2]);
		Assert.Equal (4, Prefs.hat);
		Assert.Equal (1, Prefs.specialBonus [2]);
		Assert.Equal (6, Prefs.powerLevel);
		Assert.Equal (0, Prefs.coins);
		// The best bike follows the highest unlocked bike, here Monster with id 3.
		Assert.Equal ("Monster", Prefs.GetBestBike ());
		Assert.Equal (3, Prefs.GetBestBikeId ());
		Assert.Equal (3, Prefs.GetBikeId ());
		Assert.Equal ("Western", Prefs.GetBestStage ());
		Assert.Equal (8, Prefs.GetStageNumber ("Canyon"));
		// The sent notification count survives a save, a reset and a load.
		PushNotificationSystem.Instance ().notificationsSent = 1;
		Prefs.SaveNotificationsSent ();
		PushNotificationSystem.Instance ().notificationsSent = 0;
		Prefs.LoadNotificationsSent ();
		Assert.Equal (1, PushNotificationSystem.Instance ().notificationsSent);
	}

	[Fact]
	public void S3_SystemLanguagePicksTheTextsAndSetLanguageSavesAnother ()
	{
		CultureInfo culture = CultureInfo.CurrentUICulture;
		try {
			// The system UI culture picks German on boot; the original culture is restored in
			// finally.
			CultureInfo.CurrentUICulture = new CultureInfo ("de-DE");
			Scenes.Boot ();
			Assert.Equal ("German", Text ("MenuController", "languageText"));
			Assert.Equal ("MOTORRAD WÄHLEN", Text ("BikeScreenScript", "LabelSelectBike"));
			Menu.SetLanguage ("fr");
			Assert.Equal ("PIÈCES", LocalizationManager.instance.GetLocalizedValue ("COINS"));
			Assert.Equal ("fr", PlayerPrefs.GetString ("language"));
			Assert.Equal ("No such key", LocalizationManager.instance.GetLocalizedValue ("No such key"));
			Save (p => p.coins = 100);
			Open ("upgradeScreen");
			Assert.Equal ("AMÉLIORER Grand Pappa", Text ("UpgradeScreenScript", "upgradeBikeText"));
			Text back = Child ("UpgradeScreenScript", "LabelBack").GetComponent<Text> ();
			Assert.Equal ("RETOUR", back.text);
			// The label font shrinks so "RETOUR" fits within 20 units.
			Assert.True (back.fontSize < 14 && back.preferredWidth <= 20);
		} finally {
			CultureInfo.CurrentUICulture = culture;
		}
	}

	[Fact]
	public void S4_NotificationsAreCancelledAndScheduledAtStart ()
	{
		Scenes.Boot ();
		Assert.Equal (3, ELANManager.scheduled.Count);
		int first = PlayerPrefs.GetInt ("First");
		// Notification ids are stored under "First", "Second" and "Third".
		Assert.Contains ("Longest wheelie", ELANManager.scheduled [first].message);
		SceneManager.LoadScene ("Menu");
		Frames (2);
		Assert.Equal (3, ELANManager.scheduled.Count);
		// Loading Menu again cancels the old notifications and schedules three new ones under
		// fresh ids.
		Assert.DoesNotContain (first, ELANManager.scheduled.Keys);
		Assert.Equal (new[] { "First", "Second", "Third" }.Select (PlayerPrefs.GetInt).OrderBy (i => i), ELANManager.scheduled.Keys.OrderBy (i => i));
	}

	[Fact]
	public void S5_AnalyticsSessionStartsOnceAndEventsAreLogged ()
	{
		Scenes.Boot ();
		Assert.Single (FlurryAnalytics.Instance.sessions);
		Assert.True (Logged ("AppsFlyer.init"));
		Save (p => p.coins = 100);
		Open ("upgradeScreen");
		Find<UpgradeScreenScript> ("UpgradeScreenScript").ClickSelectUpgrade ("Fuel");
		Find<UpgradeScreenScript> ("UpgradeScreenScript").ClickAddUpgrade (1);
		var upgrade = FlurryAnalytics.Instance.events.Last ();
		Assert.Equal ("Upgrade Grand Pappa", upgrade.name);
		Assert.Equal ("1", upgrade.parameters ["UpgradeLevel"]);
		// One analytics session exists both after boot and after the upgrade event is logged.
		Assert.Single (FlurryAnalytics.Instance.sessions);
	}
}
