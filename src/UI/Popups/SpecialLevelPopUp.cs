using Core.Localisation;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Popups
{
	/// <summary>
	/// Offers a special level; closing it unlocks the level.
	/// </summary>
	public class SpecialLevelPopUp : PopupBase
	{
		[SerializeField] private Text m_title;

		public void Init(int worldIndex)
		{
			m_title.text = string.Format(TextManager.Get("SpecialLevelPopUp.Title"), worldIndex);
		}
	}
}
