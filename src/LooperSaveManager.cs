/*
 * Special levels have their own saved state, starting locked, and completing one unlocks the next
 * level through LevelManager. The speed is saved only while the settings' dynamic difficulty is
 * active; otherwise the settings' start speed is used.
 */
using System;
using LooperServerObject;

/// <summary>
/// Special-level states and the dynamic difficulty: the speed that levels play at.
/// </summary>
public static class LooperSaveManager
{
	private const string SPECIAL_LEVEL_STATE = "special_level_state";
	private const string DYNAMIC_DIFFICULTY = "dynamic_difficulty";

	public static BucketProgress.LevelState GetSpecialLevelState(int level)
	{
		return (BucketProgress.LevelState)SaveDataManager.GetInt(SPECIAL_LEVEL_STATE, level.ToString(), (int)BucketProgress.LevelState.LOCKED);
	}

	private static void SetSpecialLevelState(int level, BucketProgress.LevelState state)
	{
		SaveDataManager.SetInt(SPECIAL_LEVEL_STATE, level.ToString(), (int)state);
	}

	/// <summary>
	/// Only a locked special level becomes available; one already unlocked or completed stays so.
	/// </summary>
	public static void SetSpecialLevelAvailableLocked(int level)
	{
		if (GetSpecialLevelState(level) == BucketProgress.LevelState.LOCKED)
		{
			SetSpecialLevelState(level, BucketProgress.LevelState.AVAILABLE_LOCKED);
		}
	}

	public static void SetSpecialLevelAvailableUnLocked(int level)
	{
		SetSpecialLevelState(level, BucketProgress.LevelState.UNLOCKED);
	}

	public static void SetSpecialLevelComplete(int level)
	{
		SetSpecialLevelState(level, BucketProgress.LevelState.COMPLETED);
		LevelManager.Instance.SetNextLevelUnlocked(level + 1);
	}

	public static float GetDynamicDifficultySpeed()
	{
		LooperGameSettings.DynamicDifficulty difficulty = LooperGameSettingsManager.Instance.GetGameSettings().dynamicDifficulty;
		// With no saved value yet, the start speed is the default.
		return difficulty.active ? SaveDataManager.GetFloat(DYNAMIC_DIFFICULTY, difficulty.startSpeed) : difficulty.startSpeed;
	}

	public static void IncreaseDynamicDifficulty()
	{
		ChangeDynamicDifficulty(1);
	}

	public static void DecreaseDynamicDifficulty()
	{
		ChangeDynamicDifficulty(-1);
	}

	/// <summary>
	/// direction is +1 or -1 from the two public methods; when dynamic difficulty is inactive
	/// nothing is saved.
	/// </summary>
	private static void ChangeDynamicDifficulty(int direction)
	{
		LooperGameSettings.DynamicDifficulty difficulty = LooperGameSettingsManager.Instance.GetGameSettings().dynamicDifficulty;
		if (difficulty.active)
		{
			// Moves one step from the current speed, then clamps it: start 5, step 1 and max 5.5
			// give 5.5 rather than 6.
			SaveDataManager.SetFloat(DYNAMIC_DIFFICULTY, Math.Clamp(GetDynamicDifficultySpeed() + direction * difficulty.step, difficulty.minSpeed, difficulty.maxSpeed));
		}
	}
}
