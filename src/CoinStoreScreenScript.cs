/*
 * Runs the coin store screen: it shows the coin balance, offers coin multiplier products through a
 * Purchaser, and credits multipliers when a purchase succeeds. Coins, the multiplier counters and
 * the purchase count are copied in from PlayerPrefsManager, changed here, and written back as a
 * whole. Init has to run before the store is used, because it assigns the Purchaser that price
 * lookups and purchases use. OpenBuyMultiplierWindow records which product is being offered;
 * ClickBuyCoins buys that product, and IAPCallBack applies the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CoinStoreScreenScript : MonoBehaviour {
    GameObject menuController;
    private string stageselection;
    public int coins;
    string productId;

    private String prevScreen;
    public Text coinsText;
    /// <summary>
    /// Counts successful purchases; SendAnalytics treats zero as the first purchase.
    /// </summary>
    private int countIAP;
    public bool videoAvailable;
    private Purchaser purchaser;

    private int coinMultiX2;
    private int coinMultiX4;
    private int coinMultiX8;

    public GameObject windowBuyMultiplier;
    public Text buyMultiplierText;

    /// <summary>
    /// MenuController is looked up once here and used later by back navigation and the multiplier
    /// label refreshes.
    /// </summary>
    void Start () {
        menuController = GameObject.Find("MenuController");
        LoadSettings();
    }

    public void Init(String prevScreen)
    {
        this.prevScreen = prevScreen;

        // Reloads before the screen is shown. SaveSettings writes every field back, so stale local
        // copies would overwrite newer saved values.
        LoadSettings();
        windowBuyMultiplier.SetActive(false);
        purchaser = GetComponent<Purchaser>();
        purchaser.InitializePurchasing();

    }

    void OnEnable()
    {
        // Price lookup is skipped when there is no network at all.
        if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            StartCoroutine(GetPrices());
        }
    }

    IEnumerator GetPrices()
    {
        // Waits one frame before using purchaser, which is only assigned in Init.
        yield return null;
        purchaser.GetMultiplierPrices();
    }
	
	void Update () {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            ClickBack();
        }
	}

    /// <summary>
    /// Adds coins directly and saves, with no purchase involved; "n0" formats with group separators
    /// and no decimals.
    /// </summary>
    public void ClickBuyCoinsTest(int amount)
    {
        coins += amount;
        coinsText.text = coins.ToString("n0");
        SaveSettings();
        
    }
    /// <summary>
    /// Adds one 2x multiplier race without a purchase.
    /// </summary>
    public void ClickBuyCoinsMultiplierTest()
    {
        coinMultiX2 += 1;
        SaveSettings();
        menuController.GetComponent<MenuController>().SetCoinMultiplierText();
    }

    public void OpenBuyMultiplierWindow(string productId)
    {
        // Stored for ClickBuyCoins. An unrecognised id leaves the previous text in place, but the
        // window still opens.
        this.productId = productId;

        if (productId.Equals("coins_multiplier1"))
        {
            buyMultiplierText.text = (LocalizationManager.instance.GetLocalizedValue("Boost the coin income") + " 2x \n " + LocalizationManager.instance.GetLocalizedValue("for next") + " 5 " + LocalizationManager.instance.GetLocalizedValue("races!"));
        }
        else if (productId.Equals("coins_multiplier2"))
        {
            buyMultiplierText.text = (LocalizationManager.instance.GetLocalizedValue("Boost the coin income") + " 4x \n " + LocalizationManager.instance.GetLocalizedValue("for next") + " 5 " + LocalizationManager.instance.GetLocalizedValue("races!"));
        }
        else if (productId.Equals("coins_multiplier3"))
        {
            buyMultiplierText.text = (LocalizationManager.instance.GetLocalizedValue("Boost the coin income") + " 8x \n " + LocalizationManager.instance.GetLocalizedValue("for next") + " 5 " + LocalizationManager.instance.GetLocalizedValue("races!"));
        }
        else if (productId.Equals("coins_multiplier4"))
        {
            buyMultiplierText.text = (LocalizationManager.instance.GetLocalizedValue("Boost the coin income") + " 8x \n " + LocalizationManager.instance.GetLocalizedValue("for next") + " 20 " + LocalizationManager.instance.GetLocalizedValue("races!"));
        }

        windowBuyMultiplier.SetActive(true);
    }

    public void CloseBuyMultiplierWindow()
    {
        windowBuyMultiplier.SetActive(false);
    }

    public void ClickBuyCoins()
    { 
        CloseBuyMultiplierWindow();
        // Concatenating with an empty string turns a null productId into an empty string rather
        // than passing null.
        purchaser.BuyProductID(productId + "");

    }

    public void ShowVideo()
    {
        // The video product is set even when no video is available, in which case nothing is
        // shown.
        FyberManager.Instance().videoProduct = "coinStoreBonus";
       
        if (videoAvailable)
        {
            FyberManager.Instance().ShowVideo();
        }
    }

    public void VideoSuccess()
    {
        FyberManager.Instance().text.text = "STORE SUC";
    }



    public void IAPCallBack(bool succeeded, string productId)
    {
        if (succeeded)
        {
            Debug.Log("Bought: " + productId);
        }
        else
        {
            Debug.Log("Purchase failed");
        }
        // Credits depend on the product: multiplier1 adds 5 races of 2x, multiplier2 5 races of
        // 4x, multiplier3 5 races of 8x, and multiplier4 20 races of 8x.
        if (succeeded)
        {
            
            if (productId.Equals("coins_multiplier1"))
            {
                coinMultiX2 += 5;
                SaveSettings();
                menuController.GetComponent<MenuController>().SetCoinMultiplierText();
            }
            if (productId.Equals("coins_multiplier2"))
            {
                coinMultiX4 += 5;
                SaveSettings();
                menuController.GetComponent<MenuController>().SetCoinMultiplierText();
            }
            if (productId.Equals("coins_multiplier3"))
            {
                coinMultiX8 += 5;
                SaveSettings();
                menuController.GetComponent<MenuController>().SetCoinMultiplierText();
            }
            if (productId.Equals("coins_multiplier4"))
            {
                coinMultiX8 += 20;
                SaveSettings();
                menuController.GetComponent<MenuController>().SetCoinMultiplierText();
            }

            // Must come before countIAP is incremented; otherwise the first purchase would see a
            // count of 1 and FirstIAP would never be logged.
            SendAnalytics(productId);
            
            
            countIAP++;
            SaveSettings();

            
        }

    }

    private void SendAnalytics(string product)
    {
        // The first-purchase event also carries the best bike and stage. IapPurchased is logged
        // for every purchase, including the first.
        if (countIAP == 0)
        {
            var bestBike = PlayerPrefsManager.instance.GetBestBike();
            var bestStage = PlayerPrefsManager.instance.GetBestStage();
            FlurryManager.instance.LogEvent("FirstIAP", new Dictionary<string, string>
                {
                {"Product", product},
                {"BestBike", bestBike},
		        {"BestStage", bestStage }
                });

        }
	    FlurryManager.instance.LogEvent("IapPurchased", new Dictionary<string, string>
        {
        {"Product", product}

    });
    }


    public void ClickBack()
    {
        SoundMenuManager.instance.PlayClick();
        menuController.GetComponent<MenuController>().OpenScreen(prevScreen);
    }

    private void LoadSettings()
    {
        PlayerPrefsManager.instance.Load();
        coins = PlayerPrefsManager.instance.coins;
        coinMultiX2 = PlayerPrefsManager.instance.coinMultiX2;
        coinMultiX4 = PlayerPrefsManager.instance.coinMultiX4;
        coinMultiX8 = PlayerPrefsManager.instance.coinMultiX8;
        countIAP = PlayerPrefsManager.instance.countIAP;
    }

    /// <summary>
    /// Writes all five values back together, so every caller must hold current copies of all of
    /// them.
    /// </summary>
    private void SaveSettings()
    {
        PlayerPrefsManager.instance.coins = coins;
        PlayerPrefsManager.instance.coinMultiX2 = coinMultiX2;
        PlayerPrefsManager.instance.coinMultiX4 = coinMultiX4;
        PlayerPrefsManager.instance.coinMultiX8 = coinMultiX8;
        PlayerPrefsManager.instance.countIAP = countIAP;
        PlayerPrefsManager.instance.Save();
    }
}
