using UnityEngine;

using AssemblyCSharp;

/// <summary>
/// Shows the AdMob banner on a timer; the AdMob prefab receives its commands by message name.
/// </summary>
public class iADBehaviour : MonoBehaviour
{
	public GameObject AdMobPrefab;
	
	private bool _IsBannerEnabled = true;
	
	public float BannerRefreshTime = 60.0f;
	
	/// <summary>
	/// Starting above BannerRefreshTime makes the first Update show the banner at once instead of
	/// waiting a full period.
	/// </summary>
	private float lastDisplayTime = 1000;
	
    void Awake ()
	{
		DontDestroyOnLoad (this);
	}  

	public void OnEnable()
	{
		lastDisplayTime = 1000;
	}
	
     
    public bool SetBannerToTop()
	{
		
		return false;
	}

    public bool SetBannerToBottom()
	{
		
		return false;
	}

    public void DisableBanner()
	{
		DestroyBanner();
		_IsBannerEnabled = false;
	}

    public void EnableBanner()
	{
		_IsBannerEnabled = true;
		lastDisplayTime = 1000;
	}

	public bool IsBannerEnabled { get { return _IsBannerEnabled; } }

    /// <summary>
    /// Runs once a frame, so Time.deltaTime is added once and the period is BannerRefreshTime.
    /// </summary>
    public void Update()
	{
		if (! _IsBannerEnabled)
			return;

		lastDisplayTime += Time.deltaTime;
		if (lastDisplayTime >= BannerRefreshTime)
		{
			ShowBanner();
			lastDisplayTime = 0.0f;
		}
	}

    public void DestroyBanner()
	{
		if (AdMobPrefab != null)
		{
			AssemblyCSharp.Logger.DEBUG("iADBehaviour", "Destory AdMobBanner");
			// The message name must match the receiver's method exactly; without a receiver it is
			// ignored.
			AdMobPrefab.SendMessage("DestroyAdmonBanner", SendMessageOptions.DontRequireReceiver);
		}
	}

	public bool BannerDisplayed { get { return _IsBannerEnabled; } }

   
	private void ShowBanner()
	{
		if (AdMobPrefab != null)
		{
			AssemblyCSharp.Logger.DEBUG("iADBehaviour", "Display AdMobBanner");
			// Unlike DestroyBanner this requires a receiver, so Unity logs an error if the prefab
			// has no DisplayAdmobBanner method.
			AdMobPrefab.SendMessage("DisplayAdmobBanner");
   		}
	}
	
}
