/*
 * Keeps the player's progress and settings in one shared instance that persists across scene loads
 * and mirrors them to Unity PlayerPrefs. It also holds fixed tables of bike names, prices, stage
 * names and per-stage goals. Awake sizes the per-bike and per-stage arrays and fills the names and
 * prices; Start sizes the clothing and bonus arrays and fills the goal tables. Load reads those
 * names and array lengths, so it must run after both, and Save writes the same keys back. Many
 * keys are built from bike or stage names or indices, so renaming or reordering entries changes
 * which stored values they match.
 */
using UnityEngine;

public class PlayerPrefsManager : MonoBehaviour {
 
	public bool loggedIn;
	public string language;
 
	public int bikesQuantity;
	public int stagesQuantity;
 
	public int gameFirstStartx;
 
	public string[] bikeName;
	public string[] stageName;
	public int[] bikePrice;
 
	public int coins;
	/// <summary>
	/// Loaded with a default of 1 when no value is stored.
	/// </summary>
	public float wheelieCoins = 1f;
	public int rateClicked;
	public int rateOpened;
	public int countDrive;
	public int countIAP;
 
	public string bikeselection;
	public string stageselection;
 
	public int sound = 1;
	public int music;
	public int fromGameScreen;
	public float bestDistance;
 
	public int energyLevel;
	public int strengthLevel;
	public int powerLevel;
 
	public int tiresLevel;
	/// <summary>
	/// Service state of the selected bike. It is stored per bike and defaults to 100 when absent.
	/// </summary>
	public float servicePercent = 100f;
 
	/// <summary>
	/// Unlock flags indexed like bikeName and stageName. Index 0 of each is forced unlocked on
	/// every Load.
	/// </summary>
	public bool[] bikeLocked;
	public bool[] stageLocked;
 
	public int shirt = 1;
	public int pants = 1;
	public int shoes = 1;
	public int hat = 1;
 
	/// <summary>
	/// Ownership flags per clothing item index, 1 when owned. Item 0 of each kind is forced owned
	/// on Load.
	/// </summary>
	public int[] owned_shirt;
	public int[] owned_pants;
	public int[] owned_shoes;
	public int[] owned_hat;
 
	public int[] specialBonus;
 
	/// <summary>
	/// Goal tables indexed like stageName. goalNMeters is the distance for goal N and goalNCoins
	/// its reward; goal4Coins holds the reward as text, either a number or an item name.
	/// </summary>
	public int[] goal1Meters;
	public int[] goal2Meters;
	public int[] goal3Meters;
	public int[] goal4Meters;
	public int[] goal1Coins;
	public int[] goal2Coins;
	public int[] goal3Coins;
	public string[] goal4Coins;
	/// <summary>
	/// One stored value per stage, read and written under "goalAwardOwned" plus the stage index.
	/// </summary>
	public int[] goalAwardOwned;
 
	public int dailyBonusCoins;
	public int dailyBonusActive = 0;
 
	public float driveMetersLast = 0f;
	public int driveMetersGoal = 200;
	public int driveMetersGoalLotted = 0;
	public int driveBonusCoins = 100;
	public string savedDateString = string.Empty;
 
	public float bonusMeters = 0f;
 
	public int analytics150m;
 
	public string serverTimeString = "0";
 
	public int specialOfferEnabled;
	public int specialOfferRideCount;
	public string specialOfferBike;
 
	public int coinMultiX2;
	public int coinMultiX4;
	public int coinMultiX8;
 
	public bool showRoadFighterAd = false;
 
	public bool heyplayChallenge = false;
 
	/// <summary>
	/// MoveCamera and SelectBikeScript read the data through this field, so it must be set before
	/// their Start or Awake calls Load.
	/// </summary>
	public static PlayerPrefsManager instance = null;
 
