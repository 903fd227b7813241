using UnityEngine;

namespace Core.Utils
{
	public class UseStatsManager : MonoSingleton<UseStatsManager>
	{
		private const string NUMBER_OF_BOOTS = "number_of_boots";

		/// <summary>
		/// Counts this start of the game; the first use is at boot.
		/// </summary>
		protected override void Init()
		{
			PlayerPrefs.SetInt(NUMBER_OF_BOOTS, GetNumberOfBoots() + 1);
		}

		public int GetNumberOfBoots()
		{
			return PlayerPrefs.GetInt(NUMBER_OF_BOOTS, 0);
		}
	}
}
