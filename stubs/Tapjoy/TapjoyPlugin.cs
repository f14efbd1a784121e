// Stand-in for the Tapjoy plug-in: it records the callback handler and logs every call. It sends no
// callbacks; the host can send them to the handler as the plug-in would.
using System.Collections.Generic;
using UnityEngine;

public static class TapjoyPlugin
{
	internal static string callbackHandler;
	internal static readonly List<string> Calls = new List<string>();

	static void Record(string call)
	{
		Calls.Add(call);
		Debug.Log("TapjoyPlugin." + call);
	}

	public static void EnableLogging(bool enable) { Record("EnableLogging " + enable); }

	public static void SetCallbackHandler(string handlerName)
	{
		callbackHandler = handlerName;
		Record("SetCallbackHandler " + handlerName);
	}

	public static void RequestTapjoyConnect(string appId, string secretKey) { Record("RequestTapjoyConnect " + appId + " " + secretKey); }

	public static void ShowOffers() { Record("ShowOffers"); }

	public static void GetTapPoints() { Record("GetTapPoints"); }

	public static void ShowFullScreenAd() { Record("ShowFullScreenAd"); }

	public static void ShowDailyRewardAd() { Record("ShowDailyRewardAd"); }

	public static void ShowDisplayAd() { Record("ShowDisplayAd"); }

	internal static void Reset()
	{
		callbackHandler = null;
		Calls.Clear();
	}
}