	void  Awake () {
		// The first instance becomes the shared one and survives scene loads. Any later instance
		// destroys its own game object.
		if (instance == null) {
			instance = this;
		} else if (instance != this) {
			Destroy (gameObject);
		}
		DontDestroyOnLoad (gameObject);
 
		fromGameScreen = 0;
 
		// These counts size every per-bike and per-stage array. They must match the entries filled
		// by SetBikeNames, SetStageNames and SetBikePrices.
		bikesQuantity = 11;
		stagesQuantity = 9;
 
		bikeLocked = new bool[bikesQuantity];
		stageLocked = new bool[stagesQuantity];
 
		bikeName = new string[bikesQuantity];
		stageName = new string[stagesQuantity];
 
		goal1Meters = new int[stagesQuantity];
		goal2Meters = new int[stagesQuantity];
		goal3Meters = new int[stagesQuantity];
		goal4Meters = new int[stagesQuantity];
 
		goal1Coins = new int[stagesQuantity];
		goal2Coins = new int[stagesQuantity];
		goal3Coins = new int[stagesQuantity];
		goal4Coins = new string[stagesQuantity];
 
		SetBikeNames ();
		SetStageNames ();
		SetBikePrices ();
 
		goalAwardOwned = new int[stagesQuantity];
	}
 
	void  Start () {
		// Clothing arrays have room for 10 shirts, pants and shoes and 13 hats, and Load and Save
		// walk their full lengths.
		owned_shirt = new int[10];
		owned_pants = new int[10];
		owned_shoes = new int[10];
		owned_hat = new int[13];
 
		specialBonus = new int[6];
 
		// Goals are set per stage index, not in index order, and every index from 0 to 8 is
		// filled. Rewards rise with each goal on a stage: Alps pays 200, 600 and 1000 coins at
		// 200, 400 and 700 meters.
		goal1Meters [0] = 200;
		goal1Coins [0] = 200;
		goal2Meters [0] = 400;
		goal2Coins [0] = 600;
		goal3Meters [0] = 700;
		goal3Coins [0] = 1000;
		goal4Meters [0] = 800;
		goal4Coins [0] = "New clothes";
 
		goal1Meters [6] = 400;
		goal1Coins [6] = 400;
		goal2Meters [6] = 600;
		goal2Coins [6] = 600;
		goal3Meters [6] = 900;
		goal3Coins [6] = 1000;
		goal4Meters [6] = 1400;
		goal4Coins [6] = "2000";
 
		goal1Meters [1] = 800;
		goal1Coins [1] = 800;
		goal2Meters [1] = 1000;
		goal2Coins [1] = 1200;
		goal3Meters [1] = 1200;
		goal3Coins [1] = 1600;
		goal4Meters [1] = 1400;
		goal4Coins [1] = "3000";
 
		goal1Meters [8] = 800;
		goal1Coins [8] = 1200;
		goal2Meters [8] = 1000;
		goal2Coins [8] = 1800;
		goal3Meters [8] = 1300;
		goal3Coins [8] = 2700;
		goal4Meters [8] = 1500;
		goal4Coins [8] = "4500";
 
		goal1Meters [2] = 900;
		goal1Coins [2] = 1600;
		goal2Meters [2] = 1100;
		goal2Coins [2] = 2200;
		goal3Meters [2] = 1300;
		goal3Coins [2] = 3200;
		goal4Meters [2] = 1600;
		goal4Coins [2] = "5000";
 
		goal1Meters [3] = 1000;
		goal1Coins [3] = 3000;
		goal2Meters [3] = 1200;
		goal2Coins [3] = 5000;
		goal3Meters [3] = 1500;
		goal3Coins [3] = 7000;
		goal4Meters [3] = 1800;
		goal4Coins [3] = "New clothes";
 
		goal1Meters [4] = 900;
		goal1Coins [4] = 4000;
		goal2Meters [4] = 1200;
		goal2Coins [4] = 7000;
		goal3Meters [4] = 1600;
		goal3Coins [4] = 10000;
		goal4Meters [4] = 2100;
		goal4Coins [4] = "Quad Moto";
 
		goal1Meters [5] = 1300;
		goal1Coins [5] = 5000;
		goal2Meters [5] = 1500;
		goal2Coins [5] = 8000;
		goal3Meters [5] = 1900;
		goal3Coins [5] = 13000;
		goal4Meters [5] = 2500;
		goal4Coins [5] = "20000";
 
		goal1Meters [7] = 1000;
		goal1Coins [7] = 6000;
		goal2Meters [7] = 1400;
		goal2Coins [7] = 10000;
		goal3Meters [7] = 1900;
		goal3Coins [7] = 15000;
		goal4Meters [7] = 2400;
		goal4Coins [7] = "25000";
	}
 
