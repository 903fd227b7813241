/*
 * Static events that link gameplay to its listeners; each Send method raises its event and does
 * nothing when no one listens. Level raises the ball and loading events, and AdsManager counts
 * LevelStarted.
 */
using System;

public static class GameEvents
{
	public static event Action BallAdded;
	public static event Action LastBallAdded;
	public static event Action BallsCollided;
	public static event Action HelpingHandActivated;
	public static event Action LevelsUpdated;
	public static event Action LevelStarted;
	public static event Action LevelCompleted;
	/// <summary>
	/// Level.Init raises true before it builds the spawn points and false after.
	/// </summary>
	public static event Action<bool> LevelLoading;

	public static void SendBallAdded()
	{
		BallAdded?.Invoke();
	}

	public static void SendLastBallAdded()
	{
		LastBallAdded?.Invoke();
	}

	public static void SendBallsCollided()
	{
		BallsCollided?.Invoke();
	}

	public static void SendHelpingHandActivated()
	{
		HelpingHandActivated?.Invoke();
	}

	public static void SendLevelStartedEvent()
	{
		LevelStarted?.Invoke();
	}

	public static void SendLevelCompletedEvent()
	{
		LevelCompleted?.Invoke();
	}

	public static void SendLevelLoading(bool loading)
	{
		LevelLoading?.Invoke(loading);
	}
}
