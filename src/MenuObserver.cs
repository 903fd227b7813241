using Core.Utils;
using UI.Popups;

/// <summary>
/// Opens popups when the player reaches a mark: the rate-us popup at the settings' number of challenges beaten.
/// </summary>
public class MenuObserver : MonoSingleton<MenuObserver>
{
	public enum Triggers
	{
		COMPLETED_CHALLENGE
	}

	public void FireTrigger(Triggers trigger, int count)
	{
		if (trigger == Triggers.COMPLETED_CHALLENGE && count == LooperGameSettingsManager.Instance.GetGameSettings().rateUsChallengesBeaten)
		{
			PopupBase.ShowPopup<SettingsPopUp>("Prefabs/Popups/RateUsPopup");
		}
	}
}