	public void  Load () {
		// Every value falls back to the given default only when its key is absent, so a stored 0
		// or empty string is kept.
		loggedIn = GetBool ("loggedin", false);
		language = GetString ("language", "en");
 
		coins = GetInt ("coins", 0);
		wheelieCoins = GetFloat ("wheelieCoins", 1f);
		rateClicked = GetInt ("rateClicked", 0);
		rateOpened = GetInt ("rateOpened", 0);
		coinMultiX2 = GetInt ("coinMultiX2", 0);
		coinMultiX4 = GetInt ("coinMultiX4", 0);
		coinMultiX8 = GetInt ("coinMultiX8", 0);
		countDrive = GetInt ("countDrive", 0);
		specialOfferEnabled = GetInt ("specialOfferEnabled", 0);
		specialOfferRideCount = GetInt ("specialOfferRideCount", 0);
		specialOfferBike = GetString ("specialOfferBike", "Grand Pappa");
		analytics150m = GetInt ("analytics150m", 0);
 
		countIAP = GetInt ("countIAP", 0);
 
		// The default selections are the first bike and the first stage, which Awake must already
		// have filled.
		bikeselection = GetString ("bikeselection", bikeName [0]);
		stageselection = GetString ("stageselection", stageName [0]);
 
		sound = GetInt ("sound", 1);
		music = GetInt ("music", 0);
		fromGameScreen = GetInt ("fromGameScreen", 0);
 
		serverTimeString = GetString ("serverTimeString", "0");
 
		// The best distance is stored per stage and the levels below per bike, so the selections
		// must be loaded first to build those keys.
		bestDistance = GetFloat ("bestRecord" + stageselection, 0);
 
		powerLevel = GetInt ("power" + bikeselection, 0);
		strengthLevel = GetInt ("strength" + bikeselection, 0);
		energyLevel = GetInt ("energy" + bikeselection, 0);
		tiresLevel = GetInt ("tires" + bikeselection, 0);
		servicePercent = GetFloat ("servicePercent" + bikeselection, 100f);
 
		for (int i = 0; i < bikesQuantity; i++) {
			// A bike starts locked and unlocks only if a stored value other than 1 exists. Index 0
			// is then forced unlocked whatever is stored.
			bikeLocked [i] = true;
			if (PlayerPrefs.HasKey (bikeName [i] + "Locked")) {
				if (PlayerPrefs.GetInt (bikeName [i] + "Locked") == 1) {
					bikeLocked [i] = true;
				} else {
					bikeLocked [i] = false;
				}
			}
		}
		bikeLocked [0] = false;
 
		for (int i = 0; i < stagesQuantity; i++) {
			stageLocked [i] = true;
			if (PlayerPrefs.HasKey ("stage" + i + "Locked")) {
				if (PlayerPrefs.GetInt ("stage" + i + "Locked") == 1) {
					stageLocked [i] = true;
				} else {
					stageLocked [i] = false;
				}
			}
		}
		stageLocked [0] = false;
 
		shirt = GetInt ("shirt", 1);
		pants = GetInt ("pants", 1);
		shoes = GetInt ("shoes", 1);
		hat = GetInt ("hat", 1);
 
		for (int i = 0; i < owned_shirt.Length; i++) {
			owned_shirt [i] = GetInt ("owned_shirt" + i, 0);
		}
		// Item 0 of each clothing kind is always owned, even if storage says otherwise.
		owned_shirt [0] = 1;
 
		for (int i = 0; i < owned_pants.Length; i++) {
			owned_pants [i] = GetInt ("owned_pants" + i, 0);
		}
		owned_pants [0] = 1;
 
		for (int i = 0; i < owned_shoes.Length; i++) {
			owned_shoes [i] = GetInt ("owned_shoes" + i, 0);
		}
		owned_shoes [0] = 1;
 
		for (int i = 0; i < owned_hat.Length; i++) {
			owned_hat [i] = GetInt ("owned_hat" + i, 0);
		}
		owned_hat [0] = 1;
 
		for (int i = 0; i < specialBonus.Length; i++) {
			specialBonus [i] = GetInt ("specialBonus" + i, 0);
		}
 
		for (int i = 0; i < goalAwardOwned.Length; i++) {
			goalAwardOwned [i] = GetInt ("goalAwardOwned" + i, 0);
		}
 
		dailyBonusCoins = GetInt ("dailyBonusCoins", 0);
		dailyBonusActive = GetInt ("dailyBonusActive", 0);
		driveMetersLast = GetFloat ("driveMetersLast", 0f);
		driveMetersGoal = GetInt ("driveMetersGoal", 200);
		driveMetersGoalLotted = GetInt ("driveMetersGoalLotted", 0);
		driveBonusCoins = GetInt ("driveBonusCoins", 100);
		savedDateString = GetString ("savedDateString", string.Empty);
		bonusMeters = GetFloat ("bonusMeters", 0f);
		showRoadFighterAd = GetBool ("showRoadFighterAd", false);
		heyplayChallenge = GetBool ("heyplayChallenge", false);
	}
 
