using System;
using UnityEngine;

/// <summary>
/// An animation that runs in unscaled time, so it plays while the game is paused.
/// </summary>
public class TimeScaleIndependentAnimation : UI.UIAnimator
{
	private const float DURATION = 0.25f;

	private Action m_onFinished;
	private float m_timeLeft;

	public void Play(string clip, Action onFinished = null)
	{
		PlayAnimation(clip);
		m_onFinished = onFinished;
		m_timeLeft = DURATION;
	}

	private void Update()
	{
		m_timeLeft -= Time.unscaledDeltaTime;
		if (m_onFinished != null && m_timeLeft <= 0)
		{
			Action onFinished = m_onFinished;
			m_onFinished = null;
			onFinished();
		}
	}
}
