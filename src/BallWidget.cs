using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A ball slot of the game screen: empty, filled once its ball is out, or invalid when helping hand took it.
/// </summary>
public class BallWidget : MonoBehaviour
{
	[SerializeField] private Text m_state;

	public void SetEnabled(bool enabled)
	{
		gameObject.SetActive(enabled);
	}

	public void SetEmpty()
	{
		m_state.text = "empty";
	}

	public void SetFilled()
	{
		m_state.text = "filled";
	}

	public void SetInvalid()
	{
		m_state.text = "invalid";
	}
}
