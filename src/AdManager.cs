using UnityEngine;
using System;

/// <summary>
/// Interstitials, rewarded videos and the more-apps page, over the ad plug-in. The rewarded video's
/// callback runs once, when the plug-in reports the video watched to the end.
/// </summary>
public class AdManager : SingletonScript<AdManager> {
	private Action incentivizedVideoCallback;

	void OnEnable()
	{
		Ads.rewardedVideoCompletedEvent += rewardedVideoCompletedEvent;
	}

	void OnDisable()
	{
		Ads.rewardedVideoCompletedEvent -= rewardedVideoCompletedEvent;
	}

	public void ShowInterstitial()
	{
		Ads.ShowInterstitial();
	}

	public bool ShowingInterstitial()
	{
		return Ads.IsShowingInterstitial();
	}

	public void ShowIncentivizedVideo(Action callback)
	{
		incentivizedVideoCallback = callback;
		Ads.ShowRewardedVideo();
	}

	public void ShowMoreApps()
	{
		Ads.ShowMoreApps();
	}

	void rewardedVideoCompletedEvent()
	{
		Action callback = incentivizedVideoCallback;
		incentivizedVideoCallback = null;
		if (callback != null) callback();
	}
}
