using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// Shows the name of the animation that plays.
	/// </summary>
	public class UIAnimator : MonoBehaviour
	{
		[SerializeField] private Text m_clip;

		public void PlayAnimation(string clip)
		{
			m_clip.text = clip;
		}
	}
}
