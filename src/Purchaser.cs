using System;
using UnityEngine.Purchasing;
using UnityEngine;
using UnityEngine.UI;

/// Purchasing should be used as a singleton since
/// UnityPurchasing must be initialized at startup
/// and not dependent on a specific GameObject.
public class Purchaser : MonoBehaviour, IStoreListener {
	/// <summary>
	/// Static, so the store connection outlives any single Purchaser object and is set up once per
	/// app run.
	/// </summary>
	private static IStoreController m_StoreController;          // The Unity Purchasing system.
	private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

	private static Purchaser m_Purchaser; // The singleton instance of this Purchaser class

	/// <summary>
	/// Set in Start; CheckRoadFighterOwned treats anything before Start as platform 0.
	/// </summary>
	private int platform; // 0 = other platforms, 1 = Android, 2 = iOS

	// Product identifiers for all products capable of being purchased
	// general convention for the identfifier string: <product type>_<product id> (as publicly exposed to the game)
	// Could be unique names. Especially recommended if wanting to expose new content over the air (not possible with Unity IAP since
	// it is static) that will reference new product identifiers. Exposing unique product identifiers publicly, rather
	// than obfuscating or scrambling them, allows for both. For example, if a random number generator is used in the name, then new content will be able
	// to reference these publicly exposed random names which you can use to retrieve the associated content from your server. Or, for example, if you
	// want to break your content into groups, then again, having multiple product identifiers exposed (such as with a random number suffix) allows new content
	// to become accessible via purchasing of these identifiers.

	public static string coinsMultiplier1 = "coins_multiplier1";
	public static string coinsMultiplier2 = "coins_multiplier2";
	public static string coinsMultiplier3 = "coins_multiplier3";
	public static string coinsMultiplier4 = "coins_multiplier4";
	public static string specialOffer1 = "special_offer1";
	public static string specialOffer2 = "special_offer2";
	public static string specialOffer3 = "special_offer3";
	public static string specialOffer4 = "special_offer4";
	public static string specialOffer5 = "special_offer5";
	public static string specialOffer6 = "special_offer6";
	public static string specialOffer7 = "special_offer7";
	public static string specialOffer8 = "special_offer8";
	public static string specialOffer9 = "special_offer9";
	public static string specialOffer10 = "special_offer10";
	public static string roadFighter = "road_fighter";
	public Text buttonCoins1;
	public Text buttonCoins2;
	public Text buttonCoins3;
	public Text buttonCoins4;
	public Text buttonSpecialOffer;

	//for possible test modes
	private static Action<bool> completedSubmitTest;
	private static Action<String> failedSubmitTest;
	private static Action _onDisconnectedTest;

