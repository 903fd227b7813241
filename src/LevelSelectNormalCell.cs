/*
 * Level tile for ordinary levels that plays a Locked, Unlocked or Complete animation for each
 * state and fills a raw image with the level's track picture. Configure first looks for a texture
 * bundled under Resources, named by a 64-bit hash of the image URL. It requests the image over the
 * network only when no texture is bundled and the URL is non-empty. Both paths end in
 * SetImageTexture, which fits the image inside m_idealSize while keeping its aspect ratio.
 * Pressing an unlocked or completed tile opens the gameplay screen for that level.
 */
using Core.Audio;
using UnityEngine;
using Core.XP;
using Core.Utils;

public class LevelSelectNormalCell : LevelSelectCellBase
{
    [SerializeField] private UnityEngine.UI.RawImage m_rawLevelImage;
    [SerializeField] private RectTransform m_idealSize;

    private const string ANIM_LOCKED = "Locked";
    private const string ANIM_UNLOCKED = "Unlocked";
    private const string ANIM_COMPLETE = "Complete";

    protected override void SetLocked()
    {
        base.SetLocked();
        // Animations play only while the tile is active in the hierarchy; otherwise the step is
        // skipped, and OnEnable reapplies the state later through the base SetState.
        if (m_anim != null && gameObject.activeInHierarchy)
        {
            m_anim.PlayAnimation(ANIM_LOCKED);
        }
    }

    /**
     * Called by LevelSelect grid
     */
    override public void Configure(int worldIndex, int levelNumber, bool hasUnlockedAllLevels)
    {
        // The base call sets m_levelState and plays the state animation before the image lookup
        // below.
        base.Configure(worldIndex, levelNumber, hasUnlockedAllLevels);

        // Cancels any request still pending for this tile, so a recycled tile does not receive an
        // earlier level's image.
        WebImage.CancelRequest(GetInstanceID().ToString());

        LooperServerObject.Level level = MonoSingleton<LevelManager>.Instance.GetLevel(levelNumber);
        if (level != null)
        {
            LooperServerObject.LevelBezierInfo bezierInfo = MonoSingleton<LevelManager>.Instance.GetLevelBezierInfo(level.levelResourceID);


            if (bezierInfo != null)
            {
                // The bundled file name is the hash of the full URL written as a decimal number,
                // so a texture shipped under BezierServerTracks matches the image at that URL.
                ulong hashInt = WebImage.GetHashCodeInt64("http://levels.example/" + bezierInfo.imageUrl);
                string textureName = hashInt.ToString();

                Texture2D texture = Resources.Load<Texture2D>("BezierServerTracks/" + textureName);
                if (texture != null)
                {
                    SetImageTexture(texture);
                }
                else if (!string.IsNullOrEmpty(bezierInfo.imageUrl))
                {
                    // The instance ID string is the request key, the same key cancelled above.
                    ImageRequest("http://levels.example/" + bezierInfo.imageUrl, ImageSuccessCallback, ImageFailedCallback, null, GetInstanceID().ToString());
                }
            }
        }
    }

    private void Scale()
    {
        float texWidth = m_rawLevelImage.mainTexture.width;
        float texHeight = m_rawLevelImage.mainTexture.height;
        // The aspect ratio is width over height, so a 200x100 texture gives 2.0.
        double imageAspectRatio = texWidth / texHeight;

        float rectWidth = m_idealSize.rect.width;
        float rectHeight = m_idealSize.rect.height;

        // The image is fitted to the rect height first. With a ratio of 2.0 and a 300x100 rect,
        // the width is 200, which fits, so the result is 200x100. With a 150x100 rect, 200 is too
        // wide, so the else branch gives 150x75.
        double scaledWidth = rectHeight * imageAspectRatio;

        if (scaledWidth <= rectWidth)
        {
            ResizeRect((float)scaledWidth, rectHeight);
        }
        else
        {
            // the scaling will be too wide, scale it to width instead
            double scaledHeight = rectWidth / imageAspectRatio;
            ResizeRect(rectWidth, (float)scaledHeight);
        }
    }

    private void ResizeRect(float width, float height)
    {
        RectTransform rect = m_rawLevelImage.transform.GetComponent<RectTransform>();
        rect.sizeDelta = new Vector2(width, height);
    }

    private void SetImageTexture(Texture2D texture)
    {
        m_rawLevelImage.texture = texture;
        Scale();
    }

    private void ImageSuccessCallback(WebImage.ServerImage serverImage)
    {
        SetImageTexture(serverImage.texture);
    }

    private void ImageFailedCallback(string error)
    {
    }

    protected override void SetUnlocked()
    {
        base.SetUnlocked();

        if (m_anim != null && gameObject.activeInHierarchy)
        {
            m_anim.PlayAnimation(ANIM_UNLOCKED);
        }
    }

    protected override void SetComplete()
    {
        base.SetComplete();

        if (m_anim != null && gameObject.activeInHierarchy)
        {
            m_anim.PlayAnimation(ANIM_COMPLETE);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    /**
     * Called by UI via button press
     */
    override public void OnPressed()
    {
        // Presses on locked tiles are ignored. The false passed to Configure distinguishes this
        // launch from the special-level cell, which passes true.
        if (m_levelState == BucketProgress.LevelState.UNLOCKED || m_levelState == BucketProgress.LevelState.COMPLETED)
        {
            MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);

            GameplayScreen screen = (GameplayScreen)LooperScreenManager.PushScreen(LooperScreenManager.Screen.GAME_SCREEN);
            LooperServerObject.Level level = MonoSingleton<LevelManager>.Instance.GetLevel(m_level);
            screen.Configure(m_level, level, false);
        }
    }
}
