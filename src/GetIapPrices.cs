/*
 * Fetches in-app purchase price strings from the Purchaser component on the same GameObject and
 * logs them. InitPrices is the entry point: it finds the Purchaser and starts a coroutine. The
 * coroutine polls once per frame until the last special offer reports a price other than "--",
 * then prints the results.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.Purchasing;

public class GetIapPrices : MonoBehaviour {

    //IAPs
    private Purchaser purchaser;

    private string coinsMultiplier1;
    private string coinsMultiplier2;
    private string coinsMultiplier3;
    private string coinsMultiplier4;
    private string specialOffer1;
    private string specialOffer2;
    private string specialOffer3;
    private string specialOffer4;
    private string specialOffer5;
    private string specialOffer6;
    private string specialOffer7;
    private string specialOffer8;
    private string specialOffer9;
    /// <summary>
    /// Starting at "--" makes the polling loop run at least once. It is the only field the loop
    /// checks, so the other prices are not tested for readiness.
    /// </summary>
    private string specialOffer10 = "--";
    //IAPs

    public void InitPrices () {
		// Purchaser must be on the same GameObject. It is resolved here rather than in Awake, so
		// InitPrices has to run before GetPrices.
		purchaser = GetComponent<Purchaser>();
		StartCoroutine(GetPrices());
	}
    /// <summary>
    /// Reads every price from purchaser, waiting a frame between tries, until special_offer10 has a
    /// price ("--" means the store is not ready). It then logs the result.
    /// </summary>
    IEnumerator GetPrices()
    {
        Debug.Log("GetPrices()1");
        while (specialOffer10.Equals("--"))
        {
            // Waits one frame before each try, so the first read happens a frame after InitPrices,
            // and later reads follow every frame until the loop ends.
            yield return null;
            Debug.Log("GetPrices()2");
            coinsMultiplier1 = purchaser.GetPrice("coins_multiplier1");
            coinsMultiplier2 = purchaser.GetPrice("coins_multiplier2");
            coinsMultiplier3 = purchaser.GetPrice("coins_multiplier3");
            coinsMultiplier4 = purchaser.GetPrice("coins_multiplier4");
            specialOffer1 = purchaser.GetPrice("special_offer1");
            specialOffer2 = purchaser.GetPrice("special_offer2");
            specialOffer3 = purchaser.GetPrice("special_offer3");
            specialOffer4 = purchaser.GetPrice("special_offer4");
            specialOffer5 = purchaser.GetPrice("special_offer5");
            specialOffer6 = purchaser.GetPrice("special_offer6");
            specialOffer7 = purchaser.GetPrice("special_offer7");
            specialOffer8 = purchaser.GetPrice("special_offer8");
            specialOffer9 = purchaser.GetPrice("special_offer9");
            specialOffer10 = purchaser.GetPrice("special_offer10");
        }
        PrintPrices();
    }
    private void PrintPrices()
    {
        Debug.Log("coinsMultiplier1: " + coinsMultiplier1);
        Debug.Log("coinsMultiplier2: " + coinsMultiplier2);
        Debug.Log("coinsMultiplier3: " + coinsMultiplier3);
        Debug.Log("coinsMultiplier4: " + coinsMultiplier4);
        Debug.Log("specialOffer1: " + specialOffer1);
        Debug.Log("specialOffer2: " + specialOffer2);
        Debug.Log("specialOffer3: " + specialOffer3);
    }
}
