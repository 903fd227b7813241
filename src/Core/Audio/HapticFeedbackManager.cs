/*
 * Keeps the player's haptic on/off choice in PlayerPrefs, on when never set, and asks Haptic
 * whether the device supports it.
 */
using Core.Utils;
using UnityEngine;

namespace Core.Audio
{
	public class HapticFeedbackManager : MonoSingleton<HapticFeedbackManager>
	{
		private const string HAPTIC_ENABLED = "haptic_enabled";

		public static readonly Haptic SELECTION_HAPTIC = new Haptic("selection");

		public bool HapticEnabled => PlayerPrefs.GetInt(HAPTIC_ENABLED, 1) == 1;

		public void SetHapticEnable(bool enable)
		{
			PlayerPrefs.SetInt(HAPTIC_ENABLED, enable ? 1 : 0);
		}

		public bool DeviceSupportsHaptic()
		{
			return Haptic.IsSupported();
		}
	}
}