	public void  SaveNotificationsSent () {
		// Copies the counter held by PushNotificationSystem into PlayerPrefs.
		// LoadNotificationsSent restores it, or sets 0 when nothing is stored.
		PlayerPrefs.SetInt ("PushNotificationsSent", PushNotificationSystem.Instance ().notificationsSent);
	}
 
	public void  LoadNotificationsSent () {
		if (PlayerPrefs.HasKey ("PushNotificationsSent")) {
			PushNotificationSystem.Instance ().notificationsSent = PlayerPrefs.GetInt ("PushNotificationsSent");
		} else {
			PushNotificationSystem.Instance ().notificationsSent = 0;
		}
	}
 
	/// <summary>
	/// Writes the general state but not bestDistance or the per-bike levels; SaveBikeLevels stores
	/// the levels.
	/// </summary>
	public void  Save () {
		SetBool ("loggedin", loggedIn);
		PlayerPrefs.SetString ("language", language);
		PlayerPrefs.SetInt ("gameFirstStart", 0);
		PlayerPrefs.SetString ("bikeselection", bikeselection);
		PlayerPrefs.SetString ("stageselection", stageselection);
 
		PlayerPrefs.SetInt ("coins", coins);
		PlayerPrefs.SetInt ("rateClicked", rateClicked);
		PlayerPrefs.SetInt ("rateOpened", rateOpened);
		PlayerPrefs.SetInt ("coinMultiX2", coinMultiX2);
		PlayerPrefs.SetInt ("coinMultiX4", coinMultiX4);
		PlayerPrefs.SetInt ("coinMultiX8", coinMultiX8);
		PlayerPrefs.SetInt ("countDrive", countDrive);
		PlayerPrefs.SetInt ("specialOfferEnabled", specialOfferEnabled);
		PlayerPrefs.SetInt ("specialOfferRideCount", specialOfferRideCount);
		PlayerPrefs.SetString ("specialOfferBike", specialOfferBike);
		PlayerPrefs.SetInt ("analytics150m", analytics150m);
 
		PlayerPrefs.SetInt ("countIAP", countIAP);
 
		PlayerPrefs.SetInt ("sound", sound);
		PlayerPrefs.SetInt ("music", music);
		PlayerPrefs.SetInt ("fromGameScreen", fromGameScreen);
 
		PlayerPrefs.SetString ("serverTimeString", serverTimeString);
 
		PlayerPrefs.SetFloat ("wheelieCoins", wheelieCoins);
 
		//Locked Bikes
		for (int i = 0; i < bikesQuantity; i++) {
			// Stored as 1 for locked and 0 for unlocked, which is the form Load reads back.
			if (bikeLocked [i] == true) {
				PlayerPrefs.SetInt (bikeName [i] + "Locked", 1);
			} else {
				PlayerPrefs.SetInt (bikeName [i] + "Locked", 0);
			}
		}
 
		//Locked Stages
		for (int i = 0; i < stagesQuantity; i++) {
			if (stageLocked [i] == true) {
				PlayerPrefs.SetInt ("stage" + i + "Locked", 1);
			} else {
				PlayerPrefs.SetInt ("stage" + i + "Locked", 0);
			}
		}
 
		PlayerPrefs.SetInt ("shirt", shirt);
		PlayerPrefs.SetInt ("pants", pants);
		PlayerPrefs.SetInt ("shoes", shoes);
		PlayerPrefs.SetInt ("hat", hat);
 
		//Owned Clothes
		for (int i = 0; i < owned_shirt.Length; i++) {
			PlayerPrefs.SetInt ("owned_shirt" + i, owned_shirt [i]);
		}
		for (int i = 0; i < owned_pants.Length; i++) {
			PlayerPrefs.SetInt ("owned_pants" + i, owned_pants [i]);
		}
		for (int i = 0; i < owned_shoes.Length; i++) {
			PlayerPrefs.SetInt ("owned_shoes" + i, owned_shoes [i]);
		}
		for (int i = 0; i < owned_hat.Length; i++) {
			PlayerPrefs.SetInt ("owned_hat" + i, owned_hat [i]);
		}
 
		//Awards
		for (int i = 0; i < specialBonus.Length; i++) {
			PlayerPrefs.SetInt ("specialBonus" + i, specialBonus [i]);
		}
 
		for (int i = 0; i < goalAwardOwned.Length; i++) {
			PlayerPrefs.SetInt ("goalAwardOwned" + i, goalAwardOwned [i]);
		}
 
		//Daily Bonus
		PlayerPrefs.SetInt ("dailyBonusCoins", dailyBonusCoins);
		PlayerPrefs.SetInt ("dailyBonusActive", dailyBonusActive);
		PlayerPrefs.SetFloat ("driveMetersLast", driveMetersLast);
		PlayerPrefs.SetInt ("driveMetersGoal", driveMetersGoal);
		PlayerPrefs.SetInt ("driveMetersGoalLotted", driveMetersGoalLotted);
		PlayerPrefs.SetInt ("driveBonusCoins", driveBonusCoins);
		PlayerPrefs.SetString ("savedDateString", savedDateString);
		PlayerPrefs.SetFloat ("bonusMeters", bonusMeters);
		SetBool ("showRoadFighterAd", showRoadFighterAd);
		SetBool ("heyplayChallenge", heyplayChallenge);
	}
 
