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

	/// <summary>
	/// Must match BUCKET_KEY.
	/// </summary>
	public override string GetBucketKey()
	{
		return "BUCKET_PROGRESS";
	}

	public override void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
	{
		base.AddKeys(keyBucketDict);
		// Dictionary.Add throws on a duplicate key, so each key may belong to only one bucket.
		keyBucketDict.Add("last_level_played", this);
		keyBucketDict.Add("level_state", this);
		keyBucketDict.Add("tutorial_completed", this);
	}
}
