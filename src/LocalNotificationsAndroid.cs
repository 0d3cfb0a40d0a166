/*
 * Schedules and cancels Android local notifications through the Prime31 EtceteraAndroid plugin as
 * an ILocalNotifications implementation. Each notification carries an integer code, so one
 * category can be cancelled without touching the others. Lives and event notifications use their
 * own codes, and plain calls use the default code. The target date becomes a delay in seconds from
 * now before it is handed to the plugin.
 */
using System;
using UnityEngine;
using Prime31;

public class LocalNotificationsAndroid : ILocalNotifications
{
    private const int NOTIF_DEFAULT = 0;
    private const int NOTIF_LIVES = 1;
    private const int NOTIF_EVENT = 2;

    private string notificationsTitle = "Bubble Words";

    public void ScheduleLocalNotification(DateTime date, string action, string body, int code = NOTIF_DEFAULT)
    {
        string smallIconDrawableName = "ic_launcher";// App icon
        string largeIconDrawableName = "ic_notification";

        int apiLevel = -1;
        using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
            apiLevel = version.GetStatic<int>("SDK_INT");

        // SDK_INT is the device's API level, read from android.os.Build.VERSION.
        if (apiLevel < 21)
        {
            smallIconDrawableName = largeIconDrawableName; // Dont use status bar icon, use yours for all
        }

        // The delay is measured against local time. A past date gives a negative delay, and the
        // cast drops fractions, so 90.7 seconds becomes 90.
        TimeSpan delay = date.Subtract(DateTime.Now);
        Debug.Log("Scheduling " + body + " after " + delay.TotalSeconds);

        EtceteraAndroid.scheduleNotification((long)delay.TotalSeconds, notificationsTitle, body, body, string.Empty, largeIconDrawableName, smallIconDrawableName, code);
    }

    public void CancelAllLocalNotifications()
    {
        Debug.Log("Cancelling all");
        EtceteraAndroid.cancelAllNotifications();
    }

    public void ScheduleLivesNotification(DateTime date, string action, string body)
    {
        ScheduleLocalNotification(date, action, body, NOTIF_LIVES);
    }

    public void CancelLivesNotification()
    {
        Debug.Log("Cancelling lives");
        EtceteraAndroid.cancelNotification(NOTIF_LIVES);
    }

    public void ScheduleEventComingNotification(DateTime date, string action, string body)
    {
        Debug.Log("Cancelling event");
        // A pending event notification is cleared before the new one is scheduled under the same
        // code.
        EtceteraAndroid.cancelNotification(NOTIF_EVENT);
        ScheduleLocalNotification(date, action, body, NOTIF_EVENT);
    }
}
