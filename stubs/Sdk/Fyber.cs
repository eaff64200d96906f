// Stand-in for the Fyber ads SDK (FyberPlugin). Each request answers AdAvailable with a blank ad
// of its format; Ad.Start raises AdStarted, then AdFinished with status OK and "CLOSE_FINISHED".
// Like the SDK it answers on a later frame, never inside the call.
using System;
using UnityEngine;

namespace FyberPlugin
{
	public enum AdFormat { REWARDED_VIDEO, INTERSTITIAL, BANNER }

	public enum AdStatus { OK, Error }

	public class Settings
	{
	}

	public class Fyber
	{
		public static Fyber With (string appId)
		{
			Debug.Log ("Fyber.With " + appId);
			return new Fyber ();
		}

		/// <summary>
		/// The token is ignored in this stub, whereas the SDK keeps it for the session.
		/// </summary>
		public Fyber WithSecurityToken (string token) => this;

		public Settings Start () => new Settings ();
	}

	public class RequestError
	{
		public string Description { get; internal set; }
	}

	public class AdResult
	{
		public AdFormat AdFormat { get; internal set; }
		public AdStatus Status { get; internal set; }
		public string Message { get; internal set; }
	}

	public class Ad
	{
		public AdFormat AdFormat { get; internal set; }

		public void Start ()
		{
			Engine.Later (() => FyberCallback.Started (this));
			Engine.Later (() => FyberCallback.Finished (new AdResult { AdFormat = AdFormat, Status = AdStatus.OK, Message = "CLOSE_FINISHED" }));
		}
	}

	public static class FyberCallback
	{
		public static event Action<string> NativeError;
		public static event Action<Ad> AdAvailable;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<RequestError> RequestFail;
		public static event Action<AdResult> AdFinished;
		public static event Action<Ad> AdStarted;

		internal static void Started (Ad ad) => AdStarted?.Invoke (ad);

		internal static void Finished (AdResult result) => AdFinished?.Invoke (result);

		internal static void Request (AdFormat format)
		{
			Engine.Later (() => AdAvailable?.Invoke (new Ad { AdFormat = format }));
		}
	}

	public class RewardedVideoRequester
	{
		public static RewardedVideoRequester Create () => new RewardedVideoRequester ();

		public void Request () => FyberCallback.Request (AdFormat.REWARDED_VIDEO);
	}

	public class InterstitialRequester
	{
		public static InterstitialRequester Create () => new InterstitialRequester ();

		public void Request () => FyberCallback.Request (AdFormat.INTERSTITIAL);
	}
}
