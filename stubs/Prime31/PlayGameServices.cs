// Stand-in for Prime31's Google Play Game Services plug-in (Android): never signed in; no room is joined and no score or message arrives unless a test raises the manager's event; messages the game sends are kept in sentMessages.
using System;
using System.Collections.Generic;

namespace Prime31 {
	public class GPGPlayerInfo {
		public string name, playerId;
	}

	public class GPGScore {
		public string leaderboardId, playerId, displayName;
		public long value;
	}

	public enum GPGLeaderboardTimeScope { AllTime }

	public class GPGRoom {
	}

	public enum GPGRoomUpdateStatus { }

	public static class PlayGameServices {
		public static void authenticate() { }
		public static bool isSignedIn() { return false; }
		public static GPGPlayerInfo getLocalPlayerInfo() { return null; }
		public static void submitScore(string leaderboardId, long score, string metadata) { }
		public static void showLeaderboard(string leaderboardId) { }
		public static void unlockAchievement(string achievementId, bool showsCompletionNotification) { }
		public static void loadScoresForLeaderboard(string leaderboardId, GPGLeaderboardTimeScope timeScope, bool isSocial, bool personalWindow) { }
		public static string getLaunchInvitation() { return null; }
	}

	// The events are fields so that a test can raise them, playing Play Games' side.
	public static class GPGManager {
		public static Action<string> authenticationSucceededEvent;
		public static Action<List<GPGScore>> loadScoresSucceededEvent;
		public static Action<string, string> loadScoresFailedEvent;
	}

	public static class GPGMultiplayer {
		// Every real-time message the game sent, in order, with whether it was sent reliably.
		public static readonly List<KeyValuePair<byte[], bool>> sentMessages = new List<KeyValuePair<byte[], bool>>();

		public static void showPlayerSelector(int minOpponents, int maxOpponents, int variant) { }
		public static void showInvitationInbox() { }
		public static void joinRoomWithInvitation(string invitationId) { }
		public static void leaveRoom() { }
		public static void sendReliableRealtimeMessageToAll(byte[] message) { sentMessages.Add(new KeyValuePair<byte[], bool>((byte[])message.Clone(), true)); }
		public static void sendUnreliableRealtimeMessageToAll(byte[] message) { sentMessages.Add(new KeyValuePair<byte[], bool>((byte[])message.Clone(), false)); }
	}

	public static class GPGMultiplayerManager {
		public static Action<bool> onWaitingRoomCompletedEvent;
		public static Action<GPGRoom, GPGRoomUpdateStatus> onJoinedRoomEvent, onRoomConnectedEvent, onRoomCreatedEvent;
		public static Action onConnectedToRoomEvent;
		public static Action<string> onInvitationReceivedEvent;
		public static Action<string, byte[]> onRealTimeMessageReceivedEvent;
	}
}
