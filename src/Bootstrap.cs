using Core.Ads;
using Core.Utils;
using UnityEngine;

/// <summary>
/// Boot code of the first scene, on its canvas: registers the save buckets, starts the managers and
/// opens the start screen.
/// </summary>
public class Bootstrap : MonoBehaviour
{
	private void Awake()
	{
		SaveDataManager.RegisterBucket(new BucketProgress());
		_ = UseStatsManager.Instance;
		_ = GameSettingsUtils.Instance;
		_ = AdsManager.Instance;
		LooperScreenManager.PushScreen(LooperScreenManager.Screen.START_SCREEN);
	}
}
