// Stand-in of the ad network: an ad "shows" as a printed line and closes at once.
using System;
using UnityEngine;

public static class AdNetwork
{
	public static void ShowInterstitial(string location, Action onClosed)
	{
		Debug.Log("ad network: interstitial shown at " + location);
		onClosed();
	}

	public static void ShowRewardVideo(Action onRewarded)
	{
		Debug.Log("ad network: reward video watched");
		onRewarded();
	}
}
