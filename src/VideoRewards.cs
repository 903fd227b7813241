using Core.Ads;
using Core.Utils;
using UnityEngine;

/// <summary>
/// Helper button of the game screen: a reward ad buys a helping hand for the level, kept in the save data.
/// </summary>
public class VideoRewards : MonoBehaviour
{
	private const string HELPING_HAND = "helping_hand";

	public static int GetHelpingHandCount(int level)
	{
		return SaveDataManager.GetInt(HELPING_HAND, level.ToString(), 0);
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
			SaveDataManager.SetInt(HELPING_HAND, level.ToString(), 1);
			GameEvents.SendHelpingHandActivated();
		});
	}
}
