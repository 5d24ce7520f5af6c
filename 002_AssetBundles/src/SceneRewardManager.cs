/*
 * Runs the end-of-chapter reward screen. When enabled it reads the save state of the story in the
 * static storyHeader and credits the hard-currency reward. The reward differs for a first
 * completion and for a repeat. It then animates the currency and per-stat counters, shows or hides
 * environment layers by name, and queues backend sync requests. An intro tween ramps bloom up, and
 * Update then drives bloom from a candle alpha. The double-reward path runs from button to
 * confirmation popup to ad, then to backend request and popup. Each step is linked by string
 * events registered in OnEnable and removed in OnDisable, so the handlers only fire while the
 * screen is enabled.
 */
using TMPro;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Linq;

/// <summary>
/// Screen controller: storyHeader and stats must be filled in by the caller before this object is
/// enabled, since OnEnable reads them at once and OnDisable clears storyHeader.
/// </summary>
public class SceneRewardManager : MonoBehaviour
{
    /// <summary>
    /// Starts at alpha 0 in Awake and is faded to 1 over initialFadeTime by PlayIntroAnimation.
    /// </summary>
    public CanvasGroup canvasGroupUI2;
    
    /// <summary>
    /// Handled like canvasGroupUI2: hidden in Awake, faded in by the intro, killed in OnDestroy.
    /// </summary>
    public CanvasGroup canvasGroupUI3;
    
    /// <summary>
    /// Base delay for the reward labels: increment labels start after this delay and running totals
    /// after 1.5 times it, so a value of 1.0 shows "+N" at 1.0 s and the total at 1.5 s.
    /// </summary>
    public float statAnimationDelay = 1.0f;
    
    /// <summary>
    /// Searched by GameObject name in ShowHideLayer; names stored in save data must match these
    /// objects' names exactly.
    /// </summary>
    public List<StoryEnvironmentLayerManager> environmentLayers = new List<StoryEnvironmentLayerManager>();
    
    /// <summary>
    /// Hidden together with the stat's three labels when the stat is not yet unlocked for the
    /// current story and chapter.
    /// </summary>
    public GameObject stat0icon;
    
    public GameObject stat1icon;
    
    public GameObject stat2icon;
    
    public GameObject stat3icon;
    
    public GameObject stat4icon;
    
    public GameObject stat5icon;
    
    public GameObject stat6icon;

    /// <summary>
    /// Running total for stat 0; it starts at the pre-chapter value and is animated up by this
    /// chapter's delta.
    /// </summary>
    public TextMeshProUGUI textStat0Amount;

    public TextMeshProUGUI textStat1Amount;

    public TextMeshProUGUI textStat2Amount;

    public TextMeshProUGUI textStat3Amount;

    public TextMeshProUGUI textStat4Amount;

    public TextMeshProUGUI textStat5Amount;

    public TextMeshProUGUI textStat6Amount;

    /// <summary>
    /// Shows the account's hard-currency total, set instantly in OnEnable and then animated up by
    /// the chapter reward.
    /// </summary>
    public TextMeshProUGUI textHardCurrencyAmount;
    
    /// <summary>
    /// Shows "+delta" for stat 0; cleared to an empty string when the chapter changed the stat by
    /// zero.
    /// </summary>
    public TextMeshProUGUI textStat0Increment;

    public TextMeshProUGUI textStat1Increment;

    public TextMeshProUGUI textStat2Increment;

    public TextMeshProUGUI textStat3Increment;

    public TextMeshProUGUI textStat4Increment;

    public TextMeshProUGUI textStat5Increment;

    public TextMeshProUGUI textStat6Increment;

    /// <summary>
    /// Shows the hard-currency amount granted; CollectIncentReward overwrites it with base plus
    /// double-reward bonus.
    /// </summary>
    public TextMeshProUGUI textHardCurrencyIncrement;

    /// <summary>
    /// Localised stat name, built from an anthology-specific "statNlong" key.
    /// </summary>
    public TextMeshProUGUI textStat0;

    public TextMeshProUGUI textStat1;

    public TextMeshProUGUI textStat2;

    public TextMeshProUGUI textStat3;

    public TextMeshProUGUI textStat4;

    public TextMeshProUGUI textStat5;

    public TextMeshProUGUI textStat6;

    public TextMeshProUGUI textHardCurrency;
    
    /// <summary>
    /// Source of the bloom effect that the intro tween and Update both write to.
    /// </summary>
    public ImageEffectsSelector imageEffectsUI2;

    /// <summary>
    /// After the intro bloom tween completes, its alpha is added on top of maxBloomIntensity every
    /// frame.
    /// </summary>
    public AnimationCanvasGroupAlphaPreset candleEffectAlpha;

    /// <summary>
    /// Its parent, when named "PivotButton", is shifted horizontally in OnEnable; the button is
    /// hidden whenever no double reward is offered.
    /// </summary>
    public Button doubleRewardButton;

    /// <summary>
    /// Shown only while Account.Current.Experience is above zero, i.e. while the double-reward
    /// cooldown runs.
    /// </summary>
    public GameObject doubleRewardTimerBlock;
    
    public TextMeshProUGUI textDoubleRewardTimer;
    
    public TextMeshProUGUI textDoubleReward;
    
    public GameObject doubleRewardTutorial;
    
    /// <summary>
    /// Target of the 0.35 s intro bloom tween and base value for the per-frame bloom in Update.
    /// </summary>
    public float maxBloomIntensity = 1.5f;

    /// <summary>
    /// Story header.
    /// </summary>
    public static AssetStoryHeader storyHeader = null;
    
    /// <summary>
    /// Stats.
    /// </summary>
    public static int[] stats = new int[7];

    /// <summary>
    /// Amount displayed in the success popup's diamond row by HandleIncentRewardAdSuccess.
    /// </summary>
    public static int incentAdResultAmount = 0;

    /// <summary>
    /// Event name fired by the ads provider on success; routed to RequestIncentAdReward while
    /// enabled.
    /// </summary>
    public static string onRewardScreenAdsProviderAdSuccess = "OnRewardScreenAdsProviderAdSuccess";

    /// <summary>
    /// Event name used for every ad failure path, including the no-ad-ready case; routed to
    /// HandleAdsProviderAdFailed.
    /// </summary>
    public static string onRewardScreenAdsProviderAdFailed = "OnRewardScreenAdsProviderAdFailed";

    /// <summary>
    /// Used for the canvas-group fades and for the screen fader's fade-out when the screen opens.
    /// </summary>
    public float initialFadeTime;

    //Variables
    private PooledTimer cooldown;

    /// <summary>
    /// Set by the bloom tween's completion; until then Update leaves bloom to the tween.
    /// </summary>
    private bool startFadeOut = false;

