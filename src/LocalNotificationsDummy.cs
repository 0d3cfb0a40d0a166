/*
 * Implements ILocalNotifications with empty methods, so every scheduling and cancelling call does
 * nothing; the optional code parameter defaults to 0.
 */
using System;
using UnityEngine;

public class LocalNotificationsDummy : ILocalNotifications
{
    public void ScheduleLocalNotification(DateTime date, string action, string body, int code = 0)
    {
    }

    public void CancelAllLocalNotifications()
    {

    }

    public void ScheduleLivesNotification(DateTime date, string action, string body)
    {
    }

    public void CancelLivesNotification()
    {

    }

    public void ScheduleEventComingNotification(DateTime date, string action, string body)
    {
    }
}
