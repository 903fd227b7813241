/*
 * Checks level progression stored through LevelManager, LooperSaveManager and SaveDataManager.
 * Covered are the tile states after a win and a restart, special-level transitions that never move
 * backwards, the bucket key layout and the clamping of the dynamic-difficulty speed.
 */
using System;
using UnityEngine;
using Xunit;
using State = BucketProgress.LevelState;

public class ProgressTests : GameTest
{
	[Fact]
	public void AWonLevelShowsCompleteAndTheNextUnlockedAfterARestart()
	{
		OpenLevel(0);
		Tap(1);
		Tap(3.1f);
		Press("GameScreen", "Win_OnHomePressed");
		// Restart reloads the scene but keeps the same LOOPER_PREFS file, so progress carries
		// over.
		Restart();
		Press("StartScreen", "OnPlayPressed");
		Assert.Equal("Complete", Text("Level0"));
		Assert.Equal("Unlocked", Text("Level1"));
		Assert.Equal("Locked", Text("Level3"));
	}

	[Fact]
	public void SpecialLevelsWaitForTheirUnlockAndNothingGoesBack()
	{
		LevelManager levels = LevelManager.Instance;
		Assert.Equal(State.UNLOCKED, levels.GetLevelState(0));
		Assert.Equal(State.LOCKED, levels.GetLevelState(1));
		levels.CompletedLevel(1);
		LooperSaveManager.SetSpecialLevelAvailableLocked(2);
		levels.SetNextLevelUnlocked(2);
		// Unlocking the level after 1 leaves the special level 2 available but locked, and level 3
		// stays locked.
		Assert.Equal(State.AVAILABLE_LOCKED, levels.GetLevelState(2));
		Assert.Equal(State.LOCKED, levels.GetLevelState(3));
		LooperSaveManager.SetSpecialLevelAvailableUnLocked(2);
		Assert.Equal(State.UNLOCKED, levels.GetLevelState(2));
		LooperSaveManager.SetSpecialLevelComplete(2);
		// Once the special level is complete, marking it available-locked again does not lower it;
		// level 3 is then unlocked, and completing level 0 leaves level 1 completed.
		LooperSaveManager.SetSpecialLevelAvailableLocked(2);
		levels.CompletedLevel(0);
		Assert.Equal(State.COMPLETED, levels.GetLevelState(2));
		Assert.Equal(State.UNLOCKED, levels.GetLevelState(3));
		Assert.Equal(State.COMPLETED, levels.GetLevelState(1));
	}

	[Fact]
	public void BucketKeysAreStoredUnderTheBucketAndClaimedOnce()
	{
		SaveDataManager.SetInt(BucketProgress.LEVEL_STATE, "4", 2);
		SaveDataManager.SetInt("challenges_beaten", 5);
		// Bucketed keys are stored as the bucket name, the key and the index joined by dots, while
		// plain keys keep their own name.
		Assert.Equal(2, PlayerPrefs.GetInt("BUCKET_PROGRESS.level_state.4"));
		Assert.Equal(5, PlayerPrefs.GetInt("challenges_beaten"));
		// Registering the same bucket type a second time throws.
		Assert.Throws<ArgumentException>(() => SaveDataManager.RegisterBucket(new BucketProgress()));
	}

	[Fact]
	public void DynamicDifficultyStaysWithinItsBounds()
	{
		for (int i = 0; i < 10; i++)
		{
			LooperSaveManager.IncreaseDynamicDifficulty();
		}
		// Ten increases from the default of 2 clamp the speed at 3.
		Assert.Equal(3, LooperSaveManager.GetDynamicDifficultySpeed());
		for (int i = 0; i < 10; i++)
		{
			LooperSaveManager.DecreaseDynamicDifficulty();
		}
		// Ten decreases clamp it at 1.5.
		Assert.Equal(1.5f, LooperSaveManager.GetDynamicDifficultySpeed());
	}
}
