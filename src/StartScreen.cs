/*
 * Home screen controller. On Start it hides purchase buttons for items already owned, tries the
 * boot cross-promotion interstitial, adds at most one cross-promotion element, and rescales the
 * ring particle effects to the canvas. Button handlers play a sound and then change screens, open
 * popups, or start the no-ads and all-levels purchases. The purchases check network reachability
 * first and show a no-connection popup when offline. Purchase callbacks and the settings popup's
 * close callback hide the matching buttons again, so the screen reflects purchases made while it
 * is open.
 */
using System.Collections.Generic;
using Core.Analytics;
using Core.Utils;
using EvrarioObjects;
using Core.Audio;
using Evrario.Market;
using Core.Ads;
using UI.Popups;
using Core.Localisation;
using UnityEngine;
using Evrario;

public class StartScreen : UI.Screen
{
    [SerializeField] private GameObject m_noAdsButton;
    [SerializeField] private GameObject m_allLevelsButton;
    [SerializeField] private GameObject m_title;

    [SerializeField] private GameObject m_crossPromoAmbientContainer;
    [SerializeField] private GameObject m_crossPromoAmbientModel;

    [SerializeField] private GameObject m_crossPromoFeatureContainer;
    [SerializeField] private GameObject m_crossPromoFeatureModel;

    [SerializeField] private ParticleSystem m_ringParticleSystem1;
    [SerializeField] private ParticleSystem m_ringParticleSystem2;
    
    public const string CROSS_PROMOLOCATION = "home_screen";
    public const string CROSS_PROMOLOCATION_FEATURE = "home_screen_feature";

    protected const string SFX_PRESSED_START = "AUDIO_SFX_PRESSED_START";

    protected override void Start()
    {
        base.Start();

        SetButtons();

        CrossPromotionInterstitialPopup.TryShowBootPromotionInterstitial();
        GenerateCrossPromotion();
        SetRingParticleSystemRadius();
    }

    /**
     * Set the RingParticleSystem so it is its original size (the inspector value)
     * no matter what the approximate size of the device's screen is
     */
    private void SetRingParticleSystemRadius() {

        // Get the parent canvas
        Transform curParent = transform;
        // The loop walks up from this screen, starting with itself, until it finds a GameObject
        // that carries a CanvasScaler.
        Transform canvasTransform = null;
        UnityEngine.UI.CanvasScaler scaler = null;

        do {
            var parentGO = curParent.gameObject;
            if ((scaler = parentGO.GetComponent<UnityEngine.UI.CanvasScaler>()) != null) {
                canvasTransform = curParent;
                break;
            }
            curParent = parentGO.transform.parent;
        } while (curParent != null);

        // No canvas found - return
        if (canvasTransform == null) {
            return;
        }

        // ratio = referenceHeight / currentScreenHeight
        float baseScreenHeight = scaler.referenceResolution.y;
        float ringRadius = m_ringParticleSystem1.shape.radius;
        float currentScreenHeight = ((RectTransform)canvasTransform).rect.height;
        // For example, with a reference height of 1920, a canvas rect height of 960 and an
        // inspector radius of 5, the radius becomes 5 * 1920 / 960 = 10. Both rings get the value
        // derived from the first ring's radius.
        float adjustedRingRadius = ringRadius * (baseScreenHeight / currentScreenHeight);

        // Apply the new radius
        var ringShapeModule = m_ringParticleSystem1.shape;
        // ShapeModule is a struct that writes through to its particle system, so setting radius on
        // the local copy changes the system itself.
        ringShapeModule.radius = adjustedRingRadius;

        var ring2ShapeModule = m_ringParticleSystem2.shape;
        ring2ShapeModule.radius = adjustedRingRadius;
    }

    private void SetButtons()
    {
        // The null checks allow a layout to leave out either button.
        if (MonoSingleton<LevelManager>.Instance.HasPurchasedAllLevels() && m_allLevelsButton != null)
        {
            m_allLevelsButton.SetActive(false);
        }

        if (MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds() && m_noAdsButton != null)
        {
            m_noAdsButton.SetActive(false);
        }
    }

