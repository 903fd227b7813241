using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public static class WebImage
{
	public class ServerImage
	{
		public Texture2D texture;
	}

	private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
	private static readonly Dictionary<string, CancellationTokenSource> s_requests = new Dictionary<string, CancellationTokenSource>();

	/// <summary>
	/// FNV-1a, 64 bits: the name a bundled image is stored under.
	/// </summary>
	public static ulong GetHashCodeInt64(string text)
	{
		ulong hash = 14695981039346656037;
		foreach (char c in text)
		{
			hash = (hash ^ c) * 1099511628211;
		}
		return hash;
	}

	/// <summary>
	/// A cancelled request calls neither of its callbacks.
	/// </summary>
	public static void CancelRequest(string requestID)
	{
		if (s_requests.Remove(requestID, out CancellationTokenSource request))
		{
			request.Cancel();
		}
	}

	public static IEnumerator Request(string url, string requestID, Action<ServerImage> onSuccess, Action<string> onFailed)
	{
		var request = new CancellationTokenSource();
		s_requests[requestID] = request;
		Task<byte[]> task = s_client.GetByteArrayAsync(url, request.Token);
		while (!task.IsCompleted)
		{
			yield return null;
		}
		if (request.IsCancellationRequested)
		{
			yield break;
		}
		s_requests.Remove(requestID);
		if (task.IsFaulted)
		{
			onFailed(task.Exception.InnerException.Message);
			yield break;
		}
		var texture = new Texture2D(0, 0);
		texture.LoadImage(task.Result);
		onSuccess(new ServerImage { texture = texture });
	}
}
