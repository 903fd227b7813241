/*
 * Runs one play session of a level as a screen: it builds a level object, tracks ball spawns
 * through GameEvents and either counts down to a win or ends on a collision. After a win it awards
 * XP, saves progress and routes the player onward through interstitials. Awake creates the level
 * and subscribes to events, and OnDestroy removes them. Configure must run before play to reset
 * the shared flags m_gameOver and m_complete, which gate the loss handler, the countdown and the
 * pause logic. While a special-level reward coroutine is pending, the win-screen buttons do
 * nothing.
 */
using System.Collections;
using System.Collections.Generic;
using Evrario.Market;
using EvrarioObjects;
using LooperServerObject;
using UI.Popups;
using UnityEngine;
using UnityEngine.UI;
using Core.Analytics;
using Analytics = Core.Analytics;
using Core.Audio;
using Core.Localisation;
using Core.Utils;
using Core.XP;
using UI;
using System;

public class GameplayScreen : XPBarScreen
{
	[SerializeField] private GameObject m_prefabLevel;
	/// <summary>
	/// One indicator widget per spawn slot, filled in order by HandleBallAdded, so its length must
	/// cover every BallAdded event a level can raise.
	/// </summary>
	[SerializeField] private BallWidget[] m_ballSpawns;
	[SerializeField] private Text m_levelNumberUI;
	[SerializeField] private Text m_countDownUI;
	[SerializeField] private GameObject m_pauseUI;
	[SerializeField] private GameObject m_pauseButton;
	[SerializeField] private GameObject m_gameOverUI;
	[SerializeField] private GameObject m_levelCompleteUI;
	[SerializeField] private GameObject m_ballPillUI;
	[SerializeField] private GameObject m_nextLevelUI;
	[SerializeField] private DoubleXPButton m_doubleXPButton;
	[SerializeField] private TimeScaleIndependentAnimation m_audioToggleAnimator;
	[SerializeField] private TimeScaleIndependentAnimation m_hapticToggleAnimator;
	[SerializeField] private Text xpGainedText;
	[SerializeField] private UI.Screen m_rewardScreen;
	[SerializeField] private LoadingSpinnerWidget m_loadingSpinnerModel;
	[SerializeField] private Transform m_loadingSpinnerContainer;
	
	/// <summary>
	/// The helper buttons pack stays wherever the scene places it unless the server settings ask
	/// for it on top, in which case Awake reparents it to container B.
	/// </summary>
	[SerializeField] private Transform m_helperButtonsContainerA;
	[SerializeField] private Transform m_helperButtonsContainerB;
	[SerializeField] private Transform m_helperButtonsPack;

	private LoadingSpinnerWidget m_loadingSpinner;

	/// <summary>
	/// Several of these share the same clip name, so changing one key does not change the others.
	/// </summary>
	private const string SFX_NEXT		= "MENU_START";
	private const string SFX_RETRY		= "MENU_SELECT";
	private const string SFX_HOME		= "MENU_BACK";
	private const string SFX_CONTINUE	= "MENU_SELECT";
	private const string SFX_SELECT		= "MENU_SELECT";

	private Level m_level;
	private LooperServerObject.Level m_levelServer;
	private int m_levelNumber;
	/// <summary>
	/// Index of the next spawn widget to fill, and the value reported as "last_beat" in
	/// SendGameOverEvent.
	/// </summary>
	private int m_ballsSpawned;
	/// <summary>
	/// Seconds left in the win countdown. Configure resets it to 3.
	/// </summary>
	private int m_countDown = 3;
	private bool m_gameOver;
	private bool m_complete;

	private bool m_isCurrentLevelSpecial;
	
	private long m_gamePlayStartTime;
	private long m_gamePlayFinishTime;

	/// <summary>
	/// Non-null while a special-level reward is waiting to be shown. The win buttons and
	/// OnCustomisePressed return early while it is set.
	/// </summary>
	private Coroutine m_specialLevelCoroutine;
	
