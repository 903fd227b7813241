/*
 * Clip names passed to AudioManager.PlayOneShot; each value equals its constant's name, so a
 * logged sound line names the constant.
 */
namespace Core.Audio
{
	public static class AudioClips
	{
		public const string MENU_SELECT = "MENU_SELECT";
		public const string MENU_TOGGLE_ON = "MENU_TOGGLE_ON";
		public const string MENU_TOGGLE_OFF = "MENU_TOGGLE_OFF";
		public const string AUDIO_SFX_POPUP_APPEARS = "AUDIO_SFX_POPUP_APPEARS";
		public const string INGAME_SPAWN_BEAT = "INGAME_SPAWN_BEAT";
		public const string INGAME_COUNTDOWN_BEEP = "INGAME_COUNTDOWN_BEEP";
		public const string HELPING_HAND_REMOVES = "HELPING_HAND_REMOVES";
		public const string LEVEL_COMPLETE = "LEVEL_COMPLETE";
	}
}
