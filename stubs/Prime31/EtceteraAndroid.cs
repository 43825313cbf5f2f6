// Stand-in for Prime31's Etcetera plug-in (Android alerts and local notifications): an alert's button and a notification arrive only when a test raises EtceteraAndroidManager's event.
using System;

namespace Prime31 {
	public static class EtceteraAndroid {
		public static void showAlert(string title, string message, string positiveButton, string negativeButton) { }
		public static void scheduleNotification(long secondsFromNow, string title, string subtitle, string tickerText, string extraData, int requestCode) { }
		public static void checkForNotifications() { }
	}

	// The events are fields so that a test can raise them, playing the user's and the system's side.
	public static class EtceteraAndroidManager {
		public static Action<string> alertButtonClickedEvent;
		public static Action<string> notificationReceivedEvent;
	}
}
