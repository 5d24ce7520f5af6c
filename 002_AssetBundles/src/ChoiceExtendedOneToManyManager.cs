/*
 * Drives a story choice panel with up to several answer buttons. Initialize is the entry point: it
 * orders the choices so paid ones come first, spawns the speaker (item, NPC or player), builds one
 * button per choice from a standard, premium or stat prefab, fades the buttons in one after
 * another, and grows or shrinks the sliding panel to fit. A click forwards the choice's original
 * index to the ChoiceController. The confirmation event then plays sound and particles, hides the
 * panel and records a marker. AnimatePanel moves the panel in and out, and its slide distance
 * depends on extraPanelHeight, which Initialize sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChoiceExtendedOneToManyManager : MonoBehaviour {
    /// <summary>
    /// Values of 2 or more turn on list-mismatch cleanup, panel resizing to fit the button count,
    /// and marker recording on confirmation.
    /// </summary>
    public int version;

    public const float buttonFadeInTime = 0.5f;

    public const float buttonWaitInLine = 0.35f;

    public const float panelAnimationTime = 0.5f;

    /// <summary>
    /// Vertical step between rows of buttons; with the default -130, the button in row 2 sits 260
    /// units below row 0.
    /// </summary>
    public int choiceOffset = -130;

    /// <summary>
    /// Passed unchanged to every choice manager's Initialize.
    /// </summary>
    public int forcedChoiceWidth = -1;

    public TextMeshProUGUI choiceTitle;

    public GameObject choicePivot;

    public GameObject choicePremiumPrefab;

    public GameObject choiceStandardPrefab;

    public GameObject choiceStat0Prefab;

    public GameObject choiceStat1Prefab;

    public GameObject choiceStat2Prefab;

    public GameObject choiceStat3Prefab;

    public GameObject choiceStat4Prefab;

    public GameObject choiceStat5Prefab;

    public GameObject choiceStat6Prefab;

    public GameObject stat0InfoPrefab;

    public GameObject stat1InfoPrefab;

    public GameObject stat2InfoPrefab;

    public GameObject stat3InfoPrefab;

    public GameObject stat4InfoPrefab;

    public GameObject stat5InfoPrefab;

    public GameObject stat6InfoPrefab;

    public GameObject storyItemPivot;

    public GameObject storyItemPrefab;

    public GameObject characterPivot;

    public GameObject premiumInfoPrefab;

    public GameObject currencyPivot;

    public GameObject slidingPanel;

    public Button slidingPanelButtonHide1;

    public Button slidingPanelButtonHide2;

    public AnimationCanvasGroupAlpha animationCanvasGroupChoicePanel;

    public AnimationCanvasGroupAlpha animationCanvasGroupCurrencyPanel;

    public AnimationCanvasGroupAlpha animationCanvasGroupBackPanel;

    public AnimationTranslation animationTranslationBackPanel;

    public Button backPanelButton;

    public ParticleSystem premiumParticles;

    public ParticleSystem standardParticles;

    /// <summary>
    /// Created at most once per Initialize, for the first unpurchased premium choice, and shared by
    /// every premium button.
    /// </summary>
    private GameObject premiumInfo;

    /// <summary>
    /// Created at most once, for the first stat choice met in display order, so its stat type
    /// decides which info prefab is shown.
    /// </summary>
    private GameObject statInfo;

    private ChoiceController step;

    private StoryItemManager storyItemManager;

    private NonPlayerCharacterManager nonPlayerCharacterManager;

    private PlayerCharacterManager playerCharacterManager;

    /// <summary>
    /// Captured in Awake before any tween runs; both slide directions measure from this resting
    /// position.
    /// </summary>
    private Vector2 slidingPanelStartPosition;

    private RectTransform slidingPanelRectTransform;

    /// <summary>
    /// Spawned buttons in display order; the fade coroutine and OnDestroy walk this list.
    /// </summary>
    private List<GameObject> choiceButtons = new List<GameObject>();

    /// <summary>
    /// Maps a display position to the choice's original index; it always ends up with exactly
    /// step.Choices.Count entries.
    /// </summary>
    private List<int> choiceOrder = new List<int>();

    private List<AssetStoryNpc> npcAssets = new List<AssetStoryNpc>();

    /// <summary>
    /// Base slide distance, scaled by the narrow-screen factor and extended by extraPanelHeight.
    /// </summary>
    private const int PanelSlideDistance = 412;

    private AnimationCanvasGroupAlpha canvasGroupAlpha;

    private AnimationTranslation storyItemTranslation;

    /// <summary>
    /// Zero until Initialize resizes the panel; after that it is 260 for four buttons, or -65 for a
    /// single button, with the default offset.
    /// </summary>
    private int extraPanelHeight;

    private SaveStateSync saveState;

    /// <summary>
    /// Dispatches the event before sliding the panel out.
    /// </summary>
    public void HidePanel() {
        EventDispatcher.Instance.Dispatch("OnTryToFireNoteshowTimer", 0f);
        AnimatePanel(false);
    }

    public void ShowPanel() {
        AnimatePanel(true);
    }

    /// <summary>
    /// Matches HideAfterChoice's delay plus the 0.5 s slide: 2 s + 0.5 s = 2.5 s for a paid choice,
    /// 0 s + 0.5 s for any other.
    /// </summary>
    public float GetChoiceExecutedAnimationTime() {
        if (step.Snapshot.Costs != null && step.GetStepIndex() < step.Snapshot.Costs.Count &&
            step.Snapshot.Costs[step.GetStepIndex()] > 0) {
            return 2.5f;
        }

        return panelAnimationTime;
    }

    /// <summary>
    /// Caches components and the panel's start position before anything animates. DontDestroyOnLoad
    /// keeps this object alive across scene loads, so it must be destroyed explicitly.
    /// </summary>
    private void Awake() {
        storyItemTranslation = storyItemPivot.GetComponent<AnimationTranslation>();
        canvasGroupAlpha = GetComponent<AnimationCanvasGroupAlpha>();
        slidingPanelRectTransform = slidingPanel.GetComponent<RectTransform>();
        slidingPanelStartPosition = slidingPanelRectTransform.anchoredPosition;
        DontDestroyOnLoad(gameObject);
    }

    private void Start() {
        // On screens narrower than the 850 threshold, the currency pivot is lowered by 50 times
        // the clamped distance of the scale from 1. For example, a returned scale of 0.8 gives 0.2
        // and moves the pivot down 10 units.
        if (NarrowScreenScaler.ScreenIsTooNarrow(850f) && null != currencyPivot) {
            var scale = Mathf.Abs(1f - NarrowScreenScaler.CalculateNewScaleUtil(850f, AspectRatioOverride.aspectRatio225));
            scale = Mathf.Clamp01(scale);
            LayoutHelper.MoveAnchoredPosition(currencyPivot.GetComponent<RectTransform>(), 0f, -50f * scale);
        }
    }

    /// <summary>
    /// Paired with OnDisable so the handler is only registered while the object is active; the
    /// event name string must match the dispatcher's spelling exactly.
    /// </summary>
    private void OnEnable() {
        EventDispatcher.Instance.RegisterListener("OnStoryChoiceClickConfimed", OnStoryChoiceClickConfirmed);
    }

    private void OnDisable() {
        EventDispatcher.Instance.UnregisterHandler("OnStoryChoiceClickConfimed", OnStoryChoiceClickConfirmed);
    }

    /// <summary>
    /// Kills the panel and fade tweens first so their completion callbacks cannot touch objects
    /// being destroyed, then removes listeners and destroys every spawned button.
    /// </summary>
    private void OnDestroy() {
        slidingPanelRectTransform.DOKill();
        for (var i = 0; i < choiceButtons.Count; i++) {
            choiceButtons[i].GetComponent<Button>().onClick.RemoveAllListeners();
            choiceButtons[i].GetComponent<CanvasGroup>().DOKill();
            Destroy(choiceButtons[i]);
        }

        choiceButtons.Clear();
        npcAssets = null;
        if (null != storyItemManager) {
            Destroy(storyItemManager);
            nonPlayerCharacterManager = null;
        }

        if (null != nonPlayerCharacterManager) {
            Destroy(nonPlayerCharacterManager);
            nonPlayerCharacterManager = null;
        }

        if (null != playerCharacterManager) {
            Destroy(playerCharacterManager);
            playerCharacterManager = null;
        }

        if (null != premiumInfo) {
            Destroy(premiumInfo);
        }

        if (null != statInfo) {
            Destroy(statInfo);
        }
    }

    /// <summary>
    /// Both directions disable the two hide buttons until the tween ends, so the panel cannot be
    /// toggled mid-slide.
    /// </summary>
    private void AnimatePanel(bool show) {
        // Extra drop for very wide aspect ratios: factor = clamp((ratio - 2.25) / 0.35). A ratio
        // of 2.4 gives about 0.43 and an offset of about 1.29, and ratios from 2.6 up give the
        // full 3. A failure here only logs, and the offset stays 0.
        var offset = 0f;
        try {
            if (NarrowScreenScaler.ScreenIsTooNarrow(850f)) {
                var factor = Mathf.Clamp01(Mathf.Clamp01(DisplayQualityManager.GetAspectRatio() - 2.25f) / 0.3499999f);
                offset = 3f * factor;
            }
        }
        catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
        }

        // Showing snaps the panel below its start by offset + (412 + extraPanelHeight) × scale,
        // then tweens it up to the start in 0.5 s and re-enables the hide buttons. The back panel
        // and the choice and currency groups are played in opposite directions.
        if (show) {
            backPanelButton.interactable = false;
            animationCanvasGroupBackPanel.SetDirection(true);
            animationCanvasGroupBackPanel.PlayAnimation(false);
            animationCanvasGroupChoicePanel.SetDirection(false);
            animationCanvasGroupChoicePanel.PlayAnimation(false);
            animationCanvasGroupCurrencyPanel.SetDirection(false);
            animationCanvasGroupCurrencyPanel.PlayAnimation(false);
            slidingPanelButtonHide1.interactable = false;
            slidingPanelButtonHide2.interactable = false;
            LayoutHelper.SetAnchoredPosition(slidingPanelRectTransform, (int)slidingPanelStartPosition.x,
                (int)slidingPanelStartPosition.y - offset - (PanelSlideDistance + extraPanelHeight) *
                NarrowScreenScaler.CalculateNewScaleUtil(850f, AspectRatioOverride.aspectRatio225));
            slidingPanelRectTransform.DOAnchorPos(slidingPanelStartPosition, panelAnimationTime).SetEase(Ease.OutSine)
                .OnComplete(EnableSlidingPanelButtons);
        }
        else {
            slidingPanelButtonHide1.interactable = false;
            slidingPanelButtonHide2.interactable = false;
            animationCanvasGroupBackPanel.SetDirection(false);
            animationCanvasGroupBackPanel.PlayAnimation(false);
            animationCanvasGroupChoicePanel.SetDirection(true);
            animationCanvasGroupChoicePanel.PlayAnimation(false);
            animationCanvasGroupCurrencyPanel.SetDirection(true);
            animationCanvasGroupCurrencyPanel.PlayAnimation(false);
            LayoutHelper.SetAnchoredPosition(slidingPanelRectTransform, (int)slidingPanelStartPosition.x,
                (int)slidingPanelStartPosition.y);
            slidingPanelRectTransform.DOAnchorPos(slidingPanelStartPosition - new Vector2(0f,
                    offset + (PanelSlideDistance + extraPanelHeight) *
                    NarrowScreenScaler.CalculateNewScaleUtil(850f, AspectRatioOverride.aspectRatio225)), panelAnimationTime)
                .SetEase(Ease.OutSine).OnComplete(EnableBackPanelButton);
        }
    }

    private void EnableSlidingPanelButtons() {
        slidingPanelButtonHide1.interactable = true;
        slidingPanelButtonHide2.interactable = true;
    }

    private void EnableBackPanelButton() {
        backPanelButton.interactable = true;
    }

    /// <summary>
    /// Translates a display position into the original choice index; the position must be below
    /// step.Choices.Count.
    /// </summary>
    private int GetChoiceIndex(int position) {
        return choiceOrder[position];
    }

    /// <summary>
    /// Only the controller and its Snapshot are checked; Initialize stops early when either is
    /// null.
    /// </summary>
    private bool InputDataIsValid() {
        if (step == null || step.Snapshot == null) {
            AppUtilities.DiscardNoticeJ("ChoiceExtendedOneToManyManager.InputDataIsValid() - step.choiceMetaOneToMany is null.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Order matters: the fade-in and AnimatePanel(true) run before step is assigned and before
    /// extraPanelHeight is computed, so the opening slide uses the size from before this call's
    /// resize, while later slides use the new size.
    /// </summary>
    public void Initialize(ChoiceController choiceStep, SaveStateSync saveStateSync, KeyedInt[] statValues,
        List<AssetStoryNpc> npcs) {
        saveState = saveStateSync;
        npcAssets = npcs;
        canvasGroupAlpha.SetDirection(false);
        canvasGroupAlpha.PlayAnimation(false);
        AnimatePanel(true);
        step = choiceStep;
        if (!InputDataIsValid()) {
            return;
        }

        // For version 2+, when the snapshot's lists disagree with the choice count, choices whose
        // markers are in the save data are removed. These are the entries that
        // OnStoryChoiceClickConfirmed writes as prefix + "+" + index.
        if (version >= 2 && step.Choices != null && step.Choices.Count > 0 && step.Snapshot != null) {
            try {
                if (step.Snapshot.HasAnyListMismatch(step.Choices.Count)) {
                    step.Snapshot.RemoveMarkedChoices(saveStateSync.Data.GetCmeEntries());
                }
            }
            catch (Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
        }

        // If any snapshot choice is classed as bulk, the natural order is kept. Otherwise two
        // passes put paid choices first: costs [0, 5, 0] give the order [1, 0, 2]. Each index is
        // added exactly once either way.
        if (step.Choices != null && step.Choices.Count > 0) {
            if (step.Snapshot != null) {
                for (var i = 0; i < step.Snapshot.Choices.Count; i++) {
                    if (step.Snapshot.Choices[i].ClassifyAccess() == ProductTier.bulk) {
                        for (var j = 0; j < step.Choices.Count; j++) {
                            choiceOrder.Add(j);
                        }

                        break;
                    }
                }
            }

            if (choiceOrder.Count == 0) {
                for (var pass = 0; pass < 2; pass++) {
                    for (var l = 0; l < step.Choices.Count; l++) {
                        var choiceType = 0;
                        if (step.Snapshot != null) {
                            // A choice is paid (1) when its cost is above 0, else a stat choice
                            // (2) when its stat requirement is above 0, else standard (0). Indices
                            // past the end of either list count as 0.
                            if (l < step.Snapshot.Costs.Count && step.Snapshot.Costs[l] > 0) {
                                choiceType = 1;
                            }
                            else if (l < step.Snapshot.Stats.Count && step.Snapshot.Stats[l] > 0) {
                                choiceType = 2;
                            }
                        }

                        if (pass == 0 && choiceType == 1 || pass != 0 && choiceType != 1) {
                            choiceOrder.Add(l);
                        }
                    }
                }
            }
        }

        // The speaker decides what is shown beside the choices. An unknown speaker logs and
        // returns before any button is built.
        choiceTitle.SetText(step.Snapshot.GetSelectedLanguageTitle());
        if (step.Snapshot.Speaker == StoryStepChoice.ChoiceSpeaker.item) {
            storyItemPivot.SetActive(true);
            var itemName = step.Snapshot.AssetName;
            // Item aliases are resolved only when the material version is 2 or more.
            if (saveStateSync.Data.GetMaterialVersion() >= 2) {
                itemName = saveStateSync.Data.ResolveAlias(step.Snapshot.AssetName);
            }

            var storyItemObject = Instantiate(storyItemPrefab);
            storyItemObject.transform.SetParent(storyItemPivot.transform, false);
            storyItemManager = storyItemObject.GetComponent<StoryItemManager>();
            storyItemManager.Initialize(AssetQueries.LoadStoryItem(itemName), false);
            LayoutHelper.MoveAnchoredPosition(storyItemManager.GetComponent<RectTransform>(), 0, 30);
        }
        else if (step.Snapshot.Speaker == StoryStepChoice.ChoiceSpeaker.npc) {
            storyItemPivot.SetActive(false);
            var characterName = step.Snapshot.AssetName;
            try {
                // If the resolved NPC name has no character asset, the NPC assets are searched for
                // one whose mappings contain the name, and its id is used instead. The break
                // leaves only the inner loop, so later assets are still compared against the
                // replaced name.
                characterName = saveStateSync.Data.ResolveAlias(step.Snapshot.AssetName);
                if (npcAssets != null && null == AssetQueries.GetCharacter(characterName, "")) {
                    for (var m = 0; m < npcAssets.Count; m++) {
                        if (null != npcAssets[m]) {
                            for (var n = 0; n < npcAssets[m].mappings.Count; n++) {
                                if (npcAssets[m].mappings[n].Equals(characterName)) {
                                    AppUtilities.DiscardNoticeB("Character " + characterName + " not found, replacing with " +
                                                                npcAssets[m].id);
                                    characterName = npcAssets[m].id;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }

            var npcObject = Instantiate(AssetsManager.Instance.nonPlayerCharacterPrefab);
            LayoutHelper.SetAnchor(npcObject.GetComponent<RectTransform>(), ScreenAnchor.BottomCenter);
            npcObject.transform.SetParent(characterPivot.transform, false);
            nonPlayerCharacterManager = npcObject.GetComponent<NonPlayerCharacterManager>();
            nonPlayerCharacterManager.Initialize(characterName, saveStateSync.Data.FilterNpcPool(), SlideDirection.center);
            nonPlayerCharacterManager.AnimateAppearance(StoryAnimation.animationChoiceMetaAppearFromRight);
        }
        else if (step.Snapshot.Speaker == StoryStepChoice.ChoiceSpeaker.player) {
            storyItemPivot.SetActive(false);
            var playerObject = Instantiate(AssetsManager.Instance.playerCharacterPrefab);
            LayoutHelper.SetAnchor(playerObject.GetComponent<RectTransform>(), ScreenAnchor.BottomCenter);
            playerObject.transform.SetParent(characterPivot.transform, false);
            playerCharacterManager = playerObject.GetComponent<PlayerCharacterManager>();
            playerCharacterManager.InitializeFromSaveData(saveStateSync.Data.GetCurrentAvatar(), SideAlignment.center, null);
            playerCharacterManager.AnimateAppearance(StoryAnimation.animationChoiceMetaAppearFromLeft);
        }
        else if (step.Snapshot.Speaker == StoryStepChoice.ChoiceSpeaker.none) {
            storyItemPivot.SetActive(false);
        }
        else {
            AppUtilities.DiscardNoticeJ(
                "ChoiceExtendedOneToManyManager.Initialize() - choice type not supported:" +
                step.Snapshot.Speaker);
            return;
        }

        // Builds one button per display position. Data is read with the original index from
        // GetChoiceIndex, while row follows display order, so paid choices land in the top rows.
        var row = 0;
        if (step.Choices != null && step.Choices.Count > 0) {
            for (var i = 0; i < step.Choices.Count; i++) {
                GameObject choiceObject = null;
                var choiceType = 0;
                if (step.Snapshot != null) {
                    if (GetChoiceIndex(i) < step.Snapshot.Costs.Count &&
                        step.Snapshot.Costs[GetChoiceIndex(i)] > 0) {
                        choiceType = 1;
                    }
                    else if (GetChoiceIndex(i) < step.Snapshot.Stats.Count &&
                             step.Snapshot.Stats[GetChoiceIndex(i)] > 0) {
                        choiceType = 2;
                    }
                }

                // Stat choices pick a prefab by stat kind. statValues is indexed by the stat
                // kind's integer value, so it must hold an entry for every kind used.
                if (choiceType == 2) {
                    switch (step.Snapshot.StatTypes[GetChoiceIndex(i)]) {
                        case StatKind.stat0:
                            choiceObject = Instantiate(choiceStat0Prefab);
                            break;
                        case StatKind.stat1:
                            choiceObject = Instantiate(choiceStat1Prefab);
                            break;
                        case StatKind.stat2:
                            choiceObject = Instantiate(choiceStat2Prefab);
                            break;
                        case StatKind.stat3:
                            choiceObject = Instantiate(choiceStat3Prefab);
                            break;
                        case StatKind.stat4:
                            choiceObject = Instantiate(choiceStat4Prefab);
                            break;
                        case StatKind.stat5:
                            choiceObject = Instantiate(choiceStat5Prefab);
                            break;
                        case StatKind.stat6:
                            choiceObject = Instantiate(choiceStat6Prefab);
                            break;
                    }

                    choiceObject.transform.SetParent(choicePivot.transform, false);
                    choiceObject.GetComponent<ChoiceStatManager>().Initialize(step.Choices[GetChoiceIndex(i)],
                        step.Snapshot.Stats[GetChoiceIndex(i)],
                        statValues[(int)step.Snapshot.StatTypes[GetChoiceIndex(i)]].GetValue(),
                        forcedChoiceWidth);
                    try {
                        // The stat info panel is built only once. The "hidestatinfo" flag keeps it
                        // created but hidden, and a failure here is logged without stopping the
                        // remaining buttons.
                        if (null == statInfo) {
                            switch (step.Snapshot.StatTypes[GetChoiceIndex(i)]) {
                                case StatKind.stat0:
                                    statInfo = Instantiate(stat0InfoPrefab);
                                    break;
                                case StatKind.stat1:
                                    statInfo = Instantiate(stat1InfoPrefab);
                                    break;
                                case StatKind.stat2:
                                    statInfo = Instantiate(stat2InfoPrefab);
                                    break;
                                case StatKind.stat3:
                                    statInfo = Instantiate(stat3InfoPrefab);
                                    break;
                                case StatKind.stat4:
                                    statInfo = Instantiate(stat4InfoPrefab);
                                    break;
                                case StatKind.stat5:
                                    statInfo = Instantiate(stat5InfoPrefab);
                                    break;
                                case StatKind.stat6:
                                    statInfo = Instantiate(stat6InfoPrefab);
                                    break;
                            }

                            statInfo.transform.SetParent(currencyPivot.transform, false);
                            statInfo.GetComponent<StatPointInfoManager>()
                                .Initialize(step.Snapshot.StatTypes[GetChoiceIndex(i)],
                                    statValues[(int)step.Snapshot.StatTypes[GetChoiceIndex(i)]]
                                        .GetValue());
                            try {
                                if (step.Snapshot.Flags.Contains("hidestatinfo")) {
                                    statInfo.SetActive(false);
                                }
                            }
                            catch (Exception ex) {
                                AppUtilities.LogExceptionWithPrefix(ex);
                            }
                        }
                    }
                    catch (Exception ex) {
                        AppUtilities.LogExceptionWithPrefix(ex);
                    }
                }
                else if (choiceType == 1) {
                    choiceObject = Instantiate(choicePremiumPrefab);
                    choiceObject.transform.SetParent(choicePivot.transform, false);
                    // Already purchased premium choices are shown at cost 0 and get no currency
                    // info. Unpurchased ones show their real cost, and the first of them creates
                    // the shared currency info.
                    if (SceneStoryManager.ArePremiumChoicesPurchased(
                            step.Snapshot.Choices[GetChoiceIndex(i)],
                            step.Snapshot.HasPremiumAccess, step.Snapshot.IgnoredEventId)) {
                        choiceObject.GetComponent<ChoicePremiumManager>()
                            .Initialize(step.Choices[GetChoiceIndex(i)], 0, forcedChoiceWidth, false);
                    }
                    else {
                        if (null == premiumInfo) {
                            premiumInfo = Instantiate(premiumInfoPrefab);
                            premiumInfo.transform.SetParent(currencyPivot.transform, false);
                            premiumInfo.GetComponent<StoryCurrencyInfoManager>()
                                .Initialize("OnStoryCurrencyInfoClick");
                        }

                        choiceObject.GetComponent<ChoicePremiumManager>().Initialize(
                            step.Choices[GetChoiceIndex(i)],
                            step.Snapshot.Costs[GetChoiceIndex(i)], forcedChoiceWidth, false);
                    }

                    // Every premium button, purchased or not, has its cost display switched
                    // according to whether the choice qualifies as ad-based.
                    choiceObject.GetComponent<ChoicePremiumManager>()
                        .SwitchCost(SceneStoryManager.QualifiesAsAdBasedChoice(
                            step.Snapshot.Choices[GetChoiceIndex(i)],
                            step.Snapshot.CostTexts[GetChoiceIndex(i)],
                            step.Snapshot.HasPremiumAccess));
                }
                else {
                    choiceObject = Instantiate(choiceStandardPrefab);
                    choiceObject.transform.SetParent(choicePivot.transform, false);
                    choiceObject.GetComponent<ChoiceStandardManager>()
                        .Initialize(step.Choices[GetChoiceIndex(i)], forcedChoiceWidth);
                }

                // Offsets each button from its prefab position by row × choiceOffset.
                choiceObject.GetComponent<RectTransform>().anchoredPosition += new Vector2(0f, choiceOffset * row);
                var button = choiceObject.GetComponent<Button>();
                // Handlers are bound by original index, so a click reports the choice's source
                // position, not its display row. Only indices 0 to 5 get a handler.
                if (GetChoiceIndex(i) == 0) {
                    button.onClick.AddListener(OnChoice0Click);
                }
                else if (GetChoiceIndex(i) == 1) {
                    button.onClick.AddListener(OnChoice1Click);
                }
                else if (GetChoiceIndex(i) == 2) {
                    button.onClick.AddListener(OnChoice2Click);
                }
                else if (GetChoiceIndex(i) == 3) {
                    button.onClick.AddListener(OnChoice3Click);
                }
                else if (GetChoiceIndex(i) == 4) {
                    button.onClick.AddListener(OnChoice4Click);
                }
                else if (GetChoiceIndex(i) == 5) {
                    button.onClick.AddListener(OnChoice5Click);
                }

                choiceButtons.Add(choiceObject);
                row++;
            }
        }

        // Buttons start invisible and are revealed one at a time by the coroutine.
        if (choiceButtons.Count > 0) {
            StartCoroutine(FadeInChoiceButtons());
        }

        // With more than two buttons, the panel grows and both pivots rise by |choiceOffset ×
        // (count - 2)|. Four buttons at -130 give 260.
        if (version >= 2 && choiceButtons.Count > 2) {
            try {
                extraPanelHeight = Math.Abs(choiceOffset * (choiceButtons.Count - 2));
                var panelRect = slidingPanel.GetComponent<RectTransform>();
                if (null != panelRect) {
                    LayoutHelper.SetHeight(panelRect, LayoutHelper.GetHeight(panelRect) + extraPanelHeight);
                }

                var choicePivotRect = choicePivot.GetComponent<RectTransform>();
                if (null != choicePivotRect) {
                    LayoutHelper.MoveAnchoredPosition(choicePivotRect, 0, extraPanelHeight);
                }

                var currencyPivotRect = currencyPivot.GetComponent<RectTransform>();
                if (null != currencyPivotRect) {
                    LayoutHelper.MoveAnchoredPosition(currencyPivotRect, 0, extraPanelHeight);
                }
            }
            catch (Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
        }
        else if (version >= 2 && choiceButtons.Count == 1) {
            try {
                extraPanelHeight = choiceOffset / 2;
                var panelRect = slidingPanel.GetComponent<RectTransform>();
                if (null != panelRect) {
                    LayoutHelper.SetHeight(panelRect, LayoutHelper.GetHeight(panelRect) + extraPanelHeight);
                }

                var choicePivotRect = choicePivot.GetComponent<RectTransform>();
                if (null != choicePivotRect) {
                    LayoutHelper.MoveAnchoredPosition(choicePivotRect, 0, extraPanelHeight);
                }

                var currencyPivotRect = currencyPivot.GetComponent<RectTransform>();
                if (null != currencyPivotRect) {
                    LayoutHelper.MoveAnchoredPosition(currencyPivotRect, 0, extraPanelHeight);
                }
            }
            catch (Exception ex) {
                AppUtilities.LogExceptionWithPrefix(ex);
            }
        }
    }

    /// <summary>
    /// Reports the original choice index to the controller, then announces the click; the visual
    /// response waits for the separate confirmation event.
    /// </summary>
    private void OnChoice0Click() {
        step.OnUpdate(0);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }

    private void OnChoice1Click() {
        step.OnUpdate(1);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }

    private void OnChoice2Click() {
        step.OnUpdate(2);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }

    private void OnChoice3Click() {
        step.OnUpdate(3);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }

    private void OnChoice4Click() {
        step.OnUpdate(4);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }

    private void OnChoice5Click() {
        step.OnUpdate(5);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }

    /// <summary>
    /// Runs on confirmation. A paid choice gets premium particles and a 2 s hide delay; any other
    /// gets standard particles and no delay.
    /// </summary>
    private void OnStoryChoiceClickConfirmed() {
        if (step.Snapshot.Costs != null && step.GetStepIndex() < step.Snapshot.Costs.Count &&
            step.Snapshot.Costs[step.GetStepIndex()] > 0) {
            // Tries each sound name in turn and stops at the first one PlaySfx reports as played;
            // "sparkles" is played only if all three fail.
            if (!AudioManager.Instance.PlaySfx("sparklesbundles", false) &&
                !AudioManager.Instance.PlaySfx("sfxsparklesbundles", false) &&
                !AudioManager.Instance.PlaySfx("sfxsparklesbundles" +
                                               Account.Current.GetPreferredAnthology().AssetIndex, false)) {
                AudioManager.Instance.PlaySfx("sparkles", false);
            }

            premiumParticles.GetComponent<AnimationScale>().PlayAnimation();
            premiumParticles.Play();
            StartCoroutine(HideAfterChoice(2f));
        }
        else {
            if (!AudioManager.Instance.PlaySfx("sparklesbundles", false) &&
                !AudioManager.Instance.PlaySfx("sfxsparklesbundles", false) &&
                !AudioManager.Instance.PlaySfx("sfxsparklesbundles" +
                                               Account.Current.GetPreferredAnthology().AssetIndex, false)) {
                AudioManager.Instance.PlaySfx("sparkles", false);
            }

            standardParticles.GetComponent<AnimationScale>().PlayAnimation();
            standardParticles.Play();
            StartCoroutine(HideAfterChoice(0f));
        }

        // For version 2+, records a marker built from the prefix and the step index, for example
        // "abc" and 2 become "abc+2". Initialize later reads these markers back to remove choices.
        try {
            if (version >= 2 && saveState != null && step.Snapshot != null &&
                step.Snapshot.MarkerPrefix != null && step.Snapshot.MarkerPrefix.Length > 0) {
                saveState.Data.AddCmeEntry(step.Snapshot.MarkerPrefix + "+" +
                                         step.GetStepIndex());
            }
        }
        catch (Exception ex) {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }

    /// <summary>
    /// All alphas are zeroed first so no button shows before its turn. Each then waits 0.35 s and
    /// fades over 0.5 s, so the first button starts at 0.35 s and the fourth at 1.4 s.
    /// </summary>
    private IEnumerator FadeInChoiceButtons() {
        for (var i = 0; i < choiceButtons.Count; i++) {
            choiceButtons[i].GetComponent<CanvasGroup>().alpha = 0f;
        }

        for (var i = 0; i < choiceButtons.Count; i++) {
            yield return new WaitForSeconds(buttonWaitInLine);
            choiceButtons[i].GetComponent<CanvasGroup>().DOFade(1f, buttonFadeInTime);
        }
    }

    /// <summary>
    /// The back panel is deactivated and the panel slides out right away. After the delay the whole
    /// canvas fades only for an item speaker, while the story item translation always plays.
    /// </summary>
    private IEnumerator HideAfterChoice(float delay) {
        animationCanvasGroupBackPanel.gameObject.SetActive(false);
        AnimatePanel(false);
        yield return new WaitForSeconds(delay);
        if (step.Snapshot.Speaker == StoryStepChoice.ChoiceSpeaker.item) {
            canvasGroupAlpha.SetDirection(true);
            canvasGroupAlpha.PlayAnimation(false);
        }

        storyItemTranslation.SetDirection(true);
        storyItemTranslation.PlayAnimation();
    }
}
