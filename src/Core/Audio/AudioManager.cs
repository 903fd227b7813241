using Core.Utils;
using UnityEngine;

namespace Core.Audio
{
	/// <summary>
	/// Sound effects go to the device's speaker; here that is a printed line.
	/// </summary>
	public class AudioManager : MonoSingleton<AudioManager>
	{
		private const string AUDIO_ENABLED = "audio_enabled";

		private bool m_mutedForAds;

		public bool AudioEnabled => PlayerPrefs.GetInt(AUDIO_ENABLED, 1) == 1;

		public void SetAudioEnable(bool enable)
		{
			PlayerPrefs.SetInt(AUDIO_ENABLED, enable ? 1 : 0);
		}

		public void PlayOneShot(string clip, int channel = 0)
		{
			if (AudioEnabled && !m_mutedForAds)
			{
				Debug.Log("sound: " + clip);
			}
		}

		public void MuteForAds()
		{
			m_mutedForAds = true;
		}

		public void UpdateChannels()
		{
			m_mutedForAds = false;
		}
	}
}
