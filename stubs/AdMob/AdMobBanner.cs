// Stand-in for the AdMob banner plug-in's receiver: iADBehaviour sends it DisplayAdmobBanner and
// DestroyAdmonBanner by name. It logs each and records whether a banner shows; no ad is fetched.
using UnityEngine;

public class AdMobBanner : MonoBehaviour
{
	public bool IsBannerShown;

	void DisplayAdmobBanner()
	{
		IsBannerShown = true;
		Debug.Log("AdMob: banner shown");
	}

	void DestroyAdmonBanner()
	{
		IsBannerShown = false;
		Debug.Log("AdMob: banner removed");
	}
}
