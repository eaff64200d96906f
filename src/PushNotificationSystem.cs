using System;
using UnityEngine;

public class PushNotificationSystem : MonoBehaviour
{
    private static PushNotificationSystem instance = null;
    public int notificationsSent;
    private DateTime lastStartTime;
    private DateTime currentDate;
    // Use this for initialization
    void Start()
    {
        // Earlier notifications are cancelled before scheduling, so each type has at most one
        // pending notification.
        CancelAllNotifications();//Cancel all earlier notifications
        currentDate = System.DateTime.Now;
        // "sysString" is written only once, so this is the time of the first launch. On that first
        // launch there is no stored date yet, so the difference is about zero.
        lastStartTime = LoadDate();
        TimeSpan timeDifference = currentDate.Subtract(lastStartTime);

        PlayerPrefsManager.instance.LoadNotificationsSent();
        //First notification: Only if user starts game within 24 hours after download for the first time
        if (timeDifference.TotalHours < 24 && notificationsSent == 0)
        {
            // Scheduled to fire one day from now. At exactly 24 hours neither of these
            // first-notification branches runs.
            SendPushNotification("First", LocalizationManager.instance.GetLocalizedValue("Longest wheelie ever waits to be made!"), 1);
        }

        //No first notification: If user starts game and it's already > 24 hours after download
        if (timeDifference.TotalHours > 24 && notificationsSent == 0)
        {
            // Marks the first notification as done so later launches skip it.
            notificationsSent = 1; //Avoid sending first notification
            PlayerPrefsManager.instance.SaveNotificationsSent();
        }

        //Second notification: after 3 days
        SendPushNotification("Second", LocalizationManager.instance.GetLocalizedValue("Free upgrades and wheelies are waiting!"), 3);

        //Third notification: Third push after 7 days
        SendPushNotification("Third", LocalizationManager.instance.GetLocalizedValue("Keep your wheel up and show everybody your skills!"), 7);

        // Saved only when absent, so later launches keep measuring from the first launch.
        if (!PlayerPrefs.HasKey("sysString"))
            SaveDateTime();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public static PushNotificationSystem Instance()
    { //getter for instance
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    public void SendPushNotification(string type, string message, int delayInDays)
    {
        ELANNotification notification = new ELANNotification();
        notification.message = message;
        notification.title = "Wheelie Racing";
        notification.repetition = 0;
        notification.useSound = true;
        notification.useVibration = true;
        notification.setFireDate(System.DateTime.Now.AddDays(delayInDays));
        notification.send();
        // Stores the id under its type name so the next Start can cancel this notification.
        PlayerPrefs.SetInt(type, notification.ID); //Makes it possible to always cancel the last notifications for each type
    }

    public void SaveDateTime()
    {
        // ToBinary keeps the DateTime kind, and FromBinary restores it in LoadDate.
        PlayerPrefs.SetString("sysString", DateTime.Now.ToBinary().ToString());
    }

    public DateTime LoadDate()
    {
        // With no stored date, Now is returned, which makes the elapsed time about zero.
        DateTime dTime = DateTime.Now; //If cannot be found return DateTime.Now
        if (PlayerPrefs.HasKey("sysString"))
        {
            long lTime = Convert.ToInt64(PlayerPrefs.GetString("sysString"));
            dTime = DateTime.FromBinary(lTime);
        }
        return dTime;
    }

    public void CancelAllNotifications()
    {
        //Cancels First Notification
        int notificationID = -100;
        // A type never scheduled has no key and keeps -100, so it is skipped.
        if (PlayerPrefs.HasKey("First"))
        {
            notificationID = PlayerPrefs.GetInt("First");
        }
        if (notificationID >= 0)
        {
            ELANManager.CancelLocalNotification(notificationID);
        }

        //Cancels Second Notification
        notificationID = -100;
        if (PlayerPrefs.HasKey("Second"))
        {
            notificationID = PlayerPrefs.GetInt("Second");
        }
        if (notificationID >= 0)
        {
            ELANManager.CancelLocalNotification(notificationID);
        }

        //Cancels Third Notification
        notificationID = -100;
        if (PlayerPrefs.HasKey("Third"))
        {
            notificationID = PlayerPrefs.GetInt("Third");
        }
        if (notificationID >= 0)
        {
            ELANManager.CancelLocalNotification(notificationID);
        }
    }
}
