// Stand-in for the Android device plugin (EtceteraAndroid, EtceteraAndroidManager): local notifications recorded and
// kept in a list; an alert is answered on the next frame by a press of its button.
using System;
using System.Collections.Generic;
using StandIn;

namespace Prime31
{
	public static class EtceteraAndroid
	{
		public class ScheduledNotification
		{
			public int requestCode;
			public long secondsFromNow;
			public string title;
			public string subtitle;
			public string tickerText;
			public string extraData;
			public string largeIcon;
			public string smallIcon;
		}

		/// <summary>Stand-in only: the notifications scheduled and not cancelled (one per request code).</summary>
		public static readonly List<ScheduledNotification> Notifications = new List<ScheduledNotification>();

		public static int scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, string largeIcon, string smallIcon, int requestCode)
		{
			Notifications.RemoveAll(n => n.requestCode == requestCode);
			Notifications.Add(new ScheduledNotification { requestCode = requestCode, secondsFromNow = secondsFromNow, title = title, subtitle = subtitle, tickerText = tickerText,
				extraData = extraData, largeIcon = largeIcon, smallIcon = smallIcon });
			Record.Add("EtceteraAndroid", "scheduleNotification #" + requestCode + " in " + secondsFromNow + " s: " + title + " / " + subtitle + " (" + largeIcon + ", " + smallIcon + ")");
			return requestCode;
		}

		public static void cancelNotification(int requestCode)
		{
			Notifications.RemoveAll(n => n.requestCode == requestCode);
			Record.Add("EtceteraAndroid", "cancelNotification #" + requestCode);
		}

		public static void cancelAllNotifications()
		{
			Notifications.Clear();
			Record.Add("EtceteraAndroid", "cancelAllNotifications");
		}

		public static void setAlertDialogTheme(int theme)
		{
			Record.Add("EtceteraAndroid", "setAlertDialogTheme " + theme);
		}

		public static void showAlert(string title, string message, string positiveButton)
		{
			Record.Add("EtceteraAndroid", "showAlert \"" + title + "\" \"" + message + "\" [" + positiveButton + "]");
			Services.Later(1, () => EtceteraAndroidManager.AlertButtonClicked(positiveButton));
		}

		internal static void ResetState()
		{
			Notifications.Clear();
			EtceteraAndroidManager.Clear();
		}
	}

	public static class EtceteraAndroidManager
	{
		public static event Action<string> alertButtonClickedEvent;
		public static event Action alertCancelledEvent;

		internal static void AlertButtonClicked(string button) { alertButtonClickedEvent?.Invoke(button); }

		internal static void Clear() { alertButtonClickedEvent = null; alertCancelledEvent = null; }
	}
}