    /// <summary>
    /// Read from the per-chapter story flag; a true value selects the Facr reward and suppresses
    /// the double-reward button.
    /// </summary>
    private bool doubleRewardDone = false;

    /// <summary>
    /// True when the save slot's progress reached the anthology's story-count maximum; it selects
    /// the Lacr reward and suppresses the double-reward button.
    /// </summary>
    private bool isNewAct = false;

    /// <summary>
    /// Set only in the repeat branch of OnEnable; CollectIncentReward uses it to pick the base
    /// amount.
    /// </summary>
    private bool isRepeat = false;

    /// <summary>
    /// Backend result event for the double-reward grant, handled by HandleIncentRewardAdSuccess.
    /// </summary>
    public const string onBackendGetIncentRewardAdSuccess = "OnBackendGetIncentRewardAdSuccess";
        
    public const string onBackendGetIncentRewardAdException = "OnBackendGetIncentRewardAdException";
        
    /// <summary>
    /// Backend result event for the continue button's update check.
    /// </summary>
    public const string onRequestCheckForUpdatesSuccess = "OnRequestCheckForUpdatesSuccess";

    public const string onRequestCheckForUpdatesException = "OnRequestCheckForUpdatesException";

    /// <summary>
    /// Holds the intro bloom tween so it can be stopped in OnDestroy; the canvas fades are not
    /// stored here.
    /// </summary>
    private List<Tweener> tweenRewardList = new List<Tweener>();

    /// <summary>
    /// Stops every tracked tween without completing it, so OnBloomTweenComplete does not fire
    /// during teardown, then empties the list.
    /// </summary>
    private void KillRewardTweens()
    {
        for (int i = 0; i < tweenRewardList.Count; i++)
        {
            tweenRewardList[i].Kill(false);
        }
        tweenRewardList.Clear();
    }

    // Use this for initialization
    void Awake() 
    {
        // Called here and again in OnEnable; the null check inside keeps it from acquiring a
        // second timer.
        EnsureCooldown();

        // Both canvases start invisible so PlayIntroAnimation can fade them from 0 to 1.
        canvasGroupUI2.alpha = 0;
        
        canvasGroupUI3.alpha = 0;
        
        // Bloom starts at zero so the intro tween ramps it from 0 up to maxBloomIntensity.
        imageEffectsUI2.GetBloomEffect().bloomIntensity = 0.0f;

        ImageFrameAnimation.SetAnimationSystemVersionOverride(-1);
    }

    /// <summary>
    /// Takes a timer from the pool only when none is held; OnEnable later resets its countdown to
    /// Account.Current.Experience when a cooldown is active.
    /// </summary>
    private void EnsureCooldown()
    {
        if( null == cooldown ) 
        {
            cooldown = PooledTimer.Acquire(1000000.0f);
        }
    }

    /// <summary>
    /// Returns the timer to the pool and nulls the field, so a later EnsureCooldown call acquires a
    /// fresh one.
    /// </summary>
    void OnDestroy()
    {
        PooledTimer.ReleaseToPool(cooldown);
        cooldown = null;

        // Stops the bloom tween first, then kills fade tweens started directly on the canvas
        // groups, which the list does not track.
        KillRewardTweens();

        //Kill tweens
        canvasGroupUI2.DOKill();
        
        canvasGroupUI3.DOKill();
    }

    /// <summary>
    /// Getter half of the DOTween.To pair; the tween reads and writes bloom through these two
    /// methods.
    /// </summary>
    private float GetBloomIntensity()
    {
        return imageEffectsUI2.GetBloomEffect().bloomIntensity;
    }

    private void SetBloomIntensity(float value)
    {
        imageEffectsUI2.GetBloomEffect().bloomIntensity = value;
    }

    /// <summary>
    /// Hands bloom control to Update once the intro ramp has finished.
    /// </summary>
    private void OnBloomTweenComplete()
    {
        startFadeOut = true;
    }

    private void PlayIntroAnimation()
    {
        // Ramps bloom from its current value (0 after Awake) to maxBloomIntensity in 0.35 s with
        // an ease-in curve, then sets startFadeOut.
        tweenRewardList.Add
        (
            DOTween.To(GetBloomIntensity, SetBloomIntensity, maxBloomIntensity, 0.35f)
                .SetEase(Ease.InQuad)
                .OnComplete(OnBloomTweenComplete)
        );

        //Story 1
        canvasGroupUI2.gameObject.SetActive(true);
        // Both canvases are activated before fading, because a tween on an inactive object would
        // not be visible.
        canvasGroupUI2.DOFade(1.0f,initialFadeTime);

        //Story 2
        canvasGroupUI3.gameObject.SetActive(true);
        canvasGroupUI3.DOFade(1.0f,initialFadeTime);
    }

    /// <summary>
    /// Scans every layer and applies show or hide to each one whose name equals layerName, so
    /// duplicate names are all affected; a name with no match only logs a notice.
    /// </summary>
    private void ShowHideLayer(string layerName, float duration, float alpha, float delay, bool show = true)
    {
        bool found = false;

        for( int i = 0; i < environmentLayers.Count; i++ )
        {
            if( environmentLayers[i].gameObject.name.Equals(layerName) )
            {
                found = true;

                if( show )
                {
                    // Show passes a null callback and false as its final flag; duration, alpha and
                    // delay come from the caller.
                    environmentLayers[i].Show(duration, alpha, delay, null, false);
                }
                else
                {
                    environmentLayers[i].Hide(duration, alpha, delay);
                }
            }
        }

        // A missing layer is logged and skipped, so the remaining layer lists in OnEnable still
        // run.
        if( !found )
        {
            AppUtilities.DiscardNoticeJ("Error. ShowHideLayer(), environmentLayer " + layerName + " not found.");
        }
    }
    
    /// <summary>
    /// Re-enables the global back button; HandleAdsProviderAdFailed calls it by name through
    /// Invoke, so renaming it breaks that string call.
    /// </summary>
    private void EHAEMOEMDFE()
    {
        SystemBackButtonManager.SetActiveGlobal(true);
    }

