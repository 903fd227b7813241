using System;
using UnityEngine;

/// <summary>
/// A behaviour that fetches images from the web; the answer comes in a later frame.
/// </summary>
public class RequestBaseBehaviour : MonoBehaviour
{
	protected virtual void OnEnable()
	{
	}

	protected void ImageRequest(string url, Action<WebImage.ServerImage> onSuccess, Action<string> onFailed, Action<float> onProgress, string requestID)
	{
		StartCoroutine(WebImage.Request(url, requestID, onSuccess, onFailed));
	}
}