	protected override void Awake()
	{
		base.Awake();
		
		// Stamped only once, when this screen instance wakes. Every "time" value reported from
		// this instance is measured from here.
		m_gamePlayStartTime = Core.Utils.Date.GetEpochTimeMills();

		// Each subscription is matched by a removal in OnDestroy. Without those removals, events
		// would still reach a destroyed screen.
		GameEvents.BallsCollided += HandleBallsCollided;
		GameEvents.LastBallAdded += HandleLastBallAdded;
		GameEvents.BallAdded += HandleBallAdded;
		GameEvents.HelpingHandActivated += HandleHelpingHandActivated;
		GameEvents.LevelsUpdated += HandleLevelsUpdated;
		GameEvents.LevelLoading += HandleLevelLoading;

		// The level is instantiated as a separate object, so it has to be destroyed explicitly,
		// which OnDestroy, Home and NextLevel do.
		var level = Instantiate(m_prefabLevel);
		m_level = level.GetComponent<Level>();
		
		if ( m_loadingSpinner == null )
		{
			m_loadingSpinner = Instantiate(m_loadingSpinnerModel, m_loadingSpinnerContainer);
		}
		// The spinner stays up until HandleLevelLoading receives false.
		m_loadingSpinner.RequestSent();
		
		
		LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
		if (gameSettings.gameVideoRewards.appearOnTop)
		{
			m_helperButtonsPack.SetParent(m_helperButtonsContainerB, false);
		}
	}

	void HandleLevelLoading(bool loading)
	{
		// Only the end of loading matters here. A true value leaves the spinner as it is.
		if(loading == false){
			m_loadingSpinner.RequestReceived(false);
		}
	}

	protected override void Start()
	{
		base.Start();
		
		HideXPBar(true);
		
		// Music volume is binary: full when audio is enabled, silent otherwise.
		m_level.SetMusicVolume(AudioManager.Instance.AudioEnabled ? 1.0f : 0.0f );
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		GameEvents.BallsCollided -= HandleBallsCollided;
		GameEvents.LastBallAdded -= HandleLastBallAdded;
		GameEvents.BallAdded -= HandleBallAdded;
		GameEvents.HelpingHandActivated -= HandleHelpingHandActivated;
		GameEvents.LevelsUpdated -= HandleLevelsUpdated;
		GameEvents.LevelLoading -= HandleLevelLoading;
		
		// Home and NextLevel destroy the level's object without clearing the field. Unity's
		// overloaded equality makes a destroyed object compare equal to null, so the object is not
		// destroyed twice.
		if (m_level != null)
		{
			Destroy(m_level.gameObject);
			m_level = null;
		}
	}

	/// <summary>
	/// The track and balls are hidden whenever this screen is disabled and shown again in OnEnable.
	/// </summary>
	protected override void OnDisable()
	{
		base.OnDisable();
		m_level.EnableTrackAndBalls(false);
		m_level.EnableSpawnContainter(false);
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		m_level.EnableTrackAndBalls(true);
		// The spawn container is re-enabled only if the level was not already won, so no new balls
		// can be spawned after completion.
		m_level.EnableSpawnContainter(!m_complete);
	}

	/// <summary>
	/// Marks the last helpingHandCount slots among the active spawn points as invalid. For example,
	/// with 6 spawn points and a count of 2, the slots at indices 5 and 4 are invalidated. The
	/// count must not exceed the number of spawn points.
	/// </summary>
	private void HandleHelpingHandActivated()
	{
		AudioManager.Instance.PlayOneShot(AudioClips.HELPING_HAND_REMOVES, 2);
		
		int maxBalls = m_level.GetNumSpawnPoints();
		int helpingHandCount = VideoRewards.GetHelpingHandCount(m_levelNumber);
		for(int i = 1 ; i <= helpingHandCount ; i ++)
		{
			m_ballSpawns[maxBalls - i].SetInvalid();
		}
	}

	private void HandleLevelsUpdated()
	{
	}

	/// <summary>
	/// Each toggle animation ends with a callback that plays the matching resting state, leaving
	/// the button showing the final setting.
	/// </summary>
	public void ToggleAudio()
	{
		if (AudioManager.Instance.AudioEnabled)
		{
			AudioManager.Instance.PlayOneShot(AudioClips.MENU_TOGGLE_OFF, 2);
			AudioManager.Instance.SetAudioEnable(false);
			m_audioToggleAnimator.Play("AudioOnToOff", ToggleAudioOffAnimFinished);
		}
		else
		{
			AudioManager.Instance.PlayOneShot(AudioClips.MENU_TOGGLE_ON, 2);
			AudioManager.Instance.SetAudioEnable(true);
			m_audioToggleAnimator.Play("AudioOffToOn", ToggleAudioOnAnimFinished);
		}

		// Re-read after the toggle, so the music follows the new setting.
		m_level.SetMusicVolume(AudioManager.Instance.AudioEnabled ? 1.0f : 0.0f );
	}

