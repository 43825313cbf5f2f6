// Stand-in for the ad networks' plug-in: no ad is ever available, so nothing shows; a rewarded video completes only when a test raises rewardedVideoCompletedEvent.
using System;

public static class Ads {
	// A field so that a test can raise it, playing the viewer who watched to the end.
	public static Action rewardedVideoCompletedEvent;

	public static void ShowInterstitial() { }
	public static bool IsShowingInterstitial() { return false; }
	public static void ShowRewardedVideo() { }
	public static void ShowMoreApps() { }
}
