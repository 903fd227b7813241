/*
 * Gameplay scenarios on the first levels. Each opens a level through the start and level-select
 * handlers, taps the game screen at timed intervals, and checks the ball slots, positions,
 * countdown, win and fail popups, XP and the stats line in console output. The wait values passed
 * to Tap and Engine.Run decide whether taps land far enough apart to win or close enough to
 * collide.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Core.XP;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
	private string[] BallSlots()
	{
		// Reads the texts of the active slots among Ball0 to Ball5 in order; hidden slots are
		// skipped, so the array length is the level's slot count.
		return Enumerable.Range(0, 6).Select(i => "Ball" + i).Where(Shows).Select(Text).ToArray();
	}

	[Fact]
	public void ConfigureSetsTheLabelSlotsAndButtons()
	{
		LooperGameSettingsManager.Instance.GetGameSettings().gameVideoRewards.appearOnTop = true;
		OpenLevel(0);
		Assert.Equal("Level 1", Text("LevelNumber"));
		Assert.Equal(new[] { "empty", "empty" }, BallSlots());
		Assert.False(Shows("LoadingSpinner"));
		Assert.Equal("HelpersB", Find("HelperPack").transform.parent.gameObject.name);
		Assert.True(Find("NextLevel").activeSelf);
		SpawnPoint spawnPoint = UnityEngine.Object.FindObjectOfType<SpawnPoint>();
		spawnPoint.SetArrowPosition(new Vector3(0, 0), new Vector3(0, 1));
		// The arrow is the last child transform, inactive ones included; pointing from the origin
		// straight up gives a z angle of -90 to three decimals.
		Assert.Equal(-90, spawnPoint.GetComponentsInChildren<Transform>(true).Last().eulerAngles.z, 3);
		var screen = (GameplayScreen)LooperScreenManager.ReplaceScreen(LooperScreenManager.Screen.GAME_SCREEN);
		// Reconfiguring the same screen for level 4 must rebuild it with three empty slots and
		// hide NextLevel.
		screen.Configure(4, LevelManager.Instance.GetLevel(4), false);
		Engine.Frame();
		Assert.Equal(new[] { "empty", "empty", "empty" }, BallSlots());
		Assert.False(Find("NextLevel").activeSelf);
	}

	[Fact]
	public void BallsRunRoundTheirTrackAtTheDynamicDifficultySpeed()
	{
		LooperSaveManager.IncreaseDynamicDifficulty();
		OpenLevel(0);
		Tap(1);
		Vector3 ball = UnityEngine.Object.FindObjectOfType<Level>().GetComponentsInChildren<Transform>().Last(t => t.gameObject.name == "Ball0").position;
		// Ball0 must sit on a circle of radius 2 at this angle, which depends on the one
		// difficulty increase made above.
		float angle = 2.25f * 61 / 60 / 2;
		Assert.Equal(2 * MathF.Cos(angle), ball.x, 3);
		Assert.Equal(2 * MathF.Sin(angle), ball.y, 3);
	}

	[Fact]
	public void SpacedTapsWinWithXPOnTheFirstWinOnly()
	{
		SaveDataManager.SetInt("challenges_beaten", 2);
		OpenLevel(0);
		Tap(1);
		// The second tap comes 2.9 seconds later; the countdown then shows 1, and 0.2 more seconds
		// complete the level.
		Tap(2.9f);
		Assert.Equal("1", Text("CountDown"));
		Engine.Run(0.2f);
		Assert.True(Shows("LevelComplete"));
		Assert.Equal("+10 XP", Text("XPGained"));
		Assert.Equal(10, XPManager.Instance.GetXP());
		Assert.True(Shows("RateUsPopup"));
		bool interrupted = false;
		// The callback has to run before InterruptBar returns, and the bar then reads the full 10
		// XP.
		UnityEngine.Object.FindObjectOfType<XPBar>().InterruptBar(() => interrupted = true);
		Assert.True(interrupted);
		Assert.Equal("XP 10", Text("XPBar"));

		Press("GameScreen", "Win_OnRestartPressed");
		// Restarting from the win popup writes the completed run's stats line, including
		// xp_awarded=10 and speed=2.
		Assert.Contains("looper_game_over_stats level_number=0 level_id=L0 total_beats=2 last_beat=2 status=complete speed=2 beat_id=beat_classic cause=complete next_option=retry xp_awarded=10 see_solution=False slow_down=False helping_hand=0 time=", Output);
		Tap(1);
		Tap(3.1f);
		Assert.True(Shows("LevelComplete"));
		// A second win awards nothing: XPGained is absent and the total stays at 10.
		Assert.False(Shows("XPGained"));
		Assert.Equal(10, XPManager.Instance.GetXP());
		// The slow device check is logged once across both plays, not once per level start.
		Assert.Single(Regex.Matches(Output, "slow device check"));
	}

	[Fact]
	public void TapsTooCloseCollideAndTheFailedPopupFollowsTheDelay()
	{
		OpenLevel(0);
		Tap(0);
		// The taps are 0.5 seconds apart and collide; the failed popup is still hidden 0.5 seconds
		// later and is shown by 1.1 seconds.
		Tap(0.5f);
		Assert.False(Shows("LevelFailed"));
		Engine.Run(0.6f);
		Assert.True(Shows("LevelFailed"));
		Assert.Equal(1, SaveDataManager.GetInt("times_level_failed", "0", 0));
		Assert.Contains("special offer: none at location_level_lose_screen", Output);
		Press("LevelFailed", "OnHomePressed");
		Assert.Contains("status=failed speed=2 beat_id=beat_classic cause=collision next_option=home", Output);
		Assert.Equal("LevelSelectScreen", Screen);
		// One failure lowers the speed from the default 2 to 1.75.
		Assert.Equal(1.75f, LooperSaveManager.GetDynamicDifficultySpeed());
	}

	[Fact]
	public void ACollisionDuringTheCountDownLosesAndPauseFreezesIt()
	{
		OpenLevel(0);
		Tap(1);
		Tap(0);
		// Pausing right after the second tap keeps the countdown at 3 through five seconds of
		// engine run.
		Press("GameScreen", "OnPausePressed");
		Engine.Run(5);
		Assert.Equal("3", Text("CountDown"));
		Press("GameScreen", "OnContinuePressed");
		Engine.Run(1.5f);
		// A collision raised during the countdown, after resuming, turns the result into a loss.
		GameEvents.SendBallsCollided();
		Engine.Run(3);
		Assert.False(Shows("LevelComplete"));
		Assert.True(Shows("LevelFailed"));
	}

	[Fact]
	public void HelpingHandWinsWithOneTapFewer()
	{
		OpenLevel(0);
		// The helping hand goes through a watched reward video and marks the second slot invalid,
		// so a single tap wins.
		Press("HelpingHand", "OnHelpingHandPressed");
		Assert.Contains("ad network: reward video watched", Output);
		Assert.Equal(new[] { "empty", "invalid" }, BallSlots());
		Tap(3.1f);
		Assert.True(Shows("LevelComplete"));
	}
}