    /**
     * Called by UI via button press
     */
    public void OnPlayPressed()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(SFX_PRESSED_START);
        LooperScreenManager.ReplaceScreen(LooperScreenManager.Screen.LEVEL_SELECT_SCREEN);
    }

    /**
     * Called by UI via button press
     */
    public void OnCustomisePressed()
    {
        Dispatcher.SendEvent("cosmetics_pressed");
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);
        LooperScreenManager.PushScreen(LooperScreenManager.Screen.CUSTOMIZATION_SCREEN);
    }

    private void GenerateCrossPromotion()
    {
        // The feature promotion takes precedence. The ambient promotion is considered only when
        // the feature cannot be shown or its prefab is unset.
        bool canShowFeature = MonoSingleton<CrossPromotionManager>.Instance.CanShowCrossPromotionAtLocation(CrossPromotionLocations.FEATURE);

        if (m_crossPromoFeatureModel != null && canShowFeature)
        {
            List<CrossPromotion.VisualDependency> dependancies = new List<CrossPromotion.VisualDependency>();
            // The feature element receives the title as a visual dependency with a false flag; the
            // ambient element below gets no dependency list.
            dependancies.Add(new CrossPromotion.VisualDependency(false, m_title));

            GameObject instance = Instantiate(m_crossPromoFeatureModel, m_crossPromoFeatureContainer.transform);
            instance.GetComponent<CrossPromotionAmbient>().Init(CrossPromotionLocations.FEATURE, CROSS_PROMOLOCATION_FEATURE, dependancies);
        }
        else
        {
            bool canShow = MonoSingleton<CrossPromotionManager>.Instance.CanShowCrossPromotionAtLocation(CrossPromotionLocations.AMBIENT);

            if (m_crossPromoAmbientModel != null && canShow)
            {
                GameObject instance = Instantiate(m_crossPromoAmbientModel, m_crossPromoAmbientContainer.transform);
                instance.GetComponent<CrossPromotionAmbient>().Init(CrossPromotionLocations.AMBIENT, CROSS_PROMOLOCATION);
            }
        }
    }

    /**
     * Called by UI via button press
     */
    public void OnSettingsPressed()
    {
        PopupBase.ShowPopup<SettingsPopUp>("Prefabs/Popups/PopUpSettings", OnSettingsClosed);
    }

    /**
    *   The settings popup has been closed, 
    *   update button visibility in case of change to subscription
    */
    public void OnSettingsClosed(int code)
    {
        SetButtons();
    }

    public void OnRateUsPressed()
    {
        PopupBase.ShowPopup<SettingsPopUp>("Prefabs/Popups/RateUsPopup", OnRateUsClosed);
    }

    public void OnRateUsClosed(int code)
    {
    }

    public void OnRemoveAdsPressed()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);

        // Reachability reports only whether a network route exists, so the purchase can still
        // return a non-success result, which NoAdsFinished ignores.
        bool connected = (Application.internetReachability != NetworkReachability.NotReachable);
        if (!connected)
        {
            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
        }
        else
        {
            Dispatcher.SendEvent("no_ads_pressed", "location", "StartScreen");
            MonoSingleton<ProductManager>.Instance.BuyNoAds(NoAdsFinished);
        }
    }

    private void NoAdsFinished(Product product, ProductManager.PurchaseResult result)
    {
        // Only a successful result changes anything. Ads are switched off through AdsManager
        // first, and the button is hidden only if ProductManager now reports the purchase.
        if (result == ProductManager.PurchaseResult.SUCCESS)
        {
            MonoSingleton<AdsManager>.Instance.OnPurchasedNoAds();
            if (MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds())
            {
                m_noAdsButton.SetActive(false);
            }
        }
    }

    /**
     * Called by UI via button press
     */
    public void OnAllLevelsPressed()
    {
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AudioClips.MENU_SELECT);

        // Unlike the no-ads press, this event is sent before the connectivity check, so it is
        // reported even when the device is offline.
        Dispatcher.SendEvent("all_levels_pressed");

        bool connected = (Application.internetReachability != NetworkReachability.NotReachable);
        if (!connected)
        {
            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
        }
        else
        {
            MonoSingleton<LevelManager>.Instance.BuyAllLevels(AllLevelsFinished);
        }
    }

    public void AllLevelsFinished(Product product, ProductManager.PurchaseResult result)
    {
        // The button is hidden only when the result is a success and LevelManager confirms the
        // purchase.
        if (result == ProductManager.PurchaseResult.SUCCESS)
        {
            if (MonoSingleton<LevelManager>.Instance.HasPurchasedAllLevels())
            {
                m_allLevelsButton.SetActive(false);
            }
        }
    }
}
