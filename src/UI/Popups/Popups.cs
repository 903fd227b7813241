namespace UI.Popups
{
	public class SettingsPopUp : PopupBase
	{
	}

	public class PopupNoConnection : PopupBase
	{
	}
}