	private void ToggleAudioOffAnimFinished()
	{
		m_audioToggleAnimator.Play("AudioOff");
	}

	private void ToggleAudioOnAnimFinished()
	{
		m_audioToggleAnimator.Play("AudioOn");
	}

	/// <summary>
	/// Called in pairs around interstitials. Unsilencing calls UpdateChannels rather than forcing
	/// sound on.
	/// </summary>
	public void SilenceGameAudio(bool silence)
	{
		if (silence)
		{
			AudioManager.Instance.MuteForAds();
			m_level.EnableAudioSources(false);
		}
		else
		{
			AudioManager.Instance.UpdateChannels();
			m_level.EnableAudioSources(true);
		}
	}

	public void OnHapticPressed()
	{
		// The setting is flipped first and then read back, so the branch acts on the new state.
		// The selection haptic fires only when haptics are turned on.
		HapticFeedbackManager.Instance.SetHapticEnable(!HapticFeedbackManager.Instance.HapticEnabled);
		if (HapticFeedbackManager.Instance.HapticEnabled)
		{
			HapticFeedbackManager.SELECTION_HAPTIC.Trigger();

			AudioManager.Instance.PlayOneShot(AudioClips.MENU_TOGGLE_ON, 2);
			m_hapticToggleAnimator.Play("HapticOffToOn", ToggleHapticOnAnimFinished);
		}
		else
		{
			AudioManager.Instance.PlayOneShot(AudioClips.MENU_TOGGLE_OFF, 2);
			m_hapticToggleAnimator.Play("HapticOnToOff", ToggleHapticOffAnimFinished);
		}
	}

	private void ToggleHapticOffAnimFinished()
	{
		m_hapticToggleAnimator.Play("HapticOff");
	}

	private void ToggleHapticOnAnimFinished()
	{
		m_hapticToggleAnimator.Play("HapticOn");
	}
	
	private void SetHapticButtonState()
	{
		bool hapticEnabled = HapticFeedbackManager.Instance.HapticEnabled;
		if (hapticEnabled)
		{
			m_hapticToggleAnimator.Play("HapticOn");
		}
		else
		{
			m_hapticToggleAnimator.Play("HapticOff");
		}
	}

	/// <summary>
	/// The time scale is set to 0 to freeze play. The toggles use time-scale-independent
	/// animations, so they still animate while paused.
	/// </summary>
	private void ShowPauseMenu()
	{
		m_pauseUI.SetActive(true);
		SetTimeScale(0);

		AudioManager.Instance.PlayOneShot(AudioClips.AUDIO_SFX_POPUP_APPEARS,2);

		if (AudioManager.Instance.AudioEnabled)
		{
			m_audioToggleAnimator.Play("AudioOn");
		}
		else
		{
			m_audioToggleAnimator.Play("AudioOff");
		}

		// On devices without haptic support, the haptic toggle is hidden instead of being set to a
		// state.
		if (HapticFeedbackManager.Instance.DeviceSupportsHaptic())
		{
			SetHapticButtonState();
		}
		else
		{
			m_hapticToggleAnimator.gameObject.SetActive(false);
		}
	}

