// Stand-in for the AdTapsy ad plug-in: the session and settings are recorded; an interstitial or a
// rewarded video is ready once a session has started; showing one logs and counts it; CloseAd closes
// an open ad. No ad is fetched or shown.
using UnityEngine;

public static class AdTapsy
{
	internal static string appId;
	internal static int rewardedVideoAmount;
	internal static bool prePopupEnabled, postPopupEnabled, testMode;
	internal static int interstitialsShown, rewardedVideosShown;
	internal static bool adOpen;

	public static void StartSessionAndroid(string androidAppId)
	{
		appId = androidAppId;
		Debug.Log("AdTapsy session started: " + androidAppId);
	}

	public static void SetRewardedVideoAmount(int amount) { rewardedVideoAmount = amount; }

	public static void SetRewardedVideoPrePopupEnabled(bool enabled) { prePopupEnabled = enabled; }

	public static void SetRewardedVideoPostPopupEnabled(bool enabled) { postPopupEnabled = enabled; }

	public static void SetTestMode(bool enabled, string[] testDevices) { testMode = enabled; }

	public static bool IsInterstitialReadyToShow() { return appId != null; }

	public static bool IsRewardedVideoReadyToShow() { return appId != null; }

	public static void ShowInterstitial()
	{
		interstitialsShown++;
		adOpen = true;
		Debug.Log("AdTapsy: interstitial shown");
	}

	public static void ShowRewardedVideo()
	{
		rewardedVideosShown++;
		adOpen = true;
		Debug.Log("AdTapsy: rewarded video shown");
	}

	/// <summary>Closes an open ad; whether one was open.</summary>
	public static bool CloseAd()
	{
		bool wasOpen = adOpen;
		adOpen = false;
		return wasOpen;
	}

	internal static void Reset()
	{
		appId = null;
		rewardedVideoAmount = interstitialsShown = rewardedVideosShown = 0;
		prePopupEnabled = postPopupEnabled = testMode = adOpen = false;
	}
}