    /// <summary>
    /// Waits three end-of-frames before touching music, then tries tracks in order.
    /// </summary>
    private IEnumerator PlayRewardMusic()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        
        //Setup music
        if( !AudioManager.Instance.PlayMusic("musreward", true, -1f) && !AudioManager.Instance.PlayMusic("musreward" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), true, -1f) ) 
        {
            AudioManager.Instance.PlayMusic("reward", true, -1f);
        }  
    }

    //Backend operations

    public void OnContinueClick()
    {
        CommonUserInterface.Instance.ShowConnectingAnimation(96);

        BackendOperationsManager.Instance.RequestCheckForUpdates(onRequestCheckForUpdatesSuccess, onRequestCheckForUpdatesException);
    }

    /// <summary>
    /// On success: hide the spinner, fade music out over the fader's fade-in duration, start
    /// loading default bundles, then restart the app once the fader has covered the screen.
    /// </summary>
    private void HandleCheckForUpdatesSuccess()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        
        AudioManager.Instance.KillMusic("", CommonUserInterface.Instance.GetFader().GetFadeInDuration());

        BackendOperationsManager.Instance.RequestLoadDefaultBundles("OnBackendGetDefaultBundlesSuccess", "OnBackendGetDefaultBundlesException", true);

        // The restart runs from the fade callback so it happens only after the screen is fully
        // faded.
        CommonUserInterface.Instance.GetFader().FadeIn(new TweenCallback(RestartAppAfterFade));
    }

    /// <summary>
    /// The error popup shows the account email and offers retry, which calls OnContinueClick again
    /// and repeats the whole check.
    /// </summary>
    private void HandleCheckForUpdatesException()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();

        CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error") + " (" + Account.Current.Email + ")",LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"),new UnityEngine.Events.UnityAction(OnContinueClick),ViewId.popupBackendError,0.0f,28);
    }

    // Local methods

    private void RestartAppAfterFade()
    {
        // Restart that passes false for both flags, used after the continue flow.
        AppManager.Instance.RestartApp(false, false);
    }

    private void RestartAppFull()
    {
        // Restart with the first flag true, used by the resolution-change popup.
        AppManager.Instance.RestartApp(true, false);
    }

    /// <summary>
    /// Acts only when neither the backend manager nor the assets manager is busy; a resolution
    /// change during busy work is dropped, with no retry.
    /// </summary>
    private void HandleResolutionChanged()
    {
        if( !App42Manager.Instance.IsBusy() && !AssetsManager.Instance.IsBusy() )
        {
            // Both popup buttons lead to RestartAppFull, so the user cannot decline the restart.
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),LocalizedTextProvider.Default.GetDecodedTextByKeySelected("needtorestartgeneric"),LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),new UnityEngine.Events.UnityAction(RestartAppFull),new UnityEngine.Events.UnityAction(RestartAppFull),ViewId.popupSignInSuccess,0.2f);
            
            AudioManager.Instance.ResetAudioSettings();
        }
    }

    /// <summary>
    /// Saves progress first, then disables the back button while an ad is shown; it is re-enabled
    /// by the backend result handlers or by EHAEMOEMDFE after a failure.
    /// </summary>
    private void WatchDoubleRewardAd()
    {
        Account.Current.SaveProgress();
   
        SystemBackButtonManager.SetActiveGlobal(false);

        if( AdsManager.Instance.IsReadyRewarded() )
        {
            // A rewarded ad is preferred; both of its failure slots go to the failure event.
            AdsManager.Instance.ShowAdRewarded(onRewardScreenAdsProviderAdSuccess,onRewardScreenAdsProviderAdFailed,onRewardScreenAdsProviderAdFailed);
        }
        else if (AdsManager.Instance.IsReadyNonRewarded())
        {
            // The non-rewarded fallback passes the success event in its first two slots, so only
            // its third slot leads to the failure path.
            AdsManager.Instance.ShowAdNonRewarded(onRewardScreenAdsProviderAdSuccess,onRewardScreenAdsProviderAdSuccess,onRewardScreenAdsProviderAdFailed);
        }
        else
        {
            // With no ad ready, the failure event is dispatched after 0.1 s, which shows the ads
            // error popup.
            EventDispatcher.Instance.Dispatch(onRewardScreenAdsProviderAdFailed, 0.1f);
        }
    }

    /// <summary>
    /// Runs on the ad success event: shows the connecting animation and asks the backend for the
    /// reward; the result comes back through the incent-reward events.
    /// </summary>
    private void RequestIncentAdReward()
    {
        CommonUserInterface.Instance.ShowConnectingAnimation(96);

        BackendOperationsManager.Instance.RequestGetIncentAdReward(1, 1, onBackendGetIncentRewardAdSuccess, onBackendGetIncentRewardAdException);
    }

    /// <summary>
    /// Shows the ads error popup, then restores the back button 0.25 s later through the
    /// string-named Invoke.
    /// </summary>
    private void HandleAdsProviderAdFailed()
    {
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),LocalizedTextProvider.Default.GetDecodedTextByKeySelected("adserrorbody"),LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),ViewId.popupIncentAd1Failed,0.0f,28);

        Invoke("EHAEMOEMDFE", 0.25f);
    }

    void OnEnable()
    {
        // Layout adjustments are guarded by a try so a failure here is logged and the reward setup
        // below still runs.
        try
        {
            // Only shifts the button when its parent object is named "PivotButton".
            if( null != doubleRewardButton && null != doubleRewardButton.transform.parent && null != doubleRewardButton.transform.parent.gameObject && doubleRewardButton.transform.parent.gameObject.name.Equals("PivotButton") )
            {
                // Shift the button as the hard currency amount grows
                if(Account.Current.FirstTypeGained.GetValue() > 10000)
                {
                    LayoutHelper.SetAnchoredPosition(doubleRewardButton.transform.parent.gameObject.GetComponent<RectTransform>(), -50.0f, 0.0f);
                }
                else if(Account.Current.FirstTypeGained.GetValue() > 1000)
                {
                    LayoutHelper.SetAnchoredPosition(doubleRewardButton.transform.parent.gameObject.GetComponent<RectTransform>(), -30.0f, 0.0f);
                }
                else if(Account.Current.FirstTypeGained.GetValue() > 100)
                {
                    LayoutHelper.SetAnchoredPosition(doubleRewardButton.transform.parent.gameObject.GetComponent<RectTransform>(), -15.0f, 0.0f);
                }

                // Runs after the currency-based shift and overwrites it on narrow screens.
                if(NarrowScreenScaler.ScreenIsTooNarrow(887.0f))
                {
                    // Offset factor is the distance of the computed scale from 1, clamped to 0..1;
                    // a scale of 0.9 gives 0.1 and so an x offset of -20.
                    float screenToTall = Mathf.Abs(1.0f - NarrowScreenScaler.CalculateNewScaleUtil(887.0f, AspectRatioOverride.aspectRatio216));
                    screenToTall = Mathf.Clamp01(screenToTall);

                    LayoutHelper.SetAnchoredPosition(doubleRewardButton.transform.parent.gameObject.GetComponent<RectTransform>(), -200.0f * screenToTall, 0.0f);
                }
            }
        }
        catch (Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
        }

        // Static flag read elsewhere, set on every visit to this screen.
        LobbyTopMatchSelectorManager.updatePlayerPrefsWithAvatarDataOnAwake = true;

        Account.Current.SwapOutUserProfile();
        Account.Current.RebuildTradeLists();

        // Makes sure a timer exists before OnEnable may call cooldown.ResetCountdown further down.
        EnsureCooldown();
        
        // Avatar packs and avatar bundle assets are unloaded while this screen is open.
        AssetQueries.UnloadAvatarPacks();
        AssetQueries.UnloadAvatarExtensionPacks();

        AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAnthologyAvatar, -1);

        // Reveals the screen from the common fader over the same time as the canvas fades.
        CommonUserInterface.Instance.GetFader().FadeOut(initialFadeTime, null);

        //Firebase analytics event ######    
        if( Account.Current.GetDaysSinceStart() < 1 && 1 == Account.Current.IntroNumber)
        {
            FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.d1Ret.ToString(), DiagnosticEvent.d1Board.ToString(), AnalyticsEvent.d1Reward.ToString(), true, false);
        }

        PlayIntroAnimation();
        
        // Every listener registered here is unregistered in OnDisable, and the screen push here is
        // matched by PopScreen there.
        EventDispatcher.Instance.RegisterListener("OnResolutionChanged", new UnityEngine.Events.UnityAction(HandleResolutionChanged));

        EventDispatcher.Instance.RegisterListener(onRequestCheckForUpdatesSuccess, new UnityEngine.Events.UnityAction(HandleCheckForUpdatesSuccess));

        EventDispatcher.Instance.RegisterListener(onRequestCheckForUpdatesException, new UnityEngine.Events.UnityAction(HandleCheckForUpdatesException));

        EventDispatcher.Instance.RegisterListener(onBackendGetIncentRewardAdSuccess, new UnityEngine.Events.UnityAction(HandleIncentRewardAdSuccess));

        EventDispatcher.Instance.RegisterListener(onBackendGetIncentRewardAdException, new UnityEngine.Events.UnityAction(HandleIncentRewardAdException));

        EventDispatcher.Instance.RegisterListener(onRewardScreenAdsProviderAdSuccess, new UnityEngine.Events.UnityAction(RequestIncentAdReward));

        EventDispatcher.Instance.RegisterListener(onRewardScreenAdsProviderAdFailed, new UnityEngine.Events.UnityAction(HandleAdsProviderAdFailed));
        
        ScreenNavigator.PushScreen(ViewId.screenReward);

        //The specific story must always be set.
        if( null != storyHeader )
        {
            AssetAnthology assetAnthology = AssetQueries.GetAnthologyByStorySafe(storyHeader.index);

            // actState holds the chapter's saved state and stat deltas; slotData holds the save
            // slot with its layer rewrites.
            SaveStateSync actState = Account.Current.GetStorySave2(storyHeader.index, -1);
            
            SaveSlotData slotData = Account.Current.GetOrAddStory(assetAnthology.header.index);

            // Logged for story indices divisible by 5 (0, 5, 10, ...) while chapter progress is
            // below 3.
            if(storyHeader.index % 5 == 0 && actState.State.Progress[1] < 3)
            {
                //Firebase analytics event ######    
                FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.chpActiv.ToString(), DiagnosticEvent.chpCompl.ToString(), "sty" + storyHeader.index.ToString() + "chp" + actState.State.Progress[1].ToString(), false, false);
            }

            // The double-reward label shows the bonus from GetIahcValue(1), the same bonus
            // CollectIncentReward adds.
            textDoubleReward.text = "+" + GameBalanceConfig.Instance.GetIahcValue(1).ToString();

            if( null != doubleRewardTutorial )
            {
                // The PlayerPrefs key is written and saved on the first visit only, so later
                // visits take the else branch.
                if( !PlayerPrefs.HasKey("doublerewardtut") ) 
                {
                    PlayerPrefs.SetInt("doublerewardtut", 1);

                    PlayerPrefs.Save();

                    doubleRewardTutorial.SetActive(true);
                }
                else 
                {
                    doubleRewardTutorial.SetActive(false);
                }

                //Always keep it hidden
                doubleRewardTutorial.SetActive(false);
            }

            //Is double reward per show per story chapter done, all ads providers included?
            doubleRewardDone = Account.Current.HasStoryFlag(actState.State.Index, actState.State.Progress[1]);
            
            try    
            {
                //Is a new Act begining?
                isNewAct = assetAnthology.header.IsStoryCountAtMaximum(slotData.ReadProgress(-1));
                
                // A single-chapter story synced with its prequel never counts as starting a new
                // act.
                if(storyHeader.totalChaptersCount == 1 && storyHeader.syncWithPrequel)
                {
                    isNewAct = false;
                }
            }
            catch (Exception ex)    
            {
                AppUtilities.LogExceptionWithPrefix(ex);
            }

            //Animated labels
            textHardCurrencyAmount.GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeGained.GetValue(), -1f, 0.0f);
            
            // First time the chapter reward is collected
            if(! Account.Current.HasStoryFlag(actState.State.Index,actState.State.Progress[1]))
            {
                if(doubleRewardDone)
                {
                    textHardCurrencyAmount.GetComponent<AnimationTextIncrement>().Increment(GameBalanceConfig.Instance.GetFacrValue(), 0.5f, statAnimationDelay * 1.5f);

                    textHardCurrencyIncrement.GetComponent<AnimationTextIncrement>().Set(GameBalanceConfig.Instance.GetFacrValue(), 0.5f, statAnimationDelay);

                    Account.Current.FirstTypeGained.AddToValue(GameBalanceConfig.Instance.GetFacrValue());
                }
                else if(isNewAct) // Act milestone
                {
                    textHardCurrencyAmount.GetComponent<AnimationTextIncrement>().Increment(GameBalanceConfig.Instance.GetLacrValue(), 0.5f, statAnimationDelay * 1.5f);

                    textHardCurrencyIncrement.GetComponent<AnimationTextIncrement>().Set(GameBalanceConfig.Instance.GetLacrValue(), 0.5f, statAnimationDelay);
                    
                    Account.Current.FirstTypeGained.AddToValue(GameBalanceConfig.Instance.GetLacrValue());
                }
                else
                {
                    textHardCurrencyAmount.GetComponent<AnimationTextIncrement>().Increment(GameBalanceConfig.Instance.GetHcfcValue(), 0.5f, statAnimationDelay * 1.5f);
                    
                    textHardCurrencyIncrement.GetComponent<AnimationTextIncrement>().Set(GameBalanceConfig.Instance.GetHcfcValue(), 0.5f, statAnimationDelay);
                    
                    Account.Current.FirstTypeGained.AddToValue(GameBalanceConfig.Instance.GetHcfcValue());
                }
               
                // Toggling the chapter flag is what makes the next visit to this chapter take the
                // repeat branch.
                actState.State.ToggleFlagB(actState.State.Progress[1]);

                Account.Current.ChapterCount++;
                
                // The button is offered only when IAP is disabled, an ad is ready, and neither
                // doubleRewardDone nor isNewAct is true; in any other case it is hidden below.
                bool doubleRewardButtonHandled = false;

                if( DeviceTierUtility.IsIapDisabled() )
                {
                    //Enable or disable double reward button
                    if( AdsManager.Instance.IsReadyRewarded() || AdsManager.Instance.IsReadyNonRewarded() )  
                    {
                        //If double reward not performed and not a new Act, keep it.
                        if(!doubleRewardDone && !isNewAct)
                        {
                            // Experience of 0 means no cooldown; otherwise the timer counts down
                            // from Experience, and UpdateDoubleRewardTimer re-enables the button
                            // when it finishes.
                            if(Account.Current.Experience == 0)
                            {
                                doubleRewardButton.interactable = true;
                            }
                            else
                            {
                                cooldown.ResetCountdown(Account.Current.Experience);
                        
                                doubleRewardButton.interactable = false;
                            }

                            doubleRewardButtonHandled = true;
                        }
                    }
                }

                if( !doubleRewardButtonHandled )
                {
                    doubleRewardButton.gameObject.SetActive(false);
                }
            }
            else //Repeat
            {
                // Repeat completion: the chapter flag is already set, so a smaller repeat amount
                // is used.
                isRepeat = true;

                // For story indices divisible by 5 at chapter 0, a repeat grants nothing and shows
                // neither the increment nor the button.
                if(storyHeader.index % 5 == 0 && actState.State.Progress[1] == 0)
                {
                    //Show "PLUS" label empty
                    textHardCurrencyIncrement.text = "";

                    doubleRewardButton.gameObject.SetActive(false);
                }
                else
                {
                    // Repeat reward uses GetBlankKeyValue; the label and total animate as in the
                    // first-time branch.
                    textHardCurrencyAmount.GetComponent<AnimationTextIncrement>().Increment(GameBalanceConfig.Instance.GetBlankKeyValue(), 0.5f, statAnimationDelay * 1.5f);

                    textHardCurrencyIncrement.GetComponent<AnimationTextIncrement>().Set(GameBalanceConfig.Instance.GetBlankKeyValue(), 0.5f, statAnimationDelay);
                        
                    Account.Current.FirstTypeGained.AddToValue(GameBalanceConfig.Instance.GetBlankKeyValue());

                    // Same button rule as the first-time branch, except that doubleRewardDone and
                    // isNewAct are not checked.
                    bool doubleRewardButtonHandled = false;

                    if( DeviceTierUtility.IsIapDisabled() )
                    {
                        //Enable or disable double reward button
                        if( AdsManager.Instance.IsReadyRewarded() || AdsManager.Instance.IsReadyNonRewarded() )  
                        {
                            if(Account.Current.Experience == 0)
                            {
                                doubleRewardButton.interactable = true;
                            }
                            else
                            {
                                cooldown.ResetCountdown(Account.Current.Experience);

                                doubleRewardButton.interactable = false;
                            }

                            doubleRewardButtonHandled = true;
                        }
                    }

                    if( !doubleRewardButtonHandled )
                    {
                        doubleRewardButton.gameObject.SetActive(false);
                    }
                }
            }
            
            //Enable background on active layers
            for( int i = 0; i < slotData.EnvSlotRewrites.Count; i++ )
            {
                ShowHideLayer( slotData.EnvSlotRewrites[i], 1f, 1f, 0f, true );
            }
            
            //Disable foreground on active layers
            for( int i = 0; i < slotData.EnvHeaderRewrites.Count; i++ )
            {
                // Zero duration and zero alpha hide these layers immediately.
                ShowHideLayer( slotData.EnvHeaderRewrites[i], 0f, 0f, 0f, false );
            }
            
            //Enable background on story layers
            for( int i = 0; i < actState.Data.RewritableLayers.Count; i++ )
            {
                ShowHideLayer( actState.Data.RewritableLayers[i], 1f, 1f, 0f, true );
            }
            
            //Disable foreground on story layers
            for ( int i = 0; i < actState.Data.HiddenRewritableLayers.Count; i++ )
            {
                ShowHideLayer( actState.Data.HiddenRewritableLayers[i], 0f, 0f, 0f, false );
            }

            //Stat 0
            if(null != textStat0Increment && 0 < assetAnthology.header.inkStatVariables.Count)
            {
                // A zero delta leaves the "+" label empty instead of showing +0.
                if(0 != actState.Data.Stats[0].GetValue())
                {
                    textStat0Increment.GetComponent<AnimationTextIncrement>().Set(actState.Data.Stats[0].GetValue(), 0.5f, statAnimationDelay);
                }
                else
                {
                    textStat0Increment.text = "";
                }
              
                // The total starts at the post-chapter value minus the delta and counts up by the
                // delta; with stats[0] = 12 and a delta of 3 it shows 9, then animates to 12.
                textStat0Amount.GetComponent<AnimationTextIncrement>().Set(stats[0] - actState.Data.Stats[0].GetValue(), -1f, 0);
                
                textStat0Amount.GetComponent<AnimationTextIncrement>().Increment(actState.Data.Stats[0].GetValue(), 0.5f, statAnimationDelay * 1.5f);

                // The leading padding is two spaces for anthology indices below 28 and one space
                // otherwise.
                if(assetAnthology.header.index < 28)
                {
                    textStat0.text = "  " + AssetQueries.GetString("anthology" + assetAnthology.header.GetResolvedAssetsIndex().ToString() + "stat0long", "common", LanguageManager.SharedInstance.GetSelectedLanguage());
                }
                else
                {
                    textStat0.text = " " + AssetQueries.GetString("anthology" + assetAnthology.header.GetResolvedAssetsIndex().ToString() + "stat0long", "common", LanguageManager.SharedInstance.GetSelectedLanguage());
                }
               
                //Hide stat
                if(storyHeader.index < assetAnthology.header.inkStatVariablesMinStory[0] || 
                    (storyHeader.index == assetAnthology.header.inkStatVariablesMinStory[0] && actState.State.Progress[1] < assetAnthology.header.inkStatVariablesMinChapter[0]))
                {
                    textStat0Increment.gameObject.SetActive(false);
                    
                    textStat0Amount.gameObject.SetActive(false);
                    
                    textStat0.gameObject.SetActive(false);
                    
                    stat0icon.gameObject.SetActive(false);
                }
            }

            //Stat 1
            if(null != textStat1Increment && 1 < assetAnthology.header.inkStatVariables.Count)
            {
                if(0 != actState.Data.Stats[1].GetValue())
                {
                    textStat1Increment.GetComponent<AnimationTextIncrement>().Set(actState.Data.Stats[1].GetValue(), 0.5f, statAnimationDelay);
                }
                else
                {
                    textStat1Increment.text = "";
                }

                textStat1Amount.GetComponent<AnimationTextIncrement>().Set(stats[1] - actState.Data.Stats[1].GetValue(), -1f, 0);

                textStat1Amount.GetComponent<AnimationTextIncrement>().Increment(actState.Data.Stats[1].GetValue(), 0.5f, statAnimationDelay * 1.5f);
              
                if(assetAnthology.header.index < 28)
                {
                    textStat1.text = "  " + AssetQueries.GetString("anthology" + assetAnthology.header.GetResolvedAssetsIndex().ToString() + "stat1long", "common", LanguageManager.SharedInstance.GetSelectedLanguage());
                }
                else
                {
                    textStat1.text = " " + AssetQueries.GetString("anthology" + assetAnthology.header.GetResolvedAssetsIndex().ToString() + "stat1long", "common", LanguageManager.SharedInstance.GetSelectedLanguage());
                }
                
                //Hide stat
                if(storyHeader.index < assetAnthology.header.inkStatVariablesMinStory[1] || 
                   (storyHeader.index == assetAnthology.header.inkStatVariablesMinStory[1] && actState.State.Progress[1] < assetAnthology.header.inkStatVariablesMinChapter[1]))
                {
                    textStat1Increment.gameObject.SetActive(false);
                    
                    textStat1Amount.gameObject.SetActive(false);
                    
                    textStat1.gameObject.SetActive(false);
                    
                    stat1icon.gameObject.SetActive(false);
                }
            }
            
            // Stat 2
            if(null != textStat2Increment && 2 < assetAnthology.header.inkStatVariables.Count)
            {
                if(0 != actState.Data.Stats[2].GetValue())
                {
                    textStat2Increment.GetComponent<AnimationTextIncrement>().Set(actState.Data.Stats[2].GetValue(), 0.5f, statAnimationDelay);
                }
                else
                {
                    textStat2Increment.text = "";
                }
               
                textStat2Amount.GetComponent<AnimationTextIncrement>().Set(stats[2] - actState.Data.Stats[2].GetValue(), -1f, 0);
              
                textStat2Amount.GetComponent<AnimationTextIncrement>().Increment(actState.Data.Stats[2].GetValue(), 0.5f, statAnimationDelay * 1.5f);
                
                if(assetAnthology.header.index < 28)
                {
                    textStat2.text = "  " + AssetQueries.GetString("anthology" + assetAnthology.header.GetResolvedAssetsIndex().ToString() + "stat2long", "common", LanguageManager.SharedInstance.GetSelectedLanguage());
                }
                else
                {
                    textStat2.text = " " + AssetQueries.GetString("anthology" + assetAnthology.header.GetResolvedAssetsIndex().ToString() + "stat2long", "common", LanguageManager.SharedInstance.GetSelectedLanguage());
                }
                
                //Hide stat
                if(storyHeader.index < assetAnthology.header.inkStatVariablesMinStory[2] || 
                   (storyHeader.index == assetAnthology.header.inkStatVariablesMinStory[2] && actState.State.Progress[1] < assetAnthology.header.inkStatVariablesMinChapter[2]))
                {
                    textStat2Increment.gameObject.SetActive(false);
                    
                    textStat2Amount.gameObject.SetActive(false);
                    
                    textStat2.gameObject.SetActive(false);
                    
                    stat2icon.gameObject.SetActive(false);
                }
            }
            
            //Stat 3
            if(null != textStat3Increment && 3 < assetAnthology.header.inkStatVariables.Count)
            {
                if(0 != actState.Data.Stats[3].GetValue())
                {
                    textStat3Increment.GetComponent<AnimationTextIncrement>().Set(actState.Data.Stats[3].GetValue(), 0.5f, statAnimationDelay);
                }
                else
                {
                    textStat3Increment.text = "";
                }
               
                textStat3Amount.GetComponent<AnimationTextIncrement>().Set(stats[3] - actState.Data.Stats[3].GetValue(), -1f, 0);

                textStat3Amount.GetComponent<AnimationTextIncrement>().Increment(actState.Data.Stats[3].GetValue(), 0.5f, statAnimationDelay * 1.5f);
               
                if(assetAnthology.header.index < 28)
                {
                    textStat3.text = "  " + AssetQueries.GetString("anthology" + assetAnthology.header.GetResolvedAssetsIndex().ToString() + "stat3long", "common", LanguageManager.SharedInstance.GetSelectedLanguage());
                }
                else
                {
                    textStat3.text = " " + AssetQueries.GetString("anthology" + assetAnthology.header.GetResolvedAssetsIndex().ToString() + "stat3long", "common", LanguageManager.SharedInstance.GetSelectedLanguage());
                }
                
                //Hide stat
                if(storyHeader.index < assetAnthology.header.inkStatVariablesMinStory[3] || 
                   (storyHeader.index == assetAnthology.header.inkStatVariablesMinStory[3] && actState.State.Progress[1] < assetAnthology.header.inkStatVariablesMinChapter[3]))
                {
                    textStat3Increment.gameObject.SetActive(false);
                    
                    textStat3Amount.gameObject.SetActive(false);
                    
                    textStat3.gameObject.SetActive(false);
                    
                    stat3icon.gameObject.SetActive(false);
                }
            }
            
            //Stat 4
            if(null != textStat4Increment && 4 < assetAnthology.header.inkStatVariables.Count)
            {
                if(0 != actState.Data.Stats[4].GetValue())
                {
                    textStat4Increment.GetComponent<AnimationTextIncrement>().Set(actState.Data.Stats[4].GetValue(), 0.5f, statAnimationDelay);
                }
                else
                {
                    textStat4Increment.text = "";
                }
              
                textStat4Amount.GetComponent<AnimationTextIncrement>().Set(stats[4] - actState.Data.Stats[4].GetValue(), -1f, 0);
              
                textStat4Amount.GetComponent<AnimationTextIncrement>().Increment(actState.Data.Stats[4].GetValue(), 0.5f, statAnimationDelay * 1.5f);
              
                if(assetAnthology.header.index < 28)
                {
                    textStat4.text = "  " + AssetQueries.GetString("anthology" + assetAnthology.header.GetResolvedAssetsIndex().ToString() + "stat4long", "common", LanguageManager.SharedInstance.GetSelectedLanguage());
                }
                else
                {
                    textStat4.text = " " + AssetQueries.GetString("anthology" + assetAnthology.header.GetResolvedAssetsIndex().ToString() + "stat4long", "common", LanguageManager.SharedInstance.GetSelectedLanguage());
                }
                
                //Hide stat
                if(storyHeader.index < assetAnthology.header.inkStatVariablesMinStory[4] || 
                   (storyHeader.index == assetAnthology.header.inkStatVariablesMinStory[4] && actState.State.Progress[1] < assetAnthology.header.inkStatVariablesMinChapter[4]))
                {
                    textStat4Increment.gameObject.SetActive(false);
                    
                    textStat4Amount.gameObject.SetActive(false);
                    
                    textStat4.gameObject.SetActive(false);
                    
                    stat4icon.gameObject.SetActive(false);
                }
            }
            
            //Stat 5
            if(null != textStat5Increment && 5 < assetAnthology.header.inkStatVariables.Count)
            {
                if(0 != actState.Data.Stats[5].GetValue())
                {
                    textStat5Increment.GetComponent<AnimationTextIncrement>().Set(actState.Data.Stats[5].GetValue(), 0.5f, statAnimationDelay);
                }
                else
                {
                    textStat5Increment.text = "";
                }
              
                textStat5Amount.GetComponent<AnimationTextIncrement>().Set(stats[5] - actState.Data.Stats[5].GetValue(), -1f, 0);
                
                textStat5Amount.GetComponent<AnimationTextIncrement>().Increment(actState.Data.Stats[5].GetValue(), 0.5f, statAnimationDelay * 1.5f);

                if(assetAnthology.header.index < 28)
                {
                    textStat5.text = "  " + AssetQueries.GetString("anthology" + assetAnthology.header.GetResolvedAssetsIndex().ToString() + "stat5long", "common", LanguageManager.SharedInstance.GetSelectedLanguage());
                }
                else
                {
                    textStat5.text = " " + AssetQueries.GetString("anthology" + assetAnthology.header.GetResolvedAssetsIndex().ToString() + "stat5long", "common", LanguageManager.SharedInstance.GetSelectedLanguage());
                }

                //Hide stat
                if(storyHeader.index < assetAnthology.header.inkStatVariablesMinStory[5] || 
                   (storyHeader.index == assetAnthology.header.inkStatVariablesMinStory[5] && actState.State.Progress[1] < assetAnthology.header.inkStatVariablesMinChapter[5]))
                {
                    textStat5Increment.gameObject.SetActive(false);
                   
                    textStat5Amount.gameObject.SetActive(false);
                    
                    textStat5.gameObject.SetActive(false);
                    
                    stat5icon.gameObject.SetActive(false);
                }            
            }

            //Stat 6
            if(null != textStat6Increment && 6 < assetAnthology.header.inkStatVariables.Count)
            {
                if(0 != actState.Data.Stats[6].GetValue())
                {
                    textStat6Increment.GetComponent<AnimationTextIncrement>().Set(actState.Data.Stats[6].GetValue(), 0.5f, statAnimationDelay);
                }
                else
                {
                    textStat6Increment.text = "";
                }
            
                textStat6Amount.GetComponent<AnimationTextIncrement>().Set(stats[6] - actState.Data.Stats[6].GetValue(), -1f, 0);

                textStat6Amount.GetComponent<AnimationTextIncrement>().Increment(actState.Data.Stats[6].GetValue(), 0.5f, statAnimationDelay * 1.5f);

                if(assetAnthology.header.index < 28)
                {
                    textStat6.text = "  " + AssetQueries.GetString("anthology" + assetAnthology.header.GetResolvedAssetsIndex().ToString() + "stat6long", "common", LanguageManager.SharedInstance.GetSelectedLanguage());
                }
                else
                {
                    textStat6.text = " " + AssetQueries.GetString("anthology" + assetAnthology.header.GetResolvedAssetsIndex().ToString() + "stat6long", "common", LanguageManager.SharedInstance.GetSelectedLanguage());
                }
                
                //Hide stat
                if(storyHeader.index < assetAnthology.header.inkStatVariablesMinStory[6] || 
                   (storyHeader.index == assetAnthology.header.inkStatVariablesMinStory[6] && actState.State.Progress[1] < assetAnthology.header.inkStatVariablesMinChapter[6]))
                {
                    textStat6Increment.gameObject.SetActive(false);
                    
                    textStat6Amount.gameObject.SetActive(false);
                    
                    textStat6.gameObject.SetActive(false);
                    
                    stat6icon.gameObject.SetActive(false);
                }
            }

            // Uses the same index-28 padding rule as the stat labels.
            if( assetAnthology.header.index < 28 )
            {
                textHardCurrency.text = "  " + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("incentadhard");
            }
            else
            {
                // The null-coalescing fallback puts an empty label in place of a null lookup
                // result.
                textHardCurrency.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("incentadhard") ?? "";
            }
    
            //Postpone star rating persistence to backend.
            if(StarRatingSelector.lastRating > 0)
            {
                BackendOperationsManager.Instance.PostponeRequestRateChapter(storyHeader.index, actState.State.Progress[1], StarRatingSelector.lastRating);
            }

            //Postpone story chapter complete backend synchronization.
            BackendOperationsManager.Instance.PostponeRequestStoryChapterComplete(Account.EncodeStoryKey(storyHeader.index, Account.Current.GetSaveSlotForStory(storyHeader.index)), actState.State.Progress[1]);
            
            // The save sync is queued after the postponed rating and chapter-complete requests.
            BackendOperationsManager.Instance.QueueRequestSaveSync();

            // The avatar social-stats request is queued only when the slot's component count
            // differs from LastBadgeSlot and neither config flag is set.
            if(Account.Current.GetOrAddStory(assetAnthology.header.index).CountAutoSuffixComponents() != Account.Current.GetOrAddStory(assetAnthology.header.index).LastBadgeSlot)
            {
                if( !GameBalanceConfig.Instance.IsFdsmSet() && !GameBalanceConfig.Instance.IsEmptyKeySet() )
                {
                    BackendOperationsManager.Instance.QueueRequestGetSocialStatsAvatar(assetAnthology.header.index, Account.Current.GetOrAddStory(assetAnthology.header.index).CountAutoSuffixComponents());
                }
            }

            // Achievements are synced only for accounts that have a non-empty nickname.
            if( 0 < Account.Current.Nickname.Length )
            {
                BackendOperationsManager.Instance.QueueAchievementsSync();
            }

            // Stat deltas are reset only after every stat block above has read them for display.
            actState.Data.InitStats();

            // When the next chapter index falls outside the story, both flags are cleared.
            if( storyHeader.IsChapterOutOfRange(actState.State.ComputeNextIndexE()) )
            {
                actState.SetFlagBoth(false);
            }
        }
        else 
        {
            // A missing header is only logged; no reward is granted and no backend requests are
            // queued.
            AppUtilities.DiscardNoticeJ("SceneRewardManager.OnEnable() - storyHeader is null.");
        }

        // Music starts whether or not a story header was set.
        StartCoroutine(PlayRewardMusic());
    }

    /// <summary>
    /// Undoes OnEnable's screen push and listener registrations, then clears storyHeader so the
    /// next enable needs a new one from the caller.
    /// </summary>
    void OnDisable()
    {
        ScreenNavigator.PopScreen();

        EventDispatcher.Instance.UnregisterHandler("OnResolutionChanged", new UnityEngine.Events.UnityAction(HandleResolutionChanged));

        EventDispatcher.Instance.UnregisterHandler(onRequestCheckForUpdatesSuccess, new UnityEngine.Events.UnityAction(HandleCheckForUpdatesSuccess));

        EventDispatcher.Instance.UnregisterHandler(onRequestCheckForUpdatesException, new UnityEngine.Events.UnityAction(HandleCheckForUpdatesException));

        EventDispatcher.Instance.UnregisterHandler(onBackendGetIncentRewardAdSuccess, new UnityEngine.Events.UnityAction(HandleIncentRewardAdSuccess));

        EventDispatcher.Instance.UnregisterHandler(onBackendGetIncentRewardAdException, new UnityEngine.Events.UnityAction(HandleIncentRewardAdException));

        EventDispatcher.Instance.UnregisterHandler(onRewardScreenAdsProviderAdSuccess, new UnityEngine.Events.UnityAction(RequestIncentAdReward));

        EventDispatcher.Instance.UnregisterHandler(onRewardScreenAdsProviderAdFailed, new UnityEngine.Events.UnityAction(HandleAdsProviderAdFailed));

        // Clearing the static header means a re-enable without a new header takes the logging
        // branch in OnEnable.
        storyHeader = null;
    }

    /// <summary>
    /// Restores the back button, shows the reward popup with incentAdResultAmount, and hides the
    /// button so the double reward cannot be requested twice.
    /// </summary>
    private void HandleIncentRewardAdSuccess()
    {
        SystemBackButtonManager.SetActiveGlobal(true);

        CommonUserInterface.Instance.HideConnectingAnimation();

        CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("rewardtitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("incentadthanks"),LocalizedTextProvider.Default.GetDecodedTextByKeySelected("collect"),new UnityEngine.Events.UnityAction(CollectIncentReward),new UnityEngine.Events.UnityAction(CollectIncentReward),ViewId.popupIncentAd1Success,0.0f).ShowDiamonds(incentAdResultAmount);
        
        doubleRewardButton.gameObject.SetActive(false);
    }
    
    /// <summary>
    /// Only refreshes the labels; the account balance is not changed here, and the total is reset
    /// to whatever the account already holds.
    /// </summary>
    private void CollectIncentReward()
    {
        int amount = 0;

        if(! isRepeat)
        {
            // First-time base plus bonus; with a base of 5 and a bonus of 5 the label shows 10.
            amount = GameBalanceConfig.Instance.GetHcfcValue() + GameBalanceConfig.Instance.GetIahcValue(1);
        }
        else
        {
            // Repeat visits use the repeat base amount instead of the first-time one.
            amount = GameBalanceConfig.Instance.GetBlankKeyValue() + GameBalanceConfig.Instance.GetIahcValue(1);
        }

        textHardCurrencyIncrement.GetComponent<AnimationTextIncrement>().Set(amount,0.5f, 0.0f);
        
        textHardCurrencyAmount.GetComponent<AnimationTextIncrement>().Set(Account.Current.FirstTypeGained.GetValue(),0.5f, 0.0f);
    }

    /// <summary>
    /// The retry button calls RequestIncentAdReward again without showing another ad.
    /// </summary>
    private void HandleIncentRewardAdException()
    {
        SystemBackButtonManager.SetActiveGlobal(true);

        CommonUserInterface.Instance.HideConnectingAnimation();

        CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"),LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error") + " (" + Account.Current.Email + ")",LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"),new UnityEngine.Events.UnityAction(RequestIncentAdReward),ViewId.popupBackendError,0.0f,28);
    }

    /// <summary>
    /// Confirmation popup whose single button starts WatchDoubleRewardAd.
    /// </summary>
    public void OnDoubleRewardsClick()
    {
        CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("doublereward"),LocalizedTextProvider.Default.GetDecodedTextByKeySelected("doublerewardbody"),LocalizedTextProvider.Default.GetDecodedTextByKeySelected("watchvideo"),new UnityEngine.Events.UnityAction(WatchDoubleRewardAd),ViewId.popupWatchAdDoubleReward,0.0f,28);
    }

    // Update is called once per frame
    void Update ()
    {
        // Feeds the asset loading progress to the connecting animation every frame.
        CommonUserInterface.Instance.UpdateConnectionAnimationProgress(AssetsManager.Instance.GetLoadingProgressSnapshot().LerpValueB());

        UpdateDoubleRewardTimer();

        // After the intro tween, bloom follows the candle alpha; with max 1.5 and alpha 0.4 it
        // becomes 1.5 + 0.6 = 2.1.
        if( startFadeOut && null != candleEffectAlpha )
        {
            imageEffectsUI2.GetBloomEffect().bloomIntensity = maxBloomIntensity + candleEffectAlpha.GetAlpha() * 1.5f;
        }
    }

    /// <summary>
    /// Runs only while the button is visible: a positive Experience shows the countdown, and when
    /// the timer reports its finish Experience is zeroed and the button enabled.
    /// </summary>
    private void UpdateDoubleRewardTimer()
    {
        if( doubleRewardButton.gameObject.activeSelf )
        {
            if( 0 < Account.Current.Experience )
            {
                doubleRewardTimerBlock.SetActive(true);

                // The remaining time is truncated to whole seconds before formatting.
                textDoubleRewardTimer.text = AppUtilities.FormatClockSeconds((int)cooldown.GetRemaining());
                
                // When the pending finish is consumed, Experience drops to 0, so the next frame
                // takes the else branch and hides the timer.
                if( cooldown.ConsumeFinishPending() )
                {
                    Account.Current.Experience = 0;
                    
                    doubleRewardButton.interactable = true;
                }
            }
            else 
            {
                // With no cooldown, the button stays interactable and the timer block stays
                // hidden.
                doubleRewardButton.interactable = true;
                
                doubleRewardTimerBlock.SetActive(false);
            }
        }
    }
}
