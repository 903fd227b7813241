/*
 * Level tile for a world's special level, labelled with the world index instead of a level number.
 * It replaces the base state mapping with RefreshAppearance, which adds an AVAILABLE_LOCKED look.
 * For every state except COMPLETED, it shows a prize badge when CanGiveAwayFreePrize finds items
 * still to unlock. Pressing an unlocked or completed tile starts the level. Pressing an
 * available-locked tile opens a popup whose callback, UnlockSpecialLevel, saves the unlock,
 * refreshes the tile and starts the level.
 */
using Core.Analytics;
using Core.Audio;
using UnityEngine;
using Core.XP;
using Core.Utils;
using Core.Localisation;

public class SpecialLevelCell : LevelSelectCellBase
{
    [SerializeField] private UnityEngine.GameObject m_specialPrizeGO;
    [SerializeField] private UnityEngine.UI.Text m_specialPrizeText;

    private UI.Popups.SpecialLevelPopUp m_specialLevelPopUp;

    private const string ANIM_SPECIALCOMPLETE = "SpecialComplete";
    private const string ANIM_SPECIALLOCKED = "SpecialLocked";
    private const string ANIM_SPECIALUNLOCKED = "SpecialUnlocked";
    private const string ANIM_SPECIALUNLOCKING = "SpecialUnlocking";
    private const string ANIM_SPECIALLOCKEDAVAILABLE = "SpecialLockedAvailable";

    public override void Configure(int worldIndex, int levelNumber, bool hasUnlockedAllLevles)
    {
        base.Configure(worldIndex, levelNumber, hasUnlockedAllLevles);

        // This overwrites the text that the base Configure set, so the label shows the world index
        // rather than the one-based level number.
        m_levelNumber.text = worldIndex.ToString();
    }

    protected override void SetState()
    {
        // States go straight to RefreshAppearance, so AVAILABLE_LOCKED gets its own animation
        // instead of falling into SetLocked as in the base class.
        RefreshAppearance();
    }

    private bool CanGiveAwayFreePrize()
    {
        LooperServerObject.LooperGameSettings gameSettings = LooperGameSettingsManager.Instance.GetGameSettings();

        // Rarer items take priority. If any items of the configured give-away rarities remain, the
        // badge names them. Otherwise, any item still locked selects the common text. Once every
        // item is unlocked, it returns false and the badge is hidden. The label text is set as a
        // side effect of the check.
        int numOfRareAndLegendary = MonoSingleton<XPManager>.Instance.GetNumOfItemsInRarityLeftToUnlock(gameSettings.specialLevelGiveAwayRarityCodes);
        if (numOfRareAndLegendary > 0)
        {
            m_specialPrizeText.text = TextManager.Get("SpecialLevelCell.RareOrLegendary");
            return true;
        }
        else if (!MonoSingleton<XPManager>.Instance.HasUnlockedAllItems())
        {
            m_specialPrizeText.text = TextManager.Get("SpecialLevelCell.Common");
            return true;
        }
        return false;
    }

    private void RefreshAppearance()
    {
        switch (m_levelState)
        {
            case BucketProgress.LevelState.AVAILABLE_LOCKED:
                SetLockedAvailable();
                break;
            case BucketProgress.LevelState.UNLOCKED:
                SetUnlocked();
                break;
            case BucketProgress.LevelState.LOCKED:
                SetLocked();
                break;
            case BucketProgress.LevelState.COMPLETED:
                SetComplete();
                break;
            default:
                SetLocked();
                break;
        }
    }

    protected override void SetLocked()
    {
        // As in the normal cell, animations are skipped while the tile is inactive and reapplied
        // by OnEnable.
        if (m_anim != null && gameObject.activeInHierarchy)
        {
            m_anim.PlayAnimation(ANIM_SPECIALLOCKED);
        }
        m_specialPrizeGO.SetActive(CanGiveAwayFreePrize());
    }

    protected void SetLockedAvailable()
    {
        if (m_anim != null && gameObject.activeInHierarchy)
        {
            m_anim.PlayAnimation(ANIM_SPECIALLOCKEDAVAILABLE);
        }
        m_specialPrizeGO.SetActive(CanGiveAwayFreePrize());
    }

    protected override void SetUnlocked()
    {
        if (m_anim != null && gameObject.activeInHierarchy)
        {
            m_anim.PlayAnimation(ANIM_SPECIALUNLOCKED);
        }
        m_specialPrizeGO.SetActive(CanGiveAwayFreePrize());
    }

    protected override void SetComplete()
    {
        if (m_anim != null && gameObject.activeInHierarchy)
        {
            m_anim.PlayAnimation(ANIM_SPECIALCOMPLETE);
        }
        // A completed special level never shows the prize badge.
        m_specialPrizeGO.SetActive(false);
    }

    /**
     * Called by UI via button press
     */
    public override void OnPressed()
    {
        if (m_levelState == BucketProgress.LevelState.UNLOCKED || m_levelState == BucketProgress.LevelState.COMPLETED)
        {
            PlayLevel();
        }
        else if (m_levelState == BucketProgress.LevelState.AVAILABLE_LOCKED)
        {
            // A popup opens only while no stored popup reference exists, so repeated presses do
            // not stack popups.
            if (m_specialLevelPopUp == null)
            {
                m_specialLevelPopUp = PopupBase.ShowPopup<UI.Popups.SpecialLevelPopUp>("Prefabs/Popups/PopUpSpecialLevel", UnlockSpecialLevel);
                m_specialLevelPopUp.Init(m_worldIndex);
            }
        }
    }

    /// <summary>
    /// The code argument is ignored; each call saves the unlock and launches the level.
    /// </summary>
    public void UnlockSpecialLevel(int code)
    {
        // Save data to show the level is unlock as completed
        LooperSaveManager.SetSpecialLevelAvailableUnLocked(m_level);

        // The state is also set locally, so RefreshAppearance can show the unlocked look without
        // reconfiguring the tile.
        m_levelState = BucketProgress.LevelState.UNLOCKED;

        // Update specially centre button accordingly
        RefreshAppearance();

        PlayLevel();
    }

    private void PlayLevel()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);

        GameplayScreen screen = (GameplayScreen)LooperScreenManager.PushScreen(LooperScreenManager.Screen.GAME_SCREEN);
        LooperServerObject.Level level = MonoSingleton<LevelManager>.Instance.GetLevel(m_level);
        // Passing true marks this as a special-level launch, where the normal cell passes false.
        screen.Configure(m_level, level, true);
    }
}
