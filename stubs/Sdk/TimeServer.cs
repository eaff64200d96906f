// Stand-in for the game's time server (https://time.gamehost.example/time), served in-process by
// the WWW stand-in with no network. It answers the Unix time in seconds from its own clock: this
// machine's clock moved on by the days it was told (Days), so that the next day can be tried.
using System;
using UnityEngine;

public static class TimeServer
{
	public const string Address = "https://time.gamehost.example/time";
	public static int Days;

	static TimeServer ()
	{
		Host.OnReset += () => Days = 0;
	}

	public static string Answer ()
	{
		return DateTimeOffset.UtcNow.AddDays (Days).ToUnixTimeSeconds ().ToString ();
	}
}
