// Stand-in for the AdMob ad service: no ads are shown, each call is logged.
using UnityEngine;

public class AdMobManager : SA.Common.Pattern.Singleton<AdMobManager>
{
	public void Init() { Debug.Log("[AdMob] Init"); }

	public void bannerShow_1() { Debug.Log("[AdMob] banner 1"); }

	public void bannerShow_2() { Debug.Log("[AdMob] banner 2"); }

	public void ShowInterstitialAd() { Debug.Log("[AdMob] interstitial"); }
}
