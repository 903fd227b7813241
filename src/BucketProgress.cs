/*
 * Keeps level progress under its own bucket key and maps three progress keys to this bucket so
 * lookups on them resolve here.
 */
using System.Collections.Generic;

public class BucketProgress : BucketBase
{
	public enum LevelState
	{
		LOCKED,
		UNLOCKED,
		COMPLETED,
		AVAILABLE_LOCKED,
		NUM
	}

	private const string BUCKET_KEY = "BUCKET_PROGRESS";

	public const string LEVEL_STATE = "level_state";

	public const string LAST_LEVEL_PLAYED = "last_level_played";

	public const string TUTORIAL_COMPLETED = "tutorial_completed";

	public override string GetBucketKey()
	{
		return BUCKET_KEY;
	}

	public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
	{
		base.AddKeys(keyBucketDict);
		// Dictionary.Add throws if a key is already present, so each key may be claimed by only
		// one bucket.
		keyBucketDict.Add(LAST_LEVEL_PLAYED, this);
		keyBucketDict.Add(LEVEL_STATE, this);
		keyBucketDict.Add(TUTORIAL_COMPLETED, this);
	}
}
