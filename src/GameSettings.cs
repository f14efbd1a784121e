/*
 * Exposes per-platform store keys, purchasable item lists, links and ad options as inspector
 * fields; the first instance to wake is kept across scene loads.
 */
using UnityEngine;
using System.Collections.Generic;

// This script holds game settings that will be read during runtime
public class GameSettings : MonoBehaviour
{
	public List<MonetaryItem> MonetaryAndroidItems;
	public List<MonetaryItem> MonetaryIOSItems;
	
	[Header("Android Settings")]
	public string AndroidMarketKey = string.Empty;
	public string AndroidMoreGamesURL = string.Empty;
	public string AndroidFacebookURL = string.Empty;
	
	[Header("iOS Settings")]
	[Space(15)]
	public string StoreKitIOSKey = string.Empty;
	public string iOSMoreGamesLink = string.Empty;
	public string iOSFacebookURL = string.Empty;
	
	[Header("AdTapsy Settings")]
	[Space(15)]
	public string AdTapsyAndroidAppID = string.Empty;
	public string AdTapsyIOSAppID = string.Empty;
	public bool AdTapsyRewardedVideoPrePopupEnabled = false;
	public bool AdTapsyRewardedVideoPostPopupEnabled = false;
	public bool AdTapsyTestMode = false;
	public int AdTapsyRewardedVideoAmount = 10;
	public int AdTapsyMinElapsedTimeBetweenAdsInSeconds = 30;
	
	[Space(15)]
	private static object _instance;
	
	/// <summary>
	/// Only the first instance is recorded and marked DontDestroyOnLoad; a later copy is neither
	/// kept across loads nor removed here.
	/// </summary>
	public void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
			DontDestroyOnLoad(this);
		}
	}
}