	public void HandleBallsCollided()
	{
		// Only the first collision of an unfinished level counts. Collisions after a loss or a win
		// are ignored.
		if(m_complete || m_gameOver){ return; }
		
		// The finish time is stamped here for losses, in CountDown for wins and on leaving from the
		// pause menu. SendGameOverEvent subtracts the start time from it to report "time".
		m_gamePlayFinishTime = Core.Utils.Date.GetEpochTimeMills();
		
		//Log timesLevelFailed for analytics.
		var timesLevelFailed = SaveDataManager.GetInt("times_level_failed", m_levelNumber.ToString(), 0);
		SaveDataManager.SetInt("times_level_failed", m_levelNumber.ToString(), timesLevelFailed + 1);

		m_gameOver = true;
		m_countDownUI.gameObject.SetActive(false);
		
		// This stops every coroutine on this component, including a running CountDown, so a loss
		// during the countdown can never turn into a win.
		StopAllCoroutines();
		StartCoroutine(DelayedGameOverScreen());
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so the delay stalls while the time scale is 0.
	/// </summary>
	public IEnumerator DelayedGameOverScreen()
	{
		LooperServerObject.LooperGameSettings settings = LooperGameSettingsManager.Instance.GetGameSettings();
		yield return new WaitForSeconds(settings.gameOverDelay);
		CreateLevelFailedPopup();
	}

	private void CreateLevelFailedPopup()
	{
		LevelFailedPopUp ui = PopupBase.ShowPopup<LevelFailedPopUp>("Prefabs/Popups/LevelFailed");
		// ShowPopup can return null, in which case the popup is not initialised.
		if(ui != null){
			ui.Init(this);
		}
		
		// Try show special offer
		SpecialOfferManager.Instance.TryShowSpecialOfferAtLocation("location_level_lose_screen", true);
	}

	/// <summary>
	/// Fired after the final ball is placed. The player must then survive the countdown for the
	/// level to count as won.
	/// </summary>
	public void HandleLastBallAdded()
	{
		m_countDownUI.gameObject.SetActive(true);
		StartCoroutine(CountDown());

		if (SlowDeviceCheck.IsCheckNeeded())
		{
			SlowDeviceCheck.StartCheck(ScreenManager.Instance);
		}
	}

	public void HandleBallAdded()
	{
		// Fills the widget at the current count before incrementing it. The first ball fills index
		// 0.
		m_ballSpawns[m_ballsSpawned].SetFilled();
		m_ballsSpawned++;
		
		AudioManager.Instance.PlayOneShot(AudioClips.INGAME_SPAWN_BEAT, 2);
	}

	/// <summary>
	/// Starting from 3, it shows 3, waits one second, shows 2, waits, shows 1, waits, then reaches
	/// 0 and runs the win block. That makes three beeps and about three seconds of play. A loss
	/// sets m_gameOver and stops this coroutine before it reaches 0.
	/// </summary>
	private IEnumerator CountDown()
	{
		while (m_countDown > 0 && !m_gameOver)
		{
			m_countDownUI.text = m_countDown.ToString();
			AudioManager.Instance.PlayOneShot(AudioClips.INGAME_COUNTDOWN_BEEP, 2);
			yield return new WaitForSeconds(1);

			m_countDown--;
			if (m_countDown == 0 && !m_gameOver)
			{
				m_gamePlayFinishTime = Core.Utils.Date.GetEpochTimeMills();
				
				// Setting m_complete here also makes later collisions, app pauses and OnEnable
				// ignore gameplay.
				m_levelCompleteUI.SetActive(true);
				m_ballPillUI.SetActive(false);
				m_countDownUI.gameObject.SetActive(false);

				m_complete = true;

				LevelManager.Instance.PlayWinSFX();
				GameEvents.SendLevelCompletedEvent();

				TryShowRateUs();
				HideXPBar(false);
				//Calling TryGiveXP this frame the Looper LevelCompleteUI is active means the Summary UI doesn't appear nice and center. 
				//Waiting for 1 frame fixes this.
				StartCoroutine(OneFrameDelayedXP());

				m_levelNumberUI.gameObject.SetActive(false);
				if (m_pauseButton != null)
				{
					m_pauseButton.SetActive(false);
				}
				
				// Try show special offer
				SpecialOfferManager.Instance.TryShowSpecialOfferAtLocation("location_level_win_screen", false);
			}
		}
	}

	/// <summary>
	/// TryGiveXP runs before SaveProgress, so its HasCompletedLevelPreviously check sees the state
	/// from before this win is recorded.
	/// </summary>
	private IEnumerator OneFrameDelayedXP()
	{
		yield return null;
		TryGiveXP();
		SaveProgress();	
	}

	/// <summary>
	/// Returns true only when XP was actually granted. That requires a level that is not special,
	/// items still left to unlock, no previous completion and a positive reward. Otherwise the XP
	/// text is left hidden or unchanged.
	/// </summary>
	private bool TryGiveXP()
	{
		if (XPManager.Instance.HasUnlockedAllItems() || m_isCurrentLevelSpecial)
		{
			xpGainedText.gameObject.SetActive(false);
			return false;
		}
		
		if (!LevelManager.Instance.HasCompletedLevelPreviously(m_levelNumber))
		{
			int xpReward = LevelManager.Instance.GetXPForCurrentLevel();
			if (xpReward > 0)
			{
				m_doubleXPButton.Config(xpReward, OnDoubleXPPressed);
				xpGainedText.gameObject.SetActive(true);
				xpGainedText.text = string.Format(TextManager.Get("Generic.AddXP"),xpReward);
				XPManager.Instance.GiveXP(xpReward);
				return true;
			}
		}
		
		return false;
	}

	private void OnDoubleXPPressed()
	{
	}

	/// <summary>
	/// Special levels give their reward and set their own completion flag, while normal levels are
	/// recorded through LevelManager. GiveSpecialLevelReward runs before the level is marked
	/// complete.
	/// </summary>
	private void SaveProgress()
	{
		if (m_isCurrentLevelSpecial)
		{
			GiveSpecialLevelReward();
			LooperSaveManager.SetSpecialLevelComplete(m_levelNumber);
		}
		else
		{
			LevelManager.Instance.CompletedLevel(m_levelNumber);
		}

		// If the following level is special, it is stored as available but locked and also
		// unlocked in LevelManager, so the level-select screen can play its unlock.
		if (IsNextLevelSpecial())
		{
			LooperSaveManager.SetSpecialLevelAvailableLocked(m_levelNumber + 1);
			LevelManager.Instance.SetNextLevelUnlocked(m_levelNumber + 1);
		}
	}

	private bool IsNextLevelSpecial()
	{
		return LevelManager.Instance.IsLevelSpecial(m_levelNumber + 1);
	}
	private void TryShowRateUs()
	{
		// Keeps a persistent count of won levels and passes the new total to the menu observer,
		// which decides what to trigger.
		int completedChallenges = SaveDataManager.GetInt("challenges_beaten", 0);
		completedChallenges++;
		SaveDataManager.SetInt("challenges_beaten", completedChallenges);

		MenuObserver.Instance.FireTrigger(MenuObserver.Triggers.COMPLETED_CHALLENGE, completedChallenges);
	}

	public void Configure(int levelNumber, LooperServerObject.Level level, bool specialLevel)
	{
		m_levelNumberUI.gameObject.SetActive(true);
		// Level numbers are zero-based internally. For example, a levelNumber of 4 is displayed as
		// level 5.
		m_levelNumberUI.text = String.Format(TextManager.Get("GameplayScreen.Level"),(levelNumber+1).ToString());
		if (m_pauseButton != null)
		{
			m_pauseButton.SetActive(true);
		}
		m_levelNumber = levelNumber;
		m_levelServer = level;
		m_isCurrentLevelSpecial = specialLevel;
		m_level.Init(m_levelServer);

		int numSpawnPoints = m_level.GetNumSpawnPoints();

		// For example, with 8 widgets, 5 spawn points and 1 helping hand, indices 0 to 4 are
		// enabled and index 4 is invalid. Indices 5 to 7 are disabled and also marked invalid,
		// because the check covers every index from numSpawnPoints minus the count upward.
		for (int i = 0; i < m_ballSpawns.Length; i++)
		{
			m_ballSpawns[i].SetEnabled(i < numSpawnPoints);
			m_ballSpawns[i].SetEmpty();

			int helpingHandCount = VideoRewards.GetHelpingHandCount(m_levelNumber);
			if ( i >= numSpawnPoints - helpingHandCount)
			{
				m_ballSpawns[i].SetInvalid();
			}	
		}

		m_pauseUI.SetActive(false);
		m_gameOverUI.SetActive(false);
		m_countDownUI.gameObject.SetActive(false);
		m_levelCompleteUI.SetActive(false);
		m_ballPillUI.SetActive(true);

		m_ballsSpawned = 0;
		m_countDown = 3;
		m_gameOver = false;
		m_complete = false;

		// The next-level button is hidden when no next level exists or when this is the last
		// standard level in its world. The first child of its parent is then moved to the end of
		// the sibling order.
		if(!LevelManager.Instance.IsLevelValid(levelNumber+1) ||
			LevelManager.Instance.IsLevelIndexLastStandardLevelInWorld(levelNumber)){
            m_nextLevelUI.SetActive(false);

			m_nextLevelUI.transform.parent.GetChild(0).SetAsLastSibling();
        }
		
		GameEvents.SendLevelStartedEvent();

		HideXPBar(true);
	}

	public void OnPausePressed()
	{
		ShowPauseMenu();
	}

	public void OnScreenPressed()
	{
		m_level.Spawn();
	}

	public int GetLevelNumber()
	{
		return m_levelNumber;
	}

	private void SetUpLevel(int levelNum)
	{
		// Replaces the current screen with a game screen and configures that returned instance,
		// not this one, for the requested level.
		GameplayScreen gameplayScreen =	(GameplayScreen)LooperScreenManager.ReplaceScreen(LooperScreenManager.Screen.GAME_SCREEN);
		LooperServerObject.Level level = LevelManager.Instance.GetLevel(levelNum);
		bool isSpecial = LevelManager.Instance.IsLevelSpecial(levelNum);

		gameplayScreen.Configure(levelNum, level, isSpecial);
	}
	
	public void Restart()
	{
		// The pause menu sets the time scale to 0, so it is restored before the level is rebuilt.
		SetTimeScale(1);
		AudioManager.Instance.PlayOneShot(SFX_SELECT, 2);
		SetUpLevel(m_levelNumber);
	}

	public void Home()
	{
		// All navigation waits until the XP bar animation has been interrupted and its callback
		// runs.
		m_XPBarGO.InterruptBar( () =>
		{
			SetTimeScale(1);

			
			AudioManager.Instance.PlayOneShot(SFX_HOME, 2);
			

			if (IsNextLevelSpecial())
			{
				LevelSelectScreenLooper levelSelectScreen;
				// If an earlier screen is on the stack, Home pops back to it. Otherwise it
				// replaces this screen with level select, or with the start screen when the next
				// level is not special.
				if (ScreenManager.Instance.GetScreenStackCount() > 1)
				{
					LooperScreenManager.PopScreen();
					UI.Screen currentScreen = ScreenManager.Instance.GetCurrentScreen();
					levelSelectScreen = currentScreen.GetComponent<LevelSelectScreenLooper>();
				}
				else
				{
					UI.Screen screenUI = LooperScreenManager.ReplaceScreen(LooperScreenManager.Screen.LEVEL_SELECT_SCREEN);
					levelSelectScreen = screenUI.GetComponent<LevelSelectScreenLooper>();
				}
				
				if (levelSelectScreen != null)
				{
					levelSelectScreen.SpecialLevelUnlock(m_levelNumber + 1);
				}
			}
			else
			{
				if (ScreenManager.Instance.GetScreenStackCount() > 1)
				{
					LooperScreenManager.PopScreen();
				}
				else
				{
					LooperScreenManager.ReplaceScreen(LooperScreenManager.Screen.START_SCREEN);
				}
			}

			Destroy(m_level.gameObject);
		}
		);
	}

	/// <summary>
	/// Leaving from the pause menu is reported as a failure and lowers the dynamic difficulty. The
	/// finish time is stamped here because no collision or countdown ended the level.
	/// </summary>
	public void Pause_OnHomePressed()
	{
		m_gamePlayFinishTime = Core.Utils.Date.GetEpochTimeMills();
		SendGameOverEvent("failed","pause","home");
		LooperSaveManager.DecreaseDynamicDifficulty();
		AudioManager.Instance.PlayOneShot(SFX_SELECT, 2);
		SilenceGameAudio(true);
		
		GameSettingsUtils.ShowGameInterstitial("pause_home", () => {
			SilenceGameAudio(false);
			Home();
		});
	}

	public void Win_OnHomePressed()
	{
		if (m_specialLevelCoroutine != null) // We must wait for the coroutine to complete before doing something else
		{
			return;
		}
		SendGameOverEvent("complete","complete","home");
		LooperSaveManager.IncreaseDynamicDifficulty();
		AudioManager.Instance.PlayOneShot(SFX_SELECT, 2);
		SilenceGameAudio(true);

		GameSettingsUtils.ShowGameInterstitial("you_win_home", () => {
			SilenceGameAudio(false);
			Home();
		});
	}

	public void Pause_OnRestartPressed()
	{
		m_gamePlayFinishTime = Core.Utils.Date.GetEpochTimeMills();
		SendGameOverEvent("failed","pause","retry");
		LooperSaveManager.DecreaseDynamicDifficulty();
		AudioManager.Instance.PlayOneShot(SFX_SELECT, 2);
		SilenceGameAudio(true);
		
		GameSettingsUtils.ShowGameInterstitial("pause_restart", () => {
			SilenceGameAudio(false);
			Restart();
		});

		// The failure count is updated right after the interstitial is requested, so it does not
		// wait for the ad's callback.
		var timesLevelFailed = SaveDataManager.GetInt("times_level_failed", m_levelNumber.ToString(), 0);
		SaveDataManager.SetInt("times_level_failed", m_levelNumber.ToString(), timesLevelFailed + 1);
	}

	public void Win_OnRestartPressed()
	{
		if (m_specialLevelCoroutine != null) // We must wait for the coroutine to complete before doing something else
		{
			return;
		}
		SendGameOverEvent("complete","complete","retry");
		AudioManager.Instance.PlayOneShot(SFX_SELECT, 2);

		m_XPBarGO.InterruptBar( () =>
		{
			SilenceGameAudio(true);
			GameSettingsUtils.ShowGameInterstitial("you_win_restart", () => {
				SilenceGameAudio(false);
				Restart();
			});
		}
		);
	}

	public void OnCustomisePressed()
	{
		if (m_specialLevelCoroutine != null) // We must wait for the coroutine to complete before doing something else
		{
			return;
		}
		
		m_XPBarGO.InterruptBar( () =>
		{
			Analytics.Dispatcher.SendEvent("cosmetics_pressed");
			AudioManager.Instance.PlayOneShot(SFX_SELECT, 2);
			m_level.EnableTrackAndBalls(false);
			m_level.EnableSpawnContainter(false);
			LooperScreenManager.PushScreen(LooperScreenManager.Screen.CUSTOMIZATION_SCREEN);
		}
		);
		
	}

	private void OnCustomiseClose()
	{
		m_level.EnableTrackAndBalls(true);
		m_level.EnableSpawnContainter(!m_complete);
	}

	public void OnContinuePressed()
	{
		SetTimeScale(1);
		AudioManager.Instance.PlayOneShot(SFX_CONTINUE, 2);
		m_pauseUI.SetActive(false);
	}

	/// <summary>
	/// A Unity message sent when the app is backgrounded. It opens the pause menu only during
	/// active play, not after a loss or a win.
	/// </summary>
	public void OnApplicationPause(bool paused)
	{
		if (paused && !m_gameOver && !m_complete) 
		{
			m_pauseUI.SetActive(true);
			SetTimeScale(0);
		}
	}
	
	public void OnSkipLevelPressed()
	{
		// The number is advanced on this instance and then passed to SetUpLevel, which configures
		// the replacement screen.
		m_levelNumber++;
		SetUpLevel(m_levelNumber);
	}

	private void SetTimeScale(float timeScale)
	{
		Time.timeScale = timeScale;
	}

	public void Win_OnNextLevelPressed()
	{
		if (m_specialLevelCoroutine != null) // We must wait for the coroutine to complete before doing something else
		{
			return;
		}
		AudioManager.Instance.PlayOneShot(SFX_SELECT, 2);

		m_XPBarGO.InterruptBar( () =>
		{
			SendGameOverEvent("complete","complete","next_level");
			SilenceGameAudio(true);
			GameSettingsUtils.ShowGameInterstitial("you_win_next_level", () => {
				SilenceGameAudio(false);
				NextLevel();
			});
		}
		);
	}

	/// <summary>
	/// If the next level is special, this returns to the screen below, which is expected to be
	/// level select, to show the unlock. Otherwise Restart rebuilds the screen with the incremented
	/// number.
	/// </summary>
	private void NextLevel()
	{
		AudioManager.Instance.PlayOneShot(SFX_NEXT, 2);
		LooperSaveManager.IncreaseDynamicDifficulty();
		if (IsNextLevelSpecial())
		{
			ScreenManager.Instance.PopScreen();
			LevelSelectScreenLooper levelSelectScreen = ScreenManager.Instance.GetCurrentScreen().GetComponent<LevelSelectScreenLooper>();
			if (levelSelectScreen != null)
			{
				levelSelectScreen.SpecialLevelUnlock(m_levelNumber + 1);
			}
			Destroy(m_level.gameObject);
		}
		else
		{
			m_levelNumber += 1;
			Restart();
		}
	}

	public void SendGameOverEvent(string status, string cause, string nextOption)
	{
		List<Analytics.Dispatcher.Param> Params = new List<Analytics.Dispatcher.Param>();
		LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();
		
		// A level with no beats array reports 0 total beats.
		int totalBeats = m_levelServer.beats != null ? m_levelServer.beats.Length : 0;
		// Speed defaults to the configured start speed and is replaced by the saved dynamic
		// difficulty only when that feature is active.
		float speed = gameSettings.dynamicDifficulty.startSpeed;
		if (gameSettings.dynamicDifficulty.active)
		{
			speed = SaveDataManager.GetFloat("dynamic_difficulty",speed);
		}
		BeatAccessor beatData = (BeatAccessor)InventoryItemThemeManager.Instance.GetCurrentlyEquippeditemFromCatagory("beat");

		// Milliseconds between the Awake stamp and the last finish stamp.
		var gameTime = m_gamePlayFinishTime - m_gamePlayStartTime;
		
		// "level_number" and the video-reward fields come from LevelManager's current level, while
		// "level_id" comes from the server level passed to Configure.
		int currentLevel = LevelManager.Instance.GetCurrentLevel();
		
		Params.Add(new Analytics.Dispatcher.Param("level_number", currentLevel));
		Params.Add(new Analytics.Dispatcher.Param("level_id", m_levelServer.objectID));
		Params.Add(new Analytics.Dispatcher.Param("total_beats", totalBeats));
		Params.Add(new Analytics.Dispatcher.Param("last_beat", m_ballsSpawned));
		Params.Add(new Analytics.Dispatcher.Param("status", status));
		Params.Add(new Analytics.Dispatcher.Param("speed", speed));
		Params.Add(new Analytics.Dispatcher.Param("beat_id", beatData.clientID));
		Params.Add(new Analytics.Dispatcher.Param("cause", cause));
		Params.Add(new Analytics.Dispatcher.Param("next_option", nextOption));
		Params.Add(new Analytics.Dispatcher.Param("xp_awarded", LevelManager.Instance.GetXPForCurrentLevel()));
		Params.Add(new Analytics.Dispatcher.Param("see_solution", VideoRewards.IsSolutionActive(currentLevel)));
		Params.Add(new Analytics.Dispatcher.Param("slow_down", VideoRewards.IsSlowDownActive(currentLevel)));
		Params.Add(new Analytics.Dispatcher.Param("helping_hand", VideoRewards.GetHelpingHandCount(currentLevel)));
		Params.Add(new Analytics.Dispatcher.Param("time", gameTime));
		
		Analytics.Dispatcher.SendEvent("looper_game_over_stats", Params.ToArray());
	}

	/// <summary>
	/// The reward is given on first completion only. An item from the configured rarities is
	/// preferred while any remain. Failing that, a random unlock is used if any items are still
	/// locked, and otherwise nothing is given.
	/// </summary>
	private void GiveSpecialLevelReward()
	{
		if (LevelManager.Instance.HasCompletedLevelPreviously(m_levelNumber))
		{
			return;
		}

		LooperServerObject.LooperGameSettings looperSettings = LooperGameSettingsManager.Instance.GetGameSettings();

		bool getItemWithRarity = false;
		bool giveItem = false;

		if (XPManager.Instance.GetNumOfItemsInRarityLeftToUnlock(looperSettings.specialLevelGiveAwayRarityCodes) > 0)
		{
			getItemWithRarity = true;
			giveItem = true;
		} 
		else if (!XPManager.Instance.HasUnlockedAllItems())
		{
			getItemWithRarity = false;
			giveItem = true;
		}

		if (giveItem)
		{
			m_specialLevelCoroutine = StartCoroutine(GiveSpecialLevelRewardAfterDelay(getItemWithRarity, looperSettings.specialLevelPrizeGiveAwayDelay));
		}
	}

	/// <summary>
	/// When the rarity path was not chosen, item stays null and is passed to the reward screen as
	/// null. The handle is cleared only after the screen is pushed, which releases the win buttons.
	/// </summary>
	private IEnumerator GiveSpecialLevelRewardAfterDelay(bool getItemWithRarity, float delay)
	{
		yield return new WaitForSeconds(delay);
		InventoryItem item = null;
		
		if (getItemWithRarity)
		{
			LooperServerObject.LooperGameSettings looperSettings = LooperGameSettingsManager.Instance.GetGameSettings();
			item = XPManager.Instance.GetItemBasedOnRarity(looperSettings.specialLevelGiveAwayRarityCodes);
		}

		UI.Screen rewardScreenUI = ScreenManager.Instance.PushScreen(m_rewardScreen);
		XPRewardScreen rewardScreen = rewardScreenUI.gameObject.GetComponent<XPRewardScreen>();
		rewardScreen.Config(RewardScreenClose, item);

		m_specialLevelCoroutine = null;
	}

	private void RewardScreenClose()
	{
		LooperScreenManager.PopScreen();
	}
}
