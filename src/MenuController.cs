/*
 * Drives the main menu scene. It reads saved settings from PlayerPrefsManager into local fields,
 * decides which screen is visible, and switches screens on button callbacks by calling each screen
 * script's Init before showing that screen. Sound, music and language changes are written back
 * through SaveSettings, while the coin multiplier label reloads settings each time it is
 * refreshed. A pulsing glow on the multiplier background runs every physics step. The Heyplay and
 * quick match buttons are shown or hidden according to Unity Social support, and StartChallenge is
 * the entry point SocialController calls to launch a challenge from this scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnitySocial;

public class MenuController : MonoBehaviour {

	GameObject socialController;
	public GameObject panelTop;
	public GameObject bikeScreen;
	public GameObject upgradeScreen;
	public GameObject stageScreen;
	public GameObject clothesScreen;
	public GameObject coinStoreScreen;
	public GameObject tutorialScreen;
	public GameObject gameLoadScreen;

	/// <summary>
	/// Objects that carry the per-screen script components. OpenScreen fetches the component from
	/// these to call Init, separately from the screen objects it activates.
	/// </summary>
	public GameObject bikeScreenScript;
	public GameObject upgradeScreenScript;
	public GameObject stageScreenScript;
	public GameObject clothesScreenScript;
	public GameObject coinStoreScreenScript;
	public GameObject tutorialScreenScript;

	public GameObject soundButtonOn;
	public GameObject soundButtonOff;
	public GameObject musicButtonOn;
	public GameObject musicButtonOff;

	public GameObject windowLoginGoogle;
	public GameObject windowInfo;

	public Text coinsText;
	public Text coinMultiplierText;
	public GameObject coinMultiplierBg;

	private int coins;
	/// <summary>
	/// Sound defaults to on and music to off only until LoadSettings overwrites both in Awake.
	/// </summary>
	private int sound = 1;
	private int music;

	// coin multiplier glow effect
	private float glowEffectAlpha;
	private bool glowEffectIncrease;
	public Sprite appleGameCenterIcon; 

	/// <summary>
	/// Remaining ride counts for each multiplier tier, refreshed by LoadSettings.
	/// SetCoinMultiplierText shows only the highest tier that is non-zero.
	/// </summary>
	private int coinMultiX2;
	private int coinMultiX4;
	private int coinMultiX8;

	private string language;

	public Text languageText;
	public Text starsText;

	private int stagesQuantity;

	public GameObject unlockStageWindow;
	public Text unlockStageText;

	public GameObject heyplayButton;
	public GameObject quickMatchButton;

	/// <summary>
	/// LoadSettings must run first because the screen choice here and the sound buttons set in
	/// Start depend on stored values. A fromGameScreen of 0 opens the bike screen and any other
	/// value opens the upgrade screen; every other screen and popup starts hidden.
	/// </summary>
	void Awake(){
		LoadSettings ();

		unlockStageWindow.SetActive (false);
		// Resets the time scale to normal so that time-driven effects in this scene, such as the
		// glow in FixedUpdate, advance.
		Time.timeScale = 1.0f;
		if (PlayerPrefsManager.instance.fromGameScreen == 0) {
			bikeScreen.SetActive (true);
			upgradeScreen.SetActive (false);
		} else {
			bikeScreen.SetActive (false);
			upgradeScreen.SetActive (true);
		}

		stageScreen.SetActive (false);
		clothesScreen.SetActive (false);
		coinStoreScreen.SetActive (false);
		tutorialScreen.SetActive (false);
		gameLoadScreen.SetActive (false);

		windowLoginGoogle.SetActive (false);
		windowInfo.SetActive (false);
	}

	void Start () {
		socialController = GameObject.Find ("SocialController");

		SetLanguage ();

		SetSoundButtons ();

		coinMultiplierText.text = string.Empty;
		coinMultiplierBg.SetActive (false);
		SetCoinMultiplierText ();

		SetStarsText ();
	}

	/// <summary>
	/// Ping-pongs the glow alpha between about 0.4 and 0.9 at 0.6 per second. Inside FixedUpdate,
	/// Time.deltaTime is the fixed step, so one rise takes about 0.5 / 0.6 ≈ 0.83 s. The thresholds
	/// are checked before the step, so the alpha can overshoot slightly before it turns. Alpha
	/// starts at 0, so the first phase fades in.
	/// </summary>
	void FixedUpdate () {
		if (glowEffectAlpha <= 0.4f) {
			glowEffectIncrease = true;
		} else if (glowEffectAlpha >= 0.9f) {
			glowEffectIncrease = false;
		}

		if (glowEffectIncrease) {
			glowEffectAlpha = glowEffectAlpha + Time.deltaTime*0.6f;
		} else {
			glowEffectAlpha = glowEffectAlpha - Time.deltaTime*0.6f;
		}

		coinMultiplierBg.GetComponent<Image> ().color = new Color (1,1,1, glowEffectAlpha);
	}

	/// <summary>
	/// Stores the challenge flag and stage name and saves them before GameRunning is loaded, so the
	/// game scene can read them. The load screen covers the menu while the scene switch happens.
	/// </summary>
	public void StartChallenge(string stageName){
		PlayerPrefsManager.instance.heyplayChallenge = true;
		PlayerPrefsManager.instance.stageselection = stageName;
		PlayerPrefsManager.instance.Save ();
		OpenGameLoadScreen ();
		SceneManager.LoadScene ("GameRunning");
	}

	public void CloseUnlockStageWindow(){
		unlockStageWindow.SetActive (false);
	}

	/// <summary>
	/// Loads the localized text for the given code and persists the code as the language setting
	/// through SaveSettings.
	/// </summary>
	public void SetLanguage(string languageIso){
		LocalizationManager.instance.LoadLocalizedText ("localizedText_" + languageIso);
		language = languageIso;
		SaveSettings ();
	}

	/// <summary>
	/// Maps the enum name of Application.systemLanguage to a two-letter code for the listed
	/// languages and falls back to "en" for any other; for example, Japanese loads
	/// localizedText_en. The label shows the enum name, not the code, and unlike the overload that
	/// takes a code, this one saves nothing.
	/// </summary>
	public void SetLanguage(){
		string systemLanguage = "" + Application.systemLanguage;
		string languageIso = "en";
		if (systemLanguage.Equals ("German")) {
			languageIso = "de";
		} else if (systemLanguage.Equals ("French")) {
			languageIso = "fr";
		} else if (systemLanguage.Equals ("Finnish")) {
			languageIso = "fi";
		} else if (systemLanguage.Equals ("Italian")) {
			languageIso = "it";
		} else if (systemLanguage.Equals ("Spanish")) {
			languageIso = "es";
		} else if (systemLanguage.Equals ("Portuguese")) {
			languageIso = "pt";
		}

		languageText.text = systemLanguage;
		LocalizationManager.instance.LoadLocalizedText ("localizedText_" + languageIso);
	}

	/// <summary>
	/// Reloads prefs first so counts changed elsewhere are reflected. The highest tier with rides
	/// left wins: with X8=0, X4=3 and X2=5 the label reads "4X &lt;COINS&gt;" then "3
	/// &lt;RIDES&gt;" on the next line. The singular RIDE key is used only when exactly one ride
	/// remains. With no rides in any tier, the label is cleared and the glow background is hidden.
	/// </summary>
	public void SetCoinMultiplierText(){
		LoadSettings ();

		int amount = 0;
		int multi = 2;
		if (coinMultiX8 > 0) {
			amount = coinMultiX8;
			multi = 8;
		} else if (coinMultiX4 > 0) {
			amount = coinMultiX4;
			multi = 4;
		} else if (coinMultiX2 > 0) {
			amount = coinMultiX2;
			multi = 2;
		}

		if (amount == 1) {
			coinMultiplierText.text = multi + "X " + LocalizationManager.instance.GetLocalizedValue ("COINS") + "\n" + amount + " " + LocalizationManager.instance.GetLocalizedValue ("RIDE");
			coinMultiplierBg.SetActive (true);
		} else if (amount > 1) {
			coinMultiplierText.text = multi + "X " + LocalizationManager.instance.GetLocalizedValue ("COINS") + "\n" + amount + " " + LocalizationManager.instance.GetLocalizedValue ("RIDES");
			coinMultiplierBg.SetActive (true);
		} else {
			coinMultiplierText.text = string.Empty;
			coinMultiplierBg.SetActive (false);
		}
	}

	/// <summary>
	/// Each stage offers three stars, so with 10 stages and 12 stars earned the label reads
	/// "12/30". stagesQuantity comes from the last LoadSettings call.
	/// </summary>
	private void SetStarsText(){
		int numOfStars = PlayerPrefsManager.instance.GetStarsQuantity ();
		starsText.text = numOfStars + "/" + (stagesQuantity * 3);
	}

	public void ClickInfo(){
		windowInfo.SetActive (true);
	}

	public void ClickInfoCancel(){
		windowInfo.SetActive (false);
	}
		
	/// <summary>
	/// A stored value of 1 means enabled; any other value shows the off button.
	/// </summary>
	private void SetSoundButtons(){
		if (sound == 1) {
			soundButtonOn.SetActive (true);
			soundButtonOff.SetActive (false);
		} else {
			soundButtonOn.SetActive (false);
			soundButtonOff.SetActive (true);
		}
		if (music == 1) {
			musicButtonOn.SetActive (true);
			musicButtonOff.SetActive (false);
		} else {
			musicButtonOn.SetActive (false);
			musicButtonOff.SetActive (true);
		}
	}

	/// <summary>
	/// Handler for the visible "on" button. Pressing it turns sound off, stores 0 and swaps in the
	/// off button; ClickSoundOff does the reverse.
	/// </summary>
	public void ClickSoundOn(){
		soundButtonOn.SetActive (false);
		soundButtonOff.SetActive (true);
		sound = 0;
		SaveSettings ();
	}

	public void ClickSoundOff(){
		soundButtonOn.SetActive (true);
		soundButtonOff.SetActive (false);
		sound = 1;
		SaveSettings ();
	}

	/// <summary>
	/// Music follows the same scheme as sound, and it also stops or starts the menu music at once
	/// through SoundMenuManager.
	/// </summary>
	public void ClickMusicOn(){
		musicButtonOn.SetActive (false);
		musicButtonOff.SetActive (true);
		music = 0;
		SaveSettings ();
		SoundMenuManager.instance.StopMenuMusic ();
	}

	public void ClickMusicOff(){
		musicButtonOn.SetActive (true);
		musicButtonOff.SetActive (false);
		music = 1;
		SaveSettings ();
		SoundMenuManager.instance.PlayMenuMusic ();
	}

	/// <summary>
	/// Enables only the action that fits the current state: logout when loggedIn is set, login
	/// otherwise. This needs children named ButtonLogin, ButtonLogout and TextNotLoggedIn, and the
	/// status text uses the English sentence itself as the localization key.
	/// </summary>
	public void ClickLogin(){
		windowLoginGoogle.SetActive (true);
		if (PlayerPrefsManager.instance.loggedIn) {
			windowLoginGoogle.transform.Find ("ButtonLogin").gameObject.GetComponent<Button> ().interactable = false;
			windowLoginGoogle.transform.Find ("ButtonLogout").gameObject.GetComponent<Button> ().interactable = true;
			windowLoginGoogle.transform.Find ("TextNotLoggedIn").gameObject.GetComponent<Text> ().text = LocalizationManager.instance.GetLocalizedValue ("You are logged in.");
		} else {
			windowLoginGoogle.transform.Find ("ButtonLogin").gameObject.GetComponent<Button> ().interactable = true;
			windowLoginGoogle.transform.Find ("ButtonLogout").gameObject.GetComponent<Button> ().interactable = false;
			windowLoginGoogle.transform.Find ("TextNotLoggedIn").gameObject.GetComponent<Text> ().text =LocalizationManager.instance.GetLocalizedValue ("You are not logged in.");
		}
	}

	public void ClickLoginCancel(){
		windowLoginGoogle.SetActive (false);
	}

	/// <summary>
	/// The loggedIn flag is set and saved before the Google Play Games login call runs.
	/// </summary>
	public void ClickLoginLogin(){
		PlayerPrefsManager.instance.loggedIn = true;
		windowLoginGoogle.SetActive (false);
		SaveSettings ();
		GooglePGames.Instance().LogIn ();
	}

	public void ClickLogOut(){
		PlayerPrefsManager.instance.loggedIn = false;
		windowLoginGoogle.SetActive (false);
		SaveSettings ();
		GooglePGames.Instance ().OnLogOut ();
	}

	/// <summary>
	/// The visible screen is captured before everything is hidden. Only the coin store uses it,
	/// through its Init, and it defaults to "upgradeScreen" when none of the four main screens is
	/// active, for example when coming from the coin store. An unrecognised name leaves every
	/// screen hidden. Sound buttons, the multiplier label and the social buttons are refreshed
	/// after every switch.
	/// </summary>
	public void OpenScreen(string screen){
		string fromScreen = "upgradeScreen";
		if (bikeScreen.activeSelf) {
			fromScreen = "bikeScreen";
		} else if (upgradeScreen.activeSelf) {
			fromScreen = "upgradeScreen";
		} else if (stageScreen.activeSelf) {
			fromScreen = "stageScreen";
		} else if (clothesScreen.activeSelf) {
			fromScreen = "clothesScreen";
		}

		screensSetActive (false);

		if (screen.Equals ("bikeScreen")) {
			bikeScreenScript.GetComponent<BikeScreenScript> ().Init ();
			bikeScreen.SetActive (true);
		} else if (screen.Equals ("upgradeScreen")) {
			upgradeScreenScript.GetComponent<UpgradeScreenScript> ().Init ();
			upgradeScreen.SetActive (true);
		} else if (screen.Equals ("clothesScreen")) {
			clothesScreenScript.GetComponent<ClothesScreenScript> ().Init ();
			clothesScreen.SetActive (true);
		} else if (screen.Equals ("stageScreen")) {
			stageScreenScript.GetComponent<StageScreenScript> ().Init ();
			stageScreen.SetActive (true);
		} else if (screen.Equals ("coinStoreScreen")) {
			coinStoreScreenScript.GetComponent<CoinStoreScreenScript> ().Init (fromScreen);
			coinStoreScreen.SetActive (true);
		} else if (screen.Equals ("tutorialScreen")) {
			tutorialScreenScript.GetComponent<TutorialScreenScript> ().Init ();
			panelTop.SetActive (false);
			tutorialScreen.SetActive (true);
		}

		SetSoundButtons ();
		SetCoinMultiplierText ();

		CheckSocialSupported ();
	}

	public void BuyRoadFighter(){
		bikeScreenScript.GetComponent<BikeScreenScript> ().BuyRoadFighter ();
	}

	/// <summary>
	/// Hides every screen and the top panel so that only the loading screen stays visible.
	/// </summary>
	public void OpenGameLoadScreen(){
		screensSetActive (false);
		panelTop.SetActive (false);
		gameLoadScreen.SetActive (true);
	}

	/// <summary>
	/// Deactivates all six menu screens; callers handle the load screen and the top panel
	/// themselves.
	/// </summary>
	private void screensSetActive(bool active){
		bikeScreen.SetActive (false);
		upgradeScreen.SetActive (false);
		stageScreen.SetActive (false);
		clothesScreen.SetActive (false);
		coinStoreScreen.SetActive (false);
		tutorialScreen.SetActive (false);
	}
		
	/// <summary>
	/// Called from SocialController.Start as well as after each screen switch. Both social buttons
	/// follow SocialCore.isSupported together.
	/// </summary>
	public void CheckSocialSupported(){
		if (SocialCore.isSupported) {
			heyplayButton.SetActive (true);
			quickMatchButton.SetActive (true);
		} else {
			heyplayButton.SetActive (false);
			quickMatchButton.SetActive (false);
		}
	}

	/// <summary>
	/// Calls PlayerPrefsManager.Load before copying values, so each call re-reads stored values and
	/// overwrites the local fields.
	/// </summary>
	private void LoadSettings(){
		PlayerPrefsManager.instance.Load ();
		language = PlayerPrefsManager.instance.language;
		coins = PlayerPrefsManager.instance.coins;
		sound = PlayerPrefsManager.instance.sound;
		music = PlayerPrefsManager.instance.music;
		coinMultiX2 = PlayerPrefsManager.instance.coinMultiX2;
		coinMultiX4 = PlayerPrefsManager.instance.coinMultiX4;
		coinMultiX8 = PlayerPrefsManager.instance.coinMultiX8;
		stagesQuantity = PlayerPrefsManager.instance.stagesQuantity;
	}

	/// <summary>
	/// Writes back only language, sound and music; coins, multipliers and stage count are not saved
	/// from here.
	/// </summary>
	private void SaveSettings(){
		PlayerPrefsManager.instance.language = language;
		PlayerPrefsManager.instance.sound = sound;
		PlayerPrefsManager.instance.music = music;
		PlayerPrefsManager.instance.Save ();
	}
}
