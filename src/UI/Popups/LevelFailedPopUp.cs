using System;

namespace UI.Popups
{
	public class LevelFailedPopUp : PopupBase
	{
		private GameplayScreen m_gameplayScreen;

		public void Init(GameplayScreen gameplayScreen)
		{
			m_gameplayScreen = gameplayScreen;
		}

		/**
		 * Called by UI via button press
		 */
		public void OnRetryPressed()
		{
			Leave("retry", GameSettingsUtils.INTERSTITIAL_GAME_OVER_RETRY, m_gameplayScreen.Restart);
		}

		/**
		 * Called by UI via button press
		 */
		public void OnHomePressed()
		{
			Leave("home", GameSettingsUtils.INTERSTITIAL_GAME_OVER_HOME, m_gameplayScreen.Home);
		}

		private void Leave(string nextOption, string interstitialLocation, Action next)
		{
			m_gameplayScreen.SendGameOverEvent("failed", "collision", nextOption);
			LooperSaveManager.DecreaseDynamicDifficulty();
			Close(0);
			GameSettingsUtils.ShowGameInterstitial(interstitialLocation, next);
		}
	}
}
