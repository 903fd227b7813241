using UnityEngine;

public class XPBarScreen : UI.Screen
{
	[SerializeField] protected XPBar m_XPBarGO;

	protected void HideXPBar(bool hide)
	{
		m_XPBarGO.gameObject.SetActive(!hide);
	}
}
