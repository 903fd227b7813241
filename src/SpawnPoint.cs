/*
 * Marker for the point where play starts on a track. It stores the track index and start
 * direction, switches between On and Off animations, and places a direction arrow. Init resets the
 * direction to forward and, for an invisible point, disables every child sprite renderer. The same
 * visibility flag decides whether the arrow shows each time SetArrowPosition runs.
 */
using UnityEngine;

public class SpawnPoint : MonoBehaviour
{
    [SerializeField] private UI.UIAnimator m_animator;
    [SerializeField] private GameObject m_arrow;

    private const string ANIM_START = "Start";
    private const string ANIM_ON = "On";
    private const string ANIM_OFF = "Off";

    private int m_trackIndex;
    private bool m_visible;
    private bool m_startsForward = true;

    public void Init(int trackIndex, bool isVisible)
    {
        m_trackIndex = trackIndex;
        // Init always resets the direction to forward; SetStartsForward can change it afterwards.
        m_startsForward = true;
        m_visible = isVisible;

        if (!isVisible)
        {
            var sprites = GetComponentsInChildren<SpriteRenderer>();

            for (int i = 0; i < sprites.Length; i++)
            {
                sprites[i].enabled = false;
            }
        }
    }

    public void SetArrowVisible(bool visible)
    {
        m_arrow.SetActive(visible);
    }

    public void SetStartsForward(bool startsForward)
    {
        m_startsForward = startsForward;
    }

    public bool GetStartsForward()
    {
        return m_startsForward;
    }

    public void SetOn(bool turnOn)
    {
        m_animator.PlayAnimation(turnOn ? ANIM_ON : ANIM_OFF);
    }

    public int GetTrackIndex()
    {
        return m_trackIndex;
    }

    public void SetArrowPosition(Vector3 position, Vector3 direction)
    {
        // Force set inactive, in the case of re-entering a level
        m_arrow.SetActive(m_visible);

        m_arrow.transform.position = position;

        // Rotate the arrow to the same angle
        float angle = Vector3.SignedAngle(Vector3.left, direction, Vector3.forward);
        m_arrow.transform.eulerAngles = Vector3.forward * angle;
    }
}
