// Stand-in for the ELAN local notifications plugin (ELANNotification, ELANManager), a device
// service: send() schedules the notification in memory under a new non-negative ID and logs it;
// CancelLocalNotification removes it.
using System;
using System.Collections.Generic;
using UnityEngine;

public class ELANNotification
{
	public string message, title;
	public int repetition;
	public bool useSound, useVibration;
	public DateTime fireDate;
	public int ID { get; private set; } = -1;

	public void setFireDate (DateTime date)
	{
		fireDate = date;
	}

	public void send ()
	{
		ID = ELANManager.next++;
		ELANManager.scheduled [ID] = this;
		Debug.Log ("Notification " + ID + " scheduled for " + fireDate + ": " + message);
	}
}

public static class ELANManager
{
	public static readonly Dictionary<int, ELANNotification> scheduled = new Dictionary<int, ELANNotification> ();
	internal static int next;

	static ELANManager ()
	{
		Host.OnReset += scheduled.Clear;
	}

	public static void CancelLocalNotification (int id)
	{
		scheduled.Remove (id);
		Debug.Log ("Notification " + id + " cancelled");
	}
}