	/// <summary>
	/// Returns whichever Purchaser ran Awake last.
	/// </summary>
	public static Purchaser Instance() {
		return m_Purchaser;
	}
	void Awake () {
		// The last object to wake replaces any earlier one as the shared instance.
		m_Purchaser = this;

	}
	// Use this for initialization
	void Start () {
		if (Application.platform == RuntimePlatform.Android) {
			platform = 1;
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			platform = 2;
		} else {
		    platform = 0;
		}
		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null) {

			// Begin to configure our connection to Purchasing
			InitializePurchasing ();
		}
	}

	/// <summary>
	/// Returns at once when already connected. Otherwise it asks the store asynchronously, and the
	/// result arrives in OnInitialized or OnInitializeFailed.
	/// </summary>
	public void InitializePurchasing() {	
		// If we have already connected to Purchasing ...
		if (IsInitialized()) {
			return;
		}

		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// These ids must match the products defined in each store; a product missing from the
		// store is not offered for sale.
		builder.AddProduct (coinsMultiplier1, ProductType.Consumable);
		builder.AddProduct (coinsMultiplier2, ProductType.Consumable);
		builder.AddProduct (coinsMultiplier3, ProductType.Consumable);
		builder.AddProduct (coinsMultiplier4, ProductType.Consumable);
		builder.AddProduct (specialOffer1, ProductType.Consumable);
		builder.AddProduct (specialOffer2, ProductType.Consumable);
		builder.AddProduct (specialOffer3, ProductType.Consumable);
		builder.AddProduct (specialOffer4, ProductType.Consumable);
		builder.AddProduct (specialOffer5, ProductType.Consumable);
		builder.AddProduct (specialOffer6, ProductType.Consumable);
		builder.AddProduct (specialOffer7, ProductType.Consumable);
		builder.AddProduct (specialOffer8, ProductType.Consumable);
		builder.AddProduct (specialOffer9, ProductType.Consumable);
		builder.AddProduct (specialOffer10, ProductType.Consumable);
		// The only non-consumable product, so a store receipt for it persists;
		// CheckRoadFighterOwned relies on that receipt.
		builder.AddProduct (roadFighter, ProductType.NonConsumable);

		// Connection is not complete when this returns; IsInitialized stays false until
		// OnInitialized runs.
		UnityPurchasing.Initialize (this, builder);

	}   
	/// <summary>
	/// Both references are set together in OnInitialized, so one null means the store is not
	/// connected.
	/// </summary>
	private bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}

	public string GetPrice(string productId) {
		return GetLocalizedPrice (productId);
	}

	/// <summary>
	/// Needs all four button texts assigned, and shows "--" for each while the store is not
	/// connected.
	/// </summary>
	public void GetMultiplierPrices() {
		buttonCoins1.text = GetLocalizedPrice (coinsMultiplier1);
		buttonCoins2.text = GetLocalizedPrice (coinsMultiplier2);
		buttonCoins3.text = GetLocalizedPrice (coinsMultiplier3);
		buttonCoins4.text = GetLocalizedPrice (coinsMultiplier4);
	}

	/// <summary>
	/// The id is built from the number: 3 gives "special_offer3". Only 1 to 10 match a registered
	/// product.
	/// </summary>
	public void GetSpecialOfferPrice(int specialOfferId) {
		buttonSpecialOffer.text = GetLocalizedPrice ("special_offer" + specialOfferId);
	}

	public string GetRoadFighterPrice() {
		return GetLocalizedPrice (roadFighter);
	}

	/// <summary>
	/// Only Android checks the receipt; iOS and all other platforms always report not owned.
	/// </summary>
	public bool CheckRoadFighterOwned(){
		if (platform == 1) {
			Product product_roadFighter = m_StoreController.products.WithID (roadFighter);
			if (product_roadFighter != null && product_roadFighter.hasReceipt) {
				return true;
			}
			return false;
		} else if (platform == 2) {
			return false;
		} 
		return false;
	}

	/// <summary>
	/// Returns "--" until the store controller exists.
	/// </summary>
	public string GetLocalizedPrice(string productId) {
		string result = "--";
		if (m_StoreController != null) {
			result = m_StoreController.products.WithID(productId).metadata.localizedPriceString;
		}
		return result;
	}

	public void BuyCoinsTest(){
	}

	public void BuyNonConsumable() {
	}

	public void BuySubscription(){
	}

	/// <summary>
	/// Purchasing is asynchronous; the outcome arrives in ProcessPurchase or OnPurchaseFailed, not
	/// here.
	/// </summary>
	public void BuyProductID(string productId){
		if (IsInitialized ()) {
			// ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
			Product product = m_StoreController.products.WithID(productId);

			// If the look up found a product for this device's store and that product is ready to be sold ...
			if (product != null && product.availableToPurchase) {
				Debug.Log (string.Format ("Purchasing product asychronously: '{0}'", product.definition.id));

				m_StoreController.InitiatePurchase (product);
			} else {
				Debug.Log ("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
			}
		} else {
			// ... report the product look-up failure situation
			Debug.Log ("BuyProductID FAIL. Not initialized.");
		}
	}

	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	public void RestorePurchases() {
		// If Purchasing has not yet been set up ...
		if(!IsInitialized()) {
			// ... report the situation and stop restoring. Consider either waiting longer or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			// Restoring needs the Apple extension from the provider, which exists only after
			// initialization.
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer) {
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});

			apple.RefreshAppReceipt ((receipt) => {
			}, () => {
			});
		} else {
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}

	//  
	// --- IStoreListener
	//
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
	}


	/// <summary>
	/// After this, IsInitialized stays false, so buying and restoring only log failure.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}

	/// <summary>
	/// Routes each known product to the screen that grants it. That screen's GameObject must be
	/// found by exact name in the loaded scene at the moment the store calls back.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		// A product purchase attempt did succeed. Here, we check if the purchased product was one we were expecting.
		bool validPurchase = false;

		if (String.Equals (args.purchasedProduct.definition.id, coinsMultiplier1, StringComparison.Ordinal)) {
			validPurchase = true;
			// Coin multipliers are handled by the coin store screen.
			CoinStoreScreenScript instance = GameObject.Find ("CoinStoreScreenScript").GetComponent<CoinStoreScreenScript> ();
			instance.IAPCallBack (validPurchase, args.purchasedProduct.definition.id);
		} else if (String.Equals (args.purchasedProduct.definition.id, coinsMultiplier2, StringComparison.Ordinal)) {
			validPurchase = true;
			CoinStoreScreenScript instance = GameObject.Find ("CoinStoreScreenScript").GetComponent<CoinStoreScreenScript> ();
			instance.IAPCallBack (validPurchase, args.purchasedProduct.definition.id);
		} else if (String.Equals (args.purchasedProduct.definition.id, coinsMultiplier3, StringComparison.Ordinal)) {
			validPurchase = true;
			CoinStoreScreenScript instance = GameObject.Find ("CoinStoreScreenScript").GetComponent<CoinStoreScreenScript> ();
			instance.IAPCallBack (validPurchase, args.purchasedProduct.definition.id);
		} else if (String.Equals (args.purchasedProduct.definition.id, coinsMultiplier4, StringComparison.Ordinal)) {
			validPurchase = true;
			CoinStoreScreenScript instance = GameObject.Find ("CoinStoreScreenScript").GetComponent<CoinStoreScreenScript> ();
			instance.IAPCallBack (validPurchase, args.purchasedProduct.definition.id);
		} else if (String.Equals (args.purchasedProduct.definition.id, specialOffer1, StringComparison.Ordinal)) {
			validPurchase = true;
			// Special offers are handled by the upgrade screen.
			UpgradeScreenScript instance = GameObject.Find ("UpgradeScreenScript").GetComponent<UpgradeScreenScript> ();
			instance.IAPCallBack (validPurchase, args.purchasedProduct.definition.id);
		} else if (String.Equals (args.purchasedProduct.definition.id, specialOffer2, StringComparison.Ordinal)) {
			validPurchase = true;
			UpgradeScreenScript instance = GameObject.Find ("UpgradeScreenScript").GetComponent<UpgradeScreenScript> ();
			instance.IAPCallBack (validPurchase, args.purchasedProduct.definition.id);
		} else if (String.Equals (args.purchasedProduct.definition.id, specialOffer3, StringComparison.Ordinal)) {
			validPurchase = true;
			UpgradeScreenScript instance = GameObject.Find ("UpgradeScreenScript").GetComponent<UpgradeScreenScript> ();
			instance.IAPCallBack (validPurchase, args.purchasedProduct.definition.id);
		} else if (String.Equals (args.purchasedProduct.definition.id, specialOffer4, StringComparison.Ordinal)) {
			validPurchase = true;
			UpgradeScreenScript instance = GameObject.Find ("UpgradeScreenScript").GetComponent<UpgradeScreenScript> ();
			instance.IAPCallBack (validPurchase, args.purchasedProduct.definition.id);
		} else if (String.Equals (args.purchasedProduct.definition.id, specialOffer5, StringComparison.Ordinal)) {
			validPurchase = true;
			UpgradeScreenScript instance = GameObject.Find ("UpgradeScreenScript").GetComponent<UpgradeScreenScript> ();
			instance.IAPCallBack (validPurchase, args.purchasedProduct.definition.id);
		} else if (String.Equals (args.purchasedProduct.definition.id, specialOffer6, StringComparison.Ordinal)) {
			validPurchase = true;
			UpgradeScreenScript instance = GameObject.Find ("UpgradeScreenScript").GetComponent<UpgradeScreenScript> ();
			instance.IAPCallBack (validPurchase, args.purchasedProduct.definition.id);
		} else if (String.Equals (args.purchasedProduct.definition.id, specialOffer7, StringComparison.Ordinal)) {
			validPurchase = true;
			UpgradeScreenScript instance = GameObject.Find ("UpgradeScreenScript").GetComponent<UpgradeScreenScript> ();
			instance.IAPCallBack (validPurchase, args.purchasedProduct.definition.id);
		} else if (String.Equals (args.purchasedProduct.definition.id, specialOffer8, StringComparison.Ordinal)) {
			validPurchase = true;
			UpgradeScreenScript instance = GameObject.Find ("UpgradeScreenScript").GetComponent<UpgradeScreenScript> ();
			instance.IAPCallBack (validPurchase, args.purchasedProduct.definition.id);
		} else if (String.Equals (args.purchasedProduct.definition.id, specialOffer9, StringComparison.Ordinal)) {
			validPurchase = true;
			UpgradeScreenScript instance = GameObject.Find ("UpgradeScreenScript").GetComponent<UpgradeScreenScript> ();
			instance.IAPCallBack (validPurchase, args.purchasedProduct.definition.id);
		} else if (String.Equals (args.purchasedProduct.definition.id, specialOffer10, StringComparison.Ordinal)) {
			validPurchase = true;
			UpgradeScreenScript instance = GameObject.Find ("UpgradeScreenScript").GetComponent<UpgradeScreenScript> ();
			instance.IAPCallBack (validPurchase, args.purchasedProduct.definition.id);
		} else if (String.Equals (args.purchasedProduct.definition.id, roadFighter, StringComparison.Ordinal)) {
			validPurchase = true;
			// The road fighter purchase is handled by the bike screen.
			BikeScreenScript instance = GameObject.Find ("BikeScreenScript").GetComponent<BikeScreenScript> ();
			instance.IAPCallBack (validPurchase, args.purchasedProduct.definition.id);
		}
			
		// An unknown id only logs a failure; nothing is granted for it.
		if (validPurchase) {
			// The product has been successfully purchased and handed to its screen.
			Debug.Log (string.Format ("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		} else {
			Debug.Log (string.Format ("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}
		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Is useful when saving purchased products to the cloud, and when that save is delayed.
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Logs the store-specific id, which can differ from the general id used in the rest of this
	/// class.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log (string.Format ("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
