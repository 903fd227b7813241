using System.Collections.Generic;
using Core.Utils;
using UnityEngine;

/// <summary>
/// Save data in PlayerPrefs. A key registered by a bucket is stored under the bucket's key; a sub-key
/// keeps one value per item (a level, say).
/// </summary>
public class SaveDataManager : MonoSingleton<SaveDataManager>
{
	private readonly Dictionary<string, BucketBase> m_keyBuckets = new Dictionary<string, BucketBase>();

	public static void RegisterBucket(BucketBase bucket)
	{
		bucket.AddKeys(Instance.m_keyBuckets);
	}

	private static string GetPrefsKey(string key, string subKey)
	{
		string fullKey = subKey == null ? key : key + "." + subKey;
		return Instance.m_keyBuckets.TryGetValue(key, out BucketBase bucket) ? bucket.GetBucketKey() + "." + fullKey : fullKey;
	}

	public static int GetInt(string key, int defaultValue)
	{
		return GetInt(key, null, defaultValue);
	}

	public static int GetInt(string key, string subKey, int defaultValue)
	{
		return PlayerPrefs.GetInt(GetPrefsKey(key, subKey), defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		SetInt(key, null, value);
	}

	public static void SetInt(string key, string subKey, int value)
	{
		PlayerPrefs.SetInt(GetPrefsKey(key, subKey), value);
	}

	public static float GetFloat(string key, float defaultValue)
	{
		return PlayerPrefs.GetFloat(GetPrefsKey(key, null), defaultValue);
	}

	public static void SetFloat(string key, float value)
	{
		PlayerPrefs.SetFloat(GetPrefsKey(key, null), value);
	}
}
