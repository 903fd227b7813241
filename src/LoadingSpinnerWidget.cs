using UnityEngine;

public class LoadingSpinnerWidget : MonoBehaviour
{
	public void RequestSent()
	{
		gameObject.SetActive(true);
	}

	public void RequestReceived(bool success)
	{
		gameObject.SetActive(false);
	}
}
