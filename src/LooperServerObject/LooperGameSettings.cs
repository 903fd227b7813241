/*
 * Plain data classes; the nested classes group ad timing, push notification texts, video reward
 * layout and dynamic difficulty.
 */
namespace LooperServerObject
{
	/// <summary>
	/// Game settings, from Resources/Data/GameSettings. Times are in milliseconds unless named in seconds.
	/// </summary>
	public class LooperGameSettings
	{
		public class AdsSettings
		{
			public long rewardAdsInterstitialCoolDown;
			public long interstitialGlobalCoolDown;
			public long interstitialStartDelay;
			public long firstTimeInterstitialStartDelay;
			public long minTimeBetweenGameInterstitial;
			public int minGamesBetweenInterstitials;
			public InterstitialLocation[] interstitialLocations;
		}

		public class InterstitialLocation
		{
			public string location;
			public bool canShow;
		}

		public class PushNotificationInfo
		{
			public long timeInMilliSeconds;
			public string title;
			public string message;
		}

		public class GameVideoRewards
		{
			public bool appearOnTop;
		}

		/// <summary>
		/// Read by LooperSaveManager: each change moves the speed by step, clamped to
		/// minSpeed..maxSpeed; when inactive every level plays at startSpeed.
		/// </summary>
		public class DynamicDifficulty
		{
			public bool active;
			public float startSpeed;
			public float step;
			public float minSpeed;
			public float maxSpeed;
		}

		public AdsSettings adsSettings;
		public PushNotificationInfo[] pushNotificationInfos;
		public GameVideoRewards gameVideoRewards;
		public DynamicDifficulty dynamicDifficulty;
		public float gameOverDelay;
		public int[] specialLevelGiveAwayRarityCodes;
		public float specialLevelPrizeGiveAwayDelay;
		/// <summary>
		/// MenuObserver opens the rate-us popup only when the completed-challenge count equals this
		/// exactly.
		/// </summary>
		public int rateUsChallengesBeaten;
	}
}
