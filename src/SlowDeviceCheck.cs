using System.Collections;
using UnityEngine;

/// <summary>
/// Measures the frame rate once over some frames and saves whether the device is slow; a device
/// counts as not slow until measured.
/// </summary>
public static class SlowDeviceCheck
{
	private const string SLOW_DEVICE = "slow_device";
	private const int FRAMES = 30;
	private const float MIN_FPS = 30;

	public static bool IsCheckNeeded()
	{
		return !PlayerPrefs.HasKey(SLOW_DEVICE);
	}

	public static void StartCheck(MonoBehaviour runner)
	{
		PlayerPrefs.SetInt(SLOW_DEVICE, 0);
		runner.StartCoroutine(Check());
	}

	private static IEnumerator Check()
	{
		float start = Time.realtimeSinceStartup;
		for (int i = 0; i < FRAMES; i++)
		{
			yield return null;
		}
		float fps = FRAMES / (Time.realtimeSinceStartup - start);
		PlayerPrefs.SetInt(SLOW_DEVICE, fps < MIN_FPS ? 1 : 0);
		Debug.Log("slow device check: " + (int)fps + " fps");
	}
}
