using System.Collections.Generic;
using Core.Ads;
using Core.Utils;
using UnityEngine;

/// <summary>
/// Helper button of the game screen: a reward ad buys a helping hand for the level, kept for the session.
/// </summary>
public class VideoRewards : MonoBehaviour
{
	private static readonly Dictionary<int, int> s_helpingHands = new Dictionary<int, int>();

	public static int GetHelpingHandCount(int level)
	{
		return s_helpingHands.TryGetValue(level, out int count) ? count : 0;
	}

	public static bool IsSolutionActive(int level)
	{
		return false;
	}

	public static bool IsSlowDownActive(int level)
	{
		return false;
	}

	/**
	 * Called by UI via button press
	 */
	public void OnHelpingHandPressed()
	{
		int level = GetComponentInParent<GameplayScreen>().GetLevelNumber();
		if (GetHelpingHandCount(level) > 0)
		{
			return;
		}
		MonoSingleton<AdsManager>.Instance.ShowRewardAd(() =>
		{
			s_helpingHands[level] = 1;
			GameEvents.SendHelpingHandActivated();
		});
	}
}
