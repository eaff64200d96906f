using FyberPlugin;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Wraps the Fyber ad SDK. It keeps at most one cached rewarded video and one interstitial, tells
/// the coin store and upgrade screen whether a video can be shown, and routes rewards by
/// videoProduct.
/// </summary>
public class FyberManager : MonoBehaviour {

	/// The single FyberManager instance
	private static FyberManager singleton;
	private static Ad rewardedVideoAd;
	private static Ad interstitialAd;

	public string videoProduct;

	public CoinStoreScreenScript coinStore;
	public UpgradeScreenScript upgradeScreen;
	public Text text;
	public Text iText;
	/// Get the FyberManager singleton
	public static FyberManager Instance() {
		return singleton;
	}

	/// Fyber's singleton instance.
	private void Awake() {
		singleton = this;
	}

	private void Start () {
		string appId = "YOUR_FYBER_APP_ID";
        string securityToken = "YOUR_FYBER_SECURITY_TOKEN";
        FyberPlugin.Settings settings = Fyber.With(appId).WithSecurityToken(securityToken).Start();
    }

	#region Callbacks binding
	/// <summary>
	/// Handlers are added and removed in pairs. The SDK events are static and would otherwise keep
	/// calling this object after it is disabled.
	/// </summary>
	private void OnEnable () {
		FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable += OnAdAvailable;
		FyberCallback.AdNotAvailable += OnAdNotAvailable;
		FyberCallback.RequestFail += OnRequestFail;
		FyberCallback.AdFinished += OnAdFinished;
		FyberCallback.AdStarted += OnAdStarted;
	}

	private void OnDisable () {
		FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
		FyberCallback.AdAvailable -= OnAdAvailable;
		FyberCallback.AdNotAvailable -= OnAdNotAvailable;
		FyberCallback.RequestFail -= OnRequestFail;
		FyberCallback.AdFinished -= OnAdFinished;
		FyberCallback.AdStarted -= OnAdStarted;
	}

	#endregion

	#region Fyber SDK's callbacks
	/// <summary>
	/// Called when error occurred on the SDK.
	/// </summary>
	/// <param name="message">Message.</param>
	public void OnNativeExceptionReceivedFromSDK(string message){
	}

	/// <summary>
	/// Called when an ad was available.
	/// </summary>
	/// <param name="ad">Ad.</param>
	private void OnAdAvailable (Ad ad) {
		// Formats other than these two are ignored.
		switch (ad.AdFormat) {
		case AdFormat.REWARDED_VIDEO:
			rewardedVideoAd = ad;
			coinStore.videoAvailable = true;
			upgradeScreen.videoAvailable = true;
			break;
		case AdFormat.INTERSTITIAL:
			interstitialAd = ad;
			break;
		}
	}

	/// <summary>
	/// Called when ad was not available.
	/// </summary>
	/// <param name="adFormat">Ad format.</param>
	private void OnAdNotAvailable (AdFormat adFormat) {
		switch (adFormat) {
		case AdFormat.REWARDED_VIDEO:
			rewardedVideoAd = null;
			text.text = "Not Ava..";
			coinStore.videoAvailable = false;
			upgradeScreen.videoAvailable = false;
			break;
		case AdFormat.INTERSTITIAL:
			interstitialAd = null;
			iText.text = "Not Ava..";
			break;
		}
	}

	/// <summary>
	/// Raises the request error event.
	/// </summary>
	/// <param name="error">Error.</param>
	private void OnRequestFail (RequestError error) {
		// The error carries no format, so the video buttons are disabled even if the failure was
		// for an interstitial.
		Debug.Log("OnRequestError: " + error.Description);
		text.text = "Req Fail";
		coinStore.videoAvailable = false;
		upgradeScreen.videoAvailable = false;
	}

	/// <summary>
	/// Called when an Ad has been started. Stops the menu music.
	/// </summary>
	/// <param name="ad">Ad.</param>
	private void OnAdStarted(Ad ad)
	{
		// The Request methods return early while an ad is cached. Clearing the cache here lets
		// HasRewardedVideo and HasInterstitial report false and lets the next request go out.
		switch (ad.AdFormat) {
		case AdFormat.REWARDED_VIDEO:
			rewardedVideoAd = null;
			SoundMenuManager.instance.StopMenuMusic();
			break;
		case AdFormat.INTERSTITIAL:
			interstitialAd = null;
			SoundMenuManager.instance.StopMenuMusic();
			break;
		}
	}

	/// <summary>
	/// Raises the ad finished event. Resumes the menu music and requests the next ad.
	/// </summary>
	/// <param name="result">Result.</param>
	private void OnAdFinished (AdResult result) {
		SoundMenuManager.instance.PlayMenuMusic();
		switch (result.AdFormat) {
		case AdFormat.REWARDED_VIDEO:
			// The reward is given only for a video watched to the end and closed. Any other
			// outcome still requests the next video below. videoProduct must be set before
			// ShowVideo, and a value not listed here grants nothing.
			if (result.Status == AdStatus.OK && result.Message == "CLOSE_FINISHED") {
				if(videoProduct.Equals("coinStoreBonus"))
				{
					coinStore.VideoSuccess();
				}
				else if(videoProduct.Equals("dailyBonus") || videoProduct.Equals("meterBonus") || videoProduct.Equals("freeUpgrade"))
				{
					upgradeScreen.VideoSuccess(videoProduct);
				}
			}
			RequestVideo();
			break;
		case AdFormat.INTERSTITIAL:
			Debug.Log("Interstitial closed with result: " + result.Status + " and message: " + result.Message); 
			RequestInterstitial();
			break;
		}
	}

	#endregion

	#region Ad request and display action methods

	public void RequestInterstitial () {
		if (interstitialAd!=null) {
			return;
		}
		var interstitial = InterstitialRequester.Create();
		interstitial.Request();
	}

	/// <summary>
	/// The reference is dropped after Start so the same ad is never started twice from here.
	/// </summary>
	public void ShowInterstitial() {
		if (interstitialAd != null) {
			interstitialAd.Start();
			interstitialAd = null;
		}
	}

	/// <summary>
	/// Combines request and display.
	/// </summary>
	public void RequestAndShowInterstitial () {
		// ShowInterstitial runs at once and can only start an ad that was already cached. The ad
		// requested here arrives later through OnAdAvailable.
		var interstitial = InterstitialRequester.Create();
		interstitial.Request();
		ShowInterstitial();
	}

	/// <summary>
	/// Showes the video.
	/// </summary>
	public void ShowVideo () {
		if(rewardedVideoAd != null){
			text.text = "Start Vid";
			rewardedVideoAd.Start();
			rewardedVideoAd = null;
		}
		text.text = "Pressed";
	}

	/// <summary>
	/// Requests the video.
	/// </summary>
	public void RequestVideo () {
		if(rewardedVideoAd != null) {
			return;
		}
		var rewardedVideo = RewardedVideoRequester.Create();
		rewardedVideo.Request();
	}

	/// <summary>
	/// Determines whether this instance has interstitial.
	/// </summary>
	public bool HasInterstitial(){
		return !(interstitialAd == null);
	}
	
	/// <summary>
	/// Determines whether this instance has rewarded video.
	/// </summary>
	public bool HasRewardedVideo(){
		return !(rewardedVideoAd == null);
	}
	#endregion

}
