// Stand-in for the ad service, which is not rebuilt here: no real ads. Interrogation reaches it through
// SendMessage, and each call prints one line saying what the ad service would do.
using UnityEngine;

public class AdService : MonoBehaviour
{
	public void RequestInterstitial()
	{
		System.Console.WriteLine("ad: an interstitial ad would be loaded now");
	}

	public void ShowAd()
	{
		System.Console.WriteLine("ad: the interstitial ad would be shown now");
	}
}