	public void  SaveBikeLevels () {
		// Keys end with the current bike name, so this must run while bikeselection still names
		// the bike the levels belong to.
		PlayerPrefs.SetInt ("power" + bikeselection, powerLevel);
		PlayerPrefs.SetInt ("tires" + bikeselection, tiresLevel);
		PlayerPrefs.SetInt ("strength" + bikeselection, strengthLevel);
		PlayerPrefs.SetInt ("energy" + bikeselection, energyLevel);
 
		PlayerPrefs.SetFloat ("servicePercent" + bikeselection, servicePercent);
	}
 
	private void  SetBikeNames () {
		bikeName [0] = "Grand Pappa";
		bikeName [1] = "Retro Rider";
		bikeName [2] = "Custom Bike";
		bikeName [3] = "Monster";
		bikeName [4] = "Street Racer";
		bikeName [5] = "Mini Moto";
		bikeName [6] = "Trial Bike";
		bikeName [7] = "Super Cross";
		bikeName [8] = "Quad Moto";
		bikeName [9] = "Super Sport";
		bikeName [10] = "Road Fighter";
	}
 
	private void  SetStageNames () {
		stageName [0] = "Alps";
		stageName [1] = "Greece";
		stageName [2] = "Western";
		stageName [3] = "Island";
		stageName [4] = "Winter";
		stageName [5] = "Desert";
		stageName [6] = "Rock";
		stageName [7] = "Mountain";
		stageName [8] = "Canyon";
	}
 
	private void  SetBikePrices () {
		bikePrice = new int[bikesQuantity];
		bikePrice [0] = 0;
		bikePrice [1] = 1600;
		bikePrice [2] = 13000;
		bikePrice [3] = 22000;
		bikePrice [4] = 35000;
		bikePrice [5] = 50000;
		bikePrice [6] = 80000;
		bikePrice [7] = 120000;
		bikePrice [8] = 160000;
		bikePrice [9] = 250000;
		bikePrice [10] = 600000;
	}
 
