// Stand-in for Prime31's Etcetera plug-in (Android alerts and local notifications): an alert's button and a notification arrive only when a test raises EtceteraAndroidManager's event; scheduled notifications are kept in scheduledNotifications (seconds from now, text).
using System;
using System.Collections.Generic;

namespace Prime31 {
	public static class EtceteraAndroid {
		public static void showAlert(string title, string message, string positiveButton, string negativeButton) { }
		public static readonly List<KeyValuePair<long, string>> scheduledNotifications = new List<KeyValuePair<long, string>>();
		public static void scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode) { scheduledNotifications.Add(new KeyValuePair<long, string>(secondsFromNow, tickerText)); }
		public static void checkForNotifications() { }
	}

	// The events are fields so that a test can raise them, playing the user's and the system's side.
	public static class EtceteraAndroidManager {
		public static Action<string> alertButtonClickedEvent;
		public static Action<string> notificationReceivedEvent;
	}
}
