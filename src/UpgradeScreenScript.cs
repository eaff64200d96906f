/*
 * Runs the bike upgrade screen. It loads coins, upgrade levels and bonus state from
 * PlayerPrefsManager, lets the player buy power, fuel, traction and strength levels priced per
 * bike, and writes everything back through SaveSettings after each change. Start and Init decide
 * which popups and bonuses appear when the screen opens: a daily 2X-coins video bonus, a distance
 * goal paid out through a video, a free upgrade on some rides, a special coin offer and a Road
 * Fighter ad. Video and purchase results return through VideoSuccess and IAPCallBack, which change
 * the same fields and save again. Update only animates the pulsing glows and hint arrows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class UpgradeScreenScript : MonoBehaviour 
{
	/// <summary>
	/// Upgrade kind chosen in ClickSelectUpgrade ("Power", "Fuel", "Traction" or "Strength");
	/// openWindowUpgrade and ClickAddUpgrade read it later, so it must be set before the upgrade
	/// window opens.
	/// </summary>
	private string type = string.Empty;

	private GameObject menuController;
	private Purchaser iapPurchaser;
	private int platform; // 0 - other 1 - Android 2 - iOS

	public int coins = 0;
	private string bikeselection;
	//1 Bikes
	private int countDrive;
	private int bikesQuantity;
	private bool[] bikeLocked;
	private int[] bikePrice;
	public int[] goalAwardOwned;


	private int powerLevel;
	private int tiresLevel;
	private int strengthLevel;
	private int energyLevel;
	
	public GameObject windowUpgrade;
	public Text needCoinsText;
	public GameObject windowNeedCoins;
	public Text windowUpgradeHeaderText;
	public Text windowUpgradeDescriptionText;
	public Text coinsText;
	public GameObject wheelieMeterNeedle;
	public GameObject powerBar;
	private RectTransform powerBarRectTransform;
	public GameObject tiresBar;
	private RectTransform tiresBarRectTransform;
	public GameObject strengthBar;
	private RectTransform strengthBarRectTransform;
	public GameObject energyBar;
	private RectTransform energyBarRectTransform;
	public PhysicsMaterial2D wheelMaterial;
	
	public Text costPowerText;
	public Text costTiresText;
	public Text costStrengthText;
	public Text costEnergyText;

	public Text upgradeBikeText;
	public Text windowCostText;

	private int pricePower;
	private int priceTires;
	private int priceStrength;
	private int priceEnergy;
	private int priceWheelie;

	private int driveMetersGoal;
	private int driveBonusCoins;
	/// <summary>
	/// Drive bonus amount captured when the video is requested, because VideoSuccess rerolls
	/// driveBonusCoins before it pays out and must still credit the amount that was shown.
	/// </summary>
	private int driveBonusCoinsTemp = 0;

	private int dailyBonusCoins;
	public GameObject windowDailyBonus;
	public GameObject windowDriveBonus;
	//Bonus
	public Text driveBonusGoalText;
	public Text driveBonusCoinsText;
	public GameObject driveBonusGlowImage;
	public GameObject dailyBonusGlowImage;
	public GameObject driveBonus;
	public GameObject dailyBonus;
	public Text driveBonusHeaderText;
	public Text lastDriveText;
	public Text watchVideoDailyText;
	public Text watchVideoDriveText;
	public GameObject watchVideoButton;
	/// <summary>
	/// Shared pulse value between 0 and about 0.6, driven in Update and reused for every glow alpha
	/// and hint scale.
	/// </summary>
	private float glowEffectAlpha = 0;
	private bool glowEffectIncrease;
	//DailyBonus
	public Text dailyBonusCoinsText;
	private int bonusFactor;
	/// <summary>
	/// 1 while the daily video bonus is still open to claim, 0 once it has been taken or started;
	/// persisted so the button survives reloads within the same day.
	/// </summary>
	private int dailyBonusActive;
	private float bonusMeters;
	//Video
	public FyberManager fyber;
	public GameObject newBikeAvailable;
	
	public bool videoAvailable = false;

	/// <summary>
	/// Date string from the last save, compared with serverTimeString to detect the first start of
	/// a new day; SaveSettings writes the server time into the stored copy, not into this field.
	/// </summary>
	private string savedDateString;
	private string serverTimeString;

	public GameObject windowDailyBonusNotAvailable;
	public GameObject windowMeterBonusNotAvailable;
	public GameObject windowGetDailyBonus;
	public GameObject windowGetDriveBonus;
	
	public Image background;
	public Sprite[] backgroundImages;
	public StageScreenScript stageScreen;

	//Special Offer
	public GameObject windowSpecialOffer;
	public Text specialOfferCoinsText;
	private int specialOfferCoins;
	private int specialOfferEnabled;
	private int specialOfferRideCount;
	private string specialOfferBike;
	private int specialOfferId;

	/// <summary>
	/// Count of 2X-coin rides the player has earned; each daily bonus video adds one.
	/// </summary>
	private int coinMultiX2;

	//Free Upgrade Video
	public GameObject freeUpgradeGlowPower;
	public GameObject freeUpgradeGlowFuel;
	public GameObject freeUpgradeGlowTires;
	public GameObject freeUpgradeGlowStrength;

	public GameObject windowFreeUpgrade;
	public GameObject windowBuyRoadFighter;
	public Text freeUpgradeText;

	/// <summary>
	/// Set only by SetFreeUpgrade when the current ride qualifies for a free upgrade; the per-slot
	/// flags below record which slots actually show "FREE".
	/// </summary>
	private bool showFreeUpgrade;
	private bool freeUpgradePower;
	private bool freeUpgradeEnergy;
	private bool freeUpgradeTires;
	private bool freeUpgradeStrength;
	private string freeUpgradeType;

	//Upgrade Helper
	public GameObject helpGlowPower;
	public GameObject helpArrowPower;
	public GameObject helpGlowFuel;
	public GameObject helpArrowFuel;

	//Strength Bike
	public GameObject strengthButton;
	public GameObject strengthItem;
	public GameObject strengthItemGrey;
	public GameObject strengthBarBlack;
	public Text strengthText;

	/// <summary>
	/// False for bikes without a strength upgrade; setPrices, SetFreeUpgrade and ClickSelectUpgrade
	/// all check it, so SetStrengthAvailable must run before them.
	/// </summary>
	private bool strengthButtonEnabled;
	
	//Road Fighter
	private bool showRoadFighterAd;
	public Text roadFighterPriceText;
	public Text buyRoadFighterText;
	public Text wheelieCoinsText;

	/// <summary>
	/// Per-meter coin factor used in the distance goal formula; the 1f default is replaced by the
	/// saved value in LoadSettings.
	/// </summary>
	private float wheelieCoins = 1f;

	/// <summary>
	/// Sets the platform code, runs Init, then decides the daily bonus and the distance goal. Both
	/// depend on CheckTodayFirstStart, which compares local fields that SaveSettings does not
	/// change, so the two calls below give the same answer within one Start.
	/// </summary>
	void Start()
	{
		if (Application.platform == RuntimePlatform.Android) { // Android
			platform = 1;
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer) { // iOS
			platform = 2;
		} else { // mac or with 
			platform = 0;
		}
		
		menuController = GameObject.Find("MenuController");
		
		Init();
		
		// The daily bonus is only offered after the player has completed at least one drive.
		if (PlayerPrefsManager.instance.countDrive>0)
		{		
			// On a new day a fresh bonus is rolled and marked active; otherwise the saved
			// dailyBonusActive flag decides whether the button stays visible.
			if (CheckTodayFirstStart())
			{
				dailyBonusActive = 1;
				LotDailyBonus();
				
				EnableDailyBonus(true);
			}
			else
			{
				if (dailyBonusActive == 1)
				{
					EnableDailyBonus(true);
				} 
				else
				{
					EnableDailyBonus(false);
				}
			}
		}
		
		// A new day clears the meters driven and rolls a new goal, so the video button starts
		// hidden; on the same day the button appears only once the saved meters reach the saved
		// goal.
		if (CheckTodayFirstStart())
		{
			ClearBonusMeters();
			driveMetersGoal = LotMeterBonus ();
			SaveSettings ();
			EnableMeterBonus (false);
		}
		else
		{
			if (bonusMeters < driveMetersGoal)
			{
				EnableMeterBonus (false);
			} 
			else
			{
				if (bonusMeters>=driveMetersGoal)
				{
					EnableMeterBonus (true);
				}
			}
		}

		// Saving here stores the server time as the saved date, so a later start on the same day
		// is not treated as a new day.
		SaveSettings();
	}
	
	/// <summary>
	/// Public setup that reloads all saved values, then rebuilds the labels, bars, prices and
	/// popups. Order matters: SetStrengthAvailable must run before setPrices and SetFreeUpgrade,
	/// and SetFreeUpgrade must run before ResetFromGameScreen clears the fromGameScreen flag that
	/// it reads.
	/// </summary>
	public void Init()
	{
		//Load game settings
		LoadSettings();
		
		SoundMenuManager.instance.PlayMenuMusic();
		
		menuController = GameObject.Find("MenuController");
		
		coinsText.text = coins.ToString("n0");

		// The Purchaser component must sit on the same GameObject; it is initialised before any
		// price or purchase call below uses it.
		iapPurchaser = GetComponent<Purchaser>();
		iapPurchaser.InitializePurchasing();
		
		upgradeBikeText.text = LocalizationManager.instance.GetLocalizedValue("UPGRADE")+" "+bikeselection;
		buyRoadFighterText.text = LocalizationManager.instance.GetLocalizedValue("BUY")+" Road Fighter!";
		wheelieCoinsText.text = LocalizationManager.instance.GetLocalizedValue("Wheelie coins:")+ " 8/m!";
		
		// The bar objects are UI elements, so their transforms are RectTransforms whose width
		// SetBars resizes.
		powerBarRectTransform = powerBar.transform as RectTransform;
		tiresBarRectTransform = tiresBar.transform as RectTransform;
		strengthBarRectTransform = strengthBar.transform as RectTransform;
		energyBarRectTransform = energyBar.transform as RectTransform;
		
		SetBars();
		SetStrengthAvailable();
		setPrices();
				     
		// Disabling Upgrade Windows
		windowUpgrade.SetActive(false);
		windowNeedCoins.SetActive(false);
		windowGetDailyBonus.SetActive(false);
		windowSpecialOffer.SetActive(false);
		windowBuyRoadFighter.SetActive(false);

		// The Road Fighter ad is only considered when no special offer popped up, so at most one
		// of the two windows opens per Init.
		if (!CheckSpecialOffer())
		{
		    ShowRoadFighterAd();
		}

		if (dailyBonusActive == 1)
		{
			EnableDailyBonus(true);
		} 
		else
		{
			EnableDailyBonus(false);
		}

		windowDailyBonus.SetActive(false);
		windowDriveBonus.SetActive(false);
		
		//Check if new Bike is available
		CheckNewBikeAvailable();
		
		helpGlowPower.SetActive(false);
		helpArrowPower.SetActive(false);
		helpGlowFuel.SetActive(false);
		helpArrowFuel.SetActive(false);

		// An upgrade hint shown for new players takes priority; the free upgrade offer is only
		// evaluated when no hint is visible.
		bool helper = SetUpgradeHelper();

		//Free upgrade
		if (!helper)
		{
			SetFreeUpgrade(true);
		}
		windowFreeUpgrade.SetActive(false);

		// Runs after SetFreeUpgrade so that the free upgrade check still sees fromGameScreen == 1
		// for this visit.
		ResetFromGameScreen();
		
		//*** Fyber
		FyberManager.Instance().RequestVideo();
		stageScreen.SetCurrentBackground(PlayerPrefsManager.instance.stageselection);
		stageScreen.SetFadingBackground(PlayerPrefsManager.instance.stageselection);
	}

	public void CloseWindowBuyRoadFighter()
	{
		windowBuyRoadFighter.SetActive(false);
	}

	/// <summary>
	/// Shows the Road Fighter purchase window once, when the bike at index 10 is still locked, the
	/// average upgrade level is above 3, the ad has not been shown yet and the Purchaser does not
	/// report it as owned. Example: levels 4, 4, 3, 3 give 3.5, which passes; 3, 3, 3, 3 give
	/// exactly 3, which does not.
	/// </summary>
	public void ShowRoadFighterAd()
	{
		float avgUpgradeLevel = (powerLevel + tiresLevel + strengthLevel + energyLevel) / 4f;
		
		if (bikeLocked [10] && avgUpgradeLevel > 3 && showRoadFighterAd && !iapPurchaser.CheckRoadFighterOwned ()) 
		{
			// The flag is cleared and saved before the window opens, so the ad never returns even
			// if the player closes it.
			showRoadFighterAd = false;
			roadFighterPriceText.text = iapPurchaser.GetRoadFighterPrice();
			SaveSettings ();
			windowBuyRoadFighter.SetActive (true);
		}
	}

	/// <summary>
	/// Switches to the bike screen first and then asks MenuController to start the Road Fighter
	/// purchase there.
	/// </summary>
	public void BuyRoadFighter ()
	{
		windowBuyRoadFighter.SetActive (false);
		menuController.GetComponent<MenuController>().OpenScreen("bikeScreen");
		menuController.GetComponent<MenuController>().BuyRoadFighter();
		FlurryManager.fromGameToMainMenu = false;
	}
		
	/// <summary>
	/// Escape (the Android back key) saves and returns to the bike screen; the rest of the method
	/// animates the glow every frame.
	/// </summary>
	void Update()
	{
		//Key escape on mobiles
		if (Input.GetKeyUp("escape"))
		{
			SaveSettings();
			
			menuController.GetComponent<MenuController>().OpenScreen("bikeScreen");
		}
		
		//Change glow effect
		if (glowEffectAlpha <= 0)
		{
			glowEffectIncrease = true;
		}
		if (glowEffectAlpha >= 0.6f)
		{
			glowEffectIncrease = false;
		}
		
		if (glowEffectIncrease)
		{
			glowEffectAlpha += Time.deltaTime * 1.6f;
		}
		else
		{
			glowEffectAlpha -= Time.deltaTime * 1.6f;
		}
		
		driveBonusGlowImage.GetComponent<Image>().color = new Color(1,1,1,glowEffectAlpha);
		dailyBonusGlowImage.GetComponent<Image>().color = new Color(1,1,1,glowEffectAlpha);

		// Scales the new bike badge between 0.97 and about 1.09 in step with the glow.
		newBikeAvailable.transform.localScale = new Vector3(0.97f + glowEffectAlpha*0.2f,0.97f + glowEffectAlpha*0.2f,1);

		helpGlowPower.GetComponent<Image>().color = new Color(1,1,1,glowEffectAlpha);
		// The hint arrows pulse from 1.1 to about 1.22 horizontally and from 0.7 to about 0.82
		// vertically.
		helpArrowPower.transform.localScale = new Vector3(1.1f + glowEffectAlpha*0.2f,0.7f + glowEffectAlpha*0.2f,1);

		helpGlowFuel.GetComponent<Image>().color = new Color(1,1,1,glowEffectAlpha);
		helpArrowFuel.transform.localScale = new Vector3(1.1f + glowEffectAlpha*0.2f,0.7f + glowEffectAlpha*0.2f,1);
	}

	/// <summary>
	/// Greys out the strength slot for "Grand Pappa" and "Retro Rider" and sets
	/// strengthButtonEnabled for all other bikes. The disabled branch writes a "Not available"
	/// label that setPrices and SetFreeUpgrade then leave untouched, because both check the flag.
	/// </summary>
	private void SetStrengthAvailable()
	{
		if (bikeselection.Equals ("Grand Pappa") || bikeselection.Equals ("Retro Rider")) {
			strengthButton.GetComponent<Image>().color = new Color(1,1,1,0.4f);
			strengthItem.GetComponent<Image>().color = new Color(1,1,1,0);
			strengthItemGrey.SetActive(true);
			strengthItemGrey.GetComponent<Image>().color = new Color(1,1,1,0.4f);
			strengthBarBlack.GetComponent<Image>().color = new Color(0,0,0,0f);
			strengthText.color = new Color (1, 1, 1, 0.4f);
			costStrengthText.color = new Color (1,1,1,0.4f);
			costStrengthText.fontSize = 28;
			costStrengthText.text = LocalizationManager.instance.GetLocalizedValue("Not available");
			LocalizationManager.instance.FitFontSize(costStrengthText);

			strengthButtonEnabled = false;
		} else {
			strengthButton.GetComponent<Image>().color = new Color(1,1,1,1f);
			strengthItem.GetComponent<Image>().color = new Color(1,1,1,1f);
			strengthItemGrey.SetActive(false);
			strengthBarBlack.GetComponent<Image>().color = new Color(0,0,0,0.33333334f);
			strengthText.color = new Color (1, 1, 1, 1f);
			costStrengthText.color = new Color (1,1,1,1f);
			strengthButtonEnabled = true;
		}

	}

	/// <summary>
	/// Shows a glowing hint on power or fuel for players with five or fewer drives. Power wins when
	/// it is affordable, below 10 and not ahead of fuel; otherwise fuel is hinted if affordable.
	/// Affordability is a strict coins &gt; price test, so exactly enough coins shows no hint.
	/// Returns true when a hint is shown.
	/// </summary>
	private bool SetUpgradeHelper()
	{
		bool disableUpgradeHelper = false;
		if (countDrive <= 5) {
			if (coins>pricePower && powerLevel<=energyLevel && powerLevel < 10)
			{
				disableUpgradeHelper = true;
				helpGlowPower.SetActive(true);
				helpArrowPower.SetActive(true);
			}else if (coins>priceEnergy && energyLevel<10){
				disableUpgradeHelper = true;
				helpGlowFuel.SetActive(true);
				helpArrowFuel.SetActive(true);
			}
		}
		
		return disableUpgradeHelper;
	}

	/// <summary>
	/// Hides every hint object; ClickAddUpgrade calls it before SetUpgradeHelper re-evaluates after
	/// a purchase.
	/// </summary>
	private void ClearUpgradeHelper()
	{
		helpGlowPower.SetActive(false);
		helpArrowPower.SetActive(false);
		helpGlowFuel.SetActive(false);
		helpArrowFuel.SetActive(false);
	}
	
	/// <summary>
	/// Marks each upgrade slot below level 10 as free when enabled and the ride count is above 3, a
	/// multiple of 10 and the player came straight from a ride (for example the 10th, 20th or 30th
	/// drive). Otherwise it clears the free flags and restores normal cost labels.
	/// </summary>
	private void SetFreeUpgrade(bool enabled)
	{
		showFreeUpgrade = false;
		if (enabled)
		{
			if (PlayerPrefsManager.instance.countDrive>3 && PlayerPrefsManager.instance.countDrive%10==0 && PlayerPrefsManager.instance.fromGameScreen==1)
			{
				showFreeUpgrade = true;
			}
		}

		//Power
		if (showFreeUpgrade && powerLevel < 10)
		{
			freeUpgradePower = true;
			freeUpgradeGlowPower.SetActive(true);
			costPowerText.text = LocalizationManager.instance.GetLocalizedValue("FREE")+"!";
			costPowerText.color = new Color(0.74222225f, 1f, 0f, 1f);
			costPowerText.fontSize = 43;
		}
		else
		{
			// The free flag is cleared before setPrices runs, because setPrices skips the cost
			// text of any slot still marked free.
			freeUpgradePower = false;
			setPrices();
			freeUpgradeGlowPower.SetActive(false);
			costPowerText.fontSize = 30;
			costPowerText.color = new Color(1, 1, 1, 1);
		}

		//Energy
		if (showFreeUpgrade && energyLevel < 10)
		{
			freeUpgradeEnergy = true;
			freeUpgradeGlowFuel.SetActive(true);
			costEnergyText.text = LocalizationManager.instance.GetLocalizedValue("FREE")+"!";
			costEnergyText.color = new Color(0.74222225f, 1f, 0f, 1f);
			costEnergyText.fontSize = 43;
		}
		else
		{
			freeUpgradeEnergy = false;
			setPrices();
			freeUpgradeGlowFuel.SetActive(false);
			costEnergyText.fontSize = 30;
			costEnergyText.color = new Color(1, 1, 1, 1);
		}

		//Tires
		if (showFreeUpgrade && tiresLevel < 10)
		{
			freeUpgradeTires = true;
			freeUpgradeGlowTires.SetActive(true);
			costTiresText.text = LocalizationManager.instance.GetLocalizedValue("FREE")+"!";
			costTiresText.color = new Color(0.74222225f, 1f, 0f, 1f);
			costTiresText.fontSize = 43;
		}
		else
		{
			freeUpgradeTires = false;
			setPrices();
			freeUpgradeGlowTires.SetActive(false);
			costTiresText.fontSize = 30;
			costTiresText.color = new Color(1, 1, 1, 1);
		}
		//Strength
		if (showFreeUpgrade && strengthLevel < 10 && strengthButtonEnabled)
		{
			freeUpgradeStrength = true;
			freeUpgradeGlowStrength.SetActive(true);
			costStrengthText.text = LocalizationManager.instance.GetLocalizedValue("FREE")+"!";
			costStrengthText.color = new Color(0.74222225f, 1f, 0f, 1f);
			costStrengthText.fontSize = 43;
		}
		else
		{
			freeUpgradeStrength = false;
			setPrices();
			freeUpgradeGlowStrength.SetActive(false);

			// When strength is unavailable, the greyed style set by SetStrengthAvailable is kept
			// instead of being reset to white.
			if (strengthButtonEnabled)
			{
				costStrengthText.fontSize = 30;
				costStrengthText.color = new Color(1, 1, 1, 1);
			}
		}
		LocalizationManager.instance.FitFontSize(costPowerText);
		LocalizationManager.instance.FitFontSize(costEnergyText);
		LocalizationManager.instance.FitFontSize(costTiresText);
		LocalizationManager.instance.FitFontSize(costStrengthText);
	}

	/// <summary>
	/// Remembers which slot was chosen for the video and then clears every free flag through
	/// SetFreeUpgrade(false). Opening this window therefore ends the offer for all slots, even if
	/// the player closes it without watching.
	/// </summary>
	public void OpenFreeUpgradeWindow(string type)
	{
		freeUpgradeType = type;
		freeUpgradeText.text = LocalizationManager.instance.GetLocalizedValue("Watch video and get")+" \n "+LocalizationManager.instance.GetLocalizedValue("free upgrade for")+" "+freeUpgradeType+":";
		showFreeUpgrade = false;
		SetFreeUpgrade (false);
		windowFreeUpgrade.SetActive(true);
	}

	public void CloseFreeUpgradeWindow()
	{
		windowFreeUpgrade.SetActive(false);
	}

	/// <summary>
	/// On platform 0 the reward is granted at once through VideoSuccess; on mobile a rewarded video
	/// is shown with the product tag "freeUpgrade" when one is loaded, otherwise the "not
	/// available" window opens.
	/// </summary>
	public void ClickFreeUpgradeVideo()
	{
		windowFreeUpgrade.SetActive(false);
		if (platform == 0)
		{
			VideoSuccess("freeUpgrade");
		}
		else if (platform!=0 && FyberManager.Instance().HasRewardedVideo())
		{
			FyberManager.Instance().videoProduct = "freeUpgrade";
			FyberManager.Instance().ShowVideo();
		}else{
			
			windowDailyBonusNotAvailable.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the new bike badge when some locked bike is affordable and costs more than the best
	/// bike already saved. Bikes 2, 5, 7 and 9 also need their goal award (indices 1, 2, 4 and 5)
	/// to be owned; when that fails the badge is hidden again and the search continues. The first
	/// bike that passes every check ends the loop with the badge visible.
	/// </summary>
	private void CheckNewBikeAvailable()
	{
		newBikeAvailable.SetActive(false);

		int bestBikeId = PlayerPrefsManager.instance.GetBestBikeId();
		int savedBestBikePrice = PlayerPrefsManager.instance.GetBikePrice(bestBikeId);
		
		for (int i = 0; i<bikesQuantity; i++){
			
			if (coins>=bikePrice[i] && bikeLocked[i] && bikePrice[i]>savedBestBikePrice){
				newBikeAvailable.SetActive(true);

				if (i == 2 && goalAwardOwned[1]==0)
				{
					newBikeAvailable.SetActive(false);
				}else if (i == 5 && goalAwardOwned[2]==0)
				{
					newBikeAvailable.SetActive(false);
				}else if (i == 7 && goalAwardOwned[4]==0)
				{
					newBikeAvailable.SetActive(false);
				}else if (i == 9 && goalAwardOwned[5]==0)
				{
					newBikeAvailable.SetActive(false);
				}else{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Returns true only when both date strings are real values, meaning neither is "0" nor the
	/// fixed default timestamp string, and they differ. Equal or placeholder strings count as the
	/// same day, so no bonus is rolled.
	/// </summary>
	private bool CheckTodayFirstStart()
	{
		bool firstStartToday = false;

		if (serverTimeString.Equals(savedDateString) || serverTimeString.Equals("0") || savedDateString.Equals("0") || serverTimeString.Equals("1/1/1970 12:00:00 AM") || savedDateString.Equals("1/1/1970 12:00:00 AM"))
		{
			firstStartToday = false;
		}
		else
		{
			firstStartToday = true;
		}

		return firstStartToday;
	}

	/// <summary>
	/// Sets the four prices from each bike's base price plus a per-level step, subtracts 1 from
	/// each and writes the cost labels. Example: "Grand Pappa" at power level 3 gives 60 + 3 * 55 =
	/// 225, then 224. Slots at level 10 show "FULL"; slots marked free keep their "FREE!" label.
	/// </summary>
	private void setPrices()
	{
		if (bikeselection.Equals ("Grand Pappa")) {
						pricePower = 60 + powerLevel * 55;
						priceEnergy = 50 + energyLevel * 55;
						priceTires = 50 + tiresLevel * 50;
						priceStrength = 40 + strengthLevel * 55;
		}
		if (bikeselection.Equals ("Retro Rider")) {
						pricePower = 200 + powerLevel * 120;
						priceEnergy = 200 + energyLevel * 120;
						priceTires = 180 + tiresLevel * 110;
						priceStrength = 140 + strengthLevel * 100;
		}
		if (bikeselection.Equals ("Custom Bike")) {
						pricePower = 750 + powerLevel * 275;
						priceEnergy = 700 + energyLevel * 270;
						priceTires = 740 + tiresLevel * 265;
						priceStrength = 650 + strengthLevel * 260;
		}
		if (bikeselection.Equals ("Monster")) {
						pricePower = 1100 + powerLevel * 690;
						priceEnergy = 1000 + energyLevel * 680;
						priceTires = 950 + tiresLevel * 670;
						priceStrength = 900 + strengthLevel * 660;
		}
		if (bikeselection.Equals ("Street Racer")) {
						pricePower = 1200 + powerLevel * 700;
						priceEnergy = 1150 + energyLevel * 690;
						priceTires = 1100 + tiresLevel * 680;
						priceStrength = 1050 + strengthLevel * 670;
		}
		if (bikeselection.Equals ("Mini Moto")) {
						pricePower = 1800 + powerLevel * 720;
						priceEnergy = 1700 + energyLevel * 710;
						priceTires = 1650 + tiresLevel * 700;
						priceStrength = 1600 + strengthLevel * 700;
		}
		if (bikeselection.Equals ("Trial Bike")) {
						pricePower = 1850 + powerLevel * 765;
						priceEnergy = 1800 + energyLevel * 760;
						priceTires = 1750 + tiresLevel * 750;
						priceStrength = 1600 + strengthLevel * 740;
		}
		if (bikeselection.Equals ("Super Cross")) {
						pricePower = 3500 + powerLevel * 850;
						priceEnergy = 3400 + energyLevel * 850;
						priceTires = 3300 + tiresLevel * 840;
						priceStrength = 3200 + strengthLevel * 820;
		}
		if (bikeselection.Equals ("Quad Moto")) {
						pricePower = 3600 + powerLevel * 940;
						priceEnergy = 3550 + energyLevel * 930;
						priceTires = 3500 + tiresLevel * 920;
						priceStrength = 3400 + strengthLevel * 920;
		}
		if (bikeselection.Equals ("Super Sport")) {
						pricePower = 4800 + powerLevel * 1120;
						priceEnergy = 4750 + energyLevel * 1100;
						priceTires = 4700 + tiresLevel * 1000;
						priceStrength = 4600 + strengthLevel * 1000;
		}

		if (bikeselection.Equals ("Road Fighter")) {
						pricePower = 7800 + powerLevel * 1620;
						priceEnergy = 7750 + energyLevel * 1600;
						priceTires = 7700 + tiresLevel * 1600;
						priceStrength = 7600 + strengthLevel * 1600;
		}

		// The subtraction applies to every bike, so every listed price ends one below its formula
		// value.
		pricePower -= 1;
		priceTires -= 1;
		priceStrength -= 1;
		priceEnergy -= 1;

		//Power
		if (powerLevel < 10 && !freeUpgradePower)
		{
			costPowerText.text = LocalizationManager.instance.GetLocalizedValue("COST")+" "+pricePower.ToString("n0");
			LocalizationManager.instance.FitFontSize(costPowerText);
		}else if (!freeUpgradePower) costPowerText.text = LocalizationManager.instance.GetLocalizedValue("FULL");

		//Energy
		if (energyLevel < 10 && !freeUpgradeEnergy)
		{
			costEnergyText.text = LocalizationManager.instance.GetLocalizedValue("COST")+" "+priceEnergy.ToString("n0");
			LocalizationManager.instance.FitFontSize(costEnergyText);
		}else if (!freeUpgradeEnergy) costEnergyText.text = LocalizationManager.instance.GetLocalizedValue("FULL");

		//Tires
		if (tiresLevel < 10 && !freeUpgradeTires)
		{
			costTiresText.text = LocalizationManager.instance.GetLocalizedValue("COST")+" "+priceTires.ToString("n0");
			LocalizationManager.instance.FitFontSize(costTiresText);
		}else if (!freeUpgradeTires) costTiresText.text = LocalizationManager.instance.GetLocalizedValue("FULL");

		//Strength
		if (strengthLevel < 10 && !freeUpgradeStrength && strengthButtonEnabled)
		{
			costStrengthText.text = LocalizationManager.instance.GetLocalizedValue("COST")+" "+priceStrength.ToString("n0");
			LocalizationManager.instance.FitFontSize(costStrengthText);
		}else if (!freeUpgradeStrength && strengthButtonEnabled) costStrengthText.text = LocalizationManager.instance.GetLocalizedValue("FULL");
	}
	
	/// <summary>
	/// Handles a tap on an upgrade slot. Strength is ignored when the bike has no strength upgrade,
	/// and slots already at level 10 do nothing. A slot marked free opens the free-upgrade video
	/// window; any other slot opens the paid upgrade window.
	/// </summary>
	public void ClickSelectUpgrade(string type)
	{
		bool incrFlag = true;
		
		if (type.Equals ("Strength")) {
			if (strengthButtonEnabled)
			{
				incrFlag = true;
			}else{
				incrFlag = false;
			}
		}

		if (incrFlag)
		{
			SoundMenuManager.instance.PlayClick();
			
			// Stored for openWindowUpgrade and ClickAddUpgrade, which read the field rather than a
			// parameter.
			this.type = type;
			
			// Power
			if (type.Equals ("Power") && powerLevel < 10)
			{
				if (freeUpgradePower)
				{
					OpenFreeUpgradeWindow(type);
				}
				else 
				{
					openWindowUpgrade();
				}
			
			}
			// Fuel
			else if (type.Equals ("Fuel") && energyLevel < 10)
			{
				if (freeUpgradeEnergy)
				{
					OpenFreeUpgradeWindow(type);
				}
				else 
				{
					openWindowUpgrade();
				}
				
			}// Traction
			else if (type.Equals ("Traction") && tiresLevel < 10)
			{
				if (freeUpgradeTires)
				{
					OpenFreeUpgradeWindow(type);
				}
				else 
				{
					openWindowUpgrade();
				}
				
			}
			// Strength
			else if (type.Equals ("Strength") && strengthLevel < 10)
			{
				if (freeUpgradeStrength)
				{
					OpenFreeUpgradeWindow(type);
				}
				else 
				{
					openWindowUpgrade();
				}
			}
		}
	}
	
	/// <summary>
	/// Fills the upgrade window with the localized text for the current type and shows the cost in
	/// red (242, 64, 64) when the player has fewer coins than the price, otherwise in white.
	/// </summary>
	private void openWindowUpgrade()
	{
		if (type.Equals ("Power"))
		{
			windowUpgradeHeaderText.text = LocalizationManager.instance.GetLocalizedValue("Power");
			windowUpgradeDescriptionText.text = LocalizationManager.instance.GetLocalizedValue("More power and torque to the engine.") +" \n"+ LocalizationManager.instance.GetLocalizedValue("The more power, the faster bike.");
			if (pricePower>coins) windowCostText.color = new Color(242f/255f,64f/255f,64f/255f,1); else windowCostText.color = new Color(1,1,1,1);
			windowCostText.text = LocalizationManager.instance.GetLocalizedValue("COST") +": "+ pricePower.ToString("n0");
		}else if (type.Equals ("Traction")){
			windowUpgradeHeaderText.text = LocalizationManager.instance.GetLocalizedValue("Traction");
			windowUpgradeDescriptionText.text = LocalizationManager.instance.GetLocalizedValue("Better grip of tires.");
			if (priceTires>coins) windowCostText.color = new Color(242f/255f,64f/255f,64f/255f,1); else windowCostText.color = new Color(1,1,1,1);
			windowCostText.text = LocalizationManager.instance.GetLocalizedValue("COST") +": "+ priceTires.ToString("n0");
		}else if (type.Equals ("Strength")){
			windowUpgradeHeaderText.text = LocalizationManager.instance.GetLocalizedValue("Strength");
			windowUpgradeDescriptionText.text = LocalizationManager.instance.GetLocalizedValue("The durability of the vehicle.") + " \n\n" + LocalizationManager.instance.GetLocalizedValue("Tip:") + " \n"+LocalizationManager.instance.GetLocalizedValue("If front wheel is in the air") + ", \n"+ LocalizationManager.instance.GetLocalizedValue("strength lasts longer.");
			if (priceStrength>coins) windowCostText.color = new Color(242f/255f,64f/255f,64f/255f,1); else windowCostText.color = new Color(1,1,1,1);
			windowCostText.text = LocalizationManager.instance.GetLocalizedValue("COST") +": "+ priceStrength.ToString("n0");
		}else if (type.Equals ("Fuel")){
			windowUpgradeHeaderText.text = LocalizationManager.instance.GetLocalizedValue("Fuel");
			windowUpgradeDescriptionText.text = LocalizationManager.instance.GetLocalizedValue("Increase fuel sufficiency.") + " \n\n" + LocalizationManager.instance.GetLocalizedValue("Tip:") + " \n"+LocalizationManager.instance.GetLocalizedValue("If front wheel is in the air") + ", \n"+ LocalizationManager.instance.GetLocalizedValue("fuel lasts longer.");
			if (priceEnergy>coins) windowCostText.color = new Color(242f/255f,64f/255f,64f/255f,1); else windowCostText.color = new Color(1,1,1,1);
			windowCostText.text = LocalizationManager.instance.GetLocalizedValue("COST") +": "+ priceEnergy.ToString("n0");
		}
		
		windowUpgrade.SetActive(true);
	}
	
	/// <summary>
	/// Applies the purchase from the upgrade window: the level of the current type changes by
	/// amount and that type's price is taken from the coins. The level check reads as (amount &gt;
	/// 0 and level &lt; 10) or (amount &lt; 0 and level &gt; 0), because &amp;&amp; binds tighter
	/// than ||.
	/// </summary>
	public void ClickAddUpgrade(int amount)
	{
		SoundMenuManager.instance.PlayCash();
		
		int upgradeLevel = 0;
		
		if (type.Equals ("Power"))
		{
			// When coins are short, the need-coins window shows the exact shortfall, for example
			// 224 - 150 = 74 more coins.
			if (amount>0 && powerLevel<10 || amount<0 && powerLevel>0)
			{
				if (coins >= pricePower)
				{
					powerLevel+=amount;
					coins-=pricePower;
					upgradeLevel = powerLevel;
				}else{
					needCoinsText.text = LocalizationManager.instance.GetLocalizedValue("You need") +" "+ (pricePower - coins) +" "+ LocalizationManager.instance.GetLocalizedValue("more coins.");
					OpenNeedCoinsWindow();
				}
			
				windowUpgrade.SetActive(false);
			}
			
		}else if (type.Equals ("Traction")){
			if (amount>0 && tiresLevel<10 || amount<0 && tiresLevel>0) 
			{
				if (coins >= priceTires)
				{
					tiresLevel+=amount;
					coins-=priceTires;
					upgradeLevel = tiresLevel;
				}else{
					needCoinsText.text = LocalizationManager.instance.GetLocalizedValue("You need") +" "+ (priceTires - coins) +" "+ LocalizationManager.instance.GetLocalizedValue("more coins.");
					OpenNeedCoinsWindow();
				}
			
				windowUpgrade.SetActive(false);
			}
		}else if (type.Equals ("Strength")){
			if (amount>0 && strengthLevel<10 || amount<0 && strengthLevel>0) 
			{
				if (coins >= priceStrength)
				{
					strengthLevel+=amount;
					coins-=priceStrength;
					upgradeLevel = strengthLevel;
				}else{
					needCoinsText.text = LocalizationManager.instance.GetLocalizedValue("You need") +" "+ (priceStrength - coins) +" "+ LocalizationManager.instance.GetLocalizedValue("more coins.");
					OpenNeedCoinsWindow();
				}
			
				windowUpgrade.SetActive(false);
			}
		}else if (type.Equals ("Fuel")){
			if (amount>0 && energyLevel<10 || amount<0 && energyLevel>0) 
			{
				if (coins >= priceEnergy)
				{
					energyLevel+=amount;
					coins-=priceEnergy;
					upgradeLevel = energyLevel;
				}else{
					needCoinsText.text = LocalizationManager.instance.GetLocalizedValue("You need") +" "+ (priceEnergy - coins) +" "+ LocalizationManager.instance.GetLocalizedValue("more coins.");
					OpenNeedCoinsWindow();
				}
			
				windowUpgrade.SetActive(false);
			}
		}
		
		// The later steps run whether or not the purchase succeeded: the badge, bars, save, coin
		// label, prices and hints are refreshed, and the analytics event is sent with level 0 when
		// nothing was bought.
		CheckNewBikeAvailable();
		
		SetBars();
		SaveSettings();

		coinsText.text = coins.ToString("n0");
		setPrices();
		ClearUpgradeHelper();
		SetUpgradeHelper();
		
		SendUpgradeAnalytics(type, upgradeLevel);
	}
	
	/// <summary>
	/// Sends two Flurry events: one keyed by upgrade type and bike, and one named after the bike
	/// that also carries the new level and the drive count.
	/// </summary>
	private void SendUpgradeAnalytics(string upgradeType, int upgradeLevel)
	{
		var dictionary = new Dictionary<string, string> {
				{ "UpgradeType", upgradeType },
				{ "Bike", bikeselection }
		};
		FlurryManager.instance.LogEvent("Upgrade", dictionary);
		
		var dictionary2 = new Dictionary<string, string> {
				{ "UpgradeType", upgradeType },
				{ "UpgradeLevel", upgradeLevel+"" },
				{ "DriveCount", countDrive+"" }
		};
		FlurryManager.instance.LogEvent("Upgrade " + bikeselection, dictionary2);
	}
	
	/// <summary>
	/// Sets all four levels to the same value at no cost, then redraws the bars, saves and updates
	/// the prices.
	/// </summary>
	public void ClickAddAllUpgrade(int amount)
	{
		powerLevel=amount;
		tiresLevel=amount;
		strengthLevel=amount;
		energyLevel=amount;
		windowUpgrade.SetActive(false);
		
		SetBars();
		SaveSettings();

		setPrices();
	}
	
	/// <summary>
	/// Each level adds 14 units of width at a fixed height of 22, so level 10 gives a bar 140 wide.
	/// </summary>
	private void SetBars()
	{
		powerBarRectTransform.sizeDelta = new Vector2(powerLevel*14,22);
		tiresBarRectTransform.sizeDelta = new Vector2(tiresLevel*14,22);
		strengthBarRectTransform.sizeDelta = new Vector2(strengthLevel*14,22);
		energyBarRectTransform.sizeDelta = new Vector2(energyLevel*14,22);
	}

	/// <summary>
	/// Rolls the daily bonus from the average of the four current prices. Random.Range(1, 7)
	/// returns 1 to 6. Example: average 300 and roll 4 give 600 + 120 - 100 = 620, all in integer
	/// math. The screen itself only uses this value to decide whether the bonus label reads "Not
	/// available".
	/// </summary>
	private void LotDailyBonus()
	{
		int lotFactor = UnityEngine.Random.Range(1, 7);
		int avgPrice = (pricePower + priceTires + priceStrength + priceEnergy) / 4;
		
		dailyBonusCoins = avgPrice*2 + lotFactor*avgPrice/10 - avgPrice/3;
		
		SaveSettings();
	}

	/// <summary>
	/// Shows "Not available" when dailyBonusCoins is 0 and "2X COINS" otherwise, then shows or
	/// hides the daily bonus button as asked.
	/// </summary>
	private void EnableDailyBonus(bool enable)
	{
		if (dailyBonusCoins == 0)
		{
			dailyBonusCoinsText.fontSize = 35;
			dailyBonusCoinsText.text = LocalizationManager.instance.GetLocalizedValue("Not available");
		}
		else
		{
			dailyBonusCoinsText.fontSize = 47;
			dailyBonusCoinsText.text = "2X " + LocalizationManager.instance.GetLocalizedValue("COINS");
			LocalizationManager.instance.FitFontSize(dailyBonusCoinsText);
		}

		watchVideoDailyText.text = LocalizationManager.instance.GetLocalizedValue("Watch video and\n get") + " 2X " + LocalizationManager.instance.GetLocalizedValue("coins") + ":";

		dailyBonus.SetActive(enable);
	}

	public void OpenDailyBonusWindow()
	{
		windowDailyBonus.SetActive(true);
	}
	
	public void CloseDailyBonusWindow()
	{
		windowDailyBonus.SetActive(false);
	}

	public void OpenDailyBonusNotAvaialable()
	{
		windowDailyBonusNotAvailable.SetActive(true);
	}

	public void CloseDailyVideoNotAvailable()
	{
		windowDailyBonusNotAvailable.SetActive(false);
	}

	public void OpenGetDailyBonus()
	{
		windowGetDailyBonus.SetActive(true);
	}

	public void CloseGetDailyBonus()
	{
		windowGetDailyBonus.SetActive(false);
	}

	public void CloseGetDriveBonus()
	{
		windowGetDriveBonus.SetActive(false);
	}
	
	/// <summary>
	/// Hides the button and offer before the video. On platform 0 the reward is granted and saved
	/// at once. On mobile, dailyBonusActive is cleared when the video starts and is saved when
	/// VideoSuccess runs. With no video loaded, the button is restored and the "not available"
	/// window opens.
	/// </summary>
	public void ClickDailyBonusVideo()
	{
		windowDailyBonus.SetActive(false);
		dailyBonus.SetActive(false);
		
		if (platform == 0)
		{
			VideoSuccess("dailyBonus");
			dailyBonusActive = 0;
			SaveSettings ();
		}
		else if (platform != 0 && FyberManager.Instance().HasRewardedVideo())
		{
			FyberManager.Instance().videoProduct = "dailyBonus";
			FyberManager.Instance().ShowVideo();
			dailyBonusActive = 0;
		}else{
			
			windowDailyBonusNotAvailable.SetActive(true);
			dailyBonus.SetActive(true);
			dailyBonusActive = 1;
		}
	}
	
	/// <summary>
	/// Resets the meters counted toward the distance goal and saves right away.
	/// </summary>
	private void ClearBonusMeters()
	{
		bonusMeters = 0;
		
		SaveSettings();
	}
	
	/// <summary>
	/// Rolls a new distance goal and a new coin reward. Example: levels averaging 3, roll 2,
	/// wheelieCoins 1 and bonusFactor 100 give 60 + 8 * 3 + 12 + (40 + 30) = 166, then 166 * 100 /
	/// 100 * 5 = 830, rounded down to a multiple of 100 as 800. The float wheelieCoins makes the
	/// division by 100 a float division.
	/// </summary>
	private int LotMeterBonus()
	{
		int avgUpgradeLevel = (int)((powerLevel + tiresLevel + strengthLevel + energyLevel) / 4f);
		
		int lotFactor = UnityEngine.Random.Range(1, 4);

		// Must run before the formula so that bonusFactor matches the current bike.
		SetBonusFactor();
		int goalBonus = (int)(((lotFactor * 30 * wheelieCoins) + (lotFactor*lotFactor*lotFactor) * avgUpgradeLevel + avgUpgradeLevel*wheelieCoins*wheelieCoins*4 + (wheelieCoins*wheelieCoins*40 + avgUpgradeLevel*10)) * bonusFactor /100 * 5);

		// Random.Range(1, 6) returns 1 to 5. Example: average price 305 and roll 3 give 305 + 91 -
		// 101 = 295, rounded down to 290.
		int driveLot = UnityEngine.Random.Range(1, 6);
		int avgPrice = (pricePower + priceTires + priceStrength + priceEnergy) / 4;

		driveBonusCoins = avgPrice + driveLot*avgPrice/10 - avgPrice/3;
		driveBonusCoins = driveBonusCoins - driveBonusCoins%10;
		return goalBonus - goalBonus%100;
	}
	
	/// <summary>
	/// Refreshes every distance bonus label from the saved meters, goal and coin amount; the enable
	/// flag only controls the video button and the bonus panel.
	/// </summary>
	private void EnableMeterBonus(bool enable)
	{
		driveBonusHeaderText.text = driveMetersGoal+"m BONUS";
		driveBonusGoalText.text = ((int)bonusMeters)+"m/\n"+driveMetersGoal+"m";
		driveBonusCoinsText.text = driveBonusCoins+" "+LocalizationManager.instance.GetLocalizedValue("COINS");
		LocalizationManager.instance.FitFontSize(driveBonusCoinsText);

		lastDriveText.text = LocalizationManager.instance.GetLocalizedValue("Your distance") + ": " + ((int)bonusMeters)+"m";

		if (enable)
		{
			watchVideoButton.SetActive(true);
		}
		else
		{
			watchVideoButton.SetActive(false);
		}

		watchVideoDriveText.text = LocalizationManager.instance.GetLocalizedValue("Get") + " " + driveBonusCoins + " " + LocalizationManager.instance.GetLocalizedValue("coins") + ":";

		driveBonus.SetActive(enable);
	}
	
	public void OpenDriveBonusWindow()
	{
		windowDriveBonus.SetActive(true);
	}
	
	public void CloseDriveBonusdWindow()
	{
		windowDriveBonus.SetActive(false);
	}

	public void CloseMeterVideoNotAvailable()
	{
		windowMeterBonusNotAvailable.SetActive(false);
	}

	public void OpenMeterBonusVideoNotAvailable()
	{
		windowMeterBonusNotAvailable.SetActive(true);
		CloseDriveBonusdWindow();
	}

	/// <summary>
	/// Saves, then grants the distance reward directly on platform 0 or through a rewarded video on
	/// mobile. In both paths the current amount is stored in driveBonusCoinsTemp and written into
	/// the result window before VideoSuccess rerolls it.
	/// </summary>
	public void ClickDriveBonusVideo()
	{
		windowDriveBonus.SetActive(false);
		
		SaveSettings ();

		if (platform == 0)
		{
			driveBonusCoinsTemp = driveBonusCoins;
			// Looks up the child object by the name "GetCoinsText", so renaming it in the scene
			// breaks this line.
			windowGetDriveBonus.transform.Find("GetCoinsText").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("You got")+" "+driveBonusCoins+" "+LocalizationManager.instance.GetLocalizedValue("coins")+"!";
			VideoSuccess("meterBonus");
			SaveSettings ();
		}
		else if (platform != 0 && FyberManager.Instance().HasRewardedVideo())
		{
			windowGetDriveBonus.transform.Find("GetCoinsText").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("You got")+" "+driveBonusCoins+" "+LocalizationManager.instance.GetLocalizedValue("coins")+"!";
			driveBonusCoinsTemp = driveBonusCoins;
			FyberManager.Instance().videoProduct = "meterBonus";
			FyberManager.Instance().ShowVideo();
		}else{
			
			windowMeterBonusNotAvailable.SetActive(true);
		}
	}
	
	//Video Callback
	public void VideoSuccess(string videoProduct)
	{
		if (videoProduct == "meterBonus")
		{
			// Writes a status string into FyberManager's text field before granting the reward.
			FyberManager.Instance().text.text = "METER SUC";
			coins += driveBonusCoinsTemp;
			coinsText.text = coins.ToString("n0");
			// The meters and the goal start over only once the bonus is given.
			driveMetersGoal = LotMeterBonus();
			bonusMeters = 0;
			EnableMeterBonus(false);
			SaveSettings();
			windowGetDriveBonus.SetActive(true);
		}else if (videoProduct == "dailyBonus")
		{
			FyberManager.Instance().text.text = "DAILY SUC";
			// The daily reward is one extra 2X-coin ride, not a fixed coin amount; MenuController
			// updates the visible multiplier label.
			coinMultiX2 ++;
			SaveSettings();
			menuController.GetComponent<MenuController>().SetCoinMultiplierText();
			windowGetDailyBonus.transform.Find("GetCoinsText").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("You got")+" 2X "+LocalizationManager.instance.GetLocalizedValue("coins for")+" 1 "+LocalizationManager.instance.GetLocalizedValue("ride")+"!";
			OpenGetDailyBonus();
		}else if (videoProduct == "freeUpgrade")
		{
			// freeUpgradeType was set by OpenFreeUpgradeWindow; each level is capped at 10 in case
			// it filled up in the meantime.
			if (freeUpgradeType.Equals("Power"))
			{
				if (powerLevel < 10) powerLevel += 1;
			}else if (freeUpgradeType.Equals("Fuel"))
			{
				if (energyLevel < 10) energyLevel += 1;
			}else if (freeUpgradeType.Equals("Traction"))
			{
				if (tiresLevel < 10) tiresLevel += 1;
			}else if (freeUpgradeType.Equals("Strength"))
			{
				if (strengthLevel < 10) strengthLevel += 1;
			}

			SetBars();
			SaveSettings();
			setPrices();
		}
		
		SendVideoAnalytics(videoProduct);
	}

	/// <summary>
	/// Logs one "VideoAds" Flurry event carrying the product tag.
	/// </summary>
	private void SendVideoAnalytics(string videoType)
	{
		var dictionary = new Dictionary<string, string> {
				{ "Type", videoType }
		};
		FlurryManager.instance.LogEvent("VideoAds", dictionary);
	}

	//Global factors
	private void SetBonusFactor()
	{
		bonusFactor = 100;

		if (bikeselection.Equals("Grand Pappa"))
		{
			bonusFactor = 100;
		}
		else if (bikeselection.Equals("Retro Rider"))
		{
			bonusFactor = 70;
		}
		else if (bikeselection.Equals("Mini Moto"))
		{
			bonusFactor = 100;
		}
		else if (bikeselection.Equals("Custom Bike"))
		{
			bonusFactor = 50;
		}
		else if (bikeselection.Equals("Monster"))
		{
			bonusFactor = 50;
		}
		else if (bikeselection.Equals("Super Cross"))
		{
			bonusFactor = 30;
		}
		else if (bikeselection.Equals("Street Racer"))
		{
			bonusFactor = 50;
		}
		else if (bikeselection.Equals("Quad Moto"))
		{
			bonusFactor = 50;
		}
		else if (bikeselection.Equals("Trial Bike"))
		{
			bonusFactor = 50;
		}
		else if (bikeselection.Equals("Super Sport"))
		{
			bonusFactor = 50;
		}
		else if (bikeselection.Equals("Road Fighter"))
		{
			bonusFactor = 50;
		}
	}
	
	/// <summary>
	/// Fires the special offer once it is enabled and at least two rides have been counted. The
	/// flag and counter are reset and saved before the window opens, so each enabling shows the
	/// offer only once. Returns whether it was shown.
	/// </summary>
	private bool CheckSpecialOffer()
	{
		if (specialOfferEnabled == 1 && specialOfferRideCount>=2){
			specialOfferEnabled = 0;
			specialOfferRideCount = 0;
			SaveSettings();
			OpenSpecialOfferWindow();
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Maps the offer bike to a coin amount and an offer id from 1 to 10. Unknown names keep 9000
	/// coins and id 0. On mobile the Purchaser is asked for the store price of that id.
	/// </summary>
	private void OpenSpecialOfferWindow()
	{
		//Retro
		specialOfferCoins = 9000;
		specialOfferId = 0;
		if (specialOfferBike.Equals("Retro Rider"))
		{
			specialOfferCoins = 9000;
			specialOfferId = 1;
		}
		else if (specialOfferBike.Equals("Custom Bike"))
		{
			specialOfferCoins = 18000;
			specialOfferId = 2;
		}
		else if (specialOfferBike.Equals("Monster"))
		{
			specialOfferCoins = 27000;
			specialOfferId = 3;
		}
		else if (specialOfferBike.Equals("Street Racer"))
		{
			specialOfferCoins = 36000;
			specialOfferId = 4;
		}
		else if (specialOfferBike.Equals("Mini Moto"))
		{
			specialOfferCoins = 45000;
			specialOfferId = 5;
		}
		else if (specialOfferBike.Equals("Trial Bike"))
		{
			specialOfferCoins = 65000;
			specialOfferId = 6;
		}
		else if (specialOfferBike.Equals("Super Cross"))
		{
			specialOfferCoins = 80000;
			specialOfferId = 7;
		}
		else if (specialOfferBike.Equals("Quad Moto"))
		{
			specialOfferCoins = 100000;
			specialOfferId = 8;
		}
		else if (specialOfferBike.Equals("Super Sport"))
		{
			specialOfferCoins = 120000;
			specialOfferId = 9;
		}
		else if (specialOfferBike.Equals("Road Fighter"))
		{
			specialOfferCoins = 160000;
			specialOfferId = 10;
		}

		if (platform != 0)
		{
			iapPurchaser.GetSpecialOfferPrice(specialOfferId);
		}

		specialOfferCoinsText.text = specialOfferCoins.ToString("n0");
		windowSpecialOffer.SetActive(true);
	}
	
	/// <summary>
	/// The store product id is "special_offer" followed by the id chosen in OpenSpecialOfferWindow.
	/// </summary>
	public void ClickBuySpecialOffer()
	{
		windowSpecialOffer.SetActive(false);
		iapPurchaser.BuyProductID("special_offer"+specialOfferId);
	}
	
	//IAP Callback
	public void IAPCallBack(bool succeeded, string productId)
	{
		if (succeeded) Debug.Log("Bought: "+productId);
		else Debug.Log("Purchase failed");
		
		if (succeeded){
			if (productId.Equals("special_offer1"))
			{
				coins += specialOfferCoins;
				
				coinsText.text = coins.ToString("n0");
				SaveSettings();
				SendIapAnalytics(productId);
			}else if (productId.Equals("special_offer2"))
			{
				coins += specialOfferCoins;
				
				coinsText.text = coins.ToString("n0");
				SaveSettings();
				SendIapAnalytics(productId);
			}else if (productId.Equals("special_offer3"))
			{
				coins += specialOfferCoins;
				
				coinsText.text = coins.ToString("n0");
				SaveSettings();
				SendIapAnalytics(productId);
			}else if (productId.Equals("special_offer4"))
			{
				coins += specialOfferCoins;
				
				coinsText.text = coins.ToString("n0");
				SaveSettings();
				SendIapAnalytics(productId);
			}else if (productId.Equals("special_offer5"))
			{
				coins += specialOfferCoins;
				
				coinsText.text = coins.ToString("n0");
				SaveSettings();
				SendIapAnalytics(productId);
			}else if (productId.Equals("special_offer6"))
			{
				coins += specialOfferCoins;
				
				coinsText.text = coins.ToString("n0");
				SaveSettings();
				SendIapAnalytics(productId);
			}else if (productId.Equals("special_offer7"))
			{
				coins += specialOfferCoins;
				
				coinsText.text = coins.ToString("n0");
				SaveSettings();
				SendIapAnalytics(productId);
			}else if (productId.Equals("special_offer8"))
			{
				coins += specialOfferCoins;
				
				coinsText.text = coins.ToString("n0");
				SaveSettings();
				SendIapAnalytics(productId);
			}else if (productId.Equals("special_offer9"))
			{
				coins += specialOfferCoins;
				
				coinsText.text = coins.ToString("n0");
				SaveSettings();
				SendIapAnalytics(productId);
			}else if (productId.Equals("special_offer10"))
			{
				coins += specialOfferCoins;
				
				coinsText.text = coins.ToString("n0");
				SaveSettings();
				SendIapAnalytics(productId);
			}
		}
	}
	
	/// <summary>
	/// Logs one "IapPurchased" Flurry event with the product id.
	/// </summary>
	private void SendIapAnalytics(string product)
	{
		var dictionary = new Dictionary<string, string> {
				{ "Product", product }
		};
		
		FlurryManager.instance.LogEvent("IapPurchased", dictionary);
	}

	public void CloseSpecialOfferWindow()
	{
		windowSpecialOffer.SetActive(false);
	}
	
	//Need more coins to push
	private void OpenNeedCoinsWindow()
	{
		windowNeedCoins.SetActive(true);
	}
	
	public void ClickWindowNeedCoinsCancel()
	{
		SoundMenuManager.instance.PlayClick();
		
		windowNeedCoins.SetActive(false);
	}
	
	public void ClickUpgradeCancel()
	{
		SoundMenuManager.instance.PlayClick();
		
		windowUpgrade.SetActive(false);
	}
	
	/// <summary>
	/// Saves before leaving so the bike screen reads the current coins and levels; the same
	/// save-then-switch order is used in ClickNext and ClickClothes.
	/// </summary>
	public void ClickBack()
	{
		SoundMenuManager.instance.PlayClick();
		
		//Save game settings
		SaveSettings();
		
		menuController.GetComponent<MenuController>().OpenScreen("bikeScreen");

		FlurryManager.fromGameToMainMenu = false;
	}

	public void ClickNext()
	{
		SoundMenuManager.instance.PlayClick();
		
		//Save game settings
		SaveSettings();
		
		menuController.GetComponent<MenuController>().OpenScreen("stageScreen");

		FlurryManager.fromGameToMainMenu = false;
	}

	public void ClickClothes()
	{
		SoundMenuManager.instance.PlayClick();
		
		SaveSettings();
		
		menuController.GetComponent<MenuController>().OpenScreen("clothesScreen");
	}

	//Load game settings
	private void LoadSettings()
	{
		PlayerPrefsManager.instance.Load();
		
		coins = PlayerPrefsManager.instance.coins;
		countDrive = PlayerPrefsManager.instance.countDrive;
		coinMultiX2 = PlayerPrefsManager.instance.coinMultiX2;
		
		//1 Bikes		
		bikeselection = PlayerPrefsManager.instance.bikeselection;
		bikesQuantity = PlayerPrefsManager.instance.bikesQuantity;
		bikePrice = PlayerPrefsManager.instance.bikePrice;
		goalAwardOwned = PlayerPrefsManager.instance.goalAwardOwned;
		bikeLocked = PlayerPrefsManager.instance.bikeLocked;
		//recall game settings
		wheelieCoins = PlayerPrefsManager.instance.wheelieCoins;
		
		powerLevel = PlayerPrefsManager.instance.powerLevel;
		tiresLevel = PlayerPrefsManager.instance.tiresLevel;
		strengthLevel = PlayerPrefsManager.instance.strengthLevel;
		energyLevel = PlayerPrefsManager.instance.energyLevel;
		
		dailyBonusCoins = PlayerPrefsManager.instance.dailyBonusCoins;
		dailyBonusActive = PlayerPrefsManager.instance.dailyBonusActive;
		driveMetersGoal = PlayerPrefsManager.instance.driveMetersGoal;
		driveBonusCoins = PlayerPrefsManager.instance.driveBonusCoins;
		bonusMeters = PlayerPrefsManager.instance.bonusMeters;

		savedDateString = PlayerPrefsManager.instance.savedDateString;
		serverTimeString = PlayerPrefsManager.instance.serverTimeString;

		//Special offer
		specialOfferEnabled = PlayerPrefsManager.instance.specialOfferEnabled;
		specialOfferRideCount = PlayerPrefsManager.instance.specialOfferRideCount;
		specialOfferBike = PlayerPrefsManager.instance.specialOfferBike;

		showRoadFighterAd = PlayerPrefsManager.instance.showRoadFighterAd;
	}
	
	//Save game settings
	private void SaveSettings()
	{
		PlayerPrefsManager.instance.coins = coins;
		PlayerPrefsManager.instance.coinMultiX2 = coinMultiX2;
		
		PlayerPrefsManager.instance.powerLevel = powerLevel;
		PlayerPrefsManager.instance.tiresLevel = tiresLevel;
		PlayerPrefsManager.instance.strengthLevel = strengthLevel;
		PlayerPrefsManager.instance.energyLevel = energyLevel;
		
		PlayerPrefsManager.instance.dailyBonusCoins = dailyBonusCoins;
		PlayerPrefsManager.instance.dailyBonusActive = dailyBonusActive;
		PlayerPrefsManager.instance.driveMetersGoal = driveMetersGoal;
		PlayerPrefsManager.instance.driveBonusCoins = driveBonusCoins;
		
		PlayerPrefsManager.instance.savedDateString = serverTimeString;

		PlayerPrefsManager.instance.bonusMeters = bonusMeters;

		PlayerPrefsManager.instance.Save();
		
		//Save Bike Levels
		PlayerPrefsManager.instance.SaveBikeLevels();

		//Special offer
		PlayerPrefsManager.instance.specialOfferEnabled = specialOfferEnabled;
		PlayerPrefsManager.instance.specialOfferRideCount = specialOfferRideCount;

		PlayerPrefsManager.instance.showRoadFighterAd = showRoadFighterAd;

		SetWheelMaterial();
	}

	/// <summary>
	/// Clears the marker set after a ride so the free upgrade check in SetFreeUpgrade passes only
	/// on the first visit after that ride.
	/// </summary>
	private void ResetFromGameScreen()
	{
		PlayerPrefsManager.instance.fromGameScreen = 0;
		PlayerPrefsManager.instance.Save();
	}

	/// <summary>
	/// Sets wheel friction from each bike's base value plus a step per tire level. Example: "Grand
	/// Pappa" at tire level 5 gives 0.15 + 5 * 0.019 = 0.245. For a bike name not listed the
	/// material keeps its current friction.
	/// </summary>
	private void SetWheelMaterial()
	{
		if (bikeselection.Equals ("Grand Pappa")) {
			wheelMaterial.friction = 0.15f + tiresLevel * 0.019f;
		}
		if (bikeselection.Equals ("Retro Rider")) {
			wheelMaterial.friction = 0.20f + tiresLevel * 0.018f;
		}
		if (bikeselection.Equals ("Custom Bike")) {
			wheelMaterial.friction = 0.17f + tiresLevel * 0.021f;
		}
		if (bikeselection.Equals ("Monster")) {
			wheelMaterial.friction = 0.24f + tiresLevel * 0.035f;
		}
		if (bikeselection.Equals ("Street Racer")) {
			wheelMaterial.friction = 0.30f + tiresLevel * 0.05f;
		}
		if (bikeselection.Equals ("Mini Moto")) {
			wheelMaterial.friction = 0.25f + tiresLevel * 0.14f;
		}
		if (bikeselection.Equals ("Trial Bike")) {
			wheelMaterial.friction = 0.21f + tiresLevel * 0.018f;
		}
		if (bikeselection.Equals ("Super Cross")) {
			wheelMaterial.friction = 0.23f + tiresLevel * 0.017f;
		}
		if (bikeselection.Equals ("Quad Moto")) {
			wheelMaterial.friction = 0.28f + tiresLevel * 0.14f;
		}
		if (bikeselection.Equals ("Super Sport")) {
			wheelMaterial.friction = 0.28f + tiresLevel * 0.14f;
		}

		if (bikeselection.Equals ("Road Fighter")) {
			wheelMaterial.friction = 0.28f + tiresLevel * 0.14f;
		}
	}

}
