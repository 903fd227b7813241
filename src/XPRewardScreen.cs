using System;
using Core.XP;
using EvrarioObjects;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the item won; with none given, any locked item is unlocked and shown.
/// </summary>
public class XPRewardScreen : UI.Screen
{
	[SerializeField] private Text m_itemText;

	private Action m_onClose;

	public void Config(Action onClose, InventoryItem item)
	{
		m_onClose = onClose;
		item ??= XPManager.Instance.GetItemBasedOnRarity(null);
		m_itemText.text = item.clientID;
	}

	/**
	 * Called by UI via button press
	 */
	public void OnClosePressed()
	{
		m_onClose();
	}
}
