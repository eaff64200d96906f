// Stand-in for the Google Play Games SDK (GooglePlayGames, GooglePlayGames.BasicApi) and its native
// layer (GooglePlayGames.Native.Cwrapper). As a sign-in stand-in it signs in at once, keeps
// reported scores per board in memory and logs the leaderboard UI. The native library is a plain
// table: a response is a small record kept behind a pointer, created by its caller with a status
// and capabilities, read back through the VideoManager functions and gone once disposed.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build () => new PlayGamesClientConfiguration ();
		}
	}
}

namespace GooglePlayGames
{
	public class PlayGamesPlatform : LocalSocialPlatform
	{
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; private set; }

		public static void InitializeInstance (BasicApi.PlayGamesClientConfiguration configuration)
		{
			Instance = new PlayGamesPlatform ();
		}

		public static PlayGamesPlatform Activate ()
		{
			Social.Active = Instance;
			return Instance;
		}

		public void ShowLeaderboardUI (string board)
		{
			Debug.Log ("ShowLeaderboardUI " + board);
		}

		public void SignOut ()
		{
			authenticated = false;
			Debug.Log ("SignOut");
		}
	}
}

namespace GooglePlayGames.Native.Cwrapper
{
	public abstract class BaseReferenceHolder : IDisposable
	{
		readonly IntPtr selfPointer;
		bool disposed;

		public BaseReferenceHolder (IntPtr pointer)
		{
			selfPointer = pointer;
		}

		protected abstract void CallDispose (HandleRef selfPointer);

		public HandleRef SelfPtr ()
		{
			if (disposed)
				throw new InvalidOperationException ("The native object was disposed.");
			return new HandleRef (this, selfPointer);
		}

		public void Dispose ()
		{
			if (disposed)
				return;
			CallDispose (SelfPtr ());
			disposed = true;
		}
	}

	public static class CommonErrorStatus
	{
		// Positive values are successes, the others errors.
		public enum ResponseStatus
		{
			VALID = 1, VALID_BUT_STALE = 2, ERROR_LICENSE_CHECK_FAILED = -1, ERROR_INTERNAL = -2,
			ERROR_NOT_AUTHORIZED = -3, ERROR_VERSION_UPDATE_REQUIRED = -4, ERROR_TIMEOUT = -5
		}
	}

	public class NativeVideoCapabilities
	{
		public bool cameraSupported, micSupported;

		public static NativeVideoCapabilities FromPointer (IntPtr pointer) => VideoManager.Get (pointer) as NativeVideoCapabilities;
	}

	public static class VideoManager
	{
		static readonly Dictionary<IntPtr, object> table = new Dictionary<IntPtr, object> ();
		static long next = 1;

		class Response
		{
			internal CommonErrorStatus.ResponseStatus status;
			internal IntPtr capabilities;
		}

		static IntPtr Keep (object value)
		{
			IntPtr pointer = new IntPtr (next++);
			table [pointer] = value;
			return pointer;
		}

		internal static object Get (IntPtr pointer) => table.TryGetValue (pointer, out object value) ? value : null;

		static Response Of (HandleRef self) => (Response)table [self.Handle];

		// The caller (a test) creates a response as the native library would hand it over.
		public static IntPtr CreateCaptureCapabilitiesResponse (CommonErrorStatus.ResponseStatus status, NativeVideoCapabilities capabilities)
		{
			return Keep (new Response { status = status, capabilities = capabilities == null ? IntPtr.Zero : Keep (capabilities) });
		}

		public static bool IsLive (IntPtr pointer) => table.ContainsKey (pointer);

		public static void VideoManager_GetCaptureCapabilitiesResponse_Dispose (HandleRef self)
		{
			table.Remove (Of (self).capabilities);
			table.Remove (self.Handle);
		}

		public static CommonErrorStatus.ResponseStatus VideoManager_GetCaptureCapabilitiesResponse_GetStatus (HandleRef self) => Of (self).status;

		public static IntPtr VideoManager_GetCaptureCapabilitiesResponse_GetVideocapabilities (HandleRef self) => Of (self).capabilities;
	}
}
