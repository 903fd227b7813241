/*
 * Decides when interstitial ads may be shown and records when ads were last shown.
 * ShowGameInterstitial asks the ads manager to show an ad and, only on success, stamps the
 * interstitial time and resets the persisted game counter. CanShowAnyInterstitial checks that
 * counter and the interstitial and reward-ad stamps, which Init keeps current through the
 * RewardAdShown event, against the ad settings. CanShowInterstitialAtLocation then adds a
 * per-location flag. Pausing the app schedules local push notifications, and resuming cancels
 * them.
 */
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

	/// <summary>
	/// Static and zero at launch, so until an ad is shown in this run the elapsed time equals the
	/// whole epoch time and the cool-downs pass.
	/// </summary>
	private static long m_lastInterstitialTime = 0L;

	private static long m_lastRewardAdTime = 0L;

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
		if (MonoSingleton<AdsManager>.Instance.TryToShowInterstitial(location, callback))
		{
			SetInterstialTimeGame();
			PlayerPrefs.SetInt(GAMES_SINCE_LAST_INTERSTITIAL, 0);
		}
	}

	public static void SetInterstialTimeGame()
	{
		m_lastInterstitialTime = Date.GetEpochTimeMills();
	}

	public bool CanShowAnyInterstitial()
	{
		LooperGameSettings.AdsSettings adsSettings = LooperGameSettingsManager.Instance.GetGameSettings().adsSettings;
		long epochTimeMills = Date.GetEpochTimeMills();
		// realtimeSinceStartup is in seconds, so it is scaled to milliseconds to match the delay
		// settings; 12.5 s becomes 12500.
		long timeSinceStartup = (long)(Time.realtimeSinceStartup * 1000f);
		int gamesSinceLastInterstitial = PlayerPrefs.GetInt(GAMES_SINCE_LAST_INTERSTITIAL, 0);
		int numberOfBoots = MonoSingleton<UseStatsManager>.Instance.GetNumberOfBoots();
		bool rewardAdCoolDownPassed = epochTimeMills - m_lastRewardAdTime > adsSettings.rewardAdsInterstitialCoolDown;
		bool globalCoolDownPassed = epochTimeMills - m_lastInterstitialTime > adsSettings.interstitialGlobalCoolDown;
		// On the first boot both delays must pass, and on later boots only interstitialStartDelay
		// must. With delays of 30000 and 90000, 60 s after the first boot gives false, but after
		// the second boot it gives true.
		bool startDelayPassed = timeSinceStartup > adsSettings.interstitialStartDelay && (numberOfBoots > 1 || timeSinceStartup > adsSettings.firstTimeInterstitialStartDelay);
		bool enoughGamesPlayed = gamesSinceLastInterstitial >= adsSettings.minGamesBetweenInterstitials;
		bool gameInterstitialTimePassed = epochTimeMills - m_lastInterstitialTime > adsSettings.minTimeBetweenGameInterstitial;
		return startDelayPassed && enoughGamesPlayed && gameInterstitialTimePassed && rewardAdCoolDownPassed && globalCoolDownPassed;
	}

	public bool CanShowInterstitialAtLocation(string location)
	{
		if (CanShowAnyInterstitial())
		{
			LooperGameSettings.AdsSettings adsSettings = LooperGameSettingsManager.Instance.GetGameSettings().adsSettings;
			// The first entry whose location matches decides the result, and a location that is
			// not listed gives false.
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
		if (paused)
		{
			// With no configured notifications, nothing is scheduled on pause.
			if (gameSettings.pushNotificationInfos == null)
			{
				return;
			}
			for (int i = 0; i < gameSettings.pushNotificationInfos.Length; i++)
			{
				// Each entry schedules one notification whose title and message are looked up
				// through the text manager.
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
		m_lastRewardAdTime = Date.GetEpochTimeMills();
	}
}
