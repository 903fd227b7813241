/*
 * Raised from AdsManager's reward-ad callback; with no listeners it does nothing.
 */
using System;

namespace Core.Events
{
	public static class AdEvents
	{
		public static event Action RewardAdShown;

		public static void SendRewardAdShown()
		{
			RewardAdShown?.Invoke();
		}
	}
}
