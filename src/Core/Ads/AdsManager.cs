/*
 * Counts level starts in PlayerPrefs and decides whether an interstitial is shown. Owning no-ads,
 * or a location the settings refuse, skips the ad and runs the callback at once. Reward ads raise
 * the reward-ad event before the caller's reward runs.
 */
using System;
using Core.Events;
using Core.Utils;
using Evrario.Market;
using UnityEngine;

namespace Core.Ads
{
	public class AdsManager : MonoSingleton<AdsManager>
	{
		protected override void Init()
		{
			GameEvents.LevelStarted += CountGame;
		}

		private void OnDestroy()
		{
			GameEvents.LevelStarted -= CountGame;
		}

		private void CountGame()
		{
			// An absent key reads as 0, so the first level start stores 1.
			PlayerPrefs.SetInt(GameSettingsUtils.GAMES_SINCE_LAST_INTERSTITIAL, PlayerPrefs.GetInt(GameSettingsUtils.GAMES_SINCE_LAST_INTERSTITIAL, 0) + 1);
		}

		/// <summary>
		/// The callback runs whether or not an ad is shown; returns whether one was.
		/// </summary>
		public bool TryToShowInterstitial(string location, Action callback)
		{
			if (MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds() || !GameSettingsUtils.Instance.CanShowInterstitialAtLocation(location))
			{
				callback();
				return false;
			}
			AdNetwork.ShowInterstitial(location, callback);
			return true;
		}

		public void ShowRewardAd(Action onRewarded)
		{
			AdNetwork.ShowRewardVideo(() =>
			{
				AdEvents.SendRewardAdShown();
				onRewarded();
			});
		}

		public void OnPurchasedNoAds()
		{
			Debug.Log("ads: no-ads owned, interstitials stop");
		}
	}
}
