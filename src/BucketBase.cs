using System.Collections.Generic;

/// <summary>
/// A group of save-data keys stored under the bucket's key.
/// </summary>
public abstract class BucketBase
{
	public abstract string GetBucketKey();

	public virtual void AddKeys(Dictionary<string, BucketBase> keyBucketDict)
	{
	}
}
