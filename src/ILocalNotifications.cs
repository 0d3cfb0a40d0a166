/*
 * Platform-neutral scheduling and cancelling of local notifications, with a separate pair for the
 * lives notification.
 */
using System;

// What a platform's local notifications offer.
public interface ILocalNotifications
{
	void ScheduleLocalNotification(DateTime date, string action, string body, int code = 0);
	void CancelAllLocalNotifications();
	void ScheduleLivesNotification(DateTime date, string action, string body);
	void CancelLivesNotification();
	void ScheduleEventComingNotification(DateTime date, string action, string body);
}
