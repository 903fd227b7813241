/*
 * Base behaviour for one level tile in the level-select grid. Configure records the world and
 * level, shows the level number, reads the level's state from LevelManager and, when all levels
 * have been unlocked, lifts any non-completed level to UNLOCKED. SetState maps that state to one
 * of three empty virtual hooks that subclasses override. It runs after each Configure and again on
 * each OnEnable, so a reactivated tile reapplies its look.
 */
using Core.Utils;
using UnityEngine;

public class LevelSelectCellBase : RequestBaseBehaviour
{
    [SerializeField] protected UnityEngine.UI.Text m_levelNumber;

    [SerializeField] protected UI.UIAnimator m_anim;

    protected BucketProgress.LevelState m_levelState;
    protected int m_level;
    protected int m_worldIndex;
    protected bool m_hasUnlockedAllLevels;

    public enum CellState
    {
        LOCKED,
        UNLOCKED,
        COMPLETE,
        NUM
    }

    /**
     * Called by LevelSelect grid
     */
    virtual public void Configure(int worldIndex, int levelNumber, bool hasUnlockedAllLevels)
    {
        m_level = levelNumber;
        m_worldIndex = worldIndex;
        // Levels are zero-based internally, so level 0 is shown as "1".
        m_levelNumber.text = (m_level + 1).ToString();
        m_levelState = MonoSingleton<LevelManager>.Instance.GetLevelState(levelNumber);

        // If the player has purchased the all levels gift, all levels
        // that haven't been beaten should show as unlocked
        if (m_levelState != BucketProgress.LevelState.COMPLETED && hasUnlockedAllLevels)
        {
            m_levelState = BucketProgress.LevelState.UNLOCKED;
        }

        SetState();
    }

    virtual protected void SetState()
    {
        if (m_levelState == BucketProgress.LevelState.UNLOCKED)
        {
            SetUnlocked();
        }
        else if (m_levelState == BucketProgress.LevelState.COMPLETED)
        {
            SetComplete();
        }
        else
        {
            // Any other state, including AVAILABLE_LOCKED, falls through to SetLocked here.
            SetLocked();
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        SetState();
    }

    virtual public void OnPressed()
    {
    }

    virtual protected void SetLocked()
    {
    }

    virtual protected void SetUnlocked()
    {
    }

    virtual protected void SetComplete()
    {
    }
}
