/*
 * Runs a one-at-a-time carousel of story choices. Initialize reconciles the step's saved choice
 * data with its choice items and works out a display order. It then builds a hidden button for
 * each choice item and shows the first one through SwitchPanel. SwitchPanel maps a display
 * position to the authored choice index through originalChoiceIndex and previews that choice: it
 * slides in a story item, an NPC or the player avatar with the candidate component, or it
 * dispatches environment, layer and ambient-sound events. Prev and next are ignored while any of
 * five busy flags is set; tween callbacks and dispatcher events clear them. A click reports the
 * authored index to the step, the dispatcher's confirmation event plays effects and slides the
 * panel out, and because the object survives scene loads, OnDestroy kills tweens and destroys
 * everything it instantiated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;


/// <summary>
/// Expects this object to carry an AnimationCanvasGroupAlpha and storyItemPivot to carry an
/// AnimationTranslation, since Awake fetches both and DoSwitchToOutPanel plays them.
/// </summary>
public class ChoiceExtendedManager : MonoBehaviour 
{
    public TextMeshProUGUI choiceTitle;
    public TextMeshProUGUI itemTitle;
    public TextMeshProUGUI itemDescription;
    /// <summary>
    /// Both paging buttons are hidden by Initialize when the step's category is cue or there is
    /// exactly one choice item.
    /// </summary>
    public Button prevButton;
    public Button nextButton;
    /// <summary>
    /// Parent of the instantiated choice buttons, which Initialize adds in display order with only
    /// the active one enabled by SwitchPanel.
    /// </summary>
    public GameObject choicePivot;
    /// <summary>
    /// Prefab for a choice whose cost is above zero; its root must carry ChoicePremiumManager and
    /// Button components.
    /// </summary>
    public GameObject choicePremiumPrefab;
    /// <summary>
    /// Prefab for a choice with no cost and no stat points; its root must carry
    /// ChoiceStandardManager and Button components.
    /// </summary>
    public GameObject choiceStandardPrefab;
    /// <summary>
    /// Stat-point choice prefabs, one per StatKind stat0 to stat6; Initialize picks one through the
    /// choice's statTypes entry and expects ChoiceStatManager and Button on its root.
    /// </summary>
    public GameObject choiceStat0Prefab;
    public GameObject choiceStat1Prefab;
    public GameObject choiceStat2Prefab;
    public GameObject choiceStat3Prefab;
    public GameObject choiceStat4Prefab;
    public GameObject choiceStat5Prefab;
    public GameObject choiceStat6Prefab;
    /// <summary>
    /// Stat info prefabs in the same StatKind order; at most one instance is made per Initialize,
    /// for the first stat-point choice built, and its root carries StatPointInfoManager.
    /// </summary>
    public GameObject stat0InfoPrefab;
    public GameObject stat1InfoPrefab;
    public GameObject stat2InfoPrefab;
    public GameObject stat3InfoPrefab;
    public GameObject stat4InfoPrefab;
    public GameObject stat5InfoPrefab;
    public GameObject stat6InfoPrefab;
    /// <summary>
    /// Parent of the story item previews for item and cue steps; its AnimationTranslation moves the
    /// whole preview area out in DoSwitchToOutPanel.
    /// </summary>
    public GameObject storyItemPivot;
    public GameObject storyItemPrefab;
    public GameObject storyItemPrefabPrem;
    /// <summary>
    /// Parent of the NPC and player previews built by AddNonPlayerCharacterComponent and
    /// AddPlayerComponent.
    /// </summary>
    public GameObject characterPivot;
    /// <summary>
    /// Slides vertically between its authored anchored position, which means shown, and a lower
    /// position, which means hidden; only one of the two buttons below is active at a time,
    /// matching the direction the panel can move next.
    /// </summary>
    public GameObject slidingPanel;
    public Button slidingPanelButtonShow;
    public Button slidingPanelButtonHide;
    /// <summary>
    /// Parent of the premium currency info and the stat info panel; Start shifts it inward and down
    /// on narrow screens.
    /// </summary>
    public GameObject currencyPivot;
    public GameObject premiumInfoPrefab;
    /// <summary>
    /// Base downward travel of the sliding panel when hidden, scaled by
    /// NarrowScreenScaler.CalculateNewScaleUtil; with a scale of 0.9 the default 412 becomes 370.8
    /// units.
    /// </summary>
    public int slidingPanelTranslationAmountY = 412;
    /// <summary>
    /// Extra downward travel for wide aspect ratios, multiplied by a 0 to 1 factor in
    /// ToggleSlidingPanel, so the default 3 adds at most 3 units.
    /// </summary>
    public int slidingPanelTranslationAmountNarrowY = 3;
    /// <summary>
    /// Holds the instantiated stat info panel, not a prefab asset; it stays null until the first
    /// stat-point choice is built and is destroyed in OnDestroy.
    /// </summary>
    private GameObject statInfoPrefab;
    /// <summary>
    /// Played by OnBecameActiveChoice: premium for a confirmed choice with a cost, standard
    /// otherwise; each needs an AnimationScale component on the same object.
    /// </summary>
    public ParticleSystem premiumParticles;
    public ParticleSystem standardParticles;
    /// <summary>
    /// Created at most once, and only when a premium choice is not yet purchased; ShowPanel and
    /// HidePanel fade it together with the sliding panel.
    /// </summary>
    private GameObject premiumInfo;
    /// <summary>
    /// Set by Initialize; OnBecameActiveChoice, GetChoiceExecutedAnimationTime and
    /// DoSwitchToOutPanel read step.SavedState directly, so Initialize must first have stored a
    /// step that has saved state.
    /// </summary>
    private ChoiceSequence step;
    /// <summary>
    /// Display position of the visible choice, an index into the button list rather than into
    /// ChoiceItems; it starts at 0 and wraps in both directions.
    /// </summary>
    private int activeChoice;
    // The following lists correspond to one another.
    private List<GameObject> listOfChoicePrefabs = new List<GameObject>();
    /// <summary>
    /// Maps each display position to the authored choice index used by ChoiceItems and every
    /// parallel SavedState list; for example [1, 0, 2] shows authored choice 1 first. The button
    /// list above holds the buttons in display order.
    /// </summary>
    private List<int> originalChoiceIndex = new List<int>();
    /// <summary>
    /// Each preview list gains one panel per preview shown; the last element is the current one,
    /// and earlier panels are faded and deactivated but kept until OnDestroy.
    /// </summary>
    private List<StoryItemManager> storyItemPanels = new List<StoryItemManager>();
    private List<NonPlayerCharacterManager> npcPanels = new List<NonPlayerCharacterManager>();
    private List<PlayerCharacterManager> playerPanels = new List<PlayerCharacterManager>();
    // End correspond.
    public const string onChoiceExtendedPlayNewAmbient = "OnChoiceExtendedPlayNewAmbient";
    /// <summary>
    /// Event names dispatched by SwitchPanel with string payloads, either the ambient sound id or
    /// the environment or layer asset id; the OnInit variant is sent only for the first environment
    /// preview, which Initialize shows.
    /// </summary>
    public const string onChoiceExtendedEnvironmentChange = "OnChoiceExtendedEnvironmentChange";
    public const string onChoiceExtendedLayerChange = "OnChoiceExtendedLayerChange";
    public const string onChoiceExtendedEnvironmentChangeOnInit = "OnChoiceExtendedEnvironmentChangeOnInit";
    private SaveStateSync storyDataManager;
    /// <summary>
    /// Layer asset id most recently sent by SwitchPanel; it is empty until the first layer preview,
    /// after which layer events carry both the new id and the previous one.
    /// </summary>
    private string currentLayerId = "";
    /// <summary>
    /// Characters already placed in the scene; SwitchPanel searches them when an NPC id cannot be
    /// found through AssetQueries. OnDestroy sets it to null.
    /// </summary>
    private List<AssetStoryNpc> staticCharacters = new List<AssetStoryNpc>();
    /// <summary>
    /// Seconds for the sliding panel tween, and the time GetChoiceExecutedAnimationTime reports for
    /// a choice without a cost.
    /// </summary>
    private const float TRANSITION_TIME = 0.5f;
    private RectTransform slidingPanelTransform;
    /// <summary>
    /// Shown position of the sliding panel, captured in Awake before any tween moves it; both slide
    /// directions are computed from it.
    /// </summary>
    private Vector2 slidingPanelOriginPosition;
    // Animation vars
    private AnimationCanvasGroupAlpha choicePanelAnimAlpha;
    /// <summary>
    /// True from the moment an outgoing story item starts fading until its fade ends; prev and next
    /// are ignored while this flag or any of the four flags below is set.
    /// </summary>
    private bool isPlayingNewChoiceOutAnimations;
    private AnimationTranslation choicePanelAnimPosition;
    /// <summary>
    /// Same rule for NPC and player previews; AllNPCsAreSatisfied and AllPlayersAreSatisfied clear
    /// these flags when the outgoing fade completes.
    /// </summary>
    private bool isPlayingNewNpclOutAnimations;
    private bool isPlayingNewPlayerOutAnimations;
    // End anim vars
    private bool isPlayingNewChoiceAnimsEnvironment;
    /// <summary>
    /// Set on every layer preview, including the first one shown by Initialize, and cleared only by
    /// the layer change complete event.
    /// </summary>
    private bool isPlayingNewChoiceAnimsLayer;
    /// <summary>
    /// True only during a ToggleSlidingPanel call made from ShowPanel or HidePanel, so premium info
    /// fades with those slides but not with the ones from Initialize or DoSwitchToOutPanel.
    /// </summary>
    private bool playSlideTransition = false;
    // ----------------------------------------------------------------------------------------------
    private void Awake()
    {
        // These components are cached because later code uses them without looking them up again;
        // the origin must be read here, before ToggleSlidingPanel first moves the panel.
        choicePanelAnimPosition = storyItemPivot.GetComponent<AnimationTranslation>();
        choicePanelAnimAlpha = GetComponent<AnimationCanvasGroupAlpha>();
        slidingPanelTransform = slidingPanel.GetComponent<RectTransform>();
        slidingPanelOriginPosition = slidingPanelTransform.anchoredPosition;
        // The manager outlives scene loads, which is why OnDestroy must itself kill tweens and
        // destroy every object this class instantiated.
        DontDestroyOnLoad(this.gameObject);
    }
    // ----------------------------------------------------------------------------------------------
    public void ShowPanel()
    {
        // Marking the slide as user-driven lets ToggleSlidingPanel fade premium info as well; the
        // flag is reset at the end of that call.
        playSlideTransition = true;
        ToggleSlidingPanel(true);
    }
    // ----------------------------------------------------------------------------------------------
    public void HidePanel()
    {
        playSlideTransition = true;
        // Dispatched with 0f before hiding; next and prev navigation dispatch the same event after
        // switching.
        EventDispatcher.Instance.Dispatch("OnTryToFireNoteshowTimer", 0f);
        ToggleSlidingPanel(false);
    }
    // ----------------------------------------------------------------------------------------------
    private void ToggleSlidingPanel(bool visible)
    {
        // Slide the panel outside the screen - this is for when the device is too small (used to hide entire panel)
        float translateAmountNarrowY = 0;
        #region No_Breaks
        // Any failure while measuring the screen is logged and leaves the extra travel at 0, so
        // the slide still runs with the base distance.
        try
        {
            if(NarrowScreenScaler.ScreenIsTooNarrow(850f))
            {
                // Maps the aspect ratio to 0..1 over the range 2.25 to about 2.6. An aspect ratio
                // of 2.4 gives 0.15 / 0.35, about 0.43, so the default 3 yields about 1.29 units;
                // at 2.25 or below the result is 0, and from about 2.6 it is 1.
                float newValue = Mathf.Clamp01(Mathf.Clamp01(DisplayQualityManager.GetAspectRatio() - 2.25f) / 0.3499999f);
                translateAmountNarrowY = slidingPanelTranslationAmountNarrowY * newValue;
            }
        }
        catch(System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
        #endregion
        if(visible)
        {
            slidingPanelButtonShow.gameObject.SetActive(false);
            slidingPanelButtonHide.gameObject.SetActive(true);
            // The hide button stays non-interactable until OnSlideTransitionEnd runs, so it cannot
            // start a second slide mid-tween.
            slidingPanelButtonHide.interactable = false;
            // Snaps to the hidden position first, so the tween always rises from hidden to the
            // origin over TRANSITION_TIME, whatever position an earlier slide left behind.
            LayoutHelper.SetAnchoredPosition(slidingPanelTransform, (int)slidingPanelOriginPosition.x, (int)slidingPanelOriginPosition.y - translateAmountNarrowY - (slidingPanelTranslationAmountY * NarrowScreenScaler.CalculateNewScaleUtil(850f, AspectRatioOverride.aspectRatio225)));
            slidingPanelTransform.DOAnchorPos(slidingPanelOriginPosition, TRANSITION_TIME, false).SetEase(Ease.OutSine).OnComplete(OnSlideTransitionEnd);
            try
            {
                // Only user-driven slides animate premium info, with SetDirection(false) here and
                // SetDirection(true) when hiding; failures are logged and do not stop the slide.
                if((null != premiumInfo) && playSlideTransition)
                {
                    AnimationCanvasGroupAlpha anim = premiumInfo.GetComponent<AnimationCanvasGroupAlpha>();
                    if(null != anim)
                    {
                        anim.SetDirection(false);
                        anim.PlayAnimation(false);
                    }
                }
            }
            catch(System.Exception e)
            {
                AppUtilities.LogExceptionWithPrefix(e);
            }
        }
        else
        {
            slidingPanelButtonShow.gameObject.SetActive(true);
            slidingPanelButtonHide.gameObject.SetActive(false);
            // OnSlideTransitionBegin re-enables the show button once the panel has finished moving
            // down.
            slidingPanelButtonShow.interactable = false;
            // Starts from the shown position and tweens down by the same distance the show branch
            // uses; for example 370.8 units with a scale of 0.9 and no narrow extra.
            LayoutHelper.SetAnchoredPosition(slidingPanelTransform, (int)slidingPanelOriginPosition.x, (int)slidingPanelOriginPosition.y);
            slidingPanelTransform.DOAnchorPos(slidingPanelOriginPosition - new Vector2(0f, translateAmountNarrowY + (slidingPanelTranslationAmountY * NarrowScreenScaler.CalculateNewScaleUtil(850f, AspectRatioOverride.aspectRatio225))), TRANSITION_TIME, false).SetEase(Ease.OutSine).OnComplete(OnSlideTransitionBegin);
            try
            {
                if((null != premiumInfo) && playSlideTransition)
                {
                    AnimationCanvasGroupAlpha anim = premiumInfo.GetComponent<AnimationCanvasGroupAlpha>();
                    if(null != anim)
                    {
                        anim.SetDirection(true);
                        anim.PlayAnimation(false);
                    }
                }
            }
            catch(System.Exception e)
            {
                AppUtilities.LogExceptionWithPrefix(e);
            }
        }
        // Reset so that later calls from Initialize or DoSwitchToOutPanel do not animate premium
        // info.
        playSlideTransition = false;
    }
    // ----------------------------------------------------------------------------------------------
    private void OnSlideTransitionBegin()
    {
        // Tween completion callbacks: each one re-enables the button that reverses the slide that
        // just finished.
        slidingPanelButtonShow.interactable = true;
    }
    // ----------------------------------------------------------------------------------------------
    private void OnSlideTransitionEnd()
    {
        slidingPanelButtonHide.interactable = true;
    }
    // ----------------------------------------------------------------------------------------------
    public void Initialize(ChoiceSequence input, SaveStateSync inputB, KeyedInt[] checkSkins, List<AssetStoryNpc> sNpcCharacters)
    {
        // Sets the panel up for one choice step. It stores its collaborators, slides the panel in,
        // and reconciles the saved choice data with the choice items. It then computes the display
        // order, builds a hidden button for each choice item and shows display position 0 through
        // SwitchPanel. checkSkins is indexed by the integer value of a stat kind.
        // originalChoiceIndex and the button list are appended to without being cleared, so the
        // method expects both to start empty.
        staticCharacters = sNpcCharacters;
        storyDataManager = inputB;
        // Set the choice panel as visible, as we see now how we should initiate it.
        ToggleSlidingPanel(true);
        step = input;
        // The panel is shown before this check, so it slides in even when validation fails and no
        // buttons are built.
        if(false == InputDataIsValid())
        {
            return;
        }
        // Attempt to see if the data is corrupted. We proceed anyways since having more or less choices could be intentional.
        if((step.ChoiceItems != null) && (step.ChoiceItems.Count > 0) && (step.SavedState != null))
        {
            // A dynamic step drops surplus entries from the front of the saved choice lists; 5
            // costs against 3 choice items removes the first 2. Fewer costs than items are left as
            // they are.
            if(step.SavedState.flags3.Contains("dynamic"))
            {
                if(step.SavedState.costs.Count > step.ChoiceItems.Count)
                {
                    step.SavedState.TrimChoicesFromStartByCount(step.SavedState.costs.Count - step.ChoiceItems.Count);
                }
            }
            else
            {
                try
                {
                    // For other steps, a count mismatch strips entries using the list from
                    // Data.GetCmeEntries; any failure in this block is logged, and the steps after
                    // it still run.
                    if(step.SavedState.HasCountMismatch(step.ChoiceItems.Count))
                    {
                        step.SavedState.RemovePlusEntries(storyDataManager.Data.GetCmeEntries());
                    }
                    // The premium count feeds the capacity check below; only entries classified as
                    // ProductTier.premium are counted.
                    int numPremiumChoices = 0;
                    for(int s = 0; s < step.SavedState.choices.Count; ++s)
                    {
                        if(ProductTier.premium == step.SavedState.choices[s].ClassifyAccess())
                        {
                            ++numPremiumChoices;
                        }
                    }
                    // When the free-diamonds live event is active or premium choices exceed
                    // GameConfig2.ItemCapacity, a trailing bulk choice is dropped; the notice is
                    // logged only in the capacity case.
                    if(LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeDiamonds, -1, step.SavedState.ignoredEventId) || numPremiumChoices > GameConfig2.ItemCapacity)
                    {
                        bool lastChoiceIsBulk = false;
                        // The loop can set the flag only at the last index, so it amounts to
                        // checking whether the final saved choice is bulk.
                        for(int g = 0; g < step.SavedState.choices.Count; ++g)
                        {
                            if(step.SavedState.choices[g].ClassifyAccess() == ProductTier.bulk && g == step.SavedState.choices.Count - 1)
                            {
                                lastChoiceIsBulk = true;
                                break;
                            }
                        }
                        if(lastChoiceIsBulk)
                        {
                            if(numPremiumChoices > GameConfig2.ItemCapacity)
                            {
                                AppUtilities.DiscardNoticeB("ChoiceExtendedManager.Initialize() - disabling bulk choice option as to comply with RSA encryption limits.");
                            }
                            // Removed from both the step's choice items and the saved state, so
                            // the parallel lists keep the same length.
                            step.RemoveChoicesAtEnd(1);
                            step.SavedState.TrimChoicesFromEndLogged(1);
                        }
                    }
                }
                catch(System.Exception e)
                {
                    AppUtilities.LogExceptionWithPrefix(e);
                }
            }
        }
        // InputDataIsValid returned true, so SavedState is non-null here. Aliases are resolved
        // only for face steps: each alias becomes a face component id, looked up against the
        // current avatar's first component and written to assets at the same index. Other
        // categories that have aliases are logged and left unchanged.
        if(step.SavedState.assetAliases.Count > 0)
        {
            for (int i = 0; i < step.SavedState.assetAliases.Count; i++)
			{
                if(step.SavedState.category == StoryStepChoiceMeta.AssetCategory.face)
                {
                    AssetAvatarComponent finalAvatarComponentAsset = AssetQueries.GetAvatarComponentAssetGivenAlias(AvatarPart.face, storyDataManager.Data.ResolveAlias(step.SavedState.assetAliases[i]), storyDataManager.Data.GetCurrentAvatar().Components[0]);
                    if(null != finalAvatarComponentAsset)
                    {
                        step.SavedState.assets[i].CurrentLocale = finalAvatarComponentAsset.id;
                    }
                    #region No_Breaks
                    else
                    {
                        AppUtilities.DiscardNoticeJ("ERROR: ChoiceExtendedManager.Initialize() - finalAvatarComponentAsset is null.");
                    }
                    #endregion
                }
                #region No_Breaks
                else
                {
                    AppUtilities.DiscardNoticeJ("ERROR: ChoiceExtendedManager.Initialize() - step.choiceMeta.choiceType is invalid:" + step.SavedState.category.ToString());
                }
                #endregion
            }
        }
        // Now work on instantiation of UI components.
        if((step.ChoiceItems != null) && (step.ChoiceItems.Count > 0))
        {
            // Any bulk choice keeps the authored order, so 3 items give [0, 1, 2].
            if(step.SavedState != null)
            {
                for(int s = 0; s < step.SavedState.choices.Count; ++s)
                {
                    if(step.SavedState.choices[s].ClassifyAccess() == ProductTier.bulk)
                    {
                        for(int i = 0; i < step.ChoiceItems.Count; ++i)
                        {
                            originalChoiceIndex.Add(i);
                        }
                        break;
                    }
                }
            }
            if(originalChoiceIndex.Count == 0)
            {
                // Create two lists - free and premium. Feed it into original list.
                for(int g = 0; g < 2; ++g)
                {
                    // Two passes fill the display order: the first adds premium choices and the
                    // second adds free and stat-point ones, each pass in authored order. Costs [0,
                    // 5, 0] and stats [0, 0, 2] give groups 0, 1, 2 and the order [1, 0, 2].
                    for(int i = 0; i < step.ChoiceItems.Count; ++i)
                    {
                        int group = 0; // 0 is free, 1 is premium, 2 is statpoint.
                        if(step.SavedState != null)
                        {
                            // Cost is tested before stat points, so a choice with both counts as
                            // premium; an index beyond either list counts as free.
                            if(i < step.SavedState.costs.Count && step.SavedState.costs[i] > 0)
                            {
                                group = 1;
                            }
                            else if(i < step.SavedState.stats.Count && step.SavedState.stats[i] > 0)
                            {
                                group = 2;
                            }
                        }
                        if(((g == 0) && (group == 1)) || ((g != 0) && (group != 1)))
                        {
                            originalChoiceIndex.Add(i);
                        }
                    }
                }
            }
        }
        // The unresolved text remains the fallback if token resolution throws.
        string choiceTitleString = step.SavedState.GetLocalizedTextDdaom();
        #region No_Breaks
        try
        {
            choiceTitleString = StoryVariables.ResolvePercentTokens(step.SavedState.GetLocalizedTextDdaom());
        }
        catch(System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
        #endregion
        choiceTitle.SetText(choiceTitleString);
        // Cue steps and single-choice steps hide paging.
        if(step.SavedState.category == StoryStepChoiceMeta.AssetCategory.cue || ((step.ChoiceItems != null) && (step.ChoiceItems.Count == 1)))
        {
            prevButton.gameObject.SetActive(false);
            nextButton.gameObject.SetActive(false);
        }
        if((step.ChoiceItems != null) && (step.ChoiceItems.Count > 0))
        {			
            for(int s = 0; s < step.ChoiceItems.Count; ++s )
            {
                GameObject choice = null;
                // The loop runs over display positions and every lookup goes through
                // OriginalChoiceIndex, so buttons are created in display order while their data
                // comes from the authored index.
                int group = 0; // 0 is free, 1 is premium, 2 is statpoint.
                if(step.SavedState != null)
                {
                    if(OriginalChoiceIndex(s) < step.SavedState.costs.Count && step.SavedState.costs[OriginalChoiceIndex(s)] > 0)
                    {
                        group = 1;
                    }
                    else if(OriginalChoiceIndex(s) < step.SavedState.stats.Count && step.SavedState.stats[OriginalChoiceIndex(s)] > 0)
                    {
                        group = 2;
                    }
                }
                if(group == 2)
                {
                    switch (step.SavedState.statTypes[OriginalChoiceIndex(s)])
                    {
                        case StatKind.stat0:
                        {
                            choice = Instantiate(choiceStat0Prefab);
                            break;
                        }
                        case StatKind.stat1:
                        {
                            choice = Instantiate(choiceStat1Prefab);
                            break;
                        }
                        case StatKind.stat2:
                        {
                            choice = Instantiate(choiceStat2Prefab);
                            break;
                        }
                        case StatKind.stat3:
                        {
                            choice = Instantiate(choiceStat3Prefab);
                            break;
                        }
                        case StatKind.stat4:
                        {
                            choice = Instantiate(choiceStat4Prefab);
                            break;
                        }
                        case StatKind.stat5:
                        {
                            choice = Instantiate(choiceStat5Prefab);
                            break;
                        }
                        case StatKind.stat6:
                        {
                            choice = Instantiate(choiceStat6Prefab);
                            break;
                        }
                    }
                    choice.transform.SetParent(choicePivot.transform, false);
                    // Every choice manager receives the same 500 argument; the stat manager also
                    // receives the stat value and the checkSkins value at that stat kind's integer
                    // index.
                    choice.GetComponent<ChoiceStatManager>().Initialize(step.ChoiceItems[OriginalChoiceIndex(s)], step.SavedState.stats[OriginalChoiceIndex(s)], checkSkins[(int)step.SavedState.statTypes[OriginalChoiceIndex(s)]].GetValue(), 500);
                    #region No_Breaks
                    try
                    {
                        // Only the first stat-point choice creates the info panel, so a step that
                        // mixes stat kinds shows info for the first kind in display order.
                        if(null == statInfoPrefab)
                        {
                            switch (step.SavedState.statTypes[OriginalChoiceIndex(s)])
                            {
                                case StatKind.stat0:
                                {
                                    statInfoPrefab = Instantiate(stat0InfoPrefab);
                                    break;
                                }
                                case StatKind.stat1:
                                {
                                    statInfoPrefab = Instantiate(stat1InfoPrefab);
                                    break;
                                }
                                case StatKind.stat2:
                                {
                                    statInfoPrefab = Instantiate(stat2InfoPrefab);
                                    break;
                                }
                                case StatKind.stat3:
                                {
                                    statInfoPrefab = Instantiate(stat3InfoPrefab);
                                    break;
                                }
                                case StatKind.stat4:
                                {
                                    statInfoPrefab = Instantiate(stat4InfoPrefab);
                                    break;
                                }
                                case StatKind.stat5:
                                {
                                    statInfoPrefab = Instantiate(stat5InfoPrefab);
                                    break;
                                }
                                case StatKind.stat6:
                                {
                                    statInfoPrefab = Instantiate(stat6InfoPrefab);
                                    break;
                                }
                            }
                            statInfoPrefab.transform.SetParent(currencyPivot.transform, false);
                            statInfoPrefab.GetComponent<StatPointInfoManager>().Initialize(step.SavedState.statTypes[OriginalChoiceIndex(s)], checkSkins[(int)step.SavedState.statTypes[OriginalChoiceIndex(s)]].GetValue());
                            #region No_Breaks
                            try
                            {
                                // The hidestatinfo flag keeps the panel built but inactive; errors
                                // here and in the enclosing block are logged without stopping the
                                // button loop.
                                if(step.SavedState.flags3.Contains("hidestatinfo"))
                                {
                                    statInfoPrefab.SetActive(false);
                                }
                            }
                            catch(System.Exception e)
                            {
                                AppUtilities.LogExceptionWithPrefix(e);
                            }
                            #endregion
                        }
                    }
                    catch(System.Exception e)
                    {
                        AppUtilities.LogExceptionWithPrefix(e);
                    }
                    #endregion
                }
                else if(group == 1)
                {
                    choice = Instantiate(choicePremiumPrefab);
                    choice.transform.SetParent(choicePivot.transform, false);
                    // A purchased premium choice shows cost 0 and needs no currency info; an
                    // unpurchased one shows its saved cost and makes sure premiumInfo exists.
                    if(SceneStoryManager.ArePremiumChoicesPurchased(step.SavedState.choices[OriginalChoiceIndex(s)], step.SavedState.hasAvatarAsset, step.SavedState.ignoredEventId))
                    {
                        choice.GetComponent<ChoicePremiumManager>().Initialize(step.ChoiceItems[OriginalChoiceIndex(s)], 0, 500, false);
                    }
                    else
                    {
                        if(null == premiumInfo)
                        {
                            premiumInfo = Instantiate(premiumInfoPrefab);
                            premiumInfo.transform.SetParent(currencyPivot.transform, false);
                            premiumInfo.GetComponent<StoryCurrencyInfoManager>().Initialize("OnStoryCurrencyInfoClick");
                        }
                        choice.GetComponent<ChoicePremiumManager>().Initialize(step.ChoiceItems[OriginalChoiceIndex(s)], step.SavedState.costs[OriginalChoiceIndex(s)], 500, false);
                    }
                    // Whether the cost is shown as ad-based is decided for every premium choice,
                    // purchased or not, from the choice, its cost string and hasAvatarAsset.
                    choice.GetComponent<ChoicePremiumManager>().SwitchCost(SceneStoryManager.QualifiesAsAdBasedChoice(step.SavedState.choices[OriginalChoiceIndex(s)], step.SavedState.costStrings[OriginalChoiceIndex(s)], step.SavedState.hasAvatarAsset));
                }
                else
                {
                    choice = Instantiate(choiceStandardPrefab);
                    choice.transform.SetParent(choicePivot.transform, false);
                    choice.GetComponent<ChoiceStandardManager>().Initialize( step.ChoiceItems[OriginalChoiceIndex(s)], 500);
                }
                // Every choice prefab needs a Button on its root.
                Button button = choice.GetComponent<Button>();
                #region Switch_Choice_ATUS
                // Each button is bound to the handler for its authored index, so clicks report
                // authored indexes to the step whatever the display order; only indexes 0 to 16
                // have handlers.
                if(OriginalChoiceIndex(s) == 0)
                {
                    button.onClick.AddListener(OnChoice0Click);
                }
                else if(OriginalChoiceIndex(s) == 1)
                {
                    button.onClick.AddListener(OnChoice1Click);
                }
                else if(OriginalChoiceIndex(s) == 2)
                {
                    button.onClick.AddListener(OnChoice2Click);
                }
                else if(OriginalChoiceIndex(s) == 3)
                {
                    button.onClick.AddListener(OnChoice3Click);
                }
                else if(OriginalChoiceIndex(s) == 4)
                {
                    button.onClick.AddListener(OnChoice4Click);
                }
                else if(OriginalChoiceIndex(s) == 5)
                {
                    button.onClick.AddListener(OnChoice5Click);
                }
                else if(OriginalChoiceIndex(s) == 6)
                {
                    button.onClick.AddListener(OnChoice6Click);
                }
                else if(OriginalChoiceIndex(s) == 7)
                {
                    button.onClick.AddListener(OnChoice7Click);
                }
                else if(OriginalChoiceIndex(s) == 8)
                {
                    button.onClick.AddListener(OnChoice8Click);
                }
                else if(OriginalChoiceIndex(s) == 9)
                {
                    button.onClick.AddListener(OnChoice9Click);
                }
                else if(OriginalChoiceIndex(s) == 10)
                {
                    button.onClick.AddListener(OnChoice10Click);
                }
                else if(OriginalChoiceIndex(s) == 11)
                {
                    button.onClick.AddListener(OnChoice11Click);
                }
                else if(OriginalChoiceIndex(s) == 12)
                {
                    button.onClick.AddListener(OnChoice12Click);
                }
                else if(OriginalChoiceIndex(s) == 13)
                {
                    button.onClick.AddListener(OnChoice13Click);
                }
                else if(OriginalChoiceIndex(s) == 14)
                {
                    button.onClick.AddListener(OnChoice14Click);
                }
                else if(OriginalChoiceIndex(s) == 15)
                {
                    button.onClick.AddListener(OnChoice15Click);
                }
                else if(OriginalChoiceIndex(s) == 16)
                {
                    button.onClick.AddListener(OnChoice16Click);
                }
                #endregion
                // Buttons start hidden; SwitchPanel shows the one at activeChoice.
                choice.SetActive(false);
                listOfChoicePrefabs.Add(choice);
            }
        }
        // appearImmediate true marks the initial preview, so an environment step sends the OnInit
        // event; direction 1 makes the first preview slide in from the left.
        SwitchPanel(activeChoice, true, 1);
    }

    /// <summary>
    /// Reports 2.5 seconds when the choice at the step's current index costs more than zero, else
    /// TRANSITION_TIME; OnBecameActiveChoice uses the same test to pick premium effects and a
    /// 2-second delay before the panel leaves.
    /// </summary>
    public float GetChoiceExecutedAnimationTime()
    {
        if(step.SavedState.costs != null && step.GetStepIndex() < step.SavedState.costs.Count && step.SavedState.costs[step.GetStepIndex()] > 0)
        {
           return 2.5f;
        }
        return TRANSITION_TIME;
    }
    // ----------------------------------------------------------------------------------------------
    private void Start()
    {
        // On narrow screens the currency area moves toward the middle and down, by 500 and 50
        // units times a 0..1 amount. A scale of 0.8 gives an amount of 0.2, so it moves 100 units
        // sideways and 10 down; a pivot right of centre moves left, otherwise it moves right.
        if(NarrowScreenScaler.ScreenIsTooNarrow(850f))
        {
            if(null != currencyPivot)
            {
                float howFarLeftItHasToBeTranslated = Mathf.Abs(1.0f - NarrowScreenScaler.CalculateNewScaleUtil(850f, AspectRatioOverride.aspectRatio225));
                howFarLeftItHasToBeTranslated = Mathf.Clamp01(howFarLeftItHasToBeTranslated);
                if(currencyPivot.GetComponent<RectTransform>().anchoredPosition.x > 0)
                {
                    LayoutHelper.TranslateRectTransform(currencyPivot.GetComponent<RectTransform>(), -500f * howFarLeftItHasToBeTranslated, -50f * howFarLeftItHasToBeTranslated);
                }
                else
                {
                    LayoutHelper.TranslateRectTransform(currencyPivot.GetComponent<RectTransform>(), 500f * howFarLeftItHasToBeTranslated, -50f * howFarLeftItHasToBeTranslated);
                }
            }
        }
    }
    // ----------------------------------------------------------------------------------------------
    private void OnEnable()
    {
    	// Listeners are registered on enable and removed on disable with the same handlers, so
    	// confirmations and completion events reach this panel only while it is enabled.
    	EventDispatcher.Instance.RegisterListener("OnStoryChoiceClickConfimed", OnBecameActiveChoice);
        EventDispatcher.Instance.RegisterListener("OnStoryScreenChoiceExtendedManagerEnvironmentChangeComplete", OnEnvironmentChanged);
        EventDispatcher.Instance.RegisterListener("OnStoryScreenChoiceExtendedManagerLayerChangeComplete", OnLayerVideoEnded);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnDisable()
    {
        EventDispatcher.Instance.UnregisterHandler("OnStoryChoiceClickConfimed", OnBecameActiveChoice);
        EventDispatcher.Instance.UnregisterHandler("OnStoryScreenChoiceExtendedManagerEnvironmentChangeComplete", OnEnvironmentChanged);
        EventDispatcher.Instance.UnregisterHandler("OnStoryScreenChoiceExtendedManagerLayerChangeComplete", OnLayerVideoEnded);
    }
    // ----------------------------------------------------------------------------------------------
    public void OnButtonNextClick()
    {
        // Ignored while any preview animation or environment or layer change is running, so
        // previews cannot stack mid-transition.
        if(false == isPlayingNewChoiceOutAnimations && false == isPlayingNewNpclOutAnimations && false == isPlayingNewPlayerOutAnimations && false == isPlayingNewChoiceAnimsEnvironment && false == isPlayingNewChoiceAnimsLayer)
        {
            if(listOfChoicePrefabs.Count > 0)
            {
                // Wraps to the start: with 3 choices, next from position 2 goes to 0. With no
                // buttons, activeChoice stays 0.
                ++activeChoice;
                if(activeChoice >= listOfChoicePrefabs.Count)
                {
                    activeChoice = 0;
                }
            }
            // Direction 1 makes the new preview slide in from the left and the old one leave to
            // the right.
            SwitchPanel(activeChoice, false, 1);
            EventDispatcher.Instance.Dispatch("OnTryToFireNoteshowTimer", 0f);
        }
    }
    // ----------------------------------------------------------------------------------------------
    public void OnButtonPrevClick()
    {
        if(false == isPlayingNewChoiceOutAnimations && false == isPlayingNewNpclOutAnimations && false == isPlayingNewPlayerOutAnimations && false == isPlayingNewChoiceAnimsEnvironment && false == isPlayingNewChoiceAnimsLayer)
        {
            if(listOfChoicePrefabs.Count > 0)
            {
                --activeChoice;
                if(activeChoice < 0)
                {
                    // Wraps to the end: with 3 choices, prev from position 0 goes to 2.
                    activeChoice = listOfChoicePrefabs.Count-1;
                }
            }
            // Direction -1 mirrors the slide, so the new preview comes in from the right and the
            // old one leaves to the left.
            SwitchPanel(activeChoice, false, -1);
            EventDispatcher.Instance.Dispatch("OnTryToFireNoteshowTimer", 0f);
        }
    }
    // ----------------------------------------------------------------------------------------------
    private bool ChoiceHasEnhancedUI(int index)
    {
        // A cost above zero selects the premium story item prefab; an index beyond the cost list
        // counts as plain.
        if(index < step.SavedState.costs.Count && step.SavedState.costs[index] > 0)
        {
            return true;
        }
        return false;
    }
    // ----------------------------------------------------------------------------------------------
    private void SwitchPanel(int n, bool appearImmediate, int finalPosition)
    {
        // Rechecks the input, so a step that failed validation previews nothing.
        if(false == InputDataIsValid())
        {
            return;
        }
        // Deactivates every button, then activates only position n if it exists.
        for(int s = 0; s < listOfChoicePrefabs.Count; ++s)
        {
            listOfChoicePrefabs[s].SetActive(false);
        }
        if(n < listOfChoicePrefabs.Count)
        {
            listOfChoicePrefabs[n].SetActive(true);
        }
        // Item and cue steps preview a story item loaded from the resolved asset id. AddStoryItem
        // is always asked to animate, because this method's appearImmediate parameter only affects
        // the environment event below.
        if((StoryStepChoiceMeta.AssetCategory.cue == step.SavedState.category) || (StoryStepChoiceMeta.AssetCategory.item == step.SavedState.category))
        {
            string choiceStringData = storyDataManager.Data.ResolveAlias(step.SavedState.assets[OriginalChoiceIndex(n)].CurrentLocale);
            if(ChoiceHasEnhancedUI(OriginalChoiceIndex(n)))
            {
                AddStoryItem(storyItemPrefabPrem, AssetQueries.LoadStoryItem(choiceStringData), true, finalPosition, step.SavedState.flags3.Contains("fullscreen"));
            }
            else
            {
                AddStoryItem(storyItemPrefab, AssetQueries.LoadStoryItem(choiceStringData), true, finalPosition, step.SavedState.flags3.Contains("fullscreen"));
            }
        }
        // NPC steps preview either the player, when the asset id is player in any letter case, or
        // a character.
        if(StoryStepChoiceMeta.AssetCategory.npc == step.SavedState.category)
        {
            // For player, add player only. For npc's, add static NPC if he exists - since he is already instantiated in the scene.
            if(IsForPlayer(step.SavedState.assets[OriginalChoiceIndex(n)].CurrentLocale))
            {
                AddPlayerComponent(true, finalPosition, storyDataManager.Data.GetCurrentAvatar(), SideAlignment.center);
            }
            else
            {
                string choiceStringData = storyDataManager.Data.ResolveAlias(step.SavedState.assets[OriginalChoiceIndex(n)].CurrentLocale);
                try
                {
                    // An id that AssetQueries cannot find is replaced by the id of a scene
                    // character whose mappings contain it. The break leaves only the inner loop,
                    // so later characters are still checked against the replaced id. On error the
                    // exception is logged and the id keeps its value at that point.
                    if((null != staticCharacters) && (null == AssetQueries.GetCharacter(choiceStringData, "")))
                    {
                        for(int s = 0; s < staticCharacters.Count; ++s)
                        {
                            if(null != staticCharacters[s])
                            {
                                for(int i = 0; i < staticCharacters[s].mappings.Count; ++i)
                                {
                                    if(staticCharacters[s].mappings[i].Equals(choiceStringData))
                                    {
                                        AppUtilities.DiscardNoticeB("Character " + choiceStringData + " not found, replacing with " + staticCharacters[s].id);
                                        choiceStringData = staticCharacters[s].id;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch(System.Exception e)
                {
                    AppUtilities.LogExceptionWithPrefix(e);
                }
                // A saved NPC prop becomes the single skin id; without one, the skin pool comes
                // from Data.FilterNpcPool.
                if(OriginalChoiceIndex(n) < step.SavedState.npcProps.Count)
                {
                    List<string> skinIds = new List<string>();
                    skinIds.Add(step.SavedState.npcProps[OriginalChoiceIndex(n)]);
                    AddNonPlayerCharacterComponent(choiceStringData, skinIds, true, finalPosition);
                }
                else
                {
                    AddNonPlayerCharacterComponent(choiceStringData, storyDataManager.Data.FilterNpcPool(), true, finalPosition);
                }
                // The emotion goes to the last NPC panel, which is the one
                // AddNonPlayerCharacterComponent just appended.
                if(OriginalChoiceIndex(n) < step.SavedState.emotions.Count)
                {
                    npcPanels[npcPanels.Count-1].SetEmotion(AssetAvatarComponent.ParseEnumValue13(step.SavedState.emotions[OriginalChoiceIndex(n)]), PopupAppearMode.appearImmediate, EmotionType.neutral);
                }
            }
        }
        // The item title shows the asset's primary text with percent tokens resolved, falling back
        // to the raw text if resolution throws.
        if(OriginalChoiceIndex(n) < step.SavedState.assets.Count)
        {
            string outPut = step.SavedState.assets[OriginalChoiceIndex(n)].GetEmptyPrimaryText();
            #region No_Breaks
            try
            {
                outPut = StoryVariables.ResolvePercentTokens(step.SavedState.assets[OriginalChoiceIndex(n)].GetEmptyPrimaryText());
            }
            catch(System.Exception e)
            {
                AppUtilities.LogExceptionWithPrefix(e);
            }
            #endregion
            itemTitle.SetText(outPut);
        }
        // Avatar steps always preview a fresh player panel, then change only the component named
        // by the category, on that newest panel.
        if(StoryStepChoiceMeta.AssetCategory.emotion == step.SavedState.category || StoryStepChoiceMeta.AssetCategory.clothes == step.SavedState.category || StoryStepChoiceMeta.AssetCategory.hair == step.SavedState.category || StoryStepChoiceMeta.AssetCategory.face == step.SavedState.category || StoryStepChoiceMeta.AssetCategory.body == step.SavedState.category || StoryStepChoiceMeta.AssetCategory.trinket == step.SavedState.category || StoryStepChoiceMeta.AssetCategory.overlay == step.SavedState.category)
        {
            // Always show the master playable character (the player). Context-dependent display of NonPlayer.
            AddPlayerComponent(true, finalPosition, storyDataManager.Data.GetCurrentAvatar(), SideAlignment.center);

            if(StoryStepChoiceMeta.AssetCategory.emotion == step.SavedState.category)
            {
                // For emotion steps the asset id itself is parsed as the emotion.
                playerPanels[playerPanels.Count-1].SetEmotion(AssetAvatarComponent.ParseEnumValue13(step.SavedState.assets[OriginalChoiceIndex(n)].CurrentLocale), AppearAnimation.appearImmediate, EmotionType.neutral);
            }
            if(StoryStepChoiceMeta.AssetCategory.clothes == step.SavedState.category)
            {
                string choiceStringData = storyDataManager.Data.ResolveAlias(step.SavedState.assets[OriginalChoiceIndex(n)].CurrentLocale);
                playerPanels[playerPanels.Count-1].SetClothesComponent(AssetQueries.GetAvatarComponentAsset(AvatarPart.clothes, choiceStringData));
                playerPanels[playerPanels.Count-1].ForceUpdateComponentsInterVisibility();	
            }
            if(StoryStepChoiceMeta.AssetCategory.hair == step.SavedState.category)
            {
                string choiceStringData = storyDataManager.Data.ResolveAlias(step.SavedState.assets[OriginalChoiceIndex(n)].CurrentLocale);
                playerPanels[playerPanels.Count-1].SetHairComponent(AssetQueries.GetAvatarComponentAsset(AvatarPart.hair, choiceStringData));
                playerPanels[playerPanels.Count-1].ForceUpdateComponentsInterVisibility();	
            }
            if(StoryStepChoiceMeta.AssetCategory.face == step.SavedState.category)
            {
                string choiceStringData = storyDataManager.Data.ResolveAlias(step.SavedState.assets[OriginalChoiceIndex(n)].CurrentLocale);
                playerPanels[playerPanels.Count-1].SetFaceComponent(AssetQueries.GetAvatarComponentAsset(AvatarPart.face, choiceStringData));
                playerPanels[playerPanels.Count-1].ForceUpdateComponentsInterVisibility();
            }
            if(StoryStepChoiceMeta.AssetCategory.body == step.SavedState.category)
            {
                string choiceStringData = storyDataManager.Data.ResolveAlias(step.SavedState.assets[OriginalChoiceIndex(n)].CurrentLocale);
                playerPanels[playerPanels.Count-1].SetBodyComponent(AssetQueries.GetAvatarComponentAsset(AvatarPart.body, choiceStringData));

                // A new body also swaps in the first face constrained to that body; if none is
                // found, the face stays as it was and an error is logged.
                AssetAvatarComponent firstAvailableFaceAsset = AssetQueries.GetAvatarComponentAssetGivenParentFaceConstraint(AvatarPart.face, choiceStringData);
                if(null != firstAvailableFaceAsset)
                {
                    playerPanels[playerPanels.Count-1].SetFaceComponent(AssetQueries.GetAvatarComponentAsset(AvatarPart.face, firstAvailableFaceAsset.id));
                }
                #region No_Breaks
                else
                {
                    AppUtilities.DiscardNoticeJ("ERROR: UpdateChoiceData(): - firstAvailableFaceAsset is null.");
                }
                #endregion
            }
            if(StoryStepChoiceMeta.AssetCategory.trinket == step.SavedState.category)
            {
                string choiceStringData = storyDataManager.Data.ResolveAlias(step.SavedState.assets[OriginalChoiceIndex(n)].CurrentLocale);
                playerPanels[playerPanels.Count-1].SetTrinketComponent(AssetQueries.GetAvatarComponentAsset(AvatarPart.trinket, choiceStringData));
                playerPanels[playerPanels.Count-1].ForceUpdateComponentsInterVisibility();
            }
            if(StoryStepChoiceMeta.AssetCategory.overlay == step.SavedState.category)
            {
                string choiceStringData = storyDataManager.Data.ResolveAlias(step.SavedState.assets[OriginalChoiceIndex(n)].CurrentLocale);
                playerPanels[playerPanels.Count-1].SetOverlayComponent(AssetQueries.GetAvatarComponentAsset(AvatarPart.overlay, choiceStringData));
                playerPanels[playerPanels.Count-1].ForceUpdateComponentsInterVisibility();
            }
            // Component steps also apply a saved emotion when one exists at the same index.
            if(StoryStepChoiceMeta.AssetCategory.clothes == step.SavedState.category || StoryStepChoiceMeta.AssetCategory.hair == step.SavedState.category || StoryStepChoiceMeta.AssetCategory.face == step.SavedState.category || StoryStepChoiceMeta.AssetCategory.body == step.SavedState.category || StoryStepChoiceMeta.AssetCategory.overlay == step.SavedState.category || StoryStepChoiceMeta.AssetCategory.trinket == step.SavedState.category)
            {
                if(OriginalChoiceIndex(n) < step.SavedState.emotions.Count)
                {
                    playerPanels[playerPanels.Count-1].SetEmotion(AssetAvatarComponent.ParseEnumValue13(step.SavedState.emotions[OriginalChoiceIndex(n)]), AppearAnimation.appearImmediate, EmotionType.neutral);
                }
            }
            // Re-apply the prior clothes if the trinket or overlay choices were selected.
            if(StoryStepChoiceMeta.AssetCategory.trinket == step.SavedState.category || StoryStepChoiceMeta.AssetCategory.overlay == step.SavedState.category)
            {
                // Trinket and overlay previews set clothes from clothing2 at the same index, when
                // an entry is present.
                if(OriginalChoiceIndex(n) < step.SavedState.clothing2.Count)
                {
                    playerPanels[playerPanels.Count-1].SetClothesComponent(AssetQueries.GetAvatarComponentAsset(AvatarPart.clothes, step.SavedState.clothing2[OriginalChoiceIndex(n)]));	
                }
            }
        }
        // Environment change
        if( step.SavedState.category == StoryStepChoiceMeta.AssetCategory.environment )
        {
            // The initial preview sends the OnInit variant without setting the busy flag; later
            // previews set isPlayingNewChoiceAnimsEnvironment until OnEnvironmentChanged clears
            // it.
            if(appearImmediate)
            {
                // Case when the page was initialized.
                EventDispatcher.Instance.DispatchStringPayload(onChoiceExtendedEnvironmentChangeOnInit, step.SavedState.assets[OriginalChoiceIndex(n)].CurrentLocale);
            }
            // Case when environment changed during normal gameplay.
            else
            {
                isPlayingNewChoiceAnimsEnvironment = true;
                EventDispatcher.Instance.DispatchStringPayload(onChoiceExtendedEnvironmentChange, step.SavedState.assets[OriginalChoiceIndex(n)].CurrentLocale);
            }
        }
        // Video layer change
        if( step.SavedState.category == StoryStepChoiceMeta.AssetCategory.layer )
        {
            // Set even for the initial preview, so navigation waits for OnLayerVideoEnded.
            isPlayingNewChoiceAnimsLayer = true;
            if(null != currentLayerId && currentLayerId.Length > 0)
            {
                // With a previous layer, the payload is the new id and the previous id joined by a
                // comma, so switching from layer a to b sends b,a; the first layer sends only its
                // own id.
                EventDispatcher.Instance.DispatchStringPayload(onChoiceExtendedLayerChange, step.SavedState.assets[OriginalChoiceIndex(n)].CurrentLocale + "," + currentLayerId);
            }
            else
            {
                EventDispatcher.Instance.DispatchStringPayload(onChoiceExtendedLayerChange, step.SavedState.assets[OriginalChoiceIndex(n)].CurrentLocale);
            }
            // Remembered for the next layer event.
            currentLayerId = step.SavedState.assets[OriginalChoiceIndex(n)].CurrentLocale;
        }
        // Play new ambient sound.
        if(OriginalChoiceIndex(n) < step.SavedState.ambientSounds.Count)
        {
            // Ambient sound plays only when the saved list has an entry at this index.
            EventDispatcher.Instance.DispatchStringPayload(onChoiceExtendedPlayNewAmbient, step.SavedState.ambientSounds[OriginalChoiceIndex(n)]);
        }
    }
    // ----------------------------------------------------------------------------------------------
    private void AddStoryItem(GameObject prefab, AssetStoryItem assetStoryItem, bool appearImmediate, int appearPosition, bool useFullScreen = false)
    {
        // Instantiates a story item under storyItemPivot, initializes it and appends it to
        // storyItemPanels. When animating, the previous last panel fades, shrinks to 0.97 and
        // drifts 50 units in the direction of travel over 0.4 seconds. At the same time the new
        // panel slides the same 50 units into place, grows from 0.97 and fades in.
        GameObject newGameObject = Instantiate(prefab);
        newGameObject.transform.SetParent(storyItemPivot.transform, false);
        StoryItemManager newStoryItem = newGameObject.GetComponent<StoryItemManager>();
        newStoryItem.Initialize(assetStoryItem, useFullScreen);
        if(appearImmediate)
        {
            if(storyItemPanels.Count > 0)
            {
                // Animate it out.
                isPlayingNewChoiceOutAnimations = true;
                // Killing running tweens first keeps an unfinished fade-in from fighting the
                // fade-out; the completion of this fade clears the busy flag.
                storyItemPanels[storyItemPanels.Count-1].GetComponent<CanvasGroup>().DOKill(false);
                storyItemPanels[storyItemPanels.Count-1].GetComponent<CanvasGroup>().DOFade(0f, 0.4f).OnComplete(AllChoicesAreOffBeingInspected);
                storyItemPanels[storyItemPanels.Count-1].GetComponent<RectTransform>().DOScale(0.97f, 0.4f).SetEase(Ease.OutQuad);
                // The target is the new panel's slot plus 50 units times the direction, read
                // before the new panel is offset; a slot at x 0 with direction 1 sends the old
                // panel to 50.
                storyItemPanels[storyItemPanels.Count-1].GetComponent<RectTransform>().DOAnchorPos(newGameObject.GetComponent<RectTransform>().anchoredPosition + new Vector2(50f, 0f) * appearPosition, 0.4f, false).SetEase(Ease.OutQuad);
            }
            // Animate in the new one.
            LayoutHelper.TranslateRectTransform(newGameObject.GetComponent<RectTransform>(), new Vector2(-50f, 0f) * appearPosition);
            // The new panel was just moved 50 units against the direction, so this tween returns
            // it to its slot; with direction 1 it travels from -50 to 0.
            newGameObject.GetComponent<RectTransform>().DOAnchorPos(newGameObject.GetComponent<RectTransform>().anchoredPosition + new Vector2(50f, 0f) * appearPosition, 0.4f, false).SetEase(Ease.OutQuad);
            newGameObject.GetComponent<RectTransform>().localScale = new Vector3(0.97f, 0.97f, 0.97f);
            newGameObject.GetComponent<RectTransform>().DOScale(1f, 0.4f).SetEase(Ease.OutQuad);
            newStoryItem.GetComponent<CanvasGroup>().alpha = 0f;
            newStoryItem.GetComponent<CanvasGroup>().DOFade(1f, 0.4f).SetEase(Ease.OutQuad);
        }
        // Appended whether or not it animated, so the last element is always the item being shown.
        storyItemPanels.Add(newStoryItem);
    }
    // ----------------------------------------------------------------------------------------------
    private void AllChoicesAreOffBeingInspected()
    {
        // Clears the busy flag and deactivates each still-active story item whose alpha has
        // dropped below 0.01, keeping it in the list for OnDestroy.
        isPlayingNewChoiceOutAnimations = false;
        for (int i = 0; i < storyItemPanels.Count; i++)
		{
            if(storyItemPanels[i].gameObject.activeSelf)
            {
                if(storyItemPanels[i].GetComponent<CanvasGroup>().alpha < 0.01f)
                {
                   storyItemPanels[i].gameObject.SetActive(false);
                }
            }
		}
    }
    // ----------------------------------------------------------------------------------------------
    private void AddNonPlayerCharacterComponent(string nPCType, List<string> variationSkinIds, bool appearImmediate, int appearPosition)
    {
        // Builds an NPC preview under characterPivot with a bottom-centre pivot, so scaling grows
        // it from the bottom edge. The last NPC panel and the last player panel both fade out, but
        // only the NPC busy flag is set; the player fade still clears the player flag through
        // AllPlayersAreSatisfied.
        GameObject newGameObject = Instantiate(AssetsManager.Instance.nonPlayerCharacterPrefab);
        LayoutHelper.SetPivotPosition(newGameObject.GetComponent<RectTransform>(), ScreenAnchor.BottomCenter); // Pivot at bottom so we can scale properly to look like it comes out of the bottom of the screen
        newGameObject.transform.SetParent(characterPivot.transform, false);
        NonPlayerCharacterManager newNonPlayerCharacter = newGameObject.GetComponent<NonPlayerCharacterManager>();
        newNonPlayerCharacter.Initialize(nPCType, variationSkinIds, SlideDirection.center);
        // flipScale sets the x scale and mirrors the character when negative; every scale tween
        // below keeps that factor on x.
        LayoutHelper.SetScale(newGameObject.GetComponent<RectTransform>(), step.SavedState.flipScale, 1f, 1f);
        if(appearImmediate)
        {
            if(npcPanels.Count > 0)
            {
                // Animate it out
                isPlayingNewNpclOutAnimations = true;
                npcPanels[npcPanels.Count-1].GetComponent<CanvasGroup>().DOKill(false);
                npcPanels[npcPanels.Count-1].GetComponent<CanvasGroup>().DOFade(0f, 0.4f).OnComplete(AllNPCsAreSatisfied);
                npcPanels[npcPanels.Count-1].GetComponent<RectTransform>().DOScale(new Vector3(step.SavedState.flipScale * npcPanels[npcPanels.Count-1].GetAnimationScaleCoefficient(), npcPanels[npcPanels.Count-1].GetAnimationScaleCoefficient(), npcPanels[npcPanels.Count-1].GetAnimationScaleCoefficient()), 0.4f).SetEase(Ease.OutQuad);
                npcPanels[npcPanels.Count-1].GetComponent<RectTransform>().DOAnchorPos(npcPanels[npcPanels.Count-1].GetComponent<RectTransform>().anchoredPosition + new Vector2(50f, 0f) * appearPosition, 0.4f, false).SetEase(Ease.OutQuad);
            }
            if(playerPanels.Count > 0)
            {
                // Animate it out
                playerPanels[playerPanels.Count-1].GetComponent<CanvasGroup>().DOKill(false);
                playerPanels[playerPanels.Count-1].GetComponent<CanvasGroup>().DOFade(0f, 0.4f).OnComplete(AllPlayersAreSatisfied);
                playerPanels[playerPanels.Count-1].GetComponent<RectTransform>().DOScale(new Vector3(step.SavedState.flipScale * playerPanels[playerPanels.Count-1].GetAnimationScaleCoefficient(), playerPanels[playerPanels.Count-1].GetAnimationScaleCoefficient(), playerPanels[playerPanels.Count-1].GetAnimationScaleCoefficient()), 0.4f).SetEase(Ease.OutQuad);
                playerPanels[playerPanels.Count-1].GetComponent<RectTransform>().DOAnchorPos(playerPanels[playerPanels.Count-1].GetComponent<RectTransform>().anchoredPosition + new Vector2(50f, 0f) * appearPosition, 0.4f, false).SetEase(Ease.OutQuad);
            }
            // Animate in the new one.
            LayoutHelper.TranslateRectTransform(newGameObject.GetComponent<RectTransform>(), new Vector2(-50f, 0f) * appearPosition);
            // Slides in from 50 units against the direction back to its slot, as in AddStoryItem.
            newGameObject.GetComponent<RectTransform>().DOAnchorPos(newGameObject.GetComponent<RectTransform>().anchoredPosition + new Vector2(50f, 0f) * appearPosition, 0.4f, false).SetEase(Ease.OutQuad);
            // Starts at the character's animation scale coefficient, with x multiplied by
            // flipScale, then grows to (flipScale, 1, 1) while fading in from alpha 0.
            newGameObject.GetComponent<RectTransform>().localScale = new Vector3(step.SavedState.flipScale * newNonPlayerCharacter.GetAnimationScaleCoefficient(), newNonPlayerCharacter.GetAnimationScaleCoefficient(), newNonPlayerCharacter.GetAnimationScaleCoefficient());
            newGameObject.GetComponent<RectTransform>().DOScale(new Vector3(step.SavedState.flipScale, 1f, 1f), 0.4f).SetEase(Ease.OutQuad);
            newNonPlayerCharacter.GetComponent<CanvasGroup>().alpha = 0f;
            newNonPlayerCharacter.GetComponent<CanvasGroup>().DOFade(1f, 0.4f).SetEase(Ease.OutQuad);
        }
        // The last element is the NPC to which SwitchPanel then applies an emotion.
        npcPanels.Add(newNonPlayerCharacter);
    }
    // ----------------------------------------------------------------------------------------------
    private bool IsForPlayer(string input)
    {
        // The comparison ignores case, so Player and PLAYER both select the player preview.
        if(input.ToLower().Equals("player"))
        {
            return true;
        }
        return false;
    }
    // ----------------------------------------------------------------------------------------------
    private void AddPlayerComponent(bool appearImmediate, int appearPosition, ContentDescriptor currentPlayerCharacter, SideAlignment activeState)
    {
        // Player counterpart of AddNonPlayerCharacterComponent, without flipScale: scales are
        // uniform, and the outgoing player panel sets the player busy flag while the outgoing NPC
        // panel fades without setting the NPC flag.
        GameObject newGameObject = Instantiate(AssetsManager.Instance.playerCharacterPrefab);
        LayoutHelper.SetPivotPosition(newGameObject.GetComponent<RectTransform>(), ScreenAnchor.BottomCenter); // Pivot at bottom so we can scale properly to look like it comes out of the bottom of the screen
        newGameObject.transform.SetParent(characterPivot.transform, false);
        PlayerCharacterManager newPlayerCharacter = newGameObject.GetComponent<PlayerCharacterManager>();
        // Built from the current avatar's saved data; SwitchPanel then changes one component on
        // it.
        newPlayerCharacter.InitializeFromSaveData(currentPlayerCharacter, activeState, null);
        if(appearImmediate)
        {
            if(playerPanels.Count > 0)
            {
                // Animate it out
                isPlayingNewPlayerOutAnimations = true;
                playerPanels[playerPanels.Count-1].GetComponent<CanvasGroup>().DOKill(false);
                playerPanels[playerPanels.Count-1].GetComponent<CanvasGroup>().DOFade(0f, 0.4f).OnComplete(AllPlayersAreSatisfied);
                playerPanels[playerPanels.Count-1].GetComponent<RectTransform>().DOScale(playerPanels[playerPanels.Count-1].GetAnimationScaleCoefficient(), 0.4f).SetEase(Ease.OutQuad);
                playerPanels[playerPanels.Count-1].GetComponent<RectTransform>().DOAnchorPos(playerPanels[playerPanels.Count-1].GetComponent<RectTransform>().anchoredPosition + new Vector2(50f, 0f) * appearPosition, 0.4f, false).SetEase(Ease.OutQuad);
            }
            if(npcPanels.Count > 0)
            {
                // Animate it out
                npcPanels[npcPanels.Count-1].GetComponent<CanvasGroup>().DOKill(false);
                npcPanels[npcPanels.Count-1].GetComponent<CanvasGroup>().DOFade(0f, 0.4f).OnComplete(AllNPCsAreSatisfied);
                npcPanels[npcPanels.Count-1].GetComponent<RectTransform>().DOScale(npcPanels[npcPanels.Count-1].GetAnimationScaleCoefficient(), 0.4f).SetEase(Ease.OutQuad);
                npcPanels[npcPanels.Count-1].GetComponent<RectTransform>().DOAnchorPos(npcPanels[npcPanels.Count-1].GetComponent<RectTransform>().anchoredPosition + new Vector2(50f, 0f) * appearPosition, 0.4f, false).SetEase(Ease.OutQuad);
            }
            // Animate in the new one.
            LayoutHelper.TranslateRectTransform(newGameObject.GetComponent<RectTransform>(), new Vector2(-50f, 0f) * appearPosition);
            newGameObject.GetComponent<RectTransform>().DOAnchorPos(newGameObject.GetComponent<RectTransform>().anchoredPosition + new Vector2(50f, 0f) * appearPosition, 0.4f, false).SetEase(Ease.OutQuad);
            // Starts at the player's animation scale coefficient and grows to 1.
            newGameObject.GetComponent<RectTransform>().localScale = new Vector3(newPlayerCharacter.GetAnimationScaleCoefficient(), newPlayerCharacter.GetAnimationScaleCoefficient(), newPlayerCharacter.GetAnimationScaleCoefficient());
            newGameObject.GetComponent<RectTransform>().DOScale(1f, 0.4f).SetEase(Ease.OutQuad);
            newPlayerCharacter.GetComponent<CanvasGroup>().alpha = 0f;
            newPlayerCharacter.GetComponent<CanvasGroup>().DOFade(1f, 0.4f).SetEase(Ease.OutQuad);
        }
        playerPanels.Add(newPlayerCharacter);
    }
    // ----------------------------------------------------------------------------------------------
    private void AllPlayersAreSatisfied()
    {
        // Clears the player busy flag and deactivates every active player panel below 0.01 alpha;
        // it also runs when an NPC preview fades out an earlier player panel.
        isPlayingNewPlayerOutAnimations = false;
        for (int i = 0; i < playerPanels.Count; i++)
		{
            if(playerPanels[i].gameObject.activeSelf)
            {
                if(playerPanels[i].GetComponent<CanvasGroup>().alpha < 0.01f)
                {
                   playerPanels[i].gameObject.SetActive(false);
                }
            }
		}
    }
    // ----------------------------------------------------------------------------------------------
    private void AllNPCsAreSatisfied()
    {
        // NPC counterpart of AllPlayersAreSatisfied, also run when a player preview fades out an
        // earlier NPC panel.
        isPlayingNewNpclOutAnimations = false;
        for (int i = 0; i < npcPanels.Count; i++)
		{
            if(npcPanels[i].gameObject.activeSelf)
            {
                if(npcPanels[i].GetComponent<CanvasGroup>().alpha < 0.01f)
                {
                   npcPanels[i].gameObject.SetActive(false);
                }
            }
		}
    }
    // ----------------------------------------------------------------------------------------------
    private void OnDestroy()
    {
        // Preview panels are cleared first, with their tweens killed, and then the buttons and
        // info panels are destroyed.
        ClearAllPlayerCharacters();
        ClearAllNonPlayerCharacters();
        ClearAllStoryItems();
        // Kills any slide tween on the panel so its completion callback does not fire later.
        DOTween.Kill(slidingPanelTransform);
        if(null != premiumInfo)
        {
            GameObject.Destroy(premiumInfo);
        }
        for (int c = 0; c < listOfChoicePrefabs.Count; c++)
        {
            // Listeners are removed and tweens killed before each button is destroyed; the list is
            // then cleared.
            listOfChoicePrefabs[c].GetComponent<Button>().onClick.RemoveAllListeners();
            listOfChoicePrefabs[c].GetComponent<CanvasGroup>().DOKill(false);
            GameObject.Destroy(listOfChoicePrefabs[c]);
        }
        listOfChoicePrefabs.Clear();
        staticCharacters = null;
        if(null != statInfoPrefab)
        {
            GameObject.Destroy(statInfoPrefab);
        }
    }
    // ----------------------------------------------------------------------------------------------
    private bool InputDataIsValid()
    {
        // Valid when step and its saved state exist and, if the saved state has assets, there are
        // no more choice items than assets; 4 items with 3 assets fails, and any count with 0
        // assets passes.
        if((null == step) || (null == step.SavedState))
        {
            AppUtilities.DiscardNoticeJ("ERROR: ChoiceExtendedManager.InputDataIsValid() - step.choiceMeta is null.");
            return false;
        }
        if((step.SavedState.assets.Count > 0) && (step.ChoiceItems.Count > step.SavedState.assets.Count))
        {
            AppUtilities.DiscardNoticeJ("ERROR: ChoiceExtendedManager.InputDataIsValid() - choices count is greater than assetList count.");
            return false;
        }
        return true;
    }
    // ----------------------------------------------------------------------------------------------
    private void ClearAllStoryItems()
    {
        // Kill the tweens 'running' on the story item panels.
        for (int i = 0; i < storyItemPanels.Count; i++)
		{
            // Kills tweens on the CanvasGroup, the RectTransform and the component itself without
            // completing them, then destroys each panel and empties the list.
            storyItemPanels[i].GetComponent<CanvasGroup>().DOKill(false);
            storyItemPanels[i].GetComponent<RectTransform>().DOKill(false);
            storyItemPanels[i].DOKill(false);
            Destroy(storyItemPanels[i].gameObject);
		}
        storyItemPanels.Clear();
    }
    // ----------------------------------------------------------------------------------------------
    private void ClearAllNonPlayerCharacters()
    {
        // Kill the tweens 'running' on the npc panels.
        for (int i = 0; i < npcPanels.Count; i++)
        {
            // Same kill-then-destroy sequence for NPC panels.
            npcPanels[i].GetComponent<CanvasGroup>().DOKill(false);
            npcPanels[i].GetComponent<RectTransform>().DOKill(false);
            npcPanels[i].DOKill(false);
            Destroy(npcPanels[i].gameObject);
        }
        npcPanels.Clear();
    }
    // ----------------------------------------------------------------------------------------------
    private void ClearAllPlayerCharacters()
    {
        // Kill the tweens 'running' on the player panels.
        for (int i = 0; i < playerPanels.Count; i++)
        {
            // Same kill-then-destroy sequence for player panels.
            playerPanels[i].GetComponent<CanvasGroup>().DOKill(false);
            playerPanels[i].GetComponent<RectTransform>().DOKill(false);
            playerPanels[i].DOKill(false);
            Destroy(playerPanels[i].gameObject);
        }
        playerPanels.Clear();
    }
    // ----------------------------------------------------------------------------------------------
    // This method is made explicitly to be used with the index's used in the UI.
    private int OriginalChoiceIndex(int index)
    {
        // Turns a display position into the authored index; a position at or beyond the list
        // length throws ArgumentOutOfRangeException.
        return originalChoiceIndex[index];
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice0Click()
    {
        // Reports authored index 0 to the step, then dispatches OnStoryChoiceClick with 0f; the
        // confirmation that plays effects arrives separately as OnStoryChoiceClickConfimed. The
        // handlers for indexes 1 to 16 differ only in the index.
        step.OnUpdate(0);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice1Click()
    {
        step.OnUpdate(1);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice2Click()
    {
        step.OnUpdate(2);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice3Click()
    {
        step.OnUpdate(3);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice4Click()
    {
        step.OnUpdate(4);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice5Click()
    {
        step.OnUpdate(5);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice6Click()
    {
        step.OnUpdate(6);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice7Click()
    {
        step.OnUpdate(7);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice8Click()
    {
        step.OnUpdate(8);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice9Click()
    {
        step.OnUpdate(9);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice10Click()
    {
        step.OnUpdate(10);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice11Click()
    {
        step.OnUpdate(11);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice12Click()
    {
        step.OnUpdate(12);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice13Click()
    {
        step.OnUpdate(13);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice14Click()
    {
        step.OnUpdate(14);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice15Click()
    {
        step.OnUpdate(15);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private void OnChoice16Click()
    {
        step.OnUpdate(16);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
    // ----------------------------------------------------------------------------------------------
    private IEnumerator DoSwitchToOutPanel(float _delay)
    {
        // Starts sliding the panel out at once without fading premium info. After the delay it
        // fades this object's canvas group for item and cue steps, and for every step it plays the
        // exit translation of the preview area.
        ToggleSlidingPanel(false);
        yield return new WaitForSeconds(_delay);
        if(step.SavedState.category == StoryStepChoiceMeta.AssetCategory.item || step.SavedState.category == StoryStepChoiceMeta.AssetCategory.cue)
        {
            choicePanelAnimAlpha.SetDirection(true);
            choicePanelAnimAlpha.PlayAnimation(false);
        }
        choicePanelAnimPosition.SetDirection(true);
        choicePanelAnimPosition.PlayAnimation();
    }
    // ----------------------------------------------------------------------------------------------
    private void OnBecameActiveChoice()
    {
        // Runs on the confirmation event, and the choice at step.GetStepIndex() decides the
        // effects: a cost above zero gives premium particles and a 2-second delay, anything else
        // gives standard particles and no delay.
        if((null != step.SavedState.costs) && (step.GetStepIndex() < step.SavedState.costs.Count) && (step.SavedState.costs[step.GetStepIndex()] > 0))
        {
            // Tries three sparkle sound names in order and stops at the first PlaySfx that returns
            // true; sparkles plays only if all three return false. The third name appends the
            // preferred anthology's AssetIndex.
            if(!AudioManager.Instance.PlaySfx("sparklesbundles", false) && !AudioManager.Instance.PlaySfx("sfxsparklesbundles", false) && !AudioManager.Instance.PlaySfx("sfxsparklesbundles" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), false))
            {
                AudioManager.Instance.PlaySfx("sparkles", false);
            }
            premiumParticles.GetComponent<AnimationScale>().PlayAnimation();
            premiumParticles.Play();
            StartCoroutine(DoSwitchToOutPanel(2f));
        }
        else
        {
            if(!AudioManager.Instance.PlaySfx("sparklesbundles", false) && !AudioManager.Instance.PlaySfx("sfxsparklesbundles", false) && !AudioManager.Instance.PlaySfx("sfxsparklesbundles" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), false))
            {
                AudioManager.Instance.PlaySfx("sparkles", false);
            }
            standardParticles.GetComponent<AnimationScale>().PlayAnimation();
            standardParticles.Play();
            StartCoroutine(DoSwitchToOutPanel(0f));
        }
        try
        {
            if((null != storyDataManager) && (null != step) && (null != step.SavedState) && (null != step.SavedState.chmtPrefix) && (step.SavedState.chmtPrefix.Length > 0))
            {
                // Records the confirmed choice as the prefix, a plus sign and the step index, so
                // prefix ch with index 2 gives ch+2. The entry is skipped when the prefix is null
                // or empty, and failures are only logged.
                storyDataManager.Data.AddCmeEntry(step.SavedState.chmtPrefix + "+" + step.GetStepIndex().ToString());
            }
        }
        catch(System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }
    // ----------------------------------------------------------------------------------------------
    private void OnEnvironmentChanged()
    {
        // Clears the flag that SwitchPanel set when it dispatched a non-initial environment
        // change, so navigation can resume.
        isPlayingNewChoiceAnimsEnvironment = false;
    }
    // ----------------------------------------------------------------------------------------------
    private void OnLayerVideoEnded()
    {
        // Clears the layer busy flag, which is set on every layer preview.
        isPlayingNewChoiceAnimsLayer = false;
    }
}
