using System;
using UnityEngine;

// Owner of the platform's local notifications.
public class LocalNotificationsManager : Singleton<LocalNotificationsManager>
{
	ILocalNotifications _notifications;

	protected LocalNotificationsManager()
	{
	}

	public void Init()
	{
		_notifications = Application.platform == RuntimePlatform.Android ? (ILocalNotifications)new LocalNotificationsAndroid() : new LocalNotificationsDummy();
		Messenger.AddListener<DateTime, bool>("EventComing", OnEventComing);
	}

	public override void OnDestroy()
	{
		Messenger.RemoveListener<DateTime, bool>("EventComing", OnEventComing);
		base.OnDestroy();
	}

	// An event to come is told with its start date (a running one with its end): remind the player when it starts.
	void OnEventComing(DateTime date, bool active)
	{
		if (!active)
		{
			_notifications.ScheduleEventComingNotification(date, string.Empty, Singleton<LocalizationManager>.Instance.GetText("EVENT_COMING_NOTIFICATION"));
		}
	}

	// The lives-full reminder: set for the time lives are full again while some are missing, cancelled once they are full.
	public void UpdateLivesNotification(bool full, DateTime fullDate)
	{
		if (full)
		{
			_notifications.CancelLivesNotification();
		}
		else
		{
			_notifications.ScheduleLivesNotification(fullDate, string.Empty, Singleton<LocalizationManager>.Instance.GetText("LIVES_FULL_NOTIFICATION"));
		}
	}
}
