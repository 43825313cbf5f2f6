// Stand-in for Prime31's Google Play Game Services plug-in (Android): signed out until a test signs a player in (signedInPlayer), and only then are scores and achievements sent; no room is joined and no score or message arrives unless a test raises the manager's event; messages the game sends are kept in sentMessages.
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
		public static GPGPlayerInfo signedInPlayer;
		// What reached Play Games while signed in: scores by leaderboard id, and unlocked achievement ids.
		public static readonly List<KeyValuePair<string, long>> submittedScores = new List<KeyValuePair<string, long>>();
		public static readonly List<string> unlockedAchievements = new List<string>();

		public static void authenticate() { }
		public static bool isSignedIn() { return signedInPlayer != null; }
		public static GPGPlayerInfo getLocalPlayerInfo() { return signedInPlayer; }
		public static void submitScore(string leaderboardId, long score, string metadata) { if (isSignedIn()) submittedScores.Add(new KeyValuePair<string, long>(leaderboardId, score)); }
		public static void showLeaderboard(string leaderboardId) { }
		public static void unlockAchievement(string achievementId, bool showsCompletionNotification) { if (isSignedIn()) unlockedAchievements.Add(achievementId); }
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
