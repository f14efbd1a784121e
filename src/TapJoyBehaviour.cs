using UnityEngine;

using AssemblyCSharp;

/// <summary>
/// Receives Tapjoy plugin callbacks by method name, so the GameObject must stay named
/// "TapJoyBehaviour" and each callback keeps its exact name and single string parameter.
/// </summary>
public class TapJoyBehaviour : MonoBehaviour
{
	public GlobalMain gM;
	
	// Use this for initialization
	public void Awake()
	{
		AssemblyCSharp.Logger.DEBUG("TapJoy", "TapjoyPrefab Awake");
		// Survives scene loads so plugin callbacks keep a receiver after the first scene is
		// unloaded.
		DontDestroyOnLoad(this);
	}
	
	
	public void Start()				
	{
		InitTapJoyPlugin();
	}
	
	
	
	/// <summary>
	/// Called from Start: sets the plugin's callback handler and, on Android, connects.
	/// </summary>
	public void InitTapJoyPlugin()
	{
		AssemblyCSharp.Logger.DEBUG("TapJoy", "TapjoyPrefab Start");
		
		// Caching the main script prefab gameobject for easy access.
		GameObject globalMainGO = GameObject.Find("GlobalMain");
		// If no "GlobalMain" object exists, gM stays as set in the inspector, and CurrencyEarned
		// will throw if that is null too.
		if (globalMainGO)
		{
			gM = globalMainGO.GetComponent<GlobalMain>();
		}
		
		/**
		 * Attaches the current Java thread to the Java VM so we can call our
		 * native methods. We need to do this on the new thread that was created
		 * when the game session started. :)
		 */
		if (Application.platform == RuntimePlatform.Android)
		{
			AndroidJNI.AttachCurrentThread();
		}
		
		// Enable Logging
		TapjoyPlugin.EnableLogging (true);
		
		// We set the callback handler to our GameObject named "TapJoyBehaviour" to 
		// direct Tapjoy Plugin messages to.
		TapjoyPlugin.SetCallbackHandler("TapJoyBehaviour");
		
		// The connect request is only made on Android, so on other platforms no connect callbacks
		// arrive.
		if (Application.platform == RuntimePlatform.Android)
		{
			AssemblyCSharp.Logger.DEBUG("TapJoy", "Call RequestTapjoyConnect");
			TapjoyPlugin.RequestTapjoyConnect(AssemblyCSharp.MessageManager.GetMessage("TapJoyAppID"), AssemblyCSharp.MessageManager.GetMessage("TapJoySecretKey"));
		}		
	}
	
	// This function displays the Tap Joy ad wall.
	public void ShowOffers()
	{
		TapjoyPlugin.ShowOffers();
	}

	// This function gets the number of Tap Points the user currently has.
	public void GetTapPoints()
	{
		TapjoyPlugin.GetTapPoints();
	}
	
	// These are the callback functions that we set up to receive messages from the Tapjoy Plugin.
	// In order to catch these callbacks, we must declare them in a GameObject in the first scene.
	// Note that on the Java side, we need to specify this GameObject's name using SetCallbackHandler.
	
	public void TapjoyConnectSuccess (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "TapjoyConnectSuccess: " + message);
		// Asks for the balance right after connecting; the result arrives later through
		// TapPointsLoaded or TapPointsLoadedError.
		TapjoyPlugin.GetTapPoints();
	}
	
	public void TapjoyConnectFail (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "TapjoyConnectFail: " + message);
	}
	
	public void TapPointsLoaded (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "TapPointsLoaded: " + message);
	}
	
	public void TapPointsLoadedError (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "TapPointsLoadedError: " + message);
	}
	
	public void TapPointsSpent (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "TapPointsSpent: " + message);
	}
	
	public void TapPointsSpendError (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "TapPointsSpendError: " + message);
	}
	
	public void TapPointsAwarded (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "TapPointsAwarded: " + message);
	}
	
	public void TapPointsAwardError (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "TapPointsAwardError: " + message);
	}
	
	
	/// <summary>
	/// Credits coins only when the whole message parses as an int, e.g. "25" adds 25; "25 coins",
	/// empty or out-of-range text adds nothing.
	/// </summary>
	public void CurrencyEarned (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "CurrencyEarned: " + message);
		
		int n = 0;
		if( int.TryParse( message, out n) )
		{
			gM.PlayerCoins += n;
		}

	}
	
	/// <summary>
	/// Shows the ad as soon as it loads; the daily reward and display ad callbacks below follow the
	/// same rule.
	/// </summary>
	public void FullScreenAdLoaded (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "FullScreenAdLoaded: " + message);
		// This occurs if a full screen ad was successfully downloaded: it can be displayed.
		TapjoyPlugin.ShowFullScreenAd ();
	}
	
	public void FullScreenAdError (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "FullScreenAdError: " + message);
	}
	
	public void DailyRewardAdLoaded (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "DailyRewardAdLoaded: " + message);
		TapjoyPlugin.ShowDailyRewardAd ();
	}
	
	public void DailyRewardAdError (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "DailyRewardAdError: " + message);
	}
	
	public void DisplayAdLoaded (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "DisplayAdLoaded: " + message);
		TapjoyPlugin.ShowDisplayAd ();
	}
	
	public void DisplayAdError (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "DisplayAdError: " + message);
	}
	
	public void VideoAdStart (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "VideoAdStart: " + message);
	}
	
	public void VideoAdError (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "VideoAdError: " + message);
	}
	
	public void VideoAdComplete (string message)
	{
		AssemblyCSharp.Logger.INFO("TapJoy", "VideoAdComplete: " + message);
	}
}
