using System;
using Core.Localisation;
using Core.XP;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Counts up from the XP it showed to the player's XP.
/// </summary>
public class XPBar : MonoBehaviour
{
	[SerializeField] private Text m_text;

	private const float XP_PER_SECOND = 20;

	private float m_shownXP;

	private void Awake()
	{
		m_shownXP = XPManager.Instance.GetXP();
	}

	private void OnEnable()
	{
		Show();
	}

	private void Update()
	{
		if (m_shownXP < XPManager.Instance.GetXP())
		{
			m_shownXP = Math.Min(XPManager.Instance.GetXP(), m_shownXP + XP_PER_SECOND * Time.deltaTime);
			Show();
		}
	}

	private void Show()
	{
		m_text.text = string.Format(TextManager.Get("XPBar.XP"), (int)m_shownXP);
	}

	/// <summary>
	/// Stops the count at the player's XP, then calls back.
	/// </summary>
	public void InterruptBar(Action onInterrupted)
	{
		m_shownXP = XPManager.Instance.GetXP();
		Show();
		onInterrupted();
	}
}
