/*
 * Drives the stage-selection menu screen. It loads the player's coins, selected stage and lock
 * flags from PlayerPrefsManager, shows which stages are locked and their best distances, and lets
 * the player select, play or buy a stage. Init must run before any click handler, because it loads
 * the state those handlers read. Each new selection goes through clickStage, which calls
 * SelectStage to rebuild every panel, image and goal display from stageselection. The shared
 * fields stageselection, stageLocked, coins and playEnabled are written back through SaveSettings
 * after each change, while Update runs a background cross-fade, a button-driven scroll of the
 * stage list and a timer that throttles leaderboard switches.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StageScreenScript : MonoBehaviour {

	/// <summary>
	/// Both are looked up by name in Start and again in Init; menuController is used afterwards for
	/// screen changes, while socialController is only initialised in Init.
	/// </summary>
	private GameObject menuController;
	private GameObject socialController;

	/// <summary>
	/// Name of the selected stage; it is matched against fixed stage names throughout and also
	/// forms the PlayerPrefs key "bestRecord" + name.
	/// </summary>
	private string stageselection;
	/// <summary>
	/// Set in Init: 1 on Android, 2 on iPhone, 0 on any other platform; it picks the leaderboard
	/// icons and the rating link.
	/// </summary>
	private int platform;

	/// <summary>
	/// Player's coin balance, loaded and saved through PlayerPrefsManager; ClickUnlock subtracts
	/// stage prices from it.
	/// </summary>
	public int coins;
	/// <summary>
	/// Price of the selected stage, set by SelectStage (0 for Alps and for unknown names) and read
	/// by ShowUnlockWindow and ClickUnlock.
	/// </summary>
	private int stageprice;

	public GameObject panelSelected1;
	public GameObject panelSelected2;
	public GameObject panelSelected3;
	public GameObject panelSelected4;
	public GameObject panelSelected5;
	public GameObject panelSelected6;
	public GameObject panelSelected7;
	public GameObject panelSelected9;
	public GameObject panelSelected10;
	public GameObject stageImage2Locked;
	public GameObject stageImage3Locked;
	public GameObject stageImage4Locked;
	public GameObject stageImage5Locked;
	public GameObject stageImage6Locked;
	public GameObject stageImage7Locked;
	public GameObject stageImage9Locked;
	public GameObject stageImage10Locked;
	public GameObject stageImage1Big;
	public GameObject stageImage2Big;
	public GameObject stageImage3Big;
	public GameObject stageImage4Big;
	public GameObject stageImage5Big;
	public GameObject stageImage6Big;
	public GameObject stageImage7Big;
	public GameObject stageImage9Big;
	public GameObject stageImage10Big;
	public GameObject bigLock;
	public GameObject buttonUnlock;
	public GameObject buttonBuyCoins;

	public GameObject unlockWindow;
	public GameObject goalsWindow;

	public GameObject goalsWindowStage1;
	public GameObject goalsWindowStage2;
	public GameObject goalsWindowStage3;
	public GameObject goalsWindowStage4;
	public GameObject goalsWindowStage5;
	public GameObject goalsWindowStage6;
	public GameObject goalsWindowStage7;
	public GameObject goalsWindowStage9;
	public GameObject goalsWindowStage10;

	public GameObject goalStars0;
	public GameObject goalStars1;
	public GameObject goalStars2;
	public GameObject goalStars3;
	public GameObject specialGoal1Red;
	public GameObject specialGoal1Green;
	public GameObject goalBoxGreen1;
	public GameObject goalBoxGreen2;
	public GameObject goalBoxGreen3;
	public GameObject goalBoxGreen4;
	public Text goalWindowHeaderText;
	public Text goalMetersText1;
	public Text goalMetersText2;
	public Text goalMetersText3;
	public Text goalMetersText4;
	public Text goalCoinsText1;
	public Text goalCoinsText2;
	public Text goalCoinsText3;
	public Text stage1MetersText;
	public Text stage2MetersText;
	public Text stage3MetersText;
	public Text stage4MetersText;
	public Text stage5MetersText;
	public Text stage6MetersText;
	public Text stage7MetersText;
	public Text stage9MetersText;
	public Text stage10MetersText;

	public GameObject unlockPriceTextObject;
	public GameObject rateWindow;
	public GameObject bestRecordObject;
	public Text bestRecordText;
	public Text unlockPriceText;
	public Text coinsText;
	public Text unlockHeaderText;
	public Text stageNameText;
	public Text unlockCostText;
	public Text youNeedCoinsText;
	/// <summary>
	/// Lock flag per stage, indexed like PlayerPrefsManager.stageName; index 0 is never checked,
	/// and indices 1 to 8 are paired with fixed stage names in SelectStage.
	/// </summary>
	public bool[] stageLocked;
	/// <summary>
	/// Best distance of the selected stage in meters, loaded by SetBestRecordText and compared with
	/// the goal thresholds; 0 when no record is stored.
	/// </summary>
	private float bestRecord;
	/// <summary>
	/// Goal thresholds of the selected stage, copied by SetGoalsNumbers; the first three set the
	/// star count and the fourth sets the special goal.
	/// </summary>
	private int goalMeters1;
	private int goalMeters2;
	private int goalMeters3;
	private int goalMeters4;
	private int goalCoins1;
	private int goalCoins2;
	private int goalCoins3;

	public Sprite[] backgroundImages;
	public Image currentBg;
	public Image fadingBg;
	/// <summary>
	/// True while a fade runs; set by SetFadingBackground and cleared by Update after 0.5 s.
	/// </summary>
	private bool backgroundFading;
	private bool fadeBackground;
	private float fadingTime;

	public Text goalBikePrice2;
	public Text goalBikePrice3;
	public Text goalBikePrice5;
	public Text goalBikePrice6;

	public GameObject googleGamesIcon;
	public GameObject gameCenterIcon;
	public GameObject googleGamesIcon2;
	public GameObject gameCenterIcon2;

	public ScrollRect scrollRect;
	/// <summary>
	/// Scroll requests set by the arrow handlers and cleared by Update when the scroll ends; if
	/// both are set, the right scroll runs first.
	/// </summary>
	private bool moveRight;
	private bool moveLeft;
	/// <summary>
	/// True when the next scroll frame must first record the start position; set back to true once
	/// that scroll ends.
	/// </summary>
	private bool initStartPosRight = true;
	private bool initStartPosLeft = true;
	/// <summary>
	/// Start position and running position of the current scroll, both as normalized horizontal
	/// values in 0..1.
	/// </summary>
	private float initialPosition;
	private float currentValue;

	/// <summary>
	/// Seconds since the last leaderboard switch, grown every frame in Update; clickStage switches
	/// leaderboards only once it exceeds 0.8.
	/// </summary>
	private float prevClickTime;
	/// <summary>
	/// Persisted rating-prompt state: rateClicked becomes 1 after the rate button is used, and
	/// rateOpened counts how often the prompt was shown.
	/// </summary>
	private int rateClicked;
	private int rateOpened;

	/// <summary>
	/// False while the selected stage is locked; then a click on the selected stage or on Play
	/// opens the unlock window instead of starting a run.
	/// </summary>
	private bool playEnabled = true;

	/// <summary>
	/// Cleared by ClickPlay and persisted by SaveSettings.
	/// </summary>
	private bool heyplayChallenge;

	void Start () 
	{
		menuController = GameObject.Find ("MenuController");
		socialController = GameObject.Find ("SocialController");
	}

	/// <summary>
	/// Prepares the screen each time it is opened. LoadSettings must come before every other step,
	/// since coins, stageselection and stageLocked are read right after it. The lookups from Start
	/// are repeated, so they are set even when Init runs before Start.
	/// </summary>
	public void Init()
	{
		if (Application.platform == RuntimePlatform.Android)
			platform = 1;
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
			platform = 2;
		else
			platform = 0;

		menuController = GameObject.Find ("MenuController");
		socialController = GameObject.Find ("SocialController");
		socialController.GetComponent<SocialController> ().Init ();

		LoadSettings ();

		// "n0" formats with group separators and no decimals, e.g. 12500 becomes "12,500" in an
		// English culture.
		coinsText.text = coins.ToString("n0");

		stageNameText.text = stageselection;

		// All popups start hidden; SelectStage then turns on only the goals window of the selected
		// stage.
		unlockWindow.SetActive(false);
		goalsWindow.SetActive(false);
		goalsWindowStage1.SetActive(false);
		goalsWindowStage2.SetActive(false);
		goalsWindowStage3.SetActive(false);
		goalsWindowStage4.SetActive(false);
		goalsWindowStage5.SetActive(false);
		goalsWindowStage6.SetActive(false);
		goalsWindowStage7.SetActive(false);
		goalsWindowStage9.SetActive(false);
		goalsWindowStage10.SetActive(false);
		rateWindow.SetActive (false);

		// SelectStage fills bestRecord and the goal numbers; the SaveSettings call that follows
		// writes the freshly loaded state back, so PlayerPrefsManager matches what this screen
		// shows.
		SelectStage ();
		SetGoalsWindow ();
		SetScrollbarPosition ();
		SaveSettings ();

		// iPhone shows the gameCenter icon pair; Android and every other platform show the
		// googleGames pair.
		if (platform == 2) {
			googleGamesIcon.SetActive (false);
			gameCenterIcon.SetActive (true);
			googleGamesIcon2.SetActive (false);
			gameCenterIcon2.SetActive (true);
		} else {
			googleGamesIcon.SetActive (true);
			gameCenterIcon.SetActive (false);
			googleGamesIcon2.SetActive (true);
			gameCenterIcon2.SetActive (false);
		}

		CheckOpenRateWindow ();
	}

	private void Update ()
	{
		// On Android the back button is reported as the escape key, so it also returns to the
		// upgrade screen.
		if (Input.GetKeyUp ("escape"))
			menuController.GetComponent<MenuController> ().OpenScreen ("upgradeScreen");

		// Cross-fade: alpha rises at twice the elapsed time and reaches 1 at 0.5 s; e.g. after
		// 0.25 s it is 0.5. The fade stops on the first frame at or past 0.5 s.
		if (backgroundFading) {
			fadingTime += Time.deltaTime;
			fadingBg.color = new Color (1f, 1f, 1f, fadingTime * 2f);
			if (fadingTime >= 0.5f) {
				backgroundFading = false;
			}
		}

		// Smooth scroll of the stage list at 2 normalized units per second. The first frame
		// records the start position, and the value is clamped to 0..1 on every frame. From 0.3
		// the value reaches 1 after 0.35 s, and the scroll ends there.
		if (moveRight) {
			if (initStartPosRight) {
				initialPosition = scrollRect.horizontalNormalizedPosition;
				initStartPosRight = false;
				currentValue = initialPosition;
			}

			float moveamount = 1f;
			float speed = 2f;
			currentValue += speed * Time.deltaTime;
			currentValue = Mathf.Clamp (currentValue, 0f, 1f);
			scrollRect.horizontalNormalizedPosition = currentValue;
			if (currentValue > initialPosition + moveamount || currentValue == 1f) {
				moveRight = false;
				initStartPosRight = true;
			}
		} else {
			// Mirror of the right scroll: from 0.6 the value reaches 0 after 0.3 s, and the scroll
			// ends there.
			if (moveLeft) {
				if (initStartPosLeft) {
					initialPosition = scrollRect.horizontalNormalizedPosition;
					initStartPosLeft = false;
					currentValue = initialPosition;
				}

				float moveamount = 1f;
				float speed = 2f;
				currentValue -= speed * Time.deltaTime;
				currentValue = Mathf.Clamp (currentValue, 0f, 1f);
				scrollRect.horizontalNormalizedPosition = currentValue;
				if (currentValue < initialPosition - moveamount || currentValue == 0f) {
					moveLeft = false;
					initStartPosLeft = true;
				}
			}
		}

		// Grows every frame; only clickStage resets it.
		prevClickTime += Time.deltaTime;
	}

	/// <summary>
	/// Only sets a flag, and Update performs the scroll over the next frames. A second call during
	/// a scroll does not restart it, because the start position is kept until the scroll ends.
	/// </summary>
	public void MoveRightScrollbar()
	{
		moveRight = true;
	}

	public void MoveLeftScrollbar()
	{
		moveLeft = true;
	}

	/// <summary>
	/// Scrolls the list so the selected stage is in view: each known name maps to a fixed
	/// normalized position, and unknown names and a null selection map to 0.
	/// </summary>
	private void SetScrollbarPosition()
	{
		float positionNormalized = 1f;
		if (stageselection != null) {
			if (stageselection.Equals ("Alps")) {
				positionNormalized = 0f;
			} else if (stageselection.Equals ("Rock")) {
				positionNormalized = 0f;
			} else if (stageselection.Equals ("Greece")) {
				positionNormalized = 0f;
			} else if (stageselection.Equals ("Canyon")) {
				positionNormalized = 0f;
			} else if (stageselection.Equals ("Western")) {
				positionNormalized = 0.8f;
			} else if (stageselection.Equals ("Island")) {
				positionNormalized = 1.0f;
			} else if (stageselection.Equals ("Winter")) {
				positionNormalized = 1.2f;
			} else if (stageselection.Equals ("Desert")) {
				positionNormalized = 1.2f;
			} else if (stageselection.Equals ("Mountain")) {
				positionNormalized = 1.2f;
			} else {
				positionNormalized = 0f;
			}
			scrollRect.horizontalNormalizedPosition = positionNormalized;
		} else {
			scrollRect.horizontalNormalizedPosition = 0f;
		}
	}

	/// <summary>
	/// Shows the rating prompt at most twice. The first showing needs no earlier showing and more
	/// than 10 drives; the second needs at most one earlier showing, no rate click and more than 20
	/// drives. Both checks run in the same call, so with rateOpened 0 and 25 drives the prompt
	/// opens and rateOpened goes from 0 to 2. Each showing is saved at once.
	/// </summary>
	private void CheckOpenRateWindow()
	{
		if (rateOpened == 0 && PlayerPrefsManager.instance.countDrive > 10) {
			rateWindow.SetActive (true);
			rateOpened++;
			SaveSettings ();
		}

		if (rateOpened <= 1 && rateClicked == 0 && PlayerPrefsManager.instance.countDrive > 20) {
			rateWindow.SetActive (true);
			rateOpened++;
			SaveSettings ();
		}
	}

	/// <summary>
	/// Closes the prompt and stores rateClicked = 1 before leaving the app, so the second condition
	/// in CheckOpenRateWindow can no longer pass. The link that opens depends on the platform.
	/// </summary>
	public void ClickRate()
	{
		ClickRateClose ();
		rateClicked = 1;
		SaveSettings ();
		if (platform == 1)
			Application.OpenURL ("https://play.google.com/store/apps/details?id=com.example.wheelie");
		else if (platform == 2)
			Application.OpenURL ("itms-apps://itunes.apple.com/app/idYOUR_APP_ID");
		else
			Application.OpenURL ("https://itunes.apple.com/us/app/wheelie-racing/idYOUR_APP_ID?l=fi&ls=1&mt=8");
	}

	public void ClickRateClose()
	{
		rateWindow.SetActive (false);
	}

	/// <summary>
	/// Handler for a stage tile. A click on the stage already selected acts as Play, or opens the
	/// unlock window when that stage is locked. A click on another stage first puts the old stage's
	/// image into currentBg, and SelectStage then loads the new one into fadingBg and fades it in,
	/// so the view moves from the old background to the new one.
	/// </summary>
	public void clickStage(string stageName)
	{
		SoundMenuManager.instance.PlayClick ();
		if (stageselection.Equals (stageName)) {
			if (playEnabled)
				ClickPlay ();
			else
				ShowUnlockWindow ();
		} else {
			SetCurrentBackground (stageselection);
			stageselection = stageName;
			// The leaderboard is switched only when signed in and more than 0.8 s after the last
			// switch, so taps closer together than that do not switch it again.
			if (PlayerPrefsManager.instance.loggedIn && prevClickTime > 0.8f) {
				GooglePGames.Instance ().SetCurrentLeaderboard (stageselection);
				prevClickTime = 0f;
			}

			SelectStage ();
			stageNameText.text = stageselection;
			SaveSettings ();
		}
	}

	/// <summary>
	/// Maps a stage name to its background sprite; unknown names fall back to index 0.
	/// backgroundImages needs at least 10 entries, since Canyon reads index 9.
	/// </summary>
	public void SetCurrentBackground(string name)
	{
		if (name.Equals ("Alps")) {
			currentBg.sprite = backgroundImages [0];
		} else if (name.Equals ("Rock")) {
			currentBg.sprite = backgroundImages [6];
		} else if (name.Equals ("Greece")) {
			currentBg.sprite = backgroundImages [1];
		} else if (name.Equals ("Canyon")) {
			currentBg.sprite = backgroundImages [9];
		} else if (name.Equals ("Western")) {
			currentBg.sprite = backgroundImages [2];
		} else if (name.Equals ("Island")) {
			currentBg.sprite = backgroundImages [3];
		} else if (name.Equals ("Winter")) {
			currentBg.sprite = backgroundImages [4];
		} else if (name.Equals ("Desert")) {
			currentBg.sprite = backgroundImages [5];
		} else if (name.Equals ("Mountain")) {
			currentBg.sprite = backgroundImages [8];
		} else {
			currentBg.sprite = backgroundImages [0];
		}
	}

	/// <summary>
	/// Same mapping as SetCurrentBackground, but on fadingBg, and it also restarts the fade from
	/// time 0.
	/// </summary>
	public void SetFadingBackground(string stageName)
	{
		if (stageName.Equals ("Alps")) {
			fadingBg.sprite = backgroundImages [0];
		} else if (stageName.Equals ("Rock")) {
			fadingBg.sprite = backgroundImages [6];
		} else if (stageName.Equals ("Greece")) {
			fadingBg.sprite = backgroundImages [1];
		} else if (stageName.Equals ("Canyon")) {
			fadingBg.sprite = backgroundImages [9];
		} else if (stageName.Equals ("Western")) {
			fadingBg.sprite = backgroundImages [2];
		} else if (stageName.Equals ("Island")) {
			fadingBg.sprite = backgroundImages [3];
		} else if (stageName.Equals ("Winter")) {
			fadingBg.sprite = backgroundImages [4];
		} else if (stageName.Equals ("Desert")) {
			fadingBg.sprite = backgroundImages [5];
		} else if (stageName.Equals ("Mountain")) {
			fadingBg.sprite = backgroundImages [8];
		} else {
			fadingBg.sprite = backgroundImages [0];
		}
		// Alpha starts at 0 and Update raises it.
		fadingBg.color = new Color (1f, 1f, 1f, 0f);
		backgroundFading = true;
		fadingTime = 0f;
	}

	/// <summary>
	/// Writes the unlock prices of the bikes at PlayerPrefsManager.bikePrice indices 2, 5, 7 and 9
	/// into four labels, each after the localized prefix, and fits each label's font to its text.
	/// </summary>
	private void SetGoalsWindow()
	{
		goalBikePrice2.text = LocalizationManager.instance.GetLocalizedValue ("UNLOCK PRICE:") + " " + PlayerPrefsManager.instance.bikePrice [2];
		goalBikePrice3.text = LocalizationManager.instance.GetLocalizedValue ("UNLOCK PRICE:") + " " + PlayerPrefsManager.instance.bikePrice [5];
		goalBikePrice5.text = LocalizationManager.instance.GetLocalizedValue ("UNLOCK PRICE:") + " " + PlayerPrefsManager.instance.bikePrice [7];
		goalBikePrice6.text = LocalizationManager.instance.GetLocalizedValue ("UNLOCK PRICE:") + " " + PlayerPrefsManager.instance.bikePrice [9];

		LocalizationManager.instance.FitFontSize (goalBikePrice2);
		LocalizationManager.instance.FitFontSize (goalBikePrice3);
		LocalizationManager.instance.FitFontSize (goalBikePrice5);
		LocalizationManager.instance.FitFontSize (goalBikePrice6);
	}

	/// <summary>
	/// Rebuilds the whole stage view from stageselection. It first hides every big image, selection
	/// panel and per-stage goals window, then shows those of the selected stage and sets stageprice
	/// and playEnabled. The calls at the end refresh the fading background, best record, goal
	/// numbers and stars, which all depend on the new selection, so they must come after it.
	/// </summary>
	private void SelectStage()
	{
		SetSmallStageImages ();

		stageImage1Big.SetActive (false);
		stageImage2Big.SetActive (false);
		stageImage3Big.SetActive (false);
		stageImage4Big.SetActive (false);
		stageImage5Big.SetActive (false);
		stageImage6Big.SetActive (false);
		stageImage7Big.SetActive (false);
		stageImage9Big.SetActive (false);
		stageImage10Big.SetActive (false);
		bigLock.SetActive (false);

		panelSelected1.SetActive (false);
		panelSelected2.SetActive (false);
		panelSelected3.SetActive (false);
		panelSelected4.SetActive (false);
		panelSelected5.SetActive (false);
		panelSelected6.SetActive (false);
		panelSelected7.SetActive (false);
		panelSelected9.SetActive (false);
		panelSelected10.SetActive (false);

		goalsWindowStage1.SetActive(false);
		goalsWindowStage2.SetActive(false);
		goalsWindowStage3.SetActive(false);
		goalsWindowStage4.SetActive(false);
		goalsWindowStage5.SetActive(false);
		goalsWindowStage6.SetActive(false);
		goalsWindowStage7.SetActive(false);
		goalsWindowStage9.SetActive(false);
		goalsWindowStage10.SetActive(false);

		// Alps has no lock check and price 0, so it is always playable.
		if (stageselection.Equals ("Alps")) {
			stageprice = 0;
			goalsWindowStage1.SetActive (true);
			unlockPriceTextObject.SetActive (false);
			bestRecordObject.SetActive (true);
			playEnabled = true;
			stageImage1Big.SetActive (true);
			panelSelected1.SetActive (true);
		} else if (stageselection.Equals ("Rock")) {
			panelSelected7.SetActive (true);
			stageprice = 1200;
			goalsWindowStage7.SetActive (true);
			stageImage7Big.SetActive (true);
			if (stageLocked [6]) {
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = stageprice.ToString ("n0");
				bestRecordObject.SetActive (false);
			} else {
				playEnabled = true;
				bigLock.SetActive (false);
				unlockPriceTextObject.SetActive (false);
				bestRecordObject.SetActive (true);
			}
		} else if (stageselection.Equals ("Greece")) {
			panelSelected2.SetActive (true);
			stageprice = 5000;
			goalsWindowStage2.SetActive (true);
			stageImage2Big.SetActive (true);
			if (stageLocked [1]) {
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = stageprice.ToString ("n0");
				bestRecordObject.SetActive (false);
			} else {
				playEnabled = true;
				bigLock.SetActive (false);
				unlockPriceTextObject.SetActive (false);
				bestRecordObject.SetActive (true);
			}
		} else if (stageselection.Equals ("Canyon")) {
			panelSelected10.SetActive (true);
			stageprice = 20000;
			goalsWindowStage10.SetActive (true);
			stageImage10Big.SetActive (true);
			if (stageLocked [8]) {
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = stageprice.ToString ("n0");
				bestRecordObject.SetActive (false);
			} else {
				playEnabled = true;
				bigLock.SetActive (false);
				unlockPriceTextObject.SetActive (false);
				bestRecordObject.SetActive (true);
			}
		} else if (stageselection.Equals ("Western")) {
			panelSelected3.SetActive (true);
			stageprice = 30000;
			goalsWindowStage3.SetActive (true);
			stageImage3Big.SetActive (true);
			if (stageLocked [2]) {
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = stageprice.ToString ("n0");
				bestRecordObject.SetActive (false);
			} else {
				playEnabled = true;
				bigLock.SetActive (false);
				unlockPriceTextObject.SetActive (false);
				bestRecordObject.SetActive (true);
			}
		} else if (stageselection.Equals ("Island")) {
			panelSelected4.SetActive (true);
			stageprice = 70000;
			goalsWindowStage4.SetActive (true);
			stageImage4Big.SetActive (true);
			if (stageLocked [3]) {
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = stageprice.ToString ("n0");
				bestRecordObject.SetActive (false);
			} else {
				playEnabled = true;
				bigLock.SetActive (false);
				unlockPriceTextObject.SetActive (false);
				bestRecordObject.SetActive (true);
			}
		} else if (stageselection.Equals ("Winter")) {
			panelSelected5.SetActive (true);
			stageprice = 120000;
			goalsWindowStage5.SetActive (true);
			stageImage5Big.SetActive (true);
			if (stageLocked [4]) {
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = stageprice.ToString ("n0");
				bestRecordObject.SetActive (false);
			} else {
				playEnabled = true;
				bigLock.SetActive (false);
				unlockPriceTextObject.SetActive (false);
				bestRecordObject.SetActive (true);
			}
		} else if (stageselection.Equals ("Desert")) {
			panelSelected6.SetActive (true);
			stageprice = 200000;
			goalsWindowStage6.SetActive (true);
			stageImage6Big.SetActive (true);
			if (stageLocked [5]) {
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = stageprice.ToString ("n0");
				bestRecordObject.SetActive (false);
			} else {
				playEnabled = true;
				bigLock.SetActive (false);
				unlockPriceTextObject.SetActive (false);
				bestRecordObject.SetActive (true);
			}
		} else if (stageselection.Equals ("Mountain")) {
			panelSelected9.SetActive (true);
			stageprice = 380000;
			goalsWindowStage9.SetActive (true);
			stageImage9Big.SetActive (true);
			if (stageLocked [7]) {
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = stageprice.ToString ("n0");
				bestRecordObject.SetActive (false);
			} else {
				playEnabled = true;
				bigLock.SetActive (false);
				unlockPriceTextObject.SetActive (false);
				bestRecordObject.SetActive (true);
			}
		} else {
			playEnabled = true;
			stageImage1Big.SetActive (true);
			panelSelected1.SetActive (true);
			stageprice = 0;
		}

		SetFadingBackground (stageselection);
		SetBestRecordText ();
		SetGoalsNumbers ();
		SetGoalsInfo ();
	}

	/// <summary>
	/// Copies the goal numbers of the stage whose PlayerPrefsManager.stageName entry equals
	/// stageselection. Every entry is checked, so with duplicate names the last match wins; with no
	/// match the previous stage's values stay.
	/// </summary>
	private void SetGoalsNumbers()
	{
		for (int i = 0; i < PlayerPrefsManager.instance.stagesQuantity; i++) {
			if (stageselection.Equals (PlayerPrefsManager.instance.stageName [i])) {
				goalMeters1 = PlayerPrefsManager.instance.goal1Meters [i];
				goalMeters2 = PlayerPrefsManager.instance.goal2Meters [i];
				goalMeters3 = PlayerPrefsManager.instance.goal3Meters [i];
				goalMeters4 = PlayerPrefsManager.instance.goal4Meters [i];
				goalCoins1 = PlayerPrefsManager.instance.goal1Coins [i];
				goalCoins2 = PlayerPrefsManager.instance.goal2Coins [i];
				goalCoins3 = PlayerPrefsManager.instance.goal3Coins [i];
			}
		}
	}

	/// <summary>
	/// Shows one star image for the highest of the first three goals reached, checked from the top
	/// down: with goals of 100, 200 and 300 m, a record of 250 m shows goalStars2. The fourth goal
	/// is shown on its own, green when reached and red otherwise.
	/// </summary>
	private void SetGoalsInfo()
	{
		goalStars0.SetActive (false);
		goalStars1.SetActive (false);
		goalStars2.SetActive (false);
		goalStars3.SetActive (false);
		specialGoal1Red.SetActive (false);
		specialGoal1Green.SetActive (false);

		if (bestRecord >= goalMeters3) {
			goalStars3.SetActive (true);
		} else if (bestRecord >= goalMeters2) {
			goalStars2.SetActive (true);
		} else if (bestRecord >= goalMeters1) {
			goalStars1.SetActive (true);
		} else {
			goalStars0.SetActive (true);
		}

		if (bestRecord >= goalMeters4) {
			specialGoal1Green.SetActive (true);
		} else {
			specialGoal1Red.SetActive (true);
		}
	}

	/// <summary>
	/// Fills the stage list with each tile's best distance, rounded to whole meters, and its lock
	/// state; stage 1 has no lock check. A locked tile shows "0m" at 30% opacity whatever its
	/// stored record, and an unlocked one shows its stored record at full opacity, or "0m" when
	/// none exists. Keys are "bestRecord" plus the PlayerPrefsManager.stageName entry at the same
	/// index as the stageLocked flag.
	/// </summary>
	private void SetSmallStageImages()
	{
		stage1MetersText.text = "0m";
		if (PlayerPrefs.HasKey ("bestRecord" + PlayerPrefsManager.instance.stageName [0])) {
			float value = PlayerPrefs.GetFloat ("bestRecord" + PlayerPrefsManager.instance.stageName [0]);
			// Math.Round rounds halves to the even number, e.g. 123.6 shows "124m" and 122.5 shows
			// "122m".
			stage1MetersText.text = Math.Round (value, 0) + "m";
		}

		if (stageLocked[1]) {
			stageImage2Locked.SetActive (true);
			stage2MetersText.text = "0m";
			stage2MetersText.color = new Color (1f, 1f, 1f, 0.3f);
		} else {
			stageImage2Locked.SetActive (false);
			stage2MetersText.color = new Color (1f, 1f, 1f, 1f);
			if (PlayerPrefs.HasKey ("bestRecord" + PlayerPrefsManager.instance.stageName [1])) {
				float value = PlayerPrefs.GetFloat ("bestRecord" + PlayerPrefsManager.instance.stageName [1]);
				stage2MetersText.text = Math.Round (value, 0) + "m";
			} else {
				stage2MetersText.text = "0m";
			}
		}

		if (stageLocked [2]) {
			stageImage3Locked.SetActive (true);
			stage3MetersText.text = "0m";
			stage3MetersText.color = new Color (1f, 1f, 1f, 0.3f);
		} else {
			stageImage3Locked.SetActive (false);
			stage3MetersText.color = new Color (1f, 1f, 1f, 1f);
			if (PlayerPrefs.HasKey ("bestRecord" + PlayerPrefsManager.instance.stageName [2])) {
				float value = PlayerPrefs.GetFloat ("bestRecord" + PlayerPrefsManager.instance.stageName [2]);
				stage3MetersText.text = Math.Round (value, 0) + "m";
			} else {
				stage3MetersText.text = "0m";
			}
		}

		if (stageLocked [3]) {
			stageImage4Locked.SetActive (true);
			stage4MetersText.text = "0m";
			stage4MetersText.color = new Color (1f, 1f, 1f, 0.3f);
		} else {
			stageImage4Locked.SetActive (false);
			stage4MetersText.color = new Color (1f, 1f, 1f, 1f);
			if (PlayerPrefs.HasKey ("bestRecord" + PlayerPrefsManager.instance.stageName [3])) {
				float value = PlayerPrefs.GetFloat ("bestRecord" + PlayerPrefsManager.instance.stageName [3]);
				stage4MetersText.text = Math.Round (value, 0) + "m";
			} else {
				stage4MetersText.text = "0m";
			}
		}

		if (stageLocked [4]) {
			stageImage5Locked.SetActive (true);
			stage5MetersText.text = "0m";
			stage5MetersText.color = new Color (1f, 1f, 1f, 0.3f);
		} else {
			stageImage5Locked.SetActive (false);
			stage5MetersText.color = new Color (1f, 1f, 1f, 1f);
			if (PlayerPrefs.HasKey ("bestRecord" + PlayerPrefsManager.instance.stageName [4])) {
				float value = PlayerPrefs.GetFloat ("bestRecord" + PlayerPrefsManager.instance.stageName [4]);
				stage5MetersText.text = Math.Round (value, 0) + "m";
			} else {
				stage5MetersText.text = "0m";
			}
		}

		if (stageLocked [5]) {
			stageImage6Locked.SetActive (true);
			stage6MetersText.text = "0m";
			stage6MetersText.color = new Color (1f, 1f, 1f, 0.3f);
		} else {
			stageImage6Locked.SetActive (false);
			stage6MetersText.color = new Color (1f, 1f, 1f, 1f);
			if (PlayerPrefs.HasKey ("bestRecord" + PlayerPrefsManager.instance.stageName [5])) {
				float value = PlayerPrefs.GetFloat ("bestRecord" + PlayerPrefsManager.instance.stageName [5]);
				stage6MetersText.text = Math.Round (value, 0) + "m";
			} else {
				stage6MetersText.text = "0m";
			}
		}

		if (stageLocked [6]) {
			stageImage7Locked.SetActive (true);
			stage7MetersText.text = "0m";
			stage7MetersText.color = new Color (1f, 1f, 1f, 0.3f);
		} else {
			stageImage7Locked.SetActive (false);
			stage7MetersText.color = new Color (1f, 1f, 1f, 1f);
			if (PlayerPrefs.HasKey ("bestRecord" + PlayerPrefsManager.instance.stageName [6])) {
				float value = PlayerPrefs.GetFloat ("bestRecord" + PlayerPrefsManager.instance.stageName [6]);
				stage7MetersText.text = Math.Round (value, 0) + "m";
			} else {
				stage7MetersText.text = "0m";
			}
		}

		if (stageLocked [7]) {
			stageImage9Locked.SetActive (true);
			stage9MetersText.text = "0m";
			stage9MetersText.color = new Color (1f, 1f, 1f, 0.3f);
		} else {
			stageImage9Locked.SetActive (false);
			stage9MetersText.color = new Color (1f, 1f, 1f, 1f);
			if (PlayerPrefs.HasKey ("bestRecord" + PlayerPrefsManager.instance.stageName [7])) {
				float value = PlayerPrefs.GetFloat ("bestRecord" + PlayerPrefsManager.instance.stageName [7]);
				stage9MetersText.text = Math.Round (value, 0) + "m";
			} else {
				stage9MetersText.text = "0m";
			}
		}

		if (stageLocked [8]) {
			stageImage10Locked.SetActive (true);
			stage10MetersText.text = "0m";
			stage10MetersText.color = new Color (1f, 1f, 1f, 0.3f);
		} else {
			stageImage10Locked.SetActive (false);
			stage10MetersText.color = new Color (1f, 1f, 1f, 1f);
			if (PlayerPrefs.HasKey ("bestRecord" + PlayerPrefsManager.instance.stageName [8])) {
				float value = PlayerPrefs.GetFloat ("bestRecord" + PlayerPrefsManager.instance.stageName [8]);
				stage10MetersText.text = Math.Round (value, 0) + "m";
			} else {
				stage10MetersText.text = "0m";
			}
		}
	}

	/// <summary>
	/// heyplayChallenge is cleared and saved before leaving. With fewer than 3 drives the tutorial
	/// screen opens instead of the game; otherwise the load screen opens and the "GameRunning"
	/// scene loads. A locked stage opens the unlock window instead.
	/// </summary>
	public void ClickPlay()
	{
		SoundMenuManager.instance.PlayClick ();
		heyplayChallenge = false;
		SaveSettings ();
		if (playEnabled) {
			if (PlayerPrefsManager.instance.countDrive < 3) {
				menuController.GetComponent<MenuController> ().OpenScreen ("tutorialScreen");
			} else {
				menuController.GetComponent<MenuController> ().OpenGameLoadScreen ();
				SceneManager.LoadScene ("GameRunning");
			}
		} else {
			ShowUnlockWindow ();
		}
	}

	/// <summary>
	/// Fills and opens the unlock popup for the selected stage. With too few coins the unlock
	/// button is hidden and the shortfall is shown: 3,000 coins against a price of 5,000 gives
	/// 2,000 between the localized words. Otherwise the unlock button is shown and the note is
	/// emptied.
	/// </summary>
	private void ShowUnlockWindow()
	{
		unlockHeaderText.text = LocalizationManager.instance.GetLocalizedValue("Unlock") + " " + stageselection + "?";
		unlockCostText.text = LocalizationManager.instance.GetLocalizedValue("Unlock cost:") + " " + stageprice.ToString("n0") + " " + LocalizationManager.instance.GetLocalizedValue("coins");
		LocalizationManager.instance.FitFontSize (unlockCostText);
		unlockWindow.SetActive (true);
		if (coins < stageprice) {
			buttonUnlock.SetActive (false);
			buttonBuyCoins.SetActive (true);
			youNeedCoinsText.text = LocalizationManager.instance.GetLocalizedValue("You need") + " " + (stageprice - coins).ToString("n0") + " " + LocalizationManager.instance.GetLocalizedValue("more coins.");
			LocalizationManager.instance.FitFontSize (youNeedCoinsText);
		} else {
			buttonUnlock.SetActive (true);
			buttonBuyCoins.SetActive (false);
			youNeedCoinsText.text = string.Empty;
		}
	}

	public void ClickUnlockCancel()
	{
		SoundMenuManager.instance.PlayClick ();
		unlockWindow.SetActive (false);
	}

	/// <summary>
	/// Clears the lock flag of the stage whose PlayerPrefsManager.stageName entry matches the
	/// selection, provided coins cover stageprice; index 0 is not checked. SelectStage then redraws
	/// the view as unlocked, stageprice is taken from coins, and the state is saved before the
	/// popup closes and the unlock is reported.
	/// </summary>
	public void ClickUnlock()
	{
		SoundMenuManager.instance.PlayClick ();
		if (stageselection.Equals (PlayerPrefsManager.instance.stageName [1]) && coins >= stageprice) {
			stageLocked [1] = false;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [2]) && coins >= stageprice) {
			stageLocked [2] = false;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [3]) && coins >= stageprice) {
			stageLocked [3] = false;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [4]) && coins >= stageprice) {
			stageLocked [4] = false;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [5]) && coins >= stageprice) {
			stageLocked [5] = false;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [6]) && coins >= stageprice) {
			stageLocked [6] = false;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [7]) && coins >= stageprice) {
			stageLocked [7] = false;
		} else if (stageselection.Equals (PlayerPrefsManager.instance.stageName [8]) && coins >= stageprice) {
			stageLocked [8] = false;
		}
		playEnabled = true;
		SelectStage ();
		// SelectStage keeps the same selection, so stageprice still holds this stage's price; e.g.
		// 6,000 coins minus Greece's 5,000 leaves 1,000.
		coins -= stageprice;
		coinsText.text = coins.ToString ("n0");
		SaveSettings ();
		unlockWindow.SetActive (false);
		SendAnalytics ();
		SendAchievement ();
	}

	/// <summary>
	/// Logs a "StageUnlocked" event with the stage name and the value
	/// PlayerPrefsManager.GetBestBike returns.
	/// </summary>
	private void SendAnalytics()
	{
		string bestBike = PlayerPrefsManager.instance.GetBestBike ();
		FlurryManager.instance.LogEvent ("StageUnlocked", new System.Collections.Generic.Dictionary<string, string> () {
			{"Stage", stageselection},
			{"BestBike", bestBike}
		});
	}

	/// <summary>
	/// Maps the stage name to its achievement id; a name without an id, such as Alps, sends "-".
	/// </summary>
	private void SendAchievement()
	{
		string achievementId = "-";
		if (stageselection.Equals ("Rock")) {
			achievementId = "rock_unlocked";
		} else if (stageselection.Equals ("Greece")) {
			achievementId = "greece_unlocked";
		} else if (stageselection.Equals ("Canyon")) {
			achievementId = "canyon_unlocked";
		} else if (stageselection.Equals ("Western")) {
			achievementId = "western_unlocked";
		} else if (stageselection.Equals ("Island")) {
			achievementId = "island_unlocked";
		} else if (stageselection.Equals ("Winter")) {
			achievementId = "winter_unlocked";
		} else if (stageselection.Equals ("Desert")) {
			achievementId = "desert_unlocked";
		} else if (stageselection.Equals ("Mountain")) {
			achievementId = "mountain_unlocked";
		}

		iOsAchievements.instance.SendAchievement (achievementId);
	}

	/// <summary>
	/// Fills and opens the goals popup. Unlike the stars, each goal box turns green on its own, so
	/// a record of 250 m against goals of 100, 200, 300 and 400 m lights boxes 1 and 2. The values
	/// come from SetGoalsNumbers and SetBestRecordText, so SelectStage must have run first.
	/// </summary>
	public void ClickGoalsButton()
	{
		goalWindowHeaderText.text = LocalizationManager.instance.GetLocalizedValue("GOALS for") + " " + stageselection;

		goalBoxGreen1.SetActive (false);
		goalBoxGreen2.SetActive (false);
		goalBoxGreen3.SetActive (false);
		goalBoxGreen4.SetActive (false);

		if (bestRecord >= goalMeters1)
			goalBoxGreen1.SetActive (true);
		if (bestRecord >= goalMeters2)
			goalBoxGreen2.SetActive (true);
		if (bestRecord >= goalMeters3)
			goalBoxGreen3.SetActive (true);
		if (bestRecord >= goalMeters4)
			goalBoxGreen4.SetActive (true);

		goalMetersText1.text = goalMeters1 + "m";
		goalMetersText2.text = goalMeters2 + "m";
		goalMetersText3.text = goalMeters3 + "m";
		goalMetersText4.text = goalMeters4 + "m";
		goalCoinsText1.text = goalCoins1 + " " + LocalizationManager.instance.GetLocalizedValue("COINS");
		goalCoinsText2.text = goalCoins2 + " " + LocalizationManager.instance.GetLocalizedValue("COINS");
		goalCoinsText3.text = goalCoins3 + " " + LocalizationManager.instance.GetLocalizedValue("COINS");
		goalsWindow.SetActive (true);
	}

	public void ClickGoalsWindowCancel()
	{
		goalsWindow.SetActive (false);
	}

	/// <summary>
	/// Reads the selected stage's record under the key "bestRecord" + stageselection and shows it
	/// with one decimal, e.g. 123.46 shows "123.5 m", while the list tiles round to whole meters.
	/// </summary>
	private void SetBestRecordText()
	{
		if (PlayerPrefs.HasKey ("bestRecord" + stageselection)) {
			bestRecord = PlayerPrefs.GetFloat ("bestRecord" + stageselection);
			bestRecordText.text = Math.Round (bestRecord, 1) + " m";
		} else {
			bestRecord = 0f;
			bestRecordText.text = "0 m";
		}
	}

	/// <summary>
	/// Saves first, so the selection survives the screen change.
	/// </summary>
	public void ClickBack()
	{
		SoundMenuManager.instance.PlayClick ();
		SaveSettings ();
		menuController.GetComponent<MenuController> ().OpenScreen ("upgradeScreen");
	}

	public void ClickTopList()
	{
		GooglePGames.Instance ().OnShowLeaderBoard ();
	}

	/// <summary>
	/// Loads stored preferences through PlayerPrefsManager.Load, then copies coins, the selection,
	/// the lock flags and the rating state into this screen; every other method reads these fields,
	/// so Init calls this first.
	/// </summary>
	private void LoadSettings()
	{
		PlayerPrefsManager.instance.Load ();
		coins = PlayerPrefsManager.instance.coins;
		stageselection = PlayerPrefsManager.instance.stageselection;
		stageLocked = PlayerPrefsManager.instance.stageLocked;
		rateClicked = PlayerPrefsManager.instance.rateClicked;
		rateOpened = PlayerPrefsManager.instance.rateOpened;
	}

	/// <summary>
	/// Copies this screen's state back into PlayerPrefsManager, heyplayChallenge included, and
	/// calls Save. Each handler that changes coins, the selection, the locks or the rating state
	/// calls it right after the change.
	/// </summary>
	private void SaveSettings()
	{
		PlayerPrefsManager.instance.coins = coins;
		PlayerPrefsManager.instance.stageselection = stageselection;
		PlayerPrefsManager.instance.stageLocked = stageLocked;
		PlayerPrefsManager.instance.rateClicked = rateClicked;
		PlayerPrefsManager.instance.rateOpened = rateOpened;
		PlayerPrefsManager.instance.heyplayChallenge = heyplayChallenge;
		PlayerPrefsManager.instance.Save ();
	}
}