	/// <summary>
	/// Linear scan in which the last matching index wins. An unknown name returns 0, the same as
	/// the first stage.
	/// </summary>
	public int  GetStageNumber (string stage) {
		int stageNumber = 0;
		for (int i = 0; i < stageName.Length; i++) {
			if (stageName [i].Equals (stage)) {
				stageNumber = i;
			}
		}
		return stageNumber;
	}
 
	public int  GetBikePrice (int bikeId) {
		// There is no range check: an id outside 0..10 throws IndexOutOfRangeException.
		return bikePrice [bikeId];
	}
 
	/// <summary>
	/// Returns the unlocked bike with the highest index, since each later match overwrites the
	/// result. With prices rising by index, this is also the priciest unlocked bike.
	/// </summary>
	public string  GetBestBike () {
		string best = "Grand Pappa";
 
		for (int i = 0; i < bikesQuantity; i++) {
			if (bikeLocked [i] == false) {
				best = bikeName [i];
			}
		}
 
		return best;
	}
 
	/// <summary>
	/// Same scan as GetBestBike, but it returns the index, which is 0 when only the first bike is
	/// unlocked.
	/// </summary>
	public int  GetBestBikeId () {
		int bestBikeId = 0;
 
		for (int i = 0; i < bikesQuantity; i++) {
			if (bikeLocked [i] == false) {
				bestBikeId = i;
			}
		}
 
		return bestBikeId;
	}
 
	/// <summary>
	/// Maps the selected name to its index. A name that matches nothing gives 0.
	/// </summary>
	public int  GetBikeId () {
		int bikeId = 0;
 
		for (int i = 0; i < bikesQuantity; i++) {
			if (bikeselection.Equals (bikeName [i])) {
				bikeId = i;
			}
		}
 
		return bikeId;
	}
 
	/// <summary>
	/// Returns the highest-index unlocked stage, or Alps when no later stage is unlocked.
	/// </summary>
	public string  GetBestStage () {
		string best = "Alps";
 
		for (int i = 0; i < stagesQuantity; i++) {
			if (stageLocked [i] == false) {
				best = stageName [i];
			}
		}
 
		return best;
	}
 
	/// <summary>
	/// Each stage adds 3, 2 or 1 stars by the highest goal its stored best record reaches, so nine
	/// stages give at most 27. Example: an Alps record of 450 passes 400 but not 700 and adds 2.
	/// Records are read from PlayerPrefs, not from bestDistance.
	/// </summary>
	public int  GetStarsQuantity () {
		int stars = 0;
 
		for (int i = 0; i < stagesQuantity; i++) {
			if (GetFloat ("bestRecord" + stageName [i], 0) >= goal3Meters [i]) {
				stars += 3;
			} else if (GetFloat ("bestRecord" + stageName [i], 0) >= goal2Meters [i]) {
				stars += 2;
			} else if (GetFloat ("bestRecord" + stageName [i], 0) >= goal1Meters [i]) {
				stars++;
			}
		}
 
		return stars;
	}
 
	/// <summary>
	/// Booleans are stored as ints: 1 for true and 0 for false.
	/// </summary>
	private void  SetBool (string type, bool value) {
		if (value == true) {
			PlayerPrefs.SetInt (type, 1);
		} else {
			PlayerPrefs.SetInt (type, 0);
		}
	}
 
	/// <summary>
	/// Returns the stored value when the key exists, otherwise the supplied default.
	/// </summary>
	private int  GetInt (string type, int empty) {
		if (PlayerPrefs.HasKey (type)) {
			return PlayerPrefs.GetInt (type);
		}
		return empty;
	}
 
	private float  GetFloat (string type, float empty) {
		if (PlayerPrefs.HasKey (type)) {
			return PlayerPrefs.GetFloat (type);
		}
		return empty;
	}
 
	private string  GetString (string type, string empty) {
		if (PlayerPrefs.HasKey (type)) {
			return PlayerPrefs.GetString (type);
		}
		return empty;
	}
 
	/// <summary>
	/// Only a stored 1 reads as true; any other stored int reads as false.
	/// </summary>
	private bool  GetBool (string type, bool empty) {
		if (PlayerPrefs.HasKey (type)) {
			if (PlayerPrefs.GetInt (type) == 1) {
				return true;
			}
			return false;
		}
		return empty;
	}
}
