/*
 * Menu scenarios covering the pause menu's audio and haptic toggles, backgrounding during and
 * after play, where each game-screen and popup button leads, the customisation round trip and the
 * special-level prize flow. Each test drives named handlers through Press, advances time with Tap
 * or Engine.Run, and inspects screen names, label texts, saved values and Time.timeScale.
 */
using System;
using Core.Audio;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void PauseMenuShowsTheSavedTogglesWhichSave()
	{
		OpenLevel(0);
		Press("GameScreen", "OnPausePressed");
		Assert.Equal(0, Time.timeScale);
		Assert.Equal("AudioOn", Text("AudioToggle"));
		Assert.Equal("HapticOn", Text("HapticToggle"));
		Press("GameScreen", "ToggleAudio");
		Press("GameScreen", "OnHapticPressed");
		Engine.Run(0.3f);
		Assert.Equal("AudioOff", Text("AudioToggle"));
		Assert.Equal("HapticOff", Text("HapticToggle"));
		Assert.False(AudioManager.Instance.AudioEnabled);
		Assert.False(HapticFeedbackManager.Instance.HapticEnabled);
		// Turning audio off also drops the AudioSource volume to zero.
		Assert.Equal(0, UnityEngine.Object.FindObjectOfType<AudioSource>().volume);
		Press("GameScreen", "OnContinuePressed");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Shows("PauseMenu"));
		// The variable is set only around the pause press, which is enough to hide the haptic
		// toggle; clearing it afterwards keeps this process-wide setting from reaching other
		// tests.
		Environment.SetEnvironmentVariable("LOOPER_NO_HAPTICS", "1");
		Press("GameScreen", "OnPausePressed");
		Environment.SetEnvironmentVariable("LOOPER_NO_HAPTICS", null);
		Assert.False(Shows("HapticToggle"));
	}

	[Fact]
	public void GoingToTheBackgroundPausesUnlessTheLevelIsOver()
	{
		OpenLevel(0);
		// Backgrounding mid-level opens the pause menu, but after a win it does not.
		Engine.Pause(true);
		Assert.True(Shows("PauseMenu"));
		Press("GameScreen", "OnContinuePressed");
		Tap(1);
		Tap(3.1f);
		Engine.Pause(true);
		Assert.False(Shows("PauseMenu"));
	}

	[Fact]
	public void ButtonsLandWhereTheirCodeSays()
	{
		OpenLevel(0);
		// Restarting from pause counts as a failure: the fail counter rises to 1 and the speed
		// drops to 1.75.
		Press("GameScreen", "Pause_OnRestartPressed");
		Assert.Equal("Level 1", Text("LevelNumber"));
		Assert.Equal(1, SaveDataManager.GetInt("times_level_failed", "0", 0));
		Assert.Equal(1.75f, LooperSaveManager.GetDynamicDifficultySpeed());
		Tap(0);
		Tap(1.2f);
		// Retry reopens the same level on the game screen and removes the failed popup.
		Press("LevelFailed", "OnRetryPressed");
		Assert.Equal(new[] { "GameScreen", "Level 1" }, new[] { Screen, Text("LevelNumber") });
		Assert.False(Shows("LevelFailed"));
		Press("GameScreen", "OnSkipLevelPressed");
		Assert.Equal("Level 2", Text("LevelNumber"));
		Press("GameScreen", "Pause_OnHomePressed");
		Assert.Equal("LevelSelectScreen", Screen);

		// Pressing Level0 on the level-select screen opens it directly, without going through the
		// start screen.
		Press("Level0", "OnPressed");
		Tap(1);
		Tap(3.1f);
		Press("GameScreen", "Win_OnNextLevelPressed");
		Assert.Equal("Level 2", Text("LevelNumber"));
		// Level 2 needs three taps before the 3.1-second wait wins it.
		Tap(1);
		Tap(1);
		Tap(3.1f);
		// Winning Level 2 and pressing next goes back to level select instead of a new level, and
		// the special tile is now available but locked.
		Press("GameScreen", "Win_OnNextLevelPressed");
		Assert.Equal("LevelSelectScreen", Screen);
		Assert.Equal("SpecialLockedAvailable", Text("Level2"));
	}

	[Fact]
	public void CustomisingReturnsToTheLevelAsItWas()
	{
		OpenLevel(0);
		Tap(0);
		Press("GameScreen", "OnCustomisePressed");
		Assert.Equal("CustomisationScreen", Screen);
		Press("CustomisationScreen", "OnBackPressed");
		Assert.Equal("GameScreen", Screen);
		Assert.Equal("filled", Text("Ball0"));
		// Coming back from customisation keeps the filled ball and exactly one arrow, rather than
		// building a second.
		Assert.Single(UnityEngine.Object.FindObjectOfType<Level>().GetComponentsInChildren<SpriteRenderer>(), r => r.gameObject.name == "Arrow");
	}

	[Fact]
	public void ASpecialLevelGivesItsPrizeOnTheFirstWinOnlyAndTheWinButtonsWait()
	{
		LooperSaveManager.SetSpecialLevelAvailableUnLocked(2);
		OpenLevel(2);
		Tap(1);
		Tap(3.1f);
		// The win buttons do nothing at first: the screen stays GameScreen until a second of run
		// time brings up the reward screen.
		Press("GameScreen", "Win_OnHomePressed");
		Press("GameScreen", "Win_OnNextLevelPressed");
		Assert.Equal("GameScreen", Screen);
		Engine.Run(1);
		Assert.Equal("XPRewardScreen", Screen);
		Assert.Equal("theme_neon", Text("Item"));
		Press("XPRewardScreen", "OnClosePressed");
		Assert.Equal("GameScreen", Screen);
		Press("GameScreen", "Win_OnRestartPressed");
		Tap(1);
		Tap(3.1f);
		// A second win on the special level brings no reward screen, even after two seconds.
		Engine.Run(2);
		Assert.Equal("GameScreen", Screen);
		Assert.True(Shows("LevelComplete"));
	}
}
