/*
 * Runs a full-screen cutscene described by a RecordParser record. Show pulls environments, layers,
 * items, NPCs and audio/video containers out of the loaded scenes into this view, activates and
 * positions the named environment, and may prepare video layers first. It then starts audio and
 * layers, calls the fader's FadeOut, and runs a timed routine for the description, card info and
 * back button. When the fade ends, MoveEnvironmentsRoutine pans the environment. Hide (called
 * directly or by video-layer events) kills audio and fades; OnHideCompleted deactivates the view
 * and broadcasts onCutsceneViewLeft. cutsceneViewData, set in Show, is read by every later step,
 * so Show must come first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;
using System;

public class CutsceneViewManager : MonoBehaviour
{
    // EVENTS
    public const string onCutsceneViewLeft = "OnCutsceneViewLeft";

    // VARIABLES (INSPECTOR)

    // objects
    public GameObject content;
    /// <summary>
    /// Back and front environments from the asset-pack managers are reparented under these two
    /// pivots.
    /// </summary>
    public GameObject environmentsBackPivot;
    public GameObject environmentsFrontPivot;
    /// <summary>
    /// Optional; when null, shared layers stay wherever their asset pack placed them.
    /// </summary>
    public GameObject sharedLayersFrontPivot;
    /// <summary>
    /// Optional; ApplyImageEffects null-checks it before toggling effects.
    /// </summary>
    public ImageEffectsSelector imageEffects;
    /// <summary>
    /// Handed to every layer Show call; when null, video layers are neither prepared in Show nor
    /// created on demand.
    /// </summary>
    public Camera videoPlaybackCamera;
    public TextMeshProUGUI descriptionText;
    public GameObject backButton;

    /// <summary>
    /// Optional; the card fields below are only written when this is set and the record has
    /// Options.
    /// </summary>
    public GameObject cardInfo;
    public Image rarityImage;
    public TextMeshProUGUI cardTitle;
    public TextMeshProUGUI volumeTitle;
    public TextMeshProUGUI cardCopiesTitle;
    public TextMeshProUGUI giftCopiesTitle;

    // VARIABLES (PRIVATE)

    // scene management
    private TextAsset chapterInk;

    // scene management
    private RectTransform environmentsBackPivotRectTransform;
    /// <summary>
    /// Cached in Awake so OnDestroy can kill any DOTween tweens that target the pivots.
    /// </summary>
    private RectTransform environmentsFrontPivotRectTransform;

    // lists
    private List<StoryEnvironmentManager> environmentsBackList = new List<StoryEnvironmentManager>();
    /// <summary>
    /// Filled by ProcessStoryAssetPackManagers and searched by name in ShowEnvironment and the Move
    /// methods; they are only cleared in OnDestroy, so each Show appends to what earlier calls
    /// collected.
    /// </summary>
    private List<StoryEnvironmentManager> environmentsFrontList = new List<StoryEnvironmentManager>();
    /// <summary>
    /// Also grows when ShowHideEnvironmentLayer creates a video layer on demand.
    /// </summary>
    private List<StoryEnvironmentLayerManager> environmentsLayersList = new List<StoryEnvironmentLayerManager>();
    private List<AssetStoryItem> storyItemsList = new List<AssetStoryItem>();
    private List<AssetStoryNpc> storyNpcsList = new List<AssetStoryNpc>();
    /// <summary>
    /// Record for the current cutscene, set in Show; the coroutines and layer methods read it
    /// later, so they must not run before Show.
    /// </summary>
    private RecordParser cutsceneViewData;
    /// <summary>
    /// Set by the first Hide call so further calls do nothing until the next Show resets it.
    /// </summary>
    private bool isHiding;
    /// <summary>
    /// Holds MoveEnvironmentsRoutine so OnDestroy can stop it.
    /// </summary>
    private Coroutine showHideTimerCoroutine;

    /// <summary>
    /// Treats a missing "post" preference as 1, so effects are on only if the stored value is 1 (or
    /// absent) and the display-quality default also allows them; a stored 0 always turns them off.
    /// </summary>
    private bool ShowIfPostActive()
    {
        int postValue = 0;
        if(PlayerPrefs.HasKey("post") == true)
        {
            postValue = PlayerPrefs.GetInt("post");
        }
        else
        {
            postValue = 1;
        }
        return (postValue == 1 && DisplayQualityManager.IsEnabledByDefaultF());
    }

    /// <summary>
    /// Listeners registered here are removed in OnDisable, so they are live only while this object
    /// is active.
    /// </summary>
    private void OnEnable()
    {
        EventDispatcher.Instance.RegisterListener("OnVideoLayerAutoHide", HandleVideoLayerAutoHide);
        EventDispatcher.Instance.RegisterListener("OnVideoLayerPlaybackEndsSoon", HandleVideoLayerPlaybackEndsSoon);
    }

    /// <summary>
    /// Shows each Lines entry (alpha 1 over 1 second) and hides each Tags entry instantly (alpha 0,
    /// duration 0). With TagCount &gt;= 2 hides are issued before shows; otherwise shows come
    /// first, so a name in both lists gets opposite final calls depending on TagCount. In
    /// particles-only mode, only TagCount &gt;= 2 does anything: particles play for each Lines
    /// entry. Returns true if any Lines entry contains "layervideo".
    /// </summary>
    private bool ProcessEnvironmentsAndLayersData(bool playParticlesOnly)
    {
        bool hasVideoLayers = false;
        if (playParticlesOnly == false)
        {
            if (cutsceneViewData.TagCount >= 2)
            {
                for (int i = 0; i < cutsceneViewData.Tags.Count; i++)
                {
                    ShowHideEnvironmentLayer(cutsceneViewData.Tags[i], 0f, 0f, 0f, false, false);
                }
                for (int i = 0; i < cutsceneViewData.Lines.Count; i++)
                {
                    if (cutsceneViewData.Lines[i].Contains("layervideo") == true)
                    {
                        hasVideoLayers = true;
                    }
                    ShowHideEnvironmentLayer(cutsceneViewData.Lines[i], 1f, 1f, 0f, true, false);
                }
            }
            else
            {
                for (int i = 0; i < cutsceneViewData.Lines.Count; i++)
                {
                    if (cutsceneViewData.Lines[i].Contains("layervideo") == true)
                    {
                        hasVideoLayers = true;
                    }
                    ShowHideEnvironmentLayer(cutsceneViewData.Lines[i], 1f, 1f, 0f, true, false);
                }
                for (int i = 0; i < cutsceneViewData.Tags.Count; i++)
                {
                    ShowHideEnvironmentLayer(cutsceneViewData.Tags[i], 0f, 0f, 0f, false, false);
                }
            }
        }
        else
        {
            if (cutsceneViewData.TagCount >= 2)
            {
                for (int i = 0; i < cutsceneViewData.Lines.Count; i++)
                {
                    PlayParticlesForEnvironmentLayer(cutsceneViewData.Lines[i]);
                }
            }
        }
        return hasVideoLayers;
    }

    private void OnDisable()
    {
        EventDispatcher.Instance.UnregisterHandler("OnVideoLayerAutoHide", HandleVideoLayerAutoHide);
        EventDispatcher.Instance.UnregisterHandler("OnVideoLayerPlaybackEndsSoon", HandleVideoLayerPlaybackEndsSoon);
    }

    /// <summary>
    /// Auto-hide uses the fast path: 0.5 second audio fade and the fader's default FadeIn.
    /// </summary>
    private void HandleVideoLayerAutoHide()
    {
        Hide(false);
    }

    /// <summary>
    /// Near the end of a video, hides with the slower 1.5 second audio and fader timing.
    /// </summary>
    private void HandleVideoLayerPlaybackEndsSoon()
    {
        Hide(true);
    }

    /// <summary>
    /// Reparents every VideoContainer in the loaded scenes whose name ends in "Bundles" under
    /// content, keeping local transform values, so they are switched on and off with content.
    /// </summary>
    private void ProcessVideoContainers()
    {
        VideoContainer[] objects = FindObjectsOfType(typeof(VideoContainer)) as VideoContainer[];
        for (int i = 0; i < objects.Length; i++)
        {
            if (objects[i].name.EndsWith("Bundles"))
            {
                objects[i].transform.SetParent(content.transform, false);
            }
        }
    }

    /// <summary>
    /// Same reparenting as ProcessVideoContainers, applied to AudioContainer objects.
    /// </summary>
    private void ProcessAudioContainers()
    {
        AudioContainer[] containers = FindObjectsOfType(typeof(AudioContainer)) as AudioContainer[];
        for (int i = 0; i < containers.Length; i++)
        {
            if (containers[i].name.EndsWith("Bundles"))
            {
                containers[i].transform.SetParent(content.transform, false);
            }
        }
    }

    /// <summary>
    /// For each asset-pack manager in the loaded scenes, moves its non-null back and front
    /// environments under their pivots and records them. It records layers, moving shared ones
    /// under sharedLayersFrontPivot when that exists, and records items and NPCs. Null entries are
    /// reported and skipped. The last manager with a chapterInk sets the field. Each manager's
    /// GameObject is then destroyed. Show calls this before ShowEnvironment, because the lookups
    /// only search these lists.
    /// </summary>
    private void ProcessStoryAssetPackManagers()
    {
        SceneStoryAssetPackManager[] storyAssetPackManager = FindObjectsOfType(typeof(SceneStoryAssetPackManager)) as SceneStoryAssetPackManager[];
        for (int i = 0; i < storyAssetPackManager.Length; i++)
        {
            for (int j = 0; j < storyAssetPackManager[i].environmentsBackList.Count; j++)
            {
                if (null != storyAssetPackManager[i].environmentsBackList[j])
                {
                    storyAssetPackManager[i].environmentsBackList[j].transform.SetParent(environmentsBackPivot.transform, false);
                    environmentsBackList.Add(storyAssetPackManager[i].environmentsBackList[j]);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("storyAssetPackManager[i].environmentsBackList[j] is null!");
                }
            }
            for (int j = 0; j < storyAssetPackManager[i].environmentsFrontList.Count; j++)
            {
                if (null != storyAssetPackManager[i].environmentsFrontList[j])
                {
                    storyAssetPackManager[i].environmentsFrontList[j].transform.SetParent(environmentsFrontPivot.transform, false);
                    environmentsFrontList.Add(storyAssetPackManager[i].environmentsFrontList[j]);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("storyAssetPackManager[i].environmentsFrontList[j] is null!");
                }
            }
            for (int j = 0; j < storyAssetPackManager[i].environmentsLayersList.Count; j++)
            {
                if (null != storyAssetPackManager[i].environmentsLayersList[j])
                {
                    environmentsLayersList.Add(storyAssetPackManager[i].environmentsLayersList[j]);
                    if (null != sharedLayersFrontPivot && storyAssetPackManager[i].environmentsLayersList[j].isShared)
                    {
                        storyAssetPackManager[i].environmentsLayersList[j].transform.SetParent(sharedLayersFrontPivot.transform, false);
                    }
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("storyAssetPackManager[i].environmentsLayersList[j] is null!");
                }
            }
            for (int j = 0; j < storyAssetPackManager[i].storyItemsAssets.Count; j++)
            {
                if (null != storyAssetPackManager[i].storyItemsAssets[j])
                {
                    storyItemsList.Add(storyAssetPackManager[i].storyItemsAssets[j]);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("storyAssetPackManager[i].storyItemsAssets[j] is null!");
                }
            }
            for (int j = 0; j < storyAssetPackManager[i].storyNpcAssets.Count; j++)
            {
                if (null != storyAssetPackManager[i].storyNpcAssets[j])
                {
                    storyNpcsList.Add(storyAssetPackManager[i].storyNpcAssets[j]);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("storyAssetPackManager[i].storyNpcAssets[j] is null!");
                }
            }
            if (storyAssetPackManager[i].chapterInk != null)
            {
                chapterInk = storyAssetPackManager[i].chapterInk;
            }
            Destroy(storyAssetPackManager[i].gameObject);
        }
    }

    /// <summary>
    /// Waits the video preparation delay computed in Show, then runs the same three steps Show runs
    /// directly when there is no delay.
    /// </summary>
    IEnumerator DelayedFadeRoutine(float _resumeInSeconds)
    {
        yield return new WaitForSeconds(_resumeInSeconds);
        PlaySceneAudio();
        ProcessEnvironmentsAndLayersData(false);
        CommonUserInterface.Instance.GetFader().FadeOut(OnFadeOutCompleted);
    }

    /// <summary>
    /// Timeline from Show: at 3 s the description appears and card info is filled or hidden; at 6 s
    /// the back button appears; the fade-out animation plays at 9 s without Options, or at 15 s
    /// with Options. Deactivating the view in OnHideCompleted stops this routine early.
    /// </summary>
    IEnumerator ShowDescriptionRoutine()
    {
        yield return new WaitForSeconds(3.0f);
        descriptionText.gameObject.SetActive(true);
        if (null != cardInfo)
        {
            if (cutsceneViewData.Options == null)
            {
                cardInfo.gameObject.SetActive(false);
            }
            else
            {
                cardInfo.gameObject.SetActive(true);
                // Rarity comes from the config table entry at Options.Index; SetNativeSize then
                // sizes the image to the new sprite.
                rarityImage.sprite = AssetsManager.Instance.lobbyDataAsset.GetCollectableCardRaritySprite1(ConfigTable.Shared.GetRarValue(cutsceneViewData.Options.Index));
                rarityImage.SetNativeSize();
                // Each label is set both through text and through SetText with forced mesh update,
                // so the mesh is current before the layout rebuild below.
                cardTitle.text = "\"" + ConfigTable.Shared.GetLocalizedCardsTitle(cutsceneViewData.Options.Index) + "\"";
                cardTitle.SetText("\"" + ConfigTable.Shared.GetLocalizedCardsTitle(cutsceneViewData.Options.Index) + "\"", true);
                volumeTitle.text = ConfigTable.Shared.GetBdhPlusOneText(cutsceneViewData.Options.Index) ?? "";
                volumeTitle.SetText(ConfigTable.Shared.GetBdhPlusOneText(cutsceneViewData.Options.Index) ?? "", true);
                // Options.Width feeds cardCopiesTitle and Options.OffsetX feeds giftCopiesTitle as
                // plain numbers.
                cardCopiesTitle.text = cutsceneViewData.Options.Width.ToString() ?? "";
                cardCopiesTitle.SetText(cutsceneViewData.Options.Width.ToString() ?? "", true);
                giftCopiesTitle.text = cutsceneViewData.Options.OffsetX.ToString() ?? "";
                giftCopiesTitle.SetText(cutsceneViewData.Options.OffsetX.ToString() ?? "", true);
                // Forces layout groups to resize now, in this frame, after the texts and sprite
                // changed.
                LayoutRebuilder.ForceRebuildLayoutImmediate(cardInfo.GetComponent<RectTransform>());
            }
        }
        if (cutsceneViewData.Options == null)
        {
            yield return new WaitForSeconds(3.0f);
            backButton.gameObject.SetActive(true);
            yield return new WaitForSeconds(3.0f);
        }
        else
        {
            yield return new WaitForSeconds(3.0f);
            backButton.gameObject.SetActive(true);
            yield return new WaitForSeconds(9.0f);
        }
        // The same fade component is driven on the description and, only when it was shown, on
        // card info.
        descriptionText.GetComponent<AnimationCanvasGroupAlpha>().SetDirection(true);
        descriptionText.GetComponent<AnimationCanvasGroupAlpha>().PlayAnimation(false);
        if (null != cardInfo && cutsceneViewData.Options != null)
        {
            cardInfo.GetComponent<AnimationCanvasGroupAlpha>().SetDirection(true);
            cardInfo.GetComponent<AnimationCanvasGroupAlpha>().PlayAnimation(false);
        }
    }

    /// <summary>
    /// Stops the pan routine, drops the record and collected references, and kills pivot tweens
    /// without completing them.
    /// </summary>
    private void OnDestroy()
    {
        if (null != showHideTimerCoroutine)
        {
            StopCoroutine(showHideTimerCoroutine);
        }
        showHideTimerCoroutine = null;

        cutsceneViewData = null;

        environmentsBackList.Clear();
        environmentsFrontList.Clear();
        environmentsLayersList.Clear();
        storyItemsList.Clear();
        storyNpcsList.Clear();
        chapterInk = null;

        environmentsBackPivotRectTransform.DOKill(false);
        environmentsFrontPivotRectTransform.DOKill(false);
    }

    /// <summary>
    /// environmentsBackPivot and environmentsFrontPivot must be assigned and carry RectTransforms,
    /// or OnDestroy will fail on the cached nulls.
    /// </summary>
    private void Awake()
    {
        environmentsBackPivotRectTransform = environmentsBackPivot.GetComponent<RectTransform>();
        environmentsFrontPivotRectTransform = environmentsFrontPivot.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Keeps this whole view GameObject alive across scene loads.
    /// </summary>
    public void DontDestroyOnLoad()
    {
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// A null parent detaches to the scene root; either way local position, rotation and scale are
    /// kept.
    /// </summary>
    public void SetParent(GameObject newParent)
    {
        if (null != newParent)
        {
            gameObject.transform.SetParent(newParent.transform, false);
        }
        else
        {
            gameObject.transform.SetParent(null, false);
        }
    }

    /// <summary>
    /// Runs when the hide fade finishes. Deactivating the GameObject also triggers OnDisable
    /// (removing the video listeners) and stops this object's coroutines. Only then is the leave
    /// event broadcast.
    /// </summary>
    private void OnHideCompleted()
    {
        ScreenNavigator.RemoveIfCurrent(ViewId.screenCutscene);
        content.SetActive(false);
        gameObject.SetActive(false);
        CommonUserInterface.Instance.GetFader().FadeOut((TweenCallback)null);
        // broadcast event
        EventDispatcher.Instance.Dispatch(onCutsceneViewLeft, 0f);
    }

    /// <summary>
    /// slowFade picks 1.5 second audio and fader fades; otherwise audio fades over 0.5 seconds and
    /// the fader uses its default FadeIn timing.
    /// </summary>
    public void Hide(bool slowFade = false)
    {
        if (isHiding)
        {
            return;
        }
        isHiding = true;
        if (slowFade == true)
        {
            AudioManager.Instance.KillMusic("", 1.5f);
            AudioManager.Instance.KillSfx("", 1.5f);
            CommonUserInterface.Instance.GetFader().FadeIn(1.5f, OnHideCompleted);
        }
        else
        {
            AudioManager.Instance.KillMusic("", 0.5f);
            AudioManager.Instance.KillSfx("", 0.5f);
            CommonUserInterface.Instance.GetFader().FadeIn(OnHideCompleted);
        }
    }

    /// <summary>
    /// Deactivates every environment, then activates the first front match and the first back match
    /// by exact name; a back match returns. If no back environment has that name, the first back
    /// environment whose mappings list contains it replaces it and the activation is repeated. That
    /// path always returns, because the substitute is in the back list. Otherwise it logs and
    /// retries with "default" once. A front-only match therefore ends up hidden again. Example:
    /// "forest", with only "forest_night" mapping it, shows "forest_night".
    /// </summary>
    private void ShowEnvironment(string environmentName)
    {
        for (int i = 0; i < environmentsBackList.Count; i++)
        {
            if (environmentsBackList[i].gameObject.activeSelf == true)
            {
                environmentsBackList[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < environmentsFrontList.Count; i++)
        {
            if (environmentsFrontList[i].gameObject.activeSelf == true)
            {
                environmentsFrontList[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < environmentsFrontList.Count; i++)
        {
            if (environmentsFrontList[i].gameObject.name.Equals(environmentName))
            {
                environmentsFrontList[i].OptimizeParticleSystems();
                environmentsFrontList[i].gameObject.SetActive(true);
                break;
            }
        }
        for (int i = 0; i < environmentsBackList.Count; i++)
        {
            if (environmentsBackList[i].gameObject.name.Equals(environmentName))
            {
                environmentsBackList[i].OptimizeParticleSystems();
                environmentsBackList[i].gameObject.SetActive(true);
                return;
            }
        }
        try
        {
            for (int i = 0; i < environmentsBackList.Count; i++)
            {
                for (int j = 0; j < environmentsBackList[i].mappings.Count; j++)
                {
                    if (environmentsBackList[i].mappings[j].Equals(environmentName))
                    {
                        AppUtilities.DiscardNoticeB("Environment " + environmentName + " not found, replacing with " + environmentsBackList[i].name);
                        environmentName = environmentsBackList[i].name;

                        for (int k = 0; k < environmentsBackList.Count; k++)
                        {
                            if (environmentsBackList[k].gameObject.activeSelf == true)
                            {
                                environmentsBackList[k].gameObject.SetActive(false);
                            }
                        }
                        for (int k = 0; k < environmentsFrontList.Count; k++)
                        {
                            if (environmentsFrontList[k].gameObject.activeSelf == true)
                            {
                                environmentsFrontList[k].gameObject.SetActive(false);
                            }
                        }

                        for (int k = 0; k < environmentsFrontList.Count; k++)
                        {
                            if (environmentsFrontList[k].gameObject.name.Equals(environmentName))
                            {
                                environmentsFrontList[k].OptimizeParticleSystems();
                                environmentsFrontList[k].gameObject.SetActive(true);
                                break;
                            }
                        }

                        for (int k = 0; k < environmentsBackList.Count; k++)
                        {
                            if (environmentsBackList[k].gameObject.name.Equals(environmentName))
                            {
                                environmentsBackList[k].OptimizeParticleSystems();
                                environmentsBackList[k].gameObject.SetActive(true);
                                return;
                            }
                        }
                        break;
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
        AppUtilities.DiscardNoticeJ("Error. ShowEnvironment(), environment " + environmentName + " not found.");
        if (environmentName.Equals("default") == false)
        {
            ShowEnvironment("default");
        }
    }

    /// <summary>
    /// Shows both immediately, skipping the delays in ShowDescriptionRoutine.
    /// </summary>
    public void ShowDescAndButton()
    {
        descriptionText.gameObject.SetActive(true);
        backButton.gameObject.SetActive(true);
    }

    /// <summary>
    /// Moves every front environment with this name, then returns the duration from the first back
    /// match. If only front environments match, it still logs an error and returns 0, so
    /// MoveEnvironmentsRoutine does not wait.
    /// </summary>
    private float MoveEnvironment(string environmentName, HorizontalAlignment _environmentPosition, TextSpeed _percentDurationPosition, Ease _ease)
    {
        for (int i = 0; i < environmentsFrontList.Count; i++)
        {
            if (environmentsFrontList[i].gameObject.name.Equals(environmentName))
            {
                environmentsFrontList[i].SetPosition(_environmentPosition, _percentDurationPosition, _ease);
            }
        }
        for (int i = 0; i < environmentsBackList.Count; i++)
        {
            if (environmentsBackList[i].gameObject.name.Equals(environmentName))
            {
                return environmentsBackList[i].SetPosition(_environmentPosition, _percentDurationPosition, _ease);
            }
        }
        AppUtilities.DiscardNoticeJ("Error. MoveEnvironment(), environment " + environmentName + " not found.");
        return 0.0f;
    }

    /// <summary>
    /// Every "*" is removed and the name is then matched as a substring, otherwise exactly;
    /// particles play on all matches. Example: "rain*" becomes "rain" and matches both "rainlayer"
    /// and "heavyrain".
    /// </summary>
    private void PlayParticlesForEnvironmentLayer(string environmentName)
    {
        bool found = false;
        bool wildcard = false;
        if (environmentName.Contains("*"))
        {
            wildcard = true;
            environmentName = environmentName.Replace("*", "");
        }
        for (int i = 0; i < environmentsLayersList.Count; i++)
        {
            if (wildcard == false)
            {
                if (environmentsLayersList[i].gameObject.name.Equals(environmentName))
                {
                    found = true;
                    environmentsLayersList[i].PlayParticles();
                }
            }
            else
            {
                if (environmentsLayersList[i].gameObject.name.Contains(environmentName))
                {
                    found = true;
                    environmentsLayersList[i].PlayParticles();
                }
            }
        }
        if (found == false)
        {
            AppUtilities.DiscardNoticeJ("Error. PlayParticlesForEnvironmentLayer(), environmentLayer " + environmentName + " not found.");
        }
    }

    /// <summary>
    /// Order matters. The record is stored before anything reads it. Assets are collected before
    /// the environment is looked up by Title. Start alignments are applied immediately before the
    /// fade. The description routine starts here regardless of any video delay, so its 3 second
    /// timer counts from Show.
    /// </summary>
    public void Show(RecordParser _cutsceneViewData)
    {
        isHiding = false;
        ScreenNavigator.PushScreen(ViewId.screenCutscene);
        gameObject.SetActive(true);
        content.SetActive(true);
        cutsceneViewData = _cutsceneViewData;
        // Passes TagCount to the layer manager type as a static setting, so it affects every layer
        // instance.
        StoryEnvironmentLayerManager.SetLayersSystemVersion(cutsceneViewData.TagCount);
        ProcessStoryAssetPackManagers();
        ProcessAudioContainers();
        ProcessVideoContainers();
        ShowEnvironment(cutsceneViewData.Title);
        // The body is wrapped in quotation marks.
        descriptionText.SetText("\"" + cutsceneViewData.Body + "\"", true);
        descriptionText.text = "\"" + cutsceneViewData.Body + "\"";
        // Center is treated as the default placement, so only other values trigger an immediate
        // move.
        if (cutsceneViewData.StartAlign != HorizontalAlignment.center)
        {
            MoveEnvironment(cutsceneViewData.Title, cutsceneViewData.StartAlign, TextSpeed.immediate, Ease.InOutSine);
        }
        if (cutsceneViewData.LeftPivot != VerticalPosition.center)
        {
            MoveEnvironmentVertical(cutsceneViewData.Title, cutsceneViewData.LeftPivot, TextSpeed.immediate, Ease.InOutSine);
        }

        float videoPreparationDelaySeconds = 0.0f;
        // Video layers are prepared only when all four conditions hold; ShowHideEnvironmentLayer
        // uses the same test before creating a layer on demand. Each "layervideo" line is shown at
        // alpha 0 in prepare-only mode, and the delay is set to the device tier scale factor.
        if (cutsceneViewData.TagCount >= 2 && null != videoPlaybackCamera && DeviceTierUtility.IsSafeAreaSupported() == true && GameBalanceConfig.Instance.IsFdvpSet() == false)
        {
            for (int i = 0; i < cutsceneViewData.Lines.Count; i++)
            {
                if (cutsceneViewData.Lines[i].Contains("layervideo") == true)
                {
                    ShowHideEnvironmentLayer(cutsceneViewData.Lines[i], 0.0f, 0.0f, 0.0f, true, true);
                    videoPreparationDelaySeconds = DeviceTierUtility.GetTierScaleFactor();
                }
            }
        }
        if (videoPreparationDelaySeconds > 0.0f)
        {
            Debug.Log("Video: preparation delay:" + videoPreparationDelaySeconds);
        }

        // Effects and popup hiding happen before the fade so neither appears on the revealed
        // frame.
        ApplyImageEffects();
        HideGenericPopup();
        if (videoPreparationDelaySeconds > 0.0f)
        {
            StartCoroutine(DelayedFadeRoutine(videoPreparationDelaySeconds));
        }
        else
        {
            PlaySceneAudio();
            ProcessEnvironmentsAndLayersData(false);
            CommonUserInterface.Instance.GetFader().FadeOut(OnFadeOutCompleted);
        }

        StartCoroutine(ShowDescriptionRoutine());

        // Logs one analytics event each time a cutscene is shown.
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socActiv.ToString(), DiagnosticEvent.socCut.ToString(), AnalyticsEvent.socCutView.ToString(), false, false);
    }

    /// <summary>
    /// Shows all effects with the empty tag when post effects are active, otherwise hides them all;
    /// does nothing without imageEffects.
    /// </summary>
    private void ApplyImageEffects()
    {
        if (ShowIfPostActive() == true)
        {
            if (null != imageEffects)
            {
                imageEffects.ShowAllEffectsWithTag("");
            }
        }
        else
        {
            if (null != imageEffects)
            {
                imageEffects.HideAllEffects();
            }
        }
    }

    private void HideGenericPopup()
    {
        CommonUserInterface.Instance.HideGenericPopupNoButtons();
    }

    /// <summary>
    /// Callback for the fader's FadeOut. The pan starts only after the fade, and its handle is kept
    /// for OnDestroy.
    /// </summary>
    private void OnFadeOutCompleted()
    {
        showHideTimerCoroutine = StartCoroutine(MoveEnvironmentsRoutine());
    }

    /// <summary>
    /// Pans horizontally from StartAlign to EndAlign at the slower speed, waits the returned
    /// duration, then pans vertically from LeftPivot to RightPivot. Each axis moves only when its
    /// two values differ, and the vertical move is not awaited. Example: start left, end right,
    /// move lasts 4 s; the vertical move starts at 4 s.
    /// </summary>
    IEnumerator MoveEnvironmentsRoutine()
    {
        float moveDuration = 0f;
        if (cutsceneViewData.StartAlign != cutsceneViewData.EndAlign)
        {
            moveDuration = MoveEnvironment(cutsceneViewData.Title, cutsceneViewData.EndAlign, TextSpeed.slower, Ease.InOutSine);
        }
        yield return new WaitForSeconds(moveDuration);
        if (cutsceneViewData.LeftPivot != cutsceneViewData.RightPivot)
        {
            MoveEnvironmentVertical(cutsceneViewData.Title, cutsceneViewData.RightPivot, TextSpeed.slower, Ease.InOutSine);
        }
    }

    /// <summary>
    /// Caption names a music track and Detail a one-shot sound effect; an empty string skips that
    /// part.
    /// </summary>
    private void PlaySceneAudio()
    {
        if (cutsceneViewData.Caption.Length > 0)
        {
            AudioManager.Instance.PlayMusic(cutsceneViewData.Caption, true, 1f, false);
        }
        if (cutsceneViewData.Detail.Length > 0)
        {
            AudioManager.Instance.PlaySfxNoLoop(cutsceneViewData.Detail, false, -1f, -1f);
        }
    }

    /// <summary>
    /// Applies show or hide to every layer matching the name, exactly or, with "*", as a substring
    /// after removing the stars. When nothing matches, showing a "layervideo" layer under the same
    /// conditions as in Show creates the layer on demand. "loop" is stripped and the text before
    /// the first "layer" names the parent environment, front list first, then back. Example:
    /// "forestlayervideoloop" becomes "forestlayervideo" under "forest". Exceptions are logged, not
    /// rethrown.
    /// </summary>
    private void ShowHideEnvironmentLayer(string environmentLayerName, float alpha, float duration, float delay, bool show, bool prepareOnly)
    {
        bool found = false;
        bool wildcard = false;
        string layerName = environmentLayerName;
        if (layerName.Contains("*"))
        {
            wildcard = true;
            layerName = layerName.Replace("*", "");
        }
        for (int i = 0; i < environmentsLayersList.Count; i++)
        {
            string currentName = environmentsLayersList[i].gameObject.name;
            if ((wildcard == false && currentName.Equals(layerName)) || (wildcard == true && currentName.Contains(layerName)))
            {
                found = true;
                if (show == true)
                {
                    environmentsLayersList[i].Show(alpha, duration, delay, videoPlaybackCamera, prepareOnly);
                }
                else
                {
                    environmentsLayersList[i].Hide(alpha, duration, delay);
                }
            }
        }
        if (found == false)
        {
            try
            {
                if (show == true && layerName.Contains("layervideo") && cutsceneViewData.TagCount >= 2 && null != videoPlaybackCamera && DeviceTierUtility.IsSafeAreaSupported() == true && GameBalanceConfig.Instance.IsFdvpSet() == false)
                {
                    layerName = layerName.Replace("loop", "");
                    string environmentName = layerName.Substring(0, layerName.IndexOf("layer"));
                    GameObject layerObject = null;
                    for (int i = 0; i < environmentsFrontList.Count; i++)
                    {
                        if (environmentsFrontList[i].gameObject.name.Equals(environmentName))
                        {
                            // The new object starts inactive, with a CanvasGroup and the
                            // UIEnvironmentsFront render layer. Its manager copies the parent's
                            // on-demand resources checkpoint index and is added to
                            // environmentsLayersList, so later calls find it by name.
                            layerObject = new GameObject(layerName);
                            layerObject.SetActive(false);
                            layerObject.transform.SetParent(environmentsFrontList[i].gameObject.transform, false);
                            layerObject.AddComponent<CanvasGroup>();
                            layerObject.layer = LayerMask.NameToLayer("UIEnvironmentsFront");
                            StoryEnvironmentLayerManager layerManager = layerObject.AddComponent<StoryEnvironmentLayerManager>();
                            layerManager.SetOnDemandResourcesCheckpointIndex(environmentsFrontList[i].GetOnDemandResourcesCheckpointIndex());
                            environmentsLayersList.Add(layerManager);
                            break;
                        }
                    }
                    if (null == layerObject)
                    {
                        for (int i = 0; i < environmentsBackList.Count; i++)
                        {
                            if (environmentsBackList[i].gameObject.name.Equals(environmentName))
                            {
                                layerObject = new GameObject(layerName);
                                layerObject.SetActive(false);
                                layerObject.transform.SetParent(environmentsBackList[i].gameObject.transform, false);
                                layerObject.AddComponent<CanvasGroup>();
                                layerObject.layer = LayerMask.NameToLayer("UIEnvironmentsFront");
                                StoryEnvironmentLayerManager layerManager = layerObject.AddComponent<StoryEnvironmentLayerManager>();
                                layerManager.SetOnDemandResourcesCheckpointIndex(environmentsBackList[i].GetOnDemandResourcesCheckpointIndex());
                                environmentsLayersList.Add(layerManager);
                                break;
                            }
                        }
                    }
                    // Matching runs again over the enlarged list so the newly created layer
                    // receives this show call.
                    if (null != layerObject)
                    {
                        for (int i = 0; i < environmentsLayersList.Count; i++)
                        {
                            string currentName = environmentsLayersList[i].gameObject.name;
                            if ((wildcard == false && currentName.Equals(layerName)) || (wildcard == true && currentName.Contains(layerName)))
                            {
                                found = true;
                                if (show == true)
                                {
                                    environmentsLayersList[i].Show(alpha, duration, delay, videoPlaybackCamera, prepareOnly);
                                }
                                else
                                {
                                    environmentsLayersList[i].Hide(alpha, duration, delay);
                                }
                            }
                        }
                    }
                    if (found == false)
                    {
                        AppUtilities.DiscardNoticeJ("Error. ShowHideEnvironmentLayer(), environmentLayer " + layerName + " not found.");
                    }
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("Error. ShowHideEnvironmentLayer(), environmentLayer " + layerName + " not found.");
                }
            }
            catch (System.Exception ex)
            {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
        }
    }

    /// <summary>
    /// Same matching and return rules as MoveEnvironment, for the vertical axis: all front matches
    /// move, and the first back match supplies the duration, or 0 when none is found.
    /// </summary>
    private float MoveEnvironmentVertical(string environmentName, VerticalPosition _environmentPositionVertical, TextSpeed _percentDurationPosition, Ease _ease)
    {
        for (int i = 0; i < environmentsFrontList.Count; i++)
        {
            if (environmentsFrontList[i].gameObject.name.Equals(environmentName))
            {
                environmentsFrontList[i].SetPositionVertical(_environmentPositionVertical, _percentDurationPosition, _ease);
            }
        }
        for (int i = 0; i < environmentsBackList.Count; i++)
        {
            if (environmentsBackList[i].gameObject.name.Equals(environmentName))
            {
                return environmentsBackList[i].SetPositionVertical(_environmentPositionVertical, _percentDurationPosition, _ease);
            }
        }
        AppUtilities.DiscardNoticeJ("Error. MoveEnvironmentVertical(), environment " + environmentName + " not found.");
        return 0.0f;
    }
}
