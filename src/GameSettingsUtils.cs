using System;
using Core;
using Core.Ads;
using Core.Events;
using Core.Utils;
using LooperServerObject;
using UnityEngine;

public class GameSettingsUtils : MonoSingleton<GameSettingsUtils>
{
	public const string INTERSTITIAL_BEFORE_GAME_OVER_POPUP = "interstitial_before_game_over_popup";

	public const string INTERSTITIAL_GAME_OVER_RETRY = "interstitial_game_over_retry";

	public const string INTERSTITIAL_GAME_OVER_HOME = "interstitial_game_over_home";

	public const string INTERSTITIAL_BEFORE_GAME_OVER = "interstitial_before_game_over";

	public const string INTERSTITIAL_PAUSE_RETRY = "interstitial_pause_retry";

	public const string INTERSTITIAL_PAUSE_QUIT = "interstitial_pause_quit";

	public const string INTERSTITIAL_NEXT_LEVEL = "interstitial_next_level";

	public const string INTERSTITIAL_ENDLESS_ROUND = "endless_round";

	private const string INTERSTITIAL_START_DELAY = "interstitial_start_delay";

	private const string BANNER_REFRESH_TIMER = "banner_refresh_timer";

	public const string GAMES_SINCE_LAST_INTERSTITIAL = "games_since_last_interstitial";

	private static long m_timeSinceLastInterstitial = 0L;

	private static long m_timeSinceLastRewardAd = 0L;

	protected override void Init()
	{
		AdEvents.RewardAdShown += UpdateLastRewardAdTime;
	}

	/// <summary>
	/// The interstitial timer is stamped, and the game counter reset, only when the ads manager
	/// reports the ad was shown.
	/// </summary>
	public static void ShowGameInterstitial(string location, Action callback)
	{
		bool flag = MonoSingleton<AdsManager>.Instance.TryToShowInterstitial(location, callback);
		if (flag)
		{
			SetInterstialTimeGame();
			PlayerPrefs.SetInt(GAMES_SINCE_LAST_INTERSTITIAL, 0);
		}
	}

	public static void SetInterstialTimeGame()
	{
		m_timeSinceLastInterstitial = Date.GetEpochTimeMills();
	}

	public bool CanShowAnyInterstitial()
	{
		LooperGameSettings.AdsSettings adsSettings = LooperGameSettingsManager.Instance.GetGameSettings().adsSettings;
		long epochTimeMills = Date.GetEpochTimeMills();
		// Time since app start, not wall clock, so the start delays restart on every launch.
		long num = (long)(Time.realtimeSinceStartup * 1000f);
		int @int = PlayerPrefs.GetInt("games_since_last_interstitial", 0);
		int numberOfBoots = MonoSingleton<UseStatsManager>.Instance.GetNumberOfBoots();
		// Both timestamps start at zero, so before any ad has been shown in this run the elapsed
		// time is the full epoch time and each cooldown passes.
		bool flag = epochTimeMills - m_timeSinceLastRewardAd > adsSettings.rewardAdsInterstitialCoolDown;
		bool flag2 = epochTimeMills - m_timeSinceLastInterstitial > adsSettings.interstitialGlobalCoolDown;
		// The first-time delay is skipped once the boot count exceeds one.
		bool flag3 = num > adsSettings.interstitialStartDelay && (numberOfBoots > 1 || num > adsSettings.firstTimeInterstitialStartDelay);
		bool flag4 = @int >= adsSettings.minGamesBetweenInterstitials;
		bool flag5 = epochTimeMills - m_timeSinceLastInterstitial > adsSettings.minTimeBetweenGameInterstitial;
		// All five conditions must hold; remote settings give each threshold in milliseconds.
		bool flag6 = flag3 && flag4 && flag5 && flag && flag2;
		return flag6;
	}

	public bool CanShowInterstitialAtLocation(string location)
	{
		// Returns false when the location is not listed; the first matching entry wins.
		if (CanShowAnyInterstitial())
		{
			LooperGameSettings.AdsSettings adsSettings = LooperGameSettingsManager.Instance.GetGameSettings().adsSettings;
			for (int i = 0; i < adsSettings.interstitialLocations.Length; i++)
			{
				if (adsSettings.interstitialLocations[i].location == location)
				{
					return adsSettings.interstitialLocations[i].canShow;
				}
			}
		}
		return false;
	}

	public void OnApplicationPause(bool paused)
	{
		LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
		// Notifications are scheduled on pause and all are cancelled on resume, so reminders only
		// fire while the game is backgrounded.
		if (paused)
		{
			if (gameSettings.pushNotificationInfos == null)
			{
				return;
			}
			for (int i = 0; i < gameSettings.pushNotificationInfos.Length; i++)
			{
				LocalPushNotification.SendLocalPushNotification(gameSettings.pushNotificationInfos[i].timeInMilliSeconds, Core.Localisation.TextManager.Get(gameSettings.pushNotificationInfos[i].title), Core.Localisation.TextManager.Get(gameSettings.pushNotificationInfos[i].message), string.Empty);
			}
		}
		else
		{
			LocalPushNotification.CancelAllLocalNotifications();
		}
	}

	public void UpdateLastRewardAdTime()
	{
		m_timeSinceLastRewardAd = Date.GetEpochTimeMills();
	}
}
