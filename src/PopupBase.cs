using System;
using UnityEngine;

/// <summary>
/// A popup over the screens. Closing it destroys it and answers the callback with the close code.
/// </summary>
public class PopupBase : MonoBehaviour
{
	private Action<int> m_onClose;

	public static T ShowPopup<T>(string path, Action<int> onClose = null) where T : PopupBase
	{
		T popup = Instantiate(Resources.Load<GameObject>(path), ScreenManager.Instance.transform).GetComponent<T>();
		popup.m_onClose = onClose;
		return popup;
	}

	/**
	 * Called by UI via button press
	 */
	public void Close(int code)
	{
		Destroy(gameObject);
		m_onClose?.Invoke(code);
	}
}
