using System;
using Core.Ads;
using Core.Utils;
using Core.XP;
using UnityEngine;

/// <summary>
/// After a win: a reward ad gives the level's XP a second time.
/// </summary>
public class DoubleXPButton : MonoBehaviour
{
	private int m_xp;
	private Action m_onPressed;

	public void Config(int xp, Action onPressed)
	{
		m_xp = xp;
		m_onPressed = onPressed;
		gameObject.SetActive(true);
	}

	/**
	 * Called by UI via button press
	 */
	public void OnPressed()
	{
		gameObject.SetActive(false);
		MonoSingleton<AdsManager>.Instance.ShowRewardAd(() =>
		{
			XPManager.Instance.GiveXP(m_xp);
			m_onPressed();
		});
	}
}
