/*
 * Drives an enlarged "focus" panel that shows either a story anthology (UpdateContent) or a
 * live-event card (UpdateCardContent). Both entry points set their mode fields, call
 * CommonOnDemandContentDisplay to switch which widgets are visible, and move the shared header
 * under the focus panel. They then call OnLanguageChange, which builds every localized text from
 * the stored fields. Update polls each frame for the free-story event indicator, the event-ended
 * tag and a newly available preview to swap in. OnEnable and OnDisable pair up the dispatcher
 * listeners, and CloseFocus undoes the header move and hides the panel.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FocusItem : MonoBehaviour
{
    /// <summary>
    /// Event names sent through EventDispatcher to lock and unlock the close button, and to report
    /// that a save sync has finished.
    /// </summary>
    public const string onNeedToDeactivateFocusItemCloseButton = "OnNeedToDeactivateFocusItemCloseButton";
    public const string onNeedToActivateFocusItemCloseButton = "OnNeedToActivateFocusItemCloseButton";
    /// <summary>
    /// Passed to RequestSaveSync as both the success and the failure event, so OnSaveSyncAnyResult
    /// runs whichever way the sync ends.
    /// </summary>
    public const string onSaveSyncAnyResultFocusItem = "OnSaveSyncAnyResultFocusItem";

    public Image thumbnail;
    public Image logo;
    public Image playingIconTag;
    public Image itemTagIcon;
    public TextMeshProUGUI itemTagText;
    public TextMeshProUGUI episode;
    public TextMeshProUGUI season;
    public TextMeshProUGUI description;
    public Transform uiHeader;
    public GameObject settingsButtonHeader;
    public Transform uiHeaderParent;
    public Transform uiHeaderFocus;
    public VerticalLayoutGroup focusFadeVerticalLayoutGroup;
    public List<Image> statIcons;
    public List<TextMeshProUGUI> textIcons;
    public GameObject statsParent;
    public HorizontalLayoutGroup statsParentHorizontalLayout;
    public GameObject genresObject;
    public TextMeshProUGUI genresText;
    public GameObject genresObjectSpace;
    public GameObject playButton;
    public GameObject playButtonCard;
    public GameObject tagHint;
    public GameObject restartButton;
    public GameObject avatarButton;
    public GameObject tagEpisodeCount;
    public GameObject tagEpisodeCountButton;
    public TextMeshProUGUI tagEpisodeCountText;
    public GameObject filterTag;
    public Image filterIcon;
    public Sprite[] filterSprites;
    public GameObject innerShadow;
    public GameObject freePlayModeObj;
    public GameObject favoritesInactive;
    public GameObject favoritesActive;
    public GameObject favoritesActiveAnim;

    [Header("Card Fields")]
    public TextMeshProUGUI cardDescription;
    public GameObject cardObjects;
    public GameObject tagTimerEnd;
    public TextMeshProUGUI tagTimerDynamicText;

    public GameObject saveSlotsButton;
    public TextMeshProUGUI saveSlotsButtonInfoText;
    public GameObject saveSlotsFade;
    public SaveSlotsItem saveSlotsItem;
    public Button closeButton;
    public GameObject miniLoadingAnimation;

    /// <summary>
    /// Scale captured in Start and put back by CloseFocus.
    /// </summary>
    private Vector3 initScale;
    private StoryHint hintEnum;
    private int currentChapterIndex;
    private int totalChaptersCount;
    private int currentSeasonIndex;
    /// <summary>
    /// Filled from the SaveChapterIndex argument of UpdateContent and capped at 99.
    /// OnLanguageChange shows it as "NN%" for in-progress hints.
    /// </summary>
    private int progressPercent;
    private int currentStoryIndex;

    [HideInInspector]
    public int currentAnthologyIndex;

    private bool isSpecial;
    private int releasedChaptersCount;
    private int maxChaptersCount;
    private bool isLiveEventCard;
    private ConfigRecord liveEventData;
    private bool eventEndedShown;
    private bool hideEventTimer;
    /// <summary>
    /// Base top padding of the fade layout. OnEnable scales it by the free part of the screen, so
    /// with a bottom inset fraction of 0.25 the padding becomes (int)(-20 * 0.75) = -15.
    /// </summary>
    private const int focusPaddingTopOffset = -20;
    /// <summary>
    /// Shared by all instances; CloseFocus clears it.
    /// </summary>
    public static bool isFocusOpened;
    private AssetAnthologyPreview2 currentPreview;
    /// <summary>
    /// Counts calls to CommonOnDemandContentDisplay since the last OnDisable. The avatar and
    /// save-slot button checks there run only when the count is 1, which is the first display after
    /// each enable.
    /// </summary>
    private int layoutRefreshCount;
    /// <summary>
    /// Stays -1 until UpdateContent sets it; Update uses it to ask whether a free-story event
    /// covers this anthology.
    /// </summary>
    private int currentWorldIndex = -1;

    /// <summary>
    /// Coroutine that grows focusItem from its current scale to the narrow-screen-adjusted unit
    /// scale, with 822 as the reference. When updateAlpha is set, it also fades the background's
    /// CanvasGroup from 0 to 1. Mathf.Lerp and Vector3.Lerp clamp t to 0..1, so an overshooting
    /// last frame still lands exactly on the end values. With a time of 0.1 and 0.04 s frames, t
    /// runs 0.4, 0.8, then 1.2 (clamped to 1), and the loop exits at 0.12.
    /// </summary>
    private IEnumerator PlayOpenTransition(GameObject background, GameObject focusItem, float timeOfTransition, bool updateAlpha)
    {
        float currentT = 0;
        RectTransform focusRect = focusItem.GetComponent<RectTransform>();
        Vector3 startScale = focusRect.localScale;
        while (currentT <= timeOfTransition)
        {
            currentT += Time.deltaTime;
            float alpha = currentT / timeOfTransition;

            if (updateAlpha)
            {
                background.GetComponent<CanvasGroup>().alpha = Mathf.Lerp(0, 1, alpha);
            }

            focusRect.localScale = Vector3.Lerp(startScale, NarrowScreenScaler.CalculateNewScaleUtil(new Vector3(1f, 1f, 1f), 822f, AspectRatioOverride.doNotOverride), alpha);
            yield return null;
        }
    }

    /// <summary>
    /// Answers the save-sync event requested in OnSaveSlotsItemClose by hiding the connecting
    /// animation shown there.
    /// </summary>
    private void OnSaveSyncAnyResult()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
    }

    /// <summary>
    /// Clears the frame array on the thumbnail animation so the component no longer holds the
    /// preview's sprites.
    /// </summary>
    private void OnDestroy()
    {
        if (thumbnail.gameObject.GetComponent<ImageFrameAnimation>() != null)
        {
            thumbnail.GetComponent<ImageFrameAnimation>().framesSD = null;

        }
    }

    /// <summary>
    /// Button handler that only acts while the episode-count tag is visible. The popup shows
    /// released and maximum counts as "released/max".
    /// </summary>
    public void OnRelasedChaptersCountClick()
    {
        if (tagEpisodeCount.activeSelf)
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("releasedchapterscount") + " " + releasedChaptersCount + "/" + maxChaptersCount,
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupComingSoon, 0, 28);
        }
    }


    /// <summary>
    /// Counterpart of OnEnable that removes the same four listeners. It resets layoutRefreshCount
    /// so the next display repeats the first-time button checks.
    /// </summary>
    private void OnDisable()
    {
        layoutRefreshCount = 0;

        EventDispatcher.Instance.UnregisterHandler(onSaveSyncAnyResultFocusItem, OnSaveSyncAnyResult);
        EventDispatcher.Instance.UnregisterHandler("OnSaveSlotsItemClose", OnSaveSlotsItemClose);
        EventDispatcher.Instance.UnregisterHandler(onNeedToActivateFocusItemCloseButton, ActivateCloseButton);
        EventDispatcher.Instance.UnregisterHandler(onNeedToDeactivateFocusItemCloseButton, DeactivateCloseButton);

        // Stats, genres and the episode tag are hidden here and on enable; UpdateContent decides
        // which of them to show again.
        statsParent.SetActive(false);

        if (null != genresObject)
        {
            genresObject.SetActive(false);
            genresObjectSpace.SetActive(false);
        }

        tagEpisodeCount.SetActive(false);
    }

    /// <summary>
    /// Reverses the setup done by UpdateContent and UpdateCardContent: the header returns to its
    /// original parent and the settings button comes back.
    /// </summary>
    public void CloseFocus()
    {
        uiHeader.SetParent(uiHeaderParent);
        settingsButtonHeader.SetActive(true);

        transform.parent.GetComponent<CanvasGroup>().alpha = 0;
        // Hiding the parent also makes this object inactive in the hierarchy, which runs OnDisable
        // here if it was active.
        transform.parent.gameObject.SetActive(false);

        GetComponent<RectTransform>().localScale = initScale;

        playingIconTag.gameObject.SetActive(false);

        tagHint.gameObject.SetActive(false);
        tagTimerEnd.gameObject.SetActive(false);
        
        // Cleared so the next live-event card can show its own event-ended tag.
        eventEndedShown = false;

        isFocusOpened = false;
    }

    private void DeactivateCloseButton()
    {
        closeButton.interactable = false;
    }

    /// <summary>
    /// Fills the panel for a story. The parameters are used as follows: SaveSeasonIndex is the
    /// story index, SaveChapterIndex becomes the progress percentage, and playedLiveEvents and
    /// maxSupportedLiveEvents become the released and maximum chapter counts. The fields stored
    /// here are read later by OnLanguageChange, so they must be set before the call near the end.
    /// </summary>
    public void UpdateContent(AssetAnthologyPreview2 anthologyItem, SaveStateSync last, StoryHint HintEnum, Sprite resumeSprite, Sprite suggestedSprite, Sprite readySprite, int CloudChapterIndex, int cloudSeasonIndex, int SaveChapterIndex, int SaveSeasonIndex, int anthologyIndex, bool isSpecial, int playedLiveEvents, int maxSupportedLiveEvents, StoryFilter chaptersFilter)
    {
        currentPreview = anthologyItem;

        if (null != innerShadow)
        {
            innerShadow.GetComponent<Image>().color = new Color(1f, 1f, 1f, anthologyItem.innerShadowBackAlpha);

        }

        currentWorldIndex = anthologyItem.index;

        // Cleared first so CommonOnDemandContentDisplay and OnLanguageChange take their story
        // branches.
        isLiveEventCard = false;

        tagHint.gameObject.SetActive(true);

        // Slot data for the anthology, used only to decide whether the save-slot button is shown.
        SaveSlotData AnthologyHeaderSave = Account.Current.GetOrAddStory(anthologyIndex);

        // Enables every story widget. The restart button is set again below, so that decision has
        // to come after this call.
        CommonOnDemandContentDisplay(isLiveEventCard, last, AnthologyHeaderSave, cloudSeasonIndex, CloudChapterIndex);
        uiHeader.SetParent(uiHeaderFocus);
        settingsButtonHeader.SetActive(false);

        // Indexed by the enum's integer value, so filterSprites needs an entry for every
        // StoryFilter value that can be passed in.
        filterIcon.sprite = filterSprites[(int)chaptersFilter];
        filterIcon.SetNativeSize();

        AssetStoryHeader storyHeader = AssetQueries.GetStoryHeader(SaveSeasonIndex);

        totalChaptersCount = storyHeader.totalChaptersCount;

        int tempCurrentEpisodeIndex = CloudChapterIndex;

       
            if (CommonUserInterface.Instance.GetStoryRestartPopup().RestartOptionsAvailable(storyHeader, last, tempCurrentEpisodeIndex, storyHeader.index))
            {
                restartButton.SetActive(true);
            }
            else
            {
                restartButton.SetActive(false);
            }

      

        // Re-enabled on every call because the default case below can hide both of them for
        // single-chapter stories.
        itemTagIcon.gameObject.SetActive(true);
        itemTagText.gameObject.SetActive(true);

        this.hintEnum = HintEnum;

        // In-development uses the suggested sprite, and completed and play-again share the ready
        // sprite. Any other hint counts as in progress and gets the resume sprite, with the whole
        // tag hidden when the story has only one chapter.
        switch (HintEnum)
        {
            case StoryHint.hintInDevelopment:
            {
                itemTagIcon.sprite = suggestedSprite;
                break;
            }

            case StoryHint.hintCompleted:
            {
                itemTagIcon.sprite = readySprite;
                break;
            }
            
            case StoryHint.hintPlayAgain:
            {
                itemTagIcon.sprite = readySprite;
                break;
            }

            default:
            {
                itemTagIcon.sprite = resumeSprite;

                if (storyHeader.totalChaptersCount == 1)
                {
                    itemTagIcon.gameObject.SetActive(false);
                    itemTagText.gameObject.SetActive(false);
                }

                break;
            }
        }

        

        this.currentChapterIndex = CloudChapterIndex;
        this.currentSeasonIndex = cloudSeasonIndex;
        this.progressPercent = SaveChapterIndex;

        // The tag never shows 100%: a value of 100 is shown as 99%.
        if (this.progressPercent == 100)
        {
            this.progressPercent = 99;
        }

        this.currentStoryIndex = SaveSeasonIndex;
        currentAnthologyIndex = anthologyIndex;
        this.isSpecial = isSpecial;
        this.releasedChaptersCount = playedLiveEvents;
        this.maxChaptersCount = maxSupportedLiveEvents;

        favoritesActiveAnim.SetActive(false);

        // With no anthology state, favorites show as off and the save-slot text keeps whatever it
        // showed before.
        if (Account.Current.FindAnthologyState(anthologyIndex) != null)
        {
            SetFavoritesState(Account.Current.FindAnthologyState(anthologyIndex).FavoriteSlot > 0);

            // DefaultSlot is zero-based and shown one-based, so slot 0 appears as "1".
            int showSlotNowNumber = Account.Current.FindAnthologyState(anthologyIndex).DefaultSlot + 1;

            saveSlotsButtonInfoText.text = showSlotNowNumber.ToString() ?? "";
            saveSlotsButtonInfoText.SetText(showSlotNowNumber.ToString() ?? "", true);
        }
        else
        {
            SetFavoritesState(false);
        }

        // The first animation frame is the static sprite, so the preview's frame list must not be
        // empty.
        thumbnail.sprite = anthologyItem.GetDisplayFramesVariant07()[0];

        // The animation component is added once and reused on later calls, so every field it reads
        // is overwritten below.
        if (thumbnail.gameObject.GetComponent<ImageFrameAnimation>() == null)
        {
            thumbnail.gameObject.AddComponent<ImageFrameAnimation>();
            thumbnail.GetComponent<ImageFrameAnimation>().frameChangeInterval = anthologyItem.frameChangeInterval;
            thumbnail.GetComponent<ImageFrameAnimation>().framesSD = anthologyItem.GetDisplayFramesVariant07().ToArray();

        }
        else
        {
            thumbnail.GetComponent<ImageFrameAnimation>().frameChangeInterval = anthologyItem.frameChangeInterval;
            thumbnail.GetComponent<ImageFrameAnimation>().framesSD = anthologyItem.GetDisplayFramesVariant07().ToArray();
        }

        // A negative pauseFrame means no pause. The else branch resets both values so a reused
        // component does not keep the previous preview's pause.
        if (anthologyItem.pauseFrame >= 0)
        {
            thumbnail.GetComponent<ImageFrameAnimation>().pauseFrame = anthologyItem.pauseFrame;
            thumbnail.GetComponent<ImageFrameAnimation>().pauseTime = anthologyItem.pauseTime;
        }
        else
        {
            thumbnail.GetComponent<ImageFrameAnimation>().pauseFrame = -1;
            thumbnail.GetComponent<ImageFrameAnimation>().pauseTime = 0;
        }

        logo.sprite = anthologyItem.logo;
        logo.SetNativeSize();
        logo.rectTransform.anchoredPosition = new Vector2(anthologyItem.logoOffsetX, anthologyItem.logoOffsetY);
        // The configured logo scale gets a further 1.08 factor, so a factor of 0.5 gives 0.54.
        logo.rectTransform.localScale = new Vector3(anthologyItem.logoScaleFactor, anthologyItem.logoScaleFactor, anthologyItem.logoScaleFactor) * 1.08f;

        // Builds the tag, season, description and genre texts from the fields set above.
        OnLanguageChange();

        

        // True for a single-chapter story that syncs with its prequel; such a story may show stats
        // even at its very start.
        bool isSpinOffAndPrequelIsBeingSynced = storyHeader.totalChaptersCount == 1 && storyHeader.syncWithPrequel;

        // At chapter 0 of season 0, or when the story disables stats, the genre line takes the
        // place of the stats row.
        if ((tempCurrentEpisodeIndex == 0 && cloudSeasonIndex == 0 && !isSpinOffAndPrequelIsBeingSynced) || storyHeader.doNotShowStats)
        {
            statsParent.SetActive(false);

            if (null != genresObject)
            {
                genresObject.SetActive(true);
                genresObjectSpace.SetActive(true);
            }
        }
        else
        {
            // Hides every stat slot before filling them, so a preview with fewer stats leaves no
            // stale icons. textIcons must be at least as long as statIcons.
            for (int i = 0; i < statIcons.Count; i++)
            {
                statIcons[i].gameObject.SetActive(false);
                textIcons[i].gameObject.SetActive(false);
            }

            if (anthologyItem.statIcons.Count > 0)
            {
                statsParent.SetActive(true);

                if (null != genresObject)
                {
                    genresObject.SetActive(false);
                    genresObjectSpace.SetActive(false);
                }

                AssetAnthologyHeader currentAnth = AssetQueries.GetAnthologyHeader(anthologyIndex);

                SaveStateSync currentMax = null;

                // When the story index is not a multiple of 5 and the chapter is 0, stats come
                // from the previous story's save. For example, story 7 at chapter 0 reads story 6.
                if ((SaveSeasonIndex % 5 != 0) && (tempCurrentEpisodeIndex == 0))
                {
                    currentMax = Account.Current.GetStorySave(SaveSeasonIndex - 1, -1);
                }

                int total = 0;

                for (int i = 0; i < anthologyItem.statIcons.Count; i++)
                {
                    statIcons[i].gameObject.SetActive(true);
                    statIcons[i].sprite = anthologyItem.statIcons[i];
                    statIcons[i].SetNativeSize();
                    statIcons[i].preserveAspect = true;

                    textIcons[i].gameObject.SetActive(true);

                    // Six icons are shrunk to 0.9 with spacing 5 and font 22, and seven to 0.8
                    // with spacing 2 and font 20. Any other count uses full size, spacing 8 and
                    // font 24. Indices beyond the local statIcons list would throw, so the widget
                    // lists must hold as many entries as the preview has stats.
                    if (anthologyItem.statIcons.Count == 6)
                    {
                        statIcons[i].gameObject.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
                        statsParentHorizontalLayout.spacing = 5;
                        textIcons[i].fontSize = 22;
                    }
                    else if (anthologyItem.statIcons.Count == 7)
                    {
                        statIcons[i].gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                        statsParentHorizontalLayout.spacing = 2;
                        textIcons[i].fontSize = 20;
                    }
                    else
                    {
                        statIcons[i].gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
                        statsParentHorizontalLayout.spacing = 8;
                        textIcons[i].fontSize = 24;
                    }
                    
                    // The anthology header needs one stat variable name for each stat icon index.
                    string statVariable = currentAnth.inkStatVariables[i];

                    string statText;
                    int statValue = 0;
                    if (currentMax != null)
                    {
                        statText = currentMax.Data.FindEventValue(ref statVariable);
                       
                    }
                    else
                    {
                        statText = last.Data.FindEventValue(ref statVariable);
                    }
                        
                    // A missing value counts as 0. A value that fails to parse is logged and also
                    // leaves statValue at 0.
                    if (statText == null)
                    {
                        statValue = 0;
                    }
                    else
                    {
                        try
                        {
                            statValue = int.Parse(statText);
                        }
                        catch (Exception error)
                        {
                            AppUtilities.LogExceptionWithPrefix(error);
                        }
                    }

                    // When the save's slot check passes, the stat of the matching StatKind is
                    // added on top of the stored value. Errors here are logged and the value read
                    // so far is kept.
                    try
                    {
                        if (last.State.AreSlotsEqualSetNotUnset())
                        {
                            statValue += last.Data.GetStat((StatKind)i);
                        }
                    }
                    catch (Exception e)
                    {
                        AppUtilities.LogExceptionWithPrefix(e);

                    }

                    total += statValue;
                    textIcons[i].text = statValue.ToString();
                    textIcons[i].SetText(statValue.ToString(), true);

                }

                // For a spin-off synced with its prequel at chapter 0 of season 0, stats stay
                // visible only if they add up to more than zero and the save has a slot set.
                // Otherwise the genre line returns.
                if ((tempCurrentEpisodeIndex == 0 && cloudSeasonIndex == 0) && isSpinOffAndPrequelIsBeingSynced)
                {
                    if (total == 0 || last.State.AreBothSlotsUnset())
                    {
                        statsParent.SetActive(false);

                        if (null != genresObject)
                        {
                            genresObject.SetActive(true);
                            genresObjectSpace.SetActive(true);
                        }

                    }
                }
            }
        }

        // Shown as "released/max", for example "3/8".
        tagEpisodeCountText.text = releasedChaptersCount.ToString() + "/" + maxChaptersCount.ToString();
        tagEpisodeCountText.SetText(releasedChaptersCount.ToString() + "/" + maxChaptersCount.ToString(), true);

        if (releasedChaptersCount >= maxChaptersCount)
        {
            tagEpisodeCount.SetActive(false);
        }
        else
        {
            tagEpisodeCount.SetActive(true);
        }

        if (last.State.AreBothSlotsUnset() && (cloudSeasonIndex % 5) == 0)
        {
            tagEpisodeCount.SetActive(false);
        }

        switch (HintEnum)
        {
            case StoryHint.hintCompleted:
            {
                tagEpisodeCount.SetActive(false);
                break;
            }

            case StoryHint.hintPlayAgain:
            {
                tagEpisodeCount.SetActive(false);
                break;
            }
        }

        tagEpisodeCount.SetActive(false);

        if (null != freePlayModeObj)
        {
            freePlayModeObj.gameObject.SetActive(false);
        }

        SceneAvatarManager.topPercentDifference = 0;
    }

    /// <summary>
    /// Fills the panel for a live-event card. Cards have no favorites, so all three favorite
    /// objects are hidden. liveEventData and the live-event flag must be set before
    /// CommonOnDemandContentDisplay, which reads liveEventData.Kind. The null and zero arguments
    /// skip the story-only checks.
    /// </summary>
    public void UpdateCardContent(ConfigRecord moreData, AssetLiveEventContent liveEventItem)
    {
        favoritesActiveAnim.SetActive(false);
        favoritesInactive.SetActive(false);
        favoritesActive.SetActive(false);

        liveEventData = moreData;
        isLiveEventCard = true;

        CommonOnDemandContentDisplay(isLiveEventCard, null, null, 0, 0);
        uiHeader.SetParent(uiHeaderFocus);
        settingsButtonHeader.SetActive(false);

        thumbnail.sprite = liveEventItem.thumbnailLargeFramesBack[0];

        if (thumbnail.gameObject.GetComponent<ImageFrameAnimation>() == null)
        {
            thumbnail.gameObject.AddComponent<ImageFrameAnimation>();
            thumbnail.GetComponent<ImageFrameAnimation>().frameChangeInterval = liveEventItem.frameChangeInterval;
            thumbnail.GetComponent<ImageFrameAnimation>().framesSD = liveEventItem.thumbnailLargeFramesBack.ToArray();
            // The back animation loops unless the content turns looping off.
            thumbnail.GetComponent<ImageFrameAnimation>().isLooped = !liveEventItem.disableBackAnimationLoop;
        }
        else
        {
            thumbnail.GetComponent<ImageFrameAnimation>().frameChangeInterval = liveEventItem.frameChangeInterval;
            thumbnail.GetComponent<ImageFrameAnimation>().framesSD = liveEventItem.thumbnailLargeFramesBack.ToArray();
            thumbnail.GetComponent<ImageFrameAnimation>().isLooped = !liveEventItem.disableBackAnimationLoop;
        }

        // With no separate back logo, the front logo is used with its offsets. The first
        // per-language entry whose name matches the selected language's ToString adds its own
        // offsets. For example, base (10, 20) plus a matching entry (-4, 6) gives (6, 26).
        if (liveEventItem.logoBackOptional == null)
        {
            logo.sprite = liveEventItem.logo;
            logo.SetNativeSize();

            int customTweakX = 0;
            int customTweakY = 0;

            if (liveEventItem.customLanguageLogoOffset != null)
            {
                for (int i = 0; i < liveEventItem.customLanguageLogoOffset.Count; i++)
                {
                    if (liveEventItem.customLanguageLogoOffset[i].language.Equals(LanguageManager.SharedInstance.GetSelectedLanguage().ToString()))
                    {
                        customTweakX = liveEventItem.customLanguageLogoOffset[i].logoOffsetX;
                        customTweakY = liveEventItem.customLanguageLogoOffset[i].logoOffsetY;
                        break;
                    }
                }

            }



            logo.rectTransform.anchoredPosition = new Vector2(liveEventItem.logoOffsetX + customTweakX, liveEventItem.logoOffsetY + customTweakY);
            logo.rectTransform.localScale = new Vector3(liveEventItem.logoScaleFactor, liveEventItem.logoScaleFactor, liveEventItem.logoScaleFactor) * 1.08f;

        }
        else
        {
            // The back logo has its own offset and scale, and no per-language adjustment.
            logo.sprite = liveEventItem.logoBackOptional;
            logo.SetNativeSize();
            logo.rectTransform.anchoredPosition = new Vector2(liveEventItem.logoBackOptionalOffsetX, liveEventItem.logoBackOptionalOffsetY);
            logo.rectTransform.localScale = new Vector3(liveEventItem.logoBackOptionalScaleFactor, liveEventItem.logoBackOptionalScaleFactor, liveEventItem.logoBackOptionalScaleFactor) * 1.08f;
        }
        
        cardDescription.color = liveEventItem.textColor;

        if (null != innerShadow)
        {
            innerShadow.GetComponent<Image>().color = new Color(1f, 1f, 1f, liveEventItem.innerShadowBackAlpha);

        }

        OnLanguageChange();

        // Only plain message events hide the timer, and the other listed kinds show it. A kind not
        // listed leaves hideEventTimer as the previous card set it.
        switch (moreData.Kind)
        {
            case LiveEventReward.liveEventMessage:
                {
                    hideEventTimer = true;
                    break;
                }

            case LiveEventReward.liveEventFreeTea:
                {
                    hideEventTimer = false;
                    break;
                }

            case LiveEventReward.liveEventFreeDiamonds:
                {
                    hideEventTimer = false;
                    break;
                }

            case LiveEventReward.liveEventFreeStory:
                {
                    hideEventTimer = false;
                    break;
                }

            case LiveEventReward.liveEventBonusStory:
                {
                    hideEventTimer = false;
                    break;
                }

            case LiveEventReward.liveEventFreeAvatar:
                {
                    hideEventTimer = false;
                    break;
                }

        }
    }

    /// <summary>
    /// Runs after the first OnEnable, so initScale holds the scale the object had when it first
    /// became active.
    /// </summary>
    private void Start()
    {
        initScale = this.transform.localScale;
    }

    /// <summary>
    /// Exactly one of the two favorite objects is active at a time.
    /// </summary>
    private void SetFavoritesState(bool isFavorites)
    {
        if (isFavorites)
        {
            favoritesInactive.SetActive(false);
            favoritesActive.SetActive(true);
        }
        else
        {
            favoritesInactive.SetActive(true);
            favoritesActive.SetActive(false);
        }
    }


    /// <summary>
    /// Listeners registered here are removed in OnDisable, so each enable and disable pair stays
    /// balanced.
    /// </summary>
    void OnEnable()
    {
        EventDispatcher.Instance.RegisterListener(onSaveSyncAnyResultFocusItem, OnSaveSyncAnyResult);
        EventDispatcher.Instance.RegisterListener("OnSaveSlotsItemClose", OnSaveSlotsItemClose);
        EventDispatcher.Instance.RegisterListener(onNeedToActivateFocusItemCloseButton, ActivateCloseButton);
        EventDispatcher.Instance.RegisterListener(onNeedToDeactivateFocusItemCloseButton, DeactivateCloseButton);

        statsParent.SetActive(false);

        if (null != genresObject)
        {
            genresObject.SetActive(false);
            genresObjectSpace.SetActive(false);
        }

        // Shrinks the -20 top offset in proportion to the bottom inset fraction; a fraction of 0
        // keeps the full -20.
        focusFadeVerticalLayoutGroup.padding.top = (int)(focusPaddingTopOffset * (1f - DeviceTierUtility.GetBottomInsetFraction()));


        if (null != innerShadow)
        {
            // Resets the inner shadow to opaque until UpdateContent or UpdateCardContent applies
            // the item's own alpha.
            innerShadow.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
        }
        
    }

    /// <summary>
    /// Rebuilds every localized text from stored state, so it can run again when the language
    /// changes. Callers must set the mode and index fields first.
    /// </summary>
    public void OnLanguageChange()
    {
        if (isLiveEventCard)
        {
            // Card descriptions are looked up with the key "liveeventcontent" plus the event's
            // Sequence, in the "liveeventsdesc" table.
            cardDescription.SetText(AssetQueries.GetString("liveeventcontent" + liveEventData.Sequence.ToString(), "liveeventsdesc", LanguageManager.SharedInstance.GetSelectedLanguage()), true);

            // Re-localizes the ended label if Update has already shown it.
            if (eventEndedShown)
            {
                tagTimerDynamicText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("eventended"), true);
            }

        }
        else
        {
            playingIconTag.gameObject.SetActive(false);

            // Any hint other than in-development, completed or play-again counts as in progress:
            // it shows the playing icon and the percentage.
            if (hintEnum != StoryHint.hintInDevelopment
            && hintEnum != StoryHint.hintCompleted
            && hintEnum != StoryHint.hintPlayAgain)
            {
                playingIconTag.gameObject.SetActive(true);
                itemTagText.text = progressPercent.ToString() + "%";
                itemTagText.SetText(progressPercent.ToString() + "%", true);

            }
            else
            {
                // The hint's enum name is used directly as the localization key. Play-again then
                // overwrites it with the completed text.
                itemTagText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected(hintEnum.ToString());
                itemTagText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected(hintEnum.ToString()), true);

                if (hintEnum == StoryHint.hintPlayAgain)
                {
                    itemTagText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected(StoryHint.hintCompleted.ToString());
                    itemTagText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected(StoryHint.hintCompleted.ToString()), true);
                }
            }


            // Special entries hide the episode line and show completion texts instead of progress.
            if (isSpecial)
            {
                episode.gameObject.SetActive(false);

                AssetStoryHeader storyHeader = AssetQueries.GetStoryHeader(currentStoryIndex);

                if (storyHeader.doNotShowStats)
                {
                    season.gameObject.SetActive(true);

                }
                else
                {
                    season.gameObject.SetActive(false);

                }

                // maxChaptersCount comes from the maxSupportedLiveEvents argument of
                // UpdateContent. A value of 1 selects the special-episode texts.
                if (maxChaptersCount == 1)
                {
                    description.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("seasoncompletedescspecialepisode");
                    description.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("seasoncompletedescspecialepisode"), true);
                    season.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected(storyHeader.customEpisodeAndSeasonInfoStringId);
                    season.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected(storyHeader.customEpisodeAndSeasonInfoStringId), true);

                }
                else
                {
                    AssetAnthology anthology = AssetQueries.GetAnthologyByIndex(currentAnthologyIndex);

                    bool isVolume = false;

                    // An anthology that holds only one story is treated as a volume and gets
                    // volume wording.
                    if (anthology != null && anthology.header.maxStories == 1)
                    {
                        isVolume = true;
                    }

                    if (isVolume)
                    {
                        description.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("volcompletedesc");
                        description.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("volcompletedesc"), true);
                        
                    }
                    else
                    {
                        description.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("seasoncompletedesc");
                        description.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("seasoncompletedesc"), true);
                    }

                    season.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("anthologycompletetitle");
                    season.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("anthologycompletetitle"), true);
                }
            }
            else
            {
                episode.gameObject.SetActive(true);
                season.gameObject.SetActive(true);

                episode.text = "";
                episode.SetText("", true);

                AssetStoryHeader storyHeader = AssetQueries.GetStoryHeader(currentStoryIndex);

                AssetAnthology anthology = AssetQueries.GetAnthologyByIndex(currentAnthologyIndex);

                // A custom info string on the story header replaces the generated episode and
                // season line.
                if (null != storyHeader && storyHeader.customEpisodeAndSeasonInfoStringId != null && storyHeader.customEpisodeAndSeasonInfoStringId.Length > 0)
                {
                    season.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected(storyHeader.customEpisodeAndSeasonInfoStringId);
                    season.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected(storyHeader.customEpisodeAndSeasonInfoStringId), true);
                }
                else
                {
                    bool isVolume = false;

                    if (anthology != null && anthology.header.maxStories == 1)
                    {
                        isVolume = true;
                    }

                    if (isVolume)
                    {
                        // Indices are zero-based and shown one-based. Chapter index 2 of 10 in
                        // season index 1 gives "<episode> 3/10 (<seasonshort> 2)"; a volume omits
                        // the season part.
                        season.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("episode") + " " + ((currentChapterIndex + 1)).ToString() + "/" + totalChaptersCount.ToString();
                        season.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("episode") + " " + ((currentChapterIndex + 1)).ToString() + "/" + totalChaptersCount.ToString(), true);
                    }
                    else
                    {
                        season.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("episode") + " " + ((currentChapterIndex + 1)).ToString() + "/" + totalChaptersCount.ToString() + " (" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("seasonshort") + " " + ((currentSeasonIndex + 1)).ToString() + ")";
                        season.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("episode") + " " + ((currentChapterIndex + 1)).ToString() + "/" + totalChaptersCount.ToString() + " (" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("seasonshort") + " " + ((currentSeasonIndex + 1)).ToString() + ")", true);
                    }
                }


                string descriptionString = "";

                // At the very start the anthology description is shown. Later, the chapter
                // description is looked up with the key "story{story}chapter{chapter}" in the
                // "chaptersdesc{anthology}" table.
                if (currentChapterIndex == 0 && currentSeasonIndex == 0)
                {
                    descriptionString = AssetQueries.GetString("anthology" + currentAnthologyIndex, "anthologiesdesc", LanguageManager.SharedInstance.GetSelectedLanguage());
                }
                else
                {
                    descriptionString = AssetQueries.GetString("story" + currentStoryIndex + "chapter" + currentChapterIndex, "chaptersdesc" + currentAnthologyIndex, LanguageManager.SharedInstance.GetSelectedLanguage());
                }

                // A null result or one ending in "_not_found" is ignored, so the description keeps
                // its previous text.
                if (descriptionString != null && !descriptionString.EndsWith("_not_found"))
                {
                    description.text = descriptionString;
                    description.SetText(descriptionString, true);
                }

                // Genres----------------
                if (anthology != null && null != genresObject)
                {
                    AnthologyDescriptor anthologyDescriptor = JsonRecordLoader.FindEntryByIdF(anthology.header.index);
                    
                    if (anthologyDescriptor != null)
                    {
                        string ageRating = "";
                        if (anthologyDescriptor.AgeRating.Length > 0)
                        {
                            ageRating = anthologyDescriptor.AgeRating;
                        }

                        List<string> genresNames = new List<string>();
                        genresNames.Add(anthologyDescriptor.PrimaryFilter.ToString());
                        genresNames.Add(anthologyDescriptor.SecondaryFilter.ToString());
                        genresNames.Add(anthologyDescriptor.TertiaryFilter.ToString());

                        // List.Remove drops only the first match, so three calls clear up to three
                        // "none" filters.
                        genresNames.Remove(StoryFilter.filterNone.ToString());
                        genresNames.Remove(StoryFilter.filterNone.ToString());
                        genresNames.Remove(StoryFilter.filterNone.ToString());

                        // At most two genres are shown: when all three filters are set, the third
                        // is dropped.
                        if (genresNames.Count == 3)
                        {
                            genresNames.RemoveAt(2);
                        }
                        
                        string genreString = "";

                        // Genres are joined with " • " and the age rating is appended the same
                        // way. Filters A, B, C with a rating R give "A • B • R".
                        for (int i = 0; i < genresNames.Count; i++)
                        {
                            genreString += LocalizedTextProvider.Default.GetDecodedTextByKeySelected(genresNames[i]);
                            if (i != genresNames.Count - 1)
                            {
                                genreString += " • ";
                            }
                        }

                        if (ageRating.Length > 0)
                        {
                            genreString = genreString + " • " + ageRating;
                        }

                        genresText.text = genreString;
                        genresText.SetText(genreString, true);
                    }
                }
            }

            // Runs after the description is set so the fitted length can be measured and the text
            // cut to fit.
            UpdateDescriptionText();
        }

    }

    /// <summary>
    /// Only changes state when needed, so calling it every frame does no extra work.
    /// </summary>
    public void HideMiniLoadingAnimation()
    {
        if (miniLoadingAnimation.activeSelf)
        {
            miniLoadingAnimation.SetActive(false);
        }
    }

    /// <summary>
    /// Polls each frame: the free-play badge follows whether a free-story event covers this
    /// anthology's first story. The badge is only toggled when its state differs from the event's.
    /// </summary>
    void Update()
    {
        if (LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeStory, AssetQueries.GetFirstAnthologyStoryIndex(currentWorldIndex), -1))
        {
            if (null != freePlayModeObj && !freePlayModeObj.gameObject.activeSelf)
            {
                freePlayModeObj.gameObject.SetActive(true);
            }
        }
        else if (freePlayModeObj != null && freePlayModeObj.gameObject.activeSelf)
        {
            freePlayModeObj.gameObject.SetActive(false);
        }

        // The ended tag appears once, when fewer than 1 unit of the event's range remains. The
        // eventEndedShown latch stops it being set again each frame until CloseFocus clears it.
        if (isLiveEventCard && !hideEventTimer && !eventEndedShown && liveEventData.PrimaryRange.GetRemaining() < 1)
        {
            eventEndedShown = true;

            tagTimerEnd.gameObject.SetActive(true);
            tagTimerDynamicText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("eventended"), true);
        }

        // While this config flag is set, no loader is shown and preview swapping is skipped.
        if (GameBalanceConfig.Instance.IsFdmvaSet())
        {
            HideMiniLoadingAnimation();
            return;
        }

        if (null != currentPreview)
        {
            // When playback is available, a different non-null preview from the lookup replaces
            // the current thumbnail and logo. A null or identical result shows the loader instead.
            if (AssetQueries.IsPlaybackAvailableForAnthology(currentPreview))
            {
                AssetAnthologyPreview2 tempStoryPreview = AssetQueries.GetAnthologyPreview2Atlas(currentPreview.index);

                if (null != tempStoryPreview && tempStoryPreview != currentPreview)
                {
                    currentPreview = tempStoryPreview;

                    thumbnail.sprite = currentPreview.GetDisplayFramesVariant07()[0];

                    if (thumbnail.gameObject.GetComponent<ImageFrameAnimation>() != null)
                    {
                        // Destroy would only run at the end of the frame, so the GetComponent
                        // calls below would still find the old component. DestroyImmediate makes
                        // them reach the newly added one.
                        DestroyImmediate(thumbnail.gameObject.GetComponent<ImageFrameAnimation>());
                    }

                    thumbnail.gameObject.AddComponent<ImageFrameAnimation>();
                    thumbnail.GetComponent<ImageFrameAnimation>().frameChangeInterval = currentPreview.frameChangeInterval;
                    thumbnail.GetComponent<ImageFrameAnimation>().framesSD = currentPreview.GetDisplayFramesVariant07().ToArray();

                    if (currentPreview.pauseFrame >= 0)
                    {
                        thumbnail.GetComponent<ImageFrameAnimation>().pauseFrame = currentPreview.pauseFrame;
                        thumbnail.GetComponent<ImageFrameAnimation>().pauseTime = currentPreview.pauseTime;
                    }
                    else
                    {
                        thumbnail.GetComponent<ImageFrameAnimation>().pauseFrame = -1;
                        thumbnail.GetComponent<ImageFrameAnimation>().pauseTime = 0;
                    }

                    logo.sprite = currentPreview.logo;
                    logo.SetNativeSize();
                    logo.rectTransform.anchoredPosition = new Vector2(currentPreview.logoOffsetX, currentPreview.logoOffsetY);
                    logo.rectTransform.localScale = new Vector3(currentPreview.logoScaleFactor, currentPreview.logoScaleFactor, currentPreview.logoScaleFactor) * 1.08f;
                    HideMiniLoadingAnimation();
                }
                else
                {
                    ShowMiniLoadingAnimation();
                }
            }
            else
            {
                HideMiniLoadingAnimation();
            }
        }
        else
        {
            HideMiniLoadingAnimation();
        }
    }

    

    /// <summary>
    /// Switches between live-event and story layouts and counts each call in layoutRefreshCount. In
    /// card mode it reads the liveEventData field, not a parameter, so that field must already be
    /// set.
    /// </summary>
    private void CommonOnDemandContentDisplay(bool isLiveEventCard, SaveStateSync storySave, SaveSlotData slotData, int seasonIndex, int chapterIndex)
    {
        layoutRefreshCount += 1;
        if (isLiveEventCard)
        {
            

            // Free and bonus story events show a play button at y -318.4 with the card block at
            // 145. Other kinds hide the button and sit 10 units lower, at -328.4 and 135.
            if (liveEventData.Kind == LiveEventReward.liveEventFreeStory || liveEventData.Kind == LiveEventReward.liveEventBonusStory)
            {
                float height = -318.4f;
                int top = 145;

                

                playButtonCard.GetComponent<RectTransform>().anchoredPosition = new Vector2(playButtonCard.GetComponent<RectTransform>().anchoredPosition.x, height);
                cardObjects.GetComponent<RectTransform>().anchoredPosition = new Vector2(cardObjects.GetComponent<RectTransform>().anchoredPosition.x, top);
                playButtonCard.SetActive(true);

            }
            else
            {
                float height = -328.4f;
                int top = 135;
                playButtonCard.GetComponent<RectTransform>().anchoredPosition = new Vector2(playButtonCard.GetComponent<RectTransform>().anchoredPosition.x, height);
                cardObjects.GetComponent<RectTransform>().anchoredPosition = new Vector2(cardObjects.GetComponent<RectTransform>().anchoredPosition.x, top);
                playButtonCard.SetActive(false);

            }

            

            cardObjects.SetActive(true);

            description.gameObject.SetActive(false);

            tagEpisodeCount.SetActive(false);
            tagEpisodeCountButton.SetActive(false);

            episode.gameObject.SetActive(false);
            season.gameObject.SetActive(false);

            playButton.SetActive(false);
            restartButton.SetActive(false);
            avatarButton.SetActive(false);
            saveSlotsButton.SetActive(false);
        }
        else
        {
            cardObjects.SetActive(false);

            playButtonCard.SetActive(false);

            description.gameObject.SetActive(true);

            tagHint.SetActive(true);
            tagEpisodeCount.SetActive(true);
            tagEpisodeCountButton.SetActive(true);

            episode.gameObject.SetActive(true);
            season.gameObject.SetActive(true);

            playButton.SetActive(true);
            restartButton.SetActive(true);
            avatarButton.SetActive(true);
            saveSlotsButton.SetActive(true);

            try
            {
                // Only the first display after enabling applies these checks. Later calls leave
                // the avatar and save-slot buttons shown.
                if (layoutRefreshCount == 1)
                {

                    // At a season index that is a multiple of 5 and chapter 0, with both save
                    // slots unset, the avatar and save-slot buttons are hidden.
                    if (storySave != null && seasonIndex % 5 == 0 && chapterIndex == 0 && storySave.State.AreBothSlotsUnset())
                    {
                        avatarButton.SetActive(false);
                        saveSlotsButton.SetActive(false);
                    }

                    // The save-slot button is hidden while all avatars are ready, the default slot
                    // is 0 and completion flag 25 is not set. The else branch turns it back on, so
                    // this check decides the button's final state.
                    if (slotData != null && slotData.AreAllAvatarsReady() && slotData.DefaultSlot == 0 && !Account.Current.IsCompletedFlagSet(25))
                    {
                        saveSlotsButton.SetActive(false);
                    }
                    else
                    {
                        saveSlotsButton.SetActive(true);
                    }
                }

            }
            catch (Exception e)
            {
                AppUtilities.LogExceptionWithPrefix(e);
            }
        }
    }

    /// <summary>
    /// Sets FavoriteSlot to 0 when the anthology has state; the visuals change even when it has
    /// none.
    /// </summary>
    public void OnFavoritesDeactivate()
    {
        favoritesActiveAnim.SetActive(false);
        SetFavoritesState(false);

        if (Account.Current.FindAnthologyState(currentAnthologyIndex) != null)
        {
            Account.Current.FindAnthologyState(currentAnthologyIndex).FavoriteSlot = 0;
        }
    }

    private void ActivateCloseButton()
    {
        closeButton.interactable = true;
    }

    /// <summary>
    /// Marks the anthology as favorite with FavoriteSlot 1. The first time, it sets flag 7 before
    /// showing the tutorial popup, so the popup appears only once.
    /// </summary>
    public void OnFavoritesActivate()
    {
        favoritesActiveAnim.SetActive(true);
        SetFavoritesState(true);

        if (Account.Current.FindAnthologyState(currentAnthologyIndex) != null)
        {
            Account.Current.FindAnthologyState(currentAnthologyIndex).FavoriteSlot = 1;

            if (!Account.Current.IsCompletedFlagSet(7))
            {
                Account.Current.SetFlagBit(7);
                CommonUserInterface.Instance.ShowGenericPopup(
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"),
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tutfavoritesbody"),
                    LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"),
                    ViewId.popupTools,
                    0.5f, 28
                );
            }
        }
    }

    /// <summary>
    /// Cuts the description to the character count TextMeshPro reports after a forced canvas
    /// update, and ends it with "...". Any exception, such as a count below 4, is logged and the
    /// text is left uncut.
    /// </summary>
    private void UpdateDescriptionText()
    {
        Canvas.ForceUpdateCanvases();

        try
        {
            if (description.text.Length > 0 && description.textInfo != null)
            {
                int visibleCount = description.textInfo.characterCount;
                string text = description.text;
                int fullLength = description.text.Length;
                string ellipsis = "...";

                if (fullLength > visibleCount)
                {
                    // Keeps visibleCount - 3 characters to make room for the ellipsis. For a count
                    // of 100 and a length of 140, 97 characters remain.
                    text = text.Remove(visibleCount - ellipsis.Length);

                    // Starting from the last kept character, trailing punctuation and whitespace
                    // are removed one at a time, so the ellipsis never follows a space or a comma.
                    for (int i = ellipsis.Length + 1; char.IsPunctuation(text[visibleCount - i]) || char.IsWhiteSpace(text[visibleCount - i]); i++)
                    {
                        text = text.Remove(visibleCount - i);
                    }

                    text += ellipsis;
                    description.text = text;
                    description.SetText(text, true);
                }
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    public void ShowMiniLoadingAnimation()
    {
        if (!miniLoadingAnimation.activeSelf)
        {
            miniLoadingAnimation.SetActive(true);
        }
    }

    /// <summary>
    /// Locks the close button while the save-slot panel is open; OnSaveSlotsItemClose unlocks it
    /// again. The panel is filled before its 0.1 s fade and scale-in starts.
    /// </summary>
    public void OnSaveSlotsClick()
    {
        try
        {
            closeButton.interactable = false;

            saveSlotsFade.SetActive(true);

            saveSlotsItem.InitializeSlots(currentAnthologyIndex);
            StartCoroutine(PlayOpenTransition(saveSlotsFade, saveSlotsItem.gameObject, 0.1f, true));
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// A delete or an edit without a slot change saves progress, shows the sync animation and
    /// requests a server sync. OnSaveSyncAnyResult hides the animation when the sync ends.
    /// </summary>
    private void OnSaveSlotsItemClose()
    {
        if (!SaveSlotsItem.slotChanged)
        {
            if (SaveSlotsItem.slotDeleted || SaveSlotsItem.slotEdited)
            {
                Account.Current.SaveProgress();

                CommonUserInterface.Instance.ShowConnectingAnimationWithHint(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("serversync"), 96);

                BackendOperationsManager.Instance.RequestSaveSync(onSaveSyncAnyResultFocusItem, onSaveSyncAnyResultFocusItem);

                // The static flags are cleared only in this branch. After a slot change they are
                // left as they are.
                SaveSlotsItem.slotDeleted = false;
                SaveSlotsItem.slotEdited = false;
                SaveSlotsItem.slotChanged = false;
            }
        }

        // Runs on every close, whichever branch was taken.
        closeButton.interactable = true;
    }
}
