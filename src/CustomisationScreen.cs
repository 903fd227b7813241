public class CustomisationScreen : UI.Screen
{
	/**
	 * Called by UI via button press
	 */
	public void OnBackPressed()
	{
		LooperScreenManager.PopScreen();
	}
}
