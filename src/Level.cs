/*
 * Builds a level from its data: a spawn point per beat, with its arrow placed on its circular
 * track and only the first point turned on. Each Spawn launches the next beat's ball and moves the
 * lit point along. The last-ball signal comes when the count, reduced by helping hands, is met.
 * Update moves the balls at the dynamic-difficulty speed and freezes them all at the first
 * collision.
 */
using System;
using System.Collections.Generic;
using Core.Ads;
using LooperServerObject;
using UnityEngine;

/// <summary>
/// The played level: its tracks, a spawn point per beat, and the balls that run round the tracks.
/// Each Spawn sends the next ball; two balls closer than a ball's size collide.
/// </summary>
public class Level : MonoBehaviour
{
	[SerializeField] private SpawnPoint m_spawnPointModel;
	[SerializeField] private Transform m_tracks;
	[SerializeField] private Transform m_balls;
	[SerializeField] private GameObject m_spawnContainer;
	[SerializeField] private AudioSource m_music;

	private const float BALL_SIZE = 0.5f;

	/// <summary>
	/// Angle is in radians on the ball's track circle; direction is +1 or -1.
	/// </summary>
	private class Ball
	{
		public Transform transform;
		public Track track;
		public float angle;
		public float direction;
	}

	private readonly List<SpawnPoint> m_spawnPoints = new List<SpawnPoint>();
	private readonly List<Ball> m_activeBalls = new List<Ball>();
	private LooperServerObject.Level m_data;
	private LevelBezierInfo m_bezierInfo;
	private float m_speed;
	private int m_ballsSpawned;
	private bool m_collided;

	private void Awake()
	{
		GameEvents.HelpingHandActivated += HandleHelpingHandActivated;
	}

	private void OnDestroy()
	{
		GameEvents.HelpingHandActivated -= HandleHelpingHandActivated;
	}

	public void Init(LooperServerObject.Level data)
	{
		GameEvents.SendLevelLoading(true);
		m_data = data;
		m_bezierInfo = LevelManager.Instance.GetLevelBezierInfo(data.levelResourceID);
		LevelManager.Instance.SetCurrentLevel(data);
		// Speed is read once here, so difficulty changes apply from the next Init.
		m_speed = LooperSaveManager.GetDynamicDifficultySpeed();

		for (int i = 0; i < m_bezierInfo.tracks.Length; i++)
		{
			new GameObject("Track" + i).transform.SetParent(m_tracks);
		}
		for (int i = 0; i < data.beats.Length; i++)
		{
			Beat beat = data.beats[i];
			SpawnPoint spawnPoint = Instantiate(m_spawnPointModel, m_spawnContainer.transform);
			spawnPoint.gameObject.name = "SpawnPoint" + i;
			spawnPoint.Init(beat.track, beat.visible);
			spawnPoint.SetStartsForward(beat.forward);
			// A position of 0 to 1 maps to one turn: 0.25 gives pi/2, the point at track.y +
			// radius.
			float angle = beat.position * 2 * MathF.PI;
			float direction = beat.forward ? 1 : -1;
			// The arrow follows the tangent (-sin, cos), flipped for backward beats.
			spawnPoint.SetArrowPosition(GetPosition(m_bezierInfo.tracks[beat.track], angle), new Vector3(-MathF.Sin(angle), MathF.Cos(angle)) * direction);
			spawnPoint.SetOn(i == 0);
			m_spawnPoints.Add(spawnPoint);
		}
		GameEvents.SendLevelLoading(false);
	}

	private static Vector3 GetPosition(Track track, float angle)
	{
		return new Vector3(track.x + track.radius * MathF.Cos(angle), track.y + track.radius * MathF.Sin(angle));
	}

	private int GetNumBallsNeeded()
	{
		// Example: 5 spawn points and a helping-hand count of 2 need 3 balls.
		return m_spawnPoints.Count - VideoRewards.GetHelpingHandCount(LevelManager.Instance.GetCurrentLevel());
	}

	public int GetNumSpawnPoints()
	{
		return m_spawnPoints.Count;
	}

	public void Spawn()
	{
		// After a collision, or once all needed balls are out, calls do nothing.
		if (m_collided || m_ballsSpawned >= GetNumBallsNeeded())
		{
			return;
		}
		SpawnPoint spawnPoint = m_spawnPoints[m_ballsSpawned];
		var ball = new GameObject("Ball" + m_ballsSpawned);
		ball.transform.SetParent(m_balls);
		m_activeBalls.Add(new Ball
		{
			transform = ball.transform,
			track = m_bezierInfo.tracks[spawnPoint.GetTrackIndex()],
			angle = m_data.beats[m_ballsSpawned].position * 2 * MathF.PI,
			direction = spawnPoint.GetStartsForward() ? 1 : -1
		});
		spawnPoint.SetOn(false);
		spawnPoint.SetArrowVisible(false);
		m_ballsSpawned++;
		GameEvents.SendBallAdded();
		// Must follow the increment, because it compares the new count and lights the next point.
		SendLastBallIfDone();
	}

	private void SendLastBallIfDone()
	{
		if (m_ballsSpawned == GetNumBallsNeeded())
		{
			GameEvents.SendLastBallAdded();
		}
		else
		{
			m_spawnPoints[m_ballsSpawned].SetOn(true);
		}
	}

	private void HandleHelpingHandActivated()
	{
		// A helping hand lowers the needed count. If the balls already out now meet it, the
		// last-ball signal fires without another spawn, but never before the first ball.
		if (m_ballsSpawned > 0 && m_ballsSpawned == GetNumBallsNeeded())
		{
			GameEvents.SendLastBallAdded();
		}
	}

	private void Update()
	{
		// Balls stand still while hidden and while the time scale is 0.
		if (m_collided || !m_balls.gameObject.activeSelf)
		{
			return;
		}
		foreach (Ball ball in m_activeBalls)
		{
			// Speed divided by radius gives angular speed, so balls cover equal arc length per
			// second on every track.
			ball.angle += ball.direction * m_speed * Time.deltaTime / ball.track.radius;
			ball.transform.position = GetPosition(ball.track, ball.angle);
		}
		// Each pair is checked once; the first close pair stops motion for good and raises the
		// collision event once.
		for (int i = 0; i < m_activeBalls.Count; i++)
		{
			for (int j = i + 1; j < m_activeBalls.Count; j++)
			{
				if (Vector3.Distance(m_activeBalls[i].transform.position, m_activeBalls[j].transform.position) < BALL_SIZE)
				{
					m_collided = true;
					GameEvents.SendBallsCollided();
					return;
				}
			}
		}
	}

	public void SetMusicVolume(float volume)
	{
		m_music.volume = volume;
	}

	public void EnableAudioSources(bool enable)
	{
		m_music.enabled = enable;
	}

	public void EnableTrackAndBalls(bool enable)
	{
		m_tracks.gameObject.SetActive(enable);
		m_balls.gameObject.SetActive(enable);
	}

	public void EnableSpawnContainter(bool enable)
	{
		m_spawnContainer.SetActive(enable);
	}
}
