using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class BikeScreenScript : MonoBehaviour {
	private GameObject menuController;
	private int platform;
	private Purchaser iapPurchaser;
	private bool playEnabled = true;
	private string bikeselection;
	private float wheelieCoins = 1f;
	private int bikesQuantity = new int();
	private string[] bikeName;
	private int[] bikePrice;
	private bool[] bikeLocked;
	public int coins = new int();
	private int bikeprice;
	public GameObject selectedGrandPappa;
	public GameObject selectedRetroRider;
	public GameObject selectedMiniMoto;
	public GameObject selectedCustomBike;
	public GameObject selectedMonster;
	public GameObject selectedSuperCross;
	public GameObject selectedStreetRacer;
	public GameObject selectedQuadMoto;
	public GameObject selectedTrialBike;
	public GameObject selectedSuperSport;
	public GameObject selectedRoadFighter;
	public GameObject[] lockImage;
	public GameObject[] bigImage;
	public GameObject bigLock;
	public GameObject unlockWindowButtonUnlock;
	public GameObject unlockWindowButtonBuyCoins;
	public GameObject unlockPriceTextObject;
	public GameObject[] powerBar;
	public GameObject[] strengthBar;
	public GameObject[] energyBar;
	public GameObject[] tiresBar;
	private RectTransform[] powerBarRectTransform;
	private RectTransform[] strengthBarRectTransform;
	private RectTransform[] energyBarRectTransform;
	private RectTransform[] tiresBarRectTransform;
	public GameObject topSpeedBarBig;
	public Text strengthText;
	public GameObject strengthBarBig;
	public GameObject strengthBarBorder;
	private RectTransform topSpeedBarBigRectTransform;
	private RectTransform strengthBarBigRectTransform;
	public Text unlockPriceText;
	public Text coinsText;
	public Text unlockHeaderText;
	public Text bikeNameText;
	public Text unlockCostText;
	public Text youNeedCoinsText;
	public Text wheelieCoinsText;
	public GameObject unlockWindow;
	public GameObject exitWindow;
	public GameObject goalAwardIncludes5;
	private int[] goalAwardOwned;
	public GameObject scrollContent;
	private string serverTimeString;
	public ScrollRect scrollRect;
	private bool moveRight = false;
	private bool moveLeft = false;
	private bool initStartPosRight = true;
	private bool initStartPosLeft = true;
	private float initialPosition;
	private float currentValue;
	public StageScreenScript stageScreen;
	private int specialOfferEnabled = new int ();
	private int specialOfferRideCount = new int ();
	private string specialOfferBike;
	public GameObject buyNowButton;
	public GameObject buyNowButton2;
	public Text buyNowText;
	public Text buyNow2Text;
	private bool showRoadFighterAd;

	// Initialization
	void Start () {
		if( Application.platform == RuntimePlatform.IPhonePlayer ){
			platform = 1;		//iOs
		} else if( Application.platform == RuntimePlatform.Android ){
			platform = 2;		//Android
		} else {
			platform = 0;		//undefined
		}
		
		menuController = GameObject.Find("MenuController");
		Init();
		serverTimeString = "0";
		StartCoroutine ("getServerTime");
		stageScreen.SetCurrentBackground(PlayerPrefsManager.instance.stageselection);
		stageScreen.SetFadingBackground(PlayerPrefsManager.instance.stageselection);

		GooglePGames.Instance ().SetCurrentLeaderboard (PlayerPrefsManager.instance.stageselection);

	}

	// Do variable initialization
	public void Init(){
		LoadSettings ();
		SaveFromGameScreen ();
		SoundMenuManager.instance.PlayMenuMusic ();
		

		iapPurchaser = GetComponent<Purchaser>();

		#if UNITY_IOS || UNITY_ANDROID
		iapPurchaser.InitializePurchasing ();
		#endif
		

		SetGoalAwardsOwned ();		
		SetScrollbarPosition ();
		coinsText.text = coins.ToString("n0");
		bikeNameText.text = bikeselection;
		topSpeedBarBigRectTransform = topSpeedBarBig.transform as RectTransform;
		strengthBarBigRectTransform = strengthBarBig.transform as RectTransform;
		unlockWindow.SetActive (false);
		exitWindow.SetActive (false);
		buyNowButton2.SetActive (false);
		//set the upgrade arrays of bikes
		powerBarRectTransform = new RectTransform[bikesQuantity];
		strengthBarRectTransform = new RectTransform[bikesQuantity];
		energyBarRectTransform = new RectTransform[bikesQuantity];
		tiresBarRectTransform = new RectTransform[bikesQuantity];
		for(int i=0; i<bikesQuantity; i++){
			powerBarRectTransform[i] = powerBar[i].transform as RectTransform;
			tiresBarRectTransform[i] = tiresBar[i].transform as RectTransform;
			strengthBarRectTransform[i] = strengthBar[i].transform as RectTransform;
			energyBarRectTransform[i] = energyBar[i].transform as RectTransform;
		}
		//display the bike selection values
		SetBikeInfo ();
		setUpgradeBars ();
		SetScrollContentSize();

		FyberManager.Instance ().RequestVideo ();
	
	}

	public void MoveRightScrollbar(){
		moveRight = true;
	}

	public void MoveLeftScrollbar(){
		moveLeft = true;
	}

	private void SetScrollbarPosition(){
		float pos = 1f;
		if (bikeselection == null) {
			pos = 0f;
			scrollRect.horizontalNormalizedPosition = pos;
			return;
		}
		if (bikeselection.Equals ("Grand Pappa")) { //grand pappa
			pos = 0f;
		} else if (bikeselection.Equals ("Retro Rider")) { //retro rider
			pos = 0f; 
		} else if (bikeselection.Equals ("Custom Bike")) { // custom bike
			pos = 0f; 
		} else if (bikeselection.Equals ("Monster")) { // monster
			pos = .4f; 
		} else if (bikeselection.Equals ("Street Racer")) { // street racer
			pos = .4f; 
		} else if (bikeselection.Equals ("Mini Moto")) { // mini moto
			pos = .4f; 
		} else if (bikeselection.Equals ("Trial Bike")) { // trial bike
			pos = 1f; 
		} else if (bikeselection.Equals ("Super Cross")) { // super cross
			pos = 1f; 
		} else if (bikeselection.Equals ("Quad Moto")) { // quad moto
			pos = 1f; 
		} else if (bikeselection.Equals ("Super Sport")) { // super sport
			pos = 1f; 
		} else if (bikeselection.Equals ("Road Fighter")) { // road fighter
			pos = 1f; 
		} else {
			pos = 0f;
		}
		scrollRect.horizontalNormalizedPosition = pos;
	}

	IEnumerator getServerTime(){

		if( Application.internetReachability != NetworkReachability.NotReachable ){
			// Get current time
			WWW www = new WWW("https://time.gamehost.example/time");
			yield return www;
			
			int sec = 0;
			if (!string.IsNullOrEmpty(www.error) ) 
			{
				sec = 0;
			}
			else 
			{
				int.TryParse(www.text, out sec);
			}
			
			DateTime epochStart = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
			serverTimeString = epochStart.AddSeconds(sec).ToLocalTime().Date.ToString();

			SaveServerTime(serverTimeString);
		} else {
			serverTimeString = "0";
			SaveServerTime(serverTimeString);
		}
		
	}


	private void SetGoalAwardsOwned(){
		if (goalAwardOwned [4] == 1 || !bikeLocked [8]) {
			goalAwardIncludes5.SetActive (true);
		} else {
			goalAwardIncludes5.SetActive (false);
		}
	}

	void SetScrollContentSize(){

        int count = 0;

		foreach (Transform child in scrollContent.transform) {
			if (child.gameObject.activeSelf) {
				count++;
			}
		}

		scrollContent.GetComponent<RectTransform> ().sizeDelta = new Vector2 (170 * count, 237);
	}

	void Update () {

		if( Input.GetKeyUp (KeyCode.Escape )){
			exitWindow.SetActive(true);
		}

		if (moveRight) {
			if (initStartPosRight) {
				initialPosition = scrollRect.horizontalNormalizedPosition;
				initStartPosRight = false;
				currentValue = initialPosition;
			}

			float initialMoveDist = 1f;
			float initialMoveSpeed = 2f;
			currentValue += initialMoveSpeed * Time.deltaTime;
			currentValue = Mathf.Clamp (currentValue, 0f, 1f);
			scrollRect.horizontalNormalizedPosition = currentValue;
			if (currentValue > (initialPosition + initialMoveDist) || currentValue == 1f) {
				moveRight = false;
				initStartPosRight = true;
			}
		} else if (moveLeft) {
			if (initStartPosLeft) {
				initialPosition = scrollRect.horizontalNormalizedPosition;
				initStartPosLeft = false;
				currentValue = initialPosition;
			}

			float initialMoveDist = 1f;
			float initialMoveSpeed = 2f;
			currentValue -= initialMoveSpeed * Time.deltaTime;
			currentValue = Mathf.Clamp (currentValue, 0f, 1f);
			scrollRect.horizontalNormalizedPosition = currentValue;
			if (currentValue < (initialPosition - initialMoveDist) || currentValue == 0f) {
				moveLeft = false;
				initStartPosLeft = true;
			}
		}
	}

	private void setUpgradeBars(){
		for(int i=0; i<bikesQuantity; i++){
			int POWER = 0;
			int STRENGTH = 0;
			int ENERGY = 0;
			int TIRES = 0;

			
			if( PlayerPrefs.HasKey( "power" + bikeName[i] ) ){
				POWER = PlayerPrefs.GetInt("power" + bikeName[i]);
			}
			if( PlayerPrefs.HasKey( "strength" + bikeName[i] ) ){
				STRENGTH = PlayerPrefs.GetInt("strength" + bikeName[i]);
			}
			if( PlayerPrefs.HasKey( "energy" + bikeName[i] ) ){
				ENERGY = PlayerPrefs.GetInt("energy" + bikeName[i]);
			}
			if( PlayerPrefs.HasKey( "tires" + bikeName[i] ) ){
				TIRES = PlayerPrefs.GetInt("tires" + bikeName[i]);
			}
			
			powerBarRectTransform[i].sizeDelta = new Vector2( (POWER * 11.0f) , 20);
			strengthBarRectTransform[i].sizeDelta = new Vector2( (STRENGTH * 11.0f) , 20);
			energyBarRectTransform[i].sizeDelta = new Vector2( (ENERGY * 11.0f) , 20);
			tiresBarRectTransform[i].sizeDelta = new Vector2( (TIRES * 11.0f) , 20);
		}	
	}

	public void ClickBike (string bikeName){
		SoundMenuManager.instance.PlayClick ();
		//if you have already selected, just go to the next screen
		if (bikeselection.Equals (bikeName)){
			if (playEnabled) {
				ClickNext ();
			} else {
				ShowUnlockWindow();
			}
		} else { // if you have not selected, just display the values
			bikeselection = bikeName;
			SetBikeInfo ();
			bikeNameText.text = bikeselection;
		}
	}

	private void SetBikeInfo(){
		SetSmallBikeLocks ();
		//hide all big bikes and selected bikes
		selectedGrandPappa.SetActive (false);
		selectedRetroRider.SetActive (false);
		selectedMiniMoto.SetActive (false);
		selectedCustomBike.SetActive (false);
		selectedSuperCross.SetActive (false);
		selectedMonster.SetActive (false);
		selectedStreetRacer.SetActive (false);
		selectedTrialBike.SetActive (false);
		selectedQuadMoto.SetActive (false);
		selectedSuperSport.SetActive (false);
		selectedRoadFighter.SetActive (false);
		for(int i=0; i<bikesQuantity; i++){
			bigImage[i].SetActive(false);
		}
		bigLock.SetActive (false);
		ShowBuyNowButton2 (false);

		int index = 0;
		strengthBarBorder.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
		strengthText.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

		if (bikeselection.Equals ("Grand Pappa")) { //grand pappa
			index = 0;
			selectedGrandPappa.SetActive (true);
			bikeprice = bikePrice[index];
			wheelieCoins = 1;
			topSpeedBarBigRectTransform.sizeDelta = new Vector2 (13.0f, 20.9f);
			strengthBarBigRectTransform.sizeDelta = new Vector2 (0.0f, 20.9f);
			strengthBarBorder.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
			strengthText.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
			playEnabled = true;
			bigImage[index].SetActive(true);

			unlockPriceTextObject.SetActive(false);
		} else if (bikeselection.Equals ("Retro Rider")) { //retro rider
			index = 1;
			selectedRetroRider.SetActive (true);
			bikeprice = bikePrice[index];
			wheelieCoins = 2;
			topSpeedBarBigRectTransform.sizeDelta = new Vector2 (20.0f, 20.9f);
			strengthBarBigRectTransform.sizeDelta = new Vector2 (0.0f, 20.9f);
			strengthBarBorder.GetComponent<Image>().color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
			strengthText.color = new Color(1.0f, 1.0f, 1.0f, 0.2f);
			bigImage[index].SetActive(true);			
			
			if (bikeLocked[index] == true){
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = bikeprice.ToString("n0");

			} else {
				playEnabled = true;
				unlockPriceTextObject.SetActive(false);
			}
		} else if (bikeselection.Equals ("Custom Bike")) { // custom bike
			index = 2;
			selectedCustomBike.SetActive (true);
			bikeprice = bikePrice[index];
			wheelieCoins = 3;
			topSpeedBarBigRectTransform.sizeDelta = new Vector2 (30.0f, 20.9f);
			strengthBarBigRectTransform.sizeDelta = new Vector2 (25f, 20.9f);
			bigImage[index].SetActive(true);			
			
			if (bikeLocked[index] == true){
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = bikeprice.ToString("n0");
			} else {
				playEnabled = true;
				unlockPriceTextObject.SetActive(false);
			}
		} else if (bikeselection.Equals ("Monster")) { // monster
			index = 3;
			selectedMonster.SetActive (true);
			bikeprice = bikePrice[index];
			wheelieCoins = 4;
			topSpeedBarBigRectTransform.sizeDelta = new Vector2 (35.0f, 20.9f);
			strengthBarBigRectTransform.sizeDelta = new Vector2 (40, 20.9f);
			bigImage[index].SetActive(true);			
			
			if (bikeLocked[index] == true){
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = bikeprice.ToString("n0");
			} else {
				playEnabled = true;
				unlockPriceTextObject.SetActive(false);
			}
		} else if (bikeselection.Equals ("Street Racer")) { // street racer
			index = 4;
			selectedStreetRacer.SetActive (true);
			bikeprice = bikePrice[index];
			wheelieCoins = 4.5f;
			topSpeedBarBigRectTransform.sizeDelta = new Vector2 (45.0f, 20.9f);
			strengthBarBigRectTransform.sizeDelta = new Vector2 (38, 20.9f);
			bigImage[index].SetActive(true);			
			
			if (bikeLocked[index] == true){
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = bikeprice.ToString("n0");
			} else {
				playEnabled = true;
				unlockPriceTextObject.SetActive(false);
			}
		} else if (bikeselection.Equals ("Mini Moto")) { // mini moto
			index = 5;
			selectedMiniMoto.SetActive (true);
			bikeprice = bikePrice[index];
			wheelieCoins = 5;
			unlockPriceTextObject.SetActive (false);
			topSpeedBarBigRectTransform.sizeDelta = new Vector2 (50.0f, 20.9f);
			strengthBarBigRectTransform.sizeDelta = new Vector2 (40, 20.9f);
			bigImage[index].SetActive(true);			
			
			if (bikeLocked[index] == true){
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = bikeprice.ToString("n0");
			} else {
				playEnabled = true;
				unlockPriceTextObject.SetActive(false);
			}
		} else if (bikeselection.Equals ("Trial Bike")) { // trial bike
			index = 6;
			selectedTrialBike.SetActive (true);
			bikeprice = bikePrice[index];
			wheelieCoins = 5.5f;
			topSpeedBarBigRectTransform.sizeDelta = new Vector2 (55.0f, 20.9f);
			strengthBarBigRectTransform.sizeDelta = new Vector2 (42, 20.9f);
			bigImage[index].SetActive(true);			
			
			if (bikeLocked[index] == true){
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = bikeprice.ToString("n0");
			} else {
				playEnabled = true;
				unlockPriceTextObject.SetActive(false);
			}
		} else if (bikeselection.Equals ("Super Cross")) { // super cross
			index = 7;
			selectedSuperCross.SetActive (true);
			bikeprice = bikePrice[index];
			wheelieCoins = 6;
			topSpeedBarBigRectTransform.sizeDelta = new Vector2 (58.0f, 20.9f);
			strengthBarBigRectTransform.sizeDelta = new Vector2 (44, 20.9f);
			bigImage[index].SetActive(true);			
			
			if (bikeLocked[index] == true){
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = bikeprice.ToString("n0");
			} else {
				playEnabled = true;
				unlockPriceTextObject.SetActive(false);
			}
		} else if (bikeselection.Equals ("Quad Moto")) { // quad moto
			index = 8;
			selectedQuadMoto.SetActive (true);
			bikeprice = bikePrice[index];
			wheelieCoins = 6.5f;
			topSpeedBarBigRectTransform.sizeDelta = new Vector2 (50.0f, 20.9f);
			strengthBarBigRectTransform.sizeDelta = new Vector2 (52, 20.9f);
			bigImage[index].SetActive(true);			
			
			if (bikeLocked[index] == true){
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = bikeprice.ToString("n0");
			} else {
				playEnabled = true;
				unlockPriceTextObject.SetActive(false);
			}
		} else if (bikeselection.Equals ("Super Sport")) { // super sport
			index = 9;
			selectedSuperSport.SetActive (true);
			bikeprice = bikePrice[index];
			wheelieCoins = 7;
			topSpeedBarBigRectTransform.sizeDelta = new Vector2 (70.0f, 20.9f);
			strengthBarBigRectTransform.sizeDelta = new Vector2 (45, 20.9f);
			bigImage[index].SetActive(true);			
			
			if (bikeLocked[index] == true){
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = bikeprice.ToString("n0");
			} else {
				playEnabled = true;
				unlockPriceTextObject.SetActive(false);
			}
		} else if (bikeselection.Equals ("Road Fighter")) { // road fighter
			index = 10;
			selectedRoadFighter.SetActive (true);
			bikeprice = bikePrice[index];
			wheelieCoins = 8f;
			topSpeedBarBigRectTransform.sizeDelta = new Vector2 (65.0f, 20.9f);
			strengthBarBigRectTransform.sizeDelta = new Vector2 (55, 20.9f);
			bigImage[index].SetActive(true);			
			
			if (bikeLocked[index] == true){
				playEnabled = false;
				bigLock.SetActive (true);
				unlockPriceTextObject.SetActive (true);
				unlockPriceText.text = bikeprice.ToString("n0");	
				ShowBuyNowButton2(true);
			} else {
				playEnabled = true;
				unlockPriceTextObject.SetActive(false);
			}
		} else {
			playEnabled = true;
			bigImage[0].SetActive(true);
			selectedGrandPappa.SetActive (true);
			bikeprice = 0;
			wheelieCoins = 1;
		}

		wheelieCoinsText.text = wheelieCoins + "/m";
	}

	private void SetSmallBikeLocks(){
		//turn locks on the small bikes off if they are no longer locked
		for(int i=0; i<bikesQuantity; i++){
			if (bikeLocked[i] == true){
				lockImage[i].SetActive(true);
			} else {
				lockImage[i].SetActive(false);
			}
		}
	}

	public void ClickNext(){
		SoundMenuManager.instance.PlayClick ();

		if (playEnabled) {
			SaveSettings ();
			menuController.GetComponent<MenuController>().OpenScreen("upgradeScreen");
		} else {
			ShowUnlockWindow();
		}
	}

	private void ShowUnlockWindow(){

		unlockHeaderText.text = LocalizationManager.instance.GetLocalizedValue ("Unlock") + " " + bikeselection + "?";

		unlockCostText.text = LocalizationManager.instance.GetLocalizedValue ("Unlock cost:") + " " + bikeprice.ToString ("n0") + " " + LocalizationManager.instance.GetLocalizedValue ("coins");
		LocalizationManager.instance.FitFontSize(unlockCostText);
		unlockWindow.SetActive (true);

		if (coins < bikeprice) {
			unlockWindowButtonUnlock.SetActive (false);
			unlockWindowButtonBuyCoins.SetActive (true);
			youNeedCoinsText.text = LocalizationManager.instance.GetLocalizedValue ("You need") + " " + (bikeprice - coins).ToString ("n0") + " " + LocalizationManager.instance.GetLocalizedValue ("more coins.");
			LocalizationManager.instance.FitFontSize(youNeedCoinsText);
		} else {
			unlockWindowButtonUnlock.SetActive (true);
			unlockWindowButtonBuyCoins.SetActive (false);
			youNeedCoinsText.text = String.Empty;
		}

		buyNowButton.SetActive (false);

		//check if Road Fighter is already owned
		if (bikeselection.Equals ("Road Fighter")) { // road fighter
			buyNowButton.SetActive (true);
			if( platform != 0 ){
				buyNowText.text = iapPurchaser.GetRoadFighterPrice();
			
				if (iapPurchaser.CheckRoadFighterOwned ()){
					//player has already bought road fighter
					unlockWindow.SetActive(false);
					UnlockPurchasedRoadFighter();
				}
			}

		}
	}

	private void ShowBuyNowButton2(bool show){
		if (show) {
			buyNowButton2.SetActive (true);
			if( platform != 0 ){
				buyNow2Text.text = iapPurchaser.GetRoadFighterPrice();
			}
		} else {
			buyNowButton2.SetActive (false);
		}
	}

	public void BuyRoadFighter(){
		bikeselection = "Road Fighter";
		SetBikeInfo ();
		bikeNameText.text = bikeselection;

		#if UNITY_IOS || UNITY_ANDROID
		iapPurchaser.BuyProductID("road_fighter");
		#endif
	}

	public void IAPCallBack(bool succeeded, string productId){

		if (succeeded) {
			Debug.Log("Bought: " + productId);
			for(int i=0; i<bikesQuantity; i++){
				if (bikeselection.Equals(bikeName[i])){
					bikeLocked[i] = false;
				}
			}
			playEnabled = true;
			SetBikeInfo();
			SoundMenuManager.instance.PlayCash();
			SaveSettings();
			SetSpecialOffer();
			unlockWindow.SetActive(false);
			SendAnalytics();
			SendAchievement();
		} else {
			Debug.Log("Purchase failed");
		}
	}

	public void ClickUnlockCancel(){
		SoundMenuManager.instance.PlayClick ();
		unlockWindow.SetActive (false);
	}

	public void ClickUnlock(){

		for(int i=0; i<bikesQuantity; i++){
			if (bikeselection.Equals(bikeName[i])){
				if (coins >= bikeprice) {
					bikeLocked [i] = false;
				}
			}
		}

		playEnabled = true;
		SetBikeInfo ();
		coins -= bikeprice;
		SoundMenuManager.instance.PlayCash ();
		coinsText.text = coins.ToString ("n0");
		showRoadFighterAd = true;
		SaveSettings ();
		SetSpecialOffer();
		unlockWindow.SetActive (false);
		SendAnalytics();
		SendAchievement();
	}

	public void UnlockPurchasedRoadFighter(){
		for(int i=0; i<bikesQuantity; i++){
			if (bikeselection.Equals(bikeName[i])){
				bikeLocked[i] = false;
			}
		}
		
		playEnabled = true;
		SetBikeInfo();
		SoundMenuManager.instance.PlayCash();
		coinsText.text = coins.ToString("n0");
		SaveSettings();
		SetSpecialOffer();
		unlockWindow.SetActive(false);
		SendAnalytics();
		SendAchievement();
	}

	void SendAnalytics(){
		string bestStage = PlayerPrefsManager.instance.GetBestStage();

		FlurryManager.instance.LogEvent("BikeUnlocked",
		                                new Dictionary<string,string>{{"Bike", bikeselection},{"BestStage", bestStage}});
	}

	void SendAchievement(){
		string bikeAchievement = "-";
		
		if (bikeselection.Equals ("Retro Rider")) { // retro rider
			bikeAchievement = "retro_rider_unlocked";
		} else if (bikeselection.Equals ("Custom Bike")) { // custom bike
			bikeAchievement = "custom_bike_unlocked";
		} else if (bikeselection.Equals ("Monster")) { // monster
			bikeAchievement = "monster_unlocked";
		} else if (bikeselection.Equals ("Street Racer")) { // street racer
			bikeAchievement = "street_racer_unlocked";
		} else if (bikeselection.Equals ("Mini Moto")) { // mini moto
			bikeAchievement = "mini_moto_unlocked";
		} else if (bikeselection.Equals ("Trial Bike")) { // trial bike
			bikeAchievement = "trial_bike_unlocked";
		} else if (bikeselection.Equals ("Super Cross")) { // super cross
			bikeAchievement = "super_cross_unlocked";
		} else if (bikeselection.Equals ("Quad Moto")) { // quad moto
			bikeAchievement = "quad_moto_unlocked";
		} else if (bikeselection.Equals ("Super Sport")) { // super sport
			bikeAchievement = "super_sport_unlocked";
		} else if (bikeselection.Equals ("Road Fighter")) { // road fighter
			bikeAchievement = "road_fighter_unlocked";
		}
		iOsAchievements.instance.SendAchievement(bikeAchievement);
	}

	private void SetSpecialOffer(){
		specialOfferEnabled = 1;
		specialOfferRideCount = 0;
		specialOfferBike = bikeselection;

		SaveSettings ();
	}

	public void ClickExitYes(){
		SoundMenuManager.instance.StopMenuMusic ();
		Application.Quit ();
	}
	
	public void ClickExitCancel(){
		SoundMenuManager.instance.PlayClick ();
		exitWindow.SetActive (false);
	}
	
	private void LoadSettings(){
		PlayerPrefsManager.instance.Load ();
		coins = PlayerPrefsManager.instance.coins;
		bikeselection = PlayerPrefsManager.instance.bikeselection;
		bikesQuantity = PlayerPrefsManager.instance.bikesQuantity;
		bikeLocked = PlayerPrefsManager.instance.bikeLocked;
		bikeName = PlayerPrefsManager.instance.bikeName;
		bikePrice = PlayerPrefsManager.instance.bikePrice;
		goalAwardOwned = PlayerPrefsManager.instance.goalAwardOwned;
		specialOfferEnabled = PlayerPrefsManager.instance.specialOfferEnabled;
		specialOfferRideCount = PlayerPrefsManager.instance.specialOfferRideCount;
		specialOfferBike = PlayerPrefsManager.instance.specialOfferBike;
		showRoadFighterAd = PlayerPrefsManager.instance.showRoadFighterAd;
	}

	private void SaveFromGameScreen(){
		PlayerPrefsManager.instance.fromGameScreen = 0;
		PlayerPrefsManager.instance.Save ();
	}

	private void SaveServerTime(string time){
		PlayerPrefsManager.instance.serverTimeString = time;
		PlayerPrefsManager.instance.Save ();
	}
	
	private void SaveSettings(){
		PlayerPrefsManager.instance.coins = coins;
		PlayerPrefsManager.instance.bikeselection = bikeselection;
		PlayerPrefsManager.instance.wheelieCoins = wheelieCoins;
		PlayerPrefsManager.instance.bikeLocked = bikeLocked;
		PlayerPrefsManager.instance.specialOfferEnabled = specialOfferEnabled;
		PlayerPrefsManager.instance.specialOfferRideCount = specialOfferRideCount;
		PlayerPrefsManager.instance.specialOfferBike = specialOfferBike;
		PlayerPrefsManager.instance.showRoadFighterAd = showRoadFighterAd;
		PlayerPrefsManager.instance.Save ();
	}

} // End of class
