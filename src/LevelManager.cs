/*
 * Loads level and track data from a JSON asset at first use and tracks per-level progress through
 * SaveDataManager. Completing a level unlocks the next one only if it is still locked. The last
 * played level is stored as its index in the loaded array. Buying all levels goes through
 * ProductManager under one product id.
 */
using System;
using Core.Audio;
using Core.Utils;
using Evrario.Market;
using LooperServerObject;
using UnityEngine;

/// <summary>
/// The levels of Resources/Data/Levels, in world order, and the player's progress through them.
/// </summary>
public class LevelManager : MonoSingleton<LevelManager>
{
	private const string PRODUCT_ALL_LEVELS = "all_levels";

	private LevelData m_data;

	private class LevelData
	{
		public LooperServerObject.Level[] levels;
		public LevelBezierInfo[] bezierInfos;
	}

	protected override void Init()
	{
		m_data = JsonUtility.FromJson<LevelData>(Resources.Load<TextAsset>("Data/Levels").text);
	}

	public LooperServerObject.Level GetLevel(int level)
	{
		// An out-of-range index gives null rather than throwing.
		return IsLevelValid(level) ? m_data.levels[level] : null;
	}

	public bool IsLevelValid(int level)
	{
		return level >= 0 && level < m_data.levels.Length;
	}

	public bool IsLevelSpecial(int level)
	{
		return IsLevelValid(level) && m_data.levels[level].special;
	}

	public bool IsLevelIndexLastStandardLevelInWorld(int level)
	{
		// Scans later levels of the same world; any normal one means this is not the last.
		// Example: level 3 normal, level 4 special, level 5 in another world: level 4 is skipped,
		// the scan stops at 5, and level 3 is the last.
		for (int i = level + 1; IsLevelValid(i) && m_data.levels[i].world == m_data.levels[level].world; i++)
		{
			if (!IsLevelSpecial(i))
			{
				return false;
			}
		}
		return !IsLevelSpecial(level);
	}

	/// <summary>
	/// On a new game the first level is unlocked and the rest locked. Special levels keep their own state.
	/// </summary>
	public BucketProgress.LevelState GetLevelState(int level)
	{
		if (IsLevelSpecial(level))
		{
			return LooperSaveManager.GetSpecialLevelState(level);
		}
		// A saved state always wins; this default applies only to a level never written.
		BucketProgress.LevelState newGameState = level == 0 ? BucketProgress.LevelState.UNLOCKED : BucketProgress.LevelState.LOCKED;
		return (BucketProgress.LevelState)SaveDataManager.GetInt(BucketProgress.LEVEL_STATE, level.ToString(), (int)newGameState);
	}

	public void CompletedLevel(int level)
	{
		SaveDataManager.SetInt(BucketProgress.LEVEL_STATE, level.ToString(), (int)BucketProgress.LevelState.COMPLETED);
		SetNextLevelUnlocked(level + 1);
	}

	public void SetNextLevelUnlocked(int level)
	{
		// Keeps a completed or already unlocked level from going back to unlocked.
		if (GetLevelState(level) == BucketProgress.LevelState.LOCKED)
		{
			SaveDataManager.SetInt(BucketProgress.LEVEL_STATE, level.ToString(), (int)BucketProgress.LevelState.UNLOCKED);
		}
	}

	public bool HasCompletedLevelPreviously(int level)
	{
		return GetLevelState(level) == BucketProgress.LevelState.COMPLETED;
	}

	public void SetCurrentLevel(LooperServerObject.Level level)
	{
		// IndexOf compares references, so a level object not from this array stores -1.
		SaveDataManager.SetInt(BucketProgress.LAST_LEVEL_PLAYED, Array.IndexOf(m_data.levels, level));
	}

	public int GetCurrentLevel()
	{
		return SaveDataManager.GetInt(BucketProgress.LAST_LEVEL_PLAYED, 0);
	}

	public int GetXPForCurrentLevel()
	{
		return GetLevel(GetCurrentLevel()).xp;
	}

	public LevelBezierInfo GetLevelBezierInfo(string levelResourceID)
	{
		return Array.Find(m_data.bezierInfos, b => b.levelResourceID == levelResourceID);
	}

	public void PlayWinSFX()
	{
		AudioManager.Instance.PlayOneShot(AudioClips.LEVEL_COMPLETE, 2);
	}

	public bool HasPurchasedAllLevels()
	{
		return ProductManager.Instance.HasPurchased(PRODUCT_ALL_LEVELS);
	}

	public void BuyAllLevels(Action<Product, ProductManager.PurchaseResult> callback)
	{
		ProductManager.Instance.Buy(PRODUCT_ALL_LEVELS, callback);
	}
}
