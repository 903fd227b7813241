/*
 * Checks the interstitial gate in GameSettingsUtils against the games-played counter, the time
 * since startup, the global and reward-ad cool-downs and the per-location list. It also checks
 * that backgrounding the app schedules push notifications and that resuming cancels them. The
 * tests set PlayerPrefs and Time.realtimeSinceStartup directly and read the ad and push results
 * from console output.
 */
using Core.Events;
using LooperServerObject;
using UnityEngine;
using Xunit;

public class InterstitialTests : GameTest
{
	private const string GAMES = GameSettingsUtils.GAMES_SINCE_LAST_INTERSTITIAL;

	/// <summary>
	/// The settings of this boot, with no reward-ad cool-down: other tests may have shown a reward ad.
	/// </summary>
	private static LooperGameSettings.AdsSettings AdsSettings()
	{
		// The settings object is changed in place and returned, so callers keep tuning the live
		// instance.
		LooperGameSettings.AdsSettings ads = LooperGameSettingsManager.Instance.GetGameSettings().adsSettings;
		ads.rewardAdsInterstitialCoolDown = -1;
		return ads;
	}

	[Fact]
	public void AnInterstitialNeedsEveryConditionAndAListedLocation()
	{
		AdsSettings();
		PlayerPrefs.SetInt(GAMES, 2);
		// With two games counted, 30 seconds since startup is too early and 61 passes.
		Time.realtimeSinceStartup = 30;
		Assert.False(GameSettingsUtils.Instance.CanShowAnyInterstitial());
		Time.realtimeSinceStartup = 61;
		Assert.True(GameSettingsUtils.Instance.CanShowAnyInterstitial());

		Restart();
		LooperGameSettings.AdsSettings ads = AdsSettings();
		PlayerPrefs.SetInt(GAMES, 2);
		// After the restart, 21 seconds is already late enough, as the pause_home interstitial
		// below shows, while pause_restart is refused at that location.
		Time.realtimeSinceStartup = 19;
		Assert.False(GameSettingsUtils.Instance.CanShowAnyInterstitial());
		Time.realtimeSinceStartup = 21;
		Assert.False(GameSettingsUtils.Instance.CanShowInterstitialAtLocation("pause_restart"));
		OpenLevel(0);
		Press("GameScreen", "Pause_OnRestartPressed");
		Assert.DoesNotContain("ad network", Output);
		Press("GameScreen", "Pause_OnHomePressed");
		Assert.Contains("ad network: interstitial shown at pause_home", Output);
		// Showing the interstitial resets the games counter to zero.
		Assert.Equal(0, PlayerPrefs.GetInt(GAMES));
		Assert.Equal("LevelSelectScreen", Screen);

		PlayerPrefs.SetInt(GAMES, 2);
		// Right after an interstitial, the cool-downs block another one even with two games
		// counted.
		Assert.False(GameSettingsUtils.Instance.CanShowAnyInterstitial());
		// With both interstitial cool-downs off, the reward-ad cool-down alone decides: a reward
		// ad just shown blocks interstitials until that cool-down is set back to -1.
		ads.interstitialGlobalCoolDown = ads.minTimeBetweenGameInterstitial = -1;
		ads.rewardAdsInterstitialCoolDown = 30000;
		AdEvents.SendRewardAdShown();
		Assert.False(GameSettingsUtils.Instance.CanShowAnyInterstitial());
		ads.rewardAdsInterstitialCoolDown = -1;
		Assert.True(GameSettingsUtils.Instance.CanShowAnyInterstitial());
	}

	[Fact]
	public void PauseSchedulesTheNotificationsAndResumeCancelsThem()
	{
		Engine.Pause(true);
		Assert.Contains("push scheduled in 86400000 ms: Looper - Your loops are waiting", Output);
		Engine.Pause(false);
		Assert.Contains("push: all cancelled", Output);
	}
}
