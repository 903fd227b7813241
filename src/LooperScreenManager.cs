using UnityEngine;

/// <summary>
/// The game's screens; each layout is Resources/Screens/ and the screen's name.
/// </summary>
public static class LooperScreenManager
{
	public enum Screen
	{
		START_SCREEN,
		LEVEL_SELECT_SCREEN,
		GAME_SCREEN,
		CUSTOMIZATION_SCREEN
	}

	private static UI.Screen Load(Screen screen)
	{
		return Resources.Load<UI.Screen>("Screens/" + screen);
	}

	public static UI.Screen PushScreen(Screen screen)
	{
		return ScreenManager.Instance.PushScreen(Load(screen));
	}

	public static UI.Screen ReplaceScreen(Screen screen)
	{
		return ScreenManager.Instance.ReplaceScreen(Load(screen));
	}

	public static void PopScreen()
	{
		ScreenManager.Instance.PopScreen();
	}
}
