/*
 * Drives a restart popup that offers restarting the current chapter or a whole story, choosing
 * which buttons, labels and cost tags are visible and dispatching a named event when a button is
 * used. Initialize stores the chapter index used by the cost checks, fills the labels and toggles
 * the varOldObjects button set through a chain of visibility rules in which later rules override
 * earlier ones. InitializeVariants instead turns on at most one numbered GameObject group.
 * RestartOptionsAvailable runs Initialize and reports whether any usable button remains. The
 * restart handlers either dispatch their event or, when nothing pays for the restart, request the
 * out-of-energy popup and hide this one.
 */
#region

using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#endregion

/// <summary>
/// Every list field is read by DisableAllVariants, so each must be non-null before either setup
/// method runs; an empty list is fine.
/// </summary>
public class PopupStoryRestartManager : MonoBehaviour
{
    #region Global Members

    /// <summary>
    /// These strings are the event names passed to EventDispatcher.Instance.Dispatch, always with a
    /// 0f argument. The string value, not the constant name, is what is sent.
    /// </summary>
    public const string onPopupStoryRestartManagerRestartChapter =
        "OnPopupStoryRestartManagerRestartChapter";

    public const string onPopupStoryRestartManagerRestartStory =
        "OnPopupStoryRestartManagerRestartStory";

    /// <summary>
    /// Story0 is dispatched by RestartStory0 and NewRestartStory0Free with no cost check. Story1 to
    /// Story4 are dispatched only by the matching NewRestartStoryNTea handler after it passes the
    /// cost check.
    /// </summary>
    public const string onPopupStoryRestartManagerRestartStory0 =
        "OnPopupStoryRestartManagerRestartStory0";

    public const string onPopupStoryRestartManagerRestartStory1 =
        "OnPopupStoryRestartManagerRestartStory1";

    public const string onPopupStoryRestartManagerRestartStory2 =
        "OnPopupStoryRestartManagerRestartStory2";

    public const string onPopupStoryRestartManagerRestartStory3 =
        "OnPopupStoryRestartManagerRestartStory3";

    public const string onPopupStoryRestartManagerRestartStory4 =
        "OnPopupStoryRestartManagerRestartStory4";

    /// <summary>
    /// The field is static, so one value is shared by every instance and stays set across popups.
    /// Both setup methods read it when deciding whether the chapter counts as free.
    /// </summary>
    public static bool currentChapterAvailableForSelectedLanguage = true;
    public Button buttonRestartChapter;
    public Button buttonRestartChapterOff;
    public Button buttonRestartStory;
    public Button buttonRestartStoryOff;
    /// <summary>
    /// Initialize shows this button only when the story is not the first in its anthology
    /// (saveIndex above 0). Its label always ends in 1.
    /// </summary>
    public Button buttonRestartStory0;
    public TextMeshProUGUI storyRestartText;
    public TextMeshProUGUI storyRestartTextOff;
    public TextMeshProUGUI storyRestartText0;
    public TextMeshProUGUI chapterRestartText;
    public TextMeshProUGUI chapterRestartTextOff;
    /// <summary>
    /// Besides showing a price, the activeSelf of these two objects decides whether RestartChapter
    /// and RestartStory run the cost check. So the handlers behave according to how the last
    /// Initialize left them.
    /// </summary>
    public GameObject currencyInfoEpisode;
    public GameObject currencyInfoSeason;
    public List<GameObject> varOldObjects;
    public List<GameObject> var1Objects;
    public List<GameObject> var2Objects;
    public List<GameObject> var3Objects;
    public List<GameObject> var4Objects;
    public List<GameObject> var5Objects;
    public List<GameObject> var6Objects;
    public List<GameObject> var7Objects;
    public List<GameObject> var8Objects;
    public List<GameObject> var9Objects;
    public List<GameObject> var10Objects;
    public List<GameObject> var11Objects;
    public List<GameObject> var12Objects;
    public List<GameObject> var13Objects;
    public List<GameObject> var14Objects;
    public List<GameObject> var15Objects;
    public List<GameObject> var16Objects;
    public List<GameObject> var17Objects;
    public List<GameObject> var18Objects;
    public List<GameObject> var19Objects;
    public List<GameObject> var20Objects;
    /// <summary>
    /// Every cost check in the handlers passes this value to the free-story event query. Initialize
    /// itself queries with its chapterIndex argument directly.
    /// </summary>
    int currentChapter;

    #endregion


    #region Local Methods

    /// <summary>
    /// Shows one variant group and returns. An anthology whose progress equals its maxStories takes
    /// priority. Otherwise the choice follows saveIndex (0 to 4), chapterFree and whether
    /// maxStories is 0. For index 0 the maxStories test happens only when the chapter is free. For
    /// 1 to 4 it happens only when it is not free. Example: saveIndex 2, not free, maxStories 3
    /// gives var11. With saveIndex 5 or more, every group stays off after DisableAllVariants.
    /// </summary>
    public void InitializeVariants(AssetStoryHeader storyHeader, SaveStateSync storySave, int maxStories, int chapterIndex)
    {
        DisableAllVariants();

        // saveIndex is the position of this story in the anthology's availableStories. For
        // example, [10, 11, 12] with storyHeader.index 12 gives 2. If the anthology is null or the story is
        // not listed, it stays 0.
        int saveIndex = 0;
        AssetAnthology anthology = AssetQueries.GetAnthologyByStorySafe(storyHeader.index);
        if (null != anthology)
            for (int i = 0; i < anthology.header.availableStories.Count; i++)
            {
                if (anthology.header.availableStories[i] == storyHeader.index)
                {
                    saveIndex = i;
                    break;
                }
            }

        SaveSlotData storyDates = null != anthology ? Account.Current.GetOrAddStory(anthology.header.index) : null;
        // Each of these five checks requires the anthology progress value to equal both N (1 to 5)
        // and anthology.header.maxStories. The group shown (var3, var7, var11, var15, var19) is
        // the one the non-free, non-zero path picks for saveIndex N-1. Example: progress 2 with
        // maxStories 2 shows var7, whatever storySave says. The null test comes first, so
        // storyDates is only read when it was fetched.
        if (null != anthology && storyDates.ReadProgress(-1) == 1 && storyDates.ReadProgress(-1) == anthology.header.maxStories)
        {
            for (int i = 0; i < var3Objects.Count; i++)
            {
                var3Objects[i].SetActive(true);
            }

            return;
        }

        if (null != anthology && storyDates.ReadProgress(-1) == 2 && storyDates.ReadProgress(-1) == anthology.header.maxStories)
        {
            for (int i = 0; i < var7Objects.Count; i++)
            {
                var7Objects[i].SetActive(true);
            }

            return;
        }

        if (null != anthology && storyDates.ReadProgress(-1) == 3 && storyDates.ReadProgress(-1) == anthology.header.maxStories)
        {
            for (int i = 0; i < var11Objects.Count; i++)
            {
                var11Objects[i].SetActive(true);
            }

            return;
        }

        if (null != anthology && storyDates.ReadProgress(-1) == 4 && storyDates.ReadProgress(-1) == anthology.header.maxStories)
        {
            for (int i = 0; i < var15Objects.Count; i++)
            {
                var15Objects[i].SetActive(true);
            }

            return;
        }

        if (null != anthology && storyDates.ReadProgress(-1) == 5 && storyDates.ReadProgress(-1) == anthology.header.maxStories)
        {
            for (int i = 0; i < var19Objects.Count; i++)
            {
                var19Objects[i].SetActive(true);
            }

            return;
        }


        bool chapterFree = false;
        // A chapter counts as free only when storySave.IsStateActiveB() and the static language flag are
        // both true.
        if (storySave.IsStateActiveB() && currentChapterAvailableForSelectedLanguage)
        {
            chapterFree = true;
        }

        // For the first story, not being free always gives var3, whatever maxStories is.
        if (saveIndex == 0)
        {
            if (chapterFree)
            {
                if (maxStories == 0)
                {
                    for (int i = 0; i < var1Objects.Count; i++)
                    {
                        var1Objects[i].SetActive(true);
                    }

                    return;
                }

                for (int i = 0; i < var2Objects.Count; i++)
                {
                    var2Objects[i].SetActive(true);
                }

                return;
            }

            for (int i = 0; i < var3Objects.Count; i++)
            {
                var3Objects[i].SetActive(true);
            }

            return;
        }

        // From index 1 on, maxStories == 0 selects the middle group only when the chapter is not
        // free.
        if (saveIndex == 1)
        {
            if (chapterFree)
            {
                for (int i = 0; i < var6Objects.Count; i++)
                {
                    var6Objects[i].SetActive(true);
                }

                return;
            }

            if (maxStories == 0)
            {
                for (int i = 0; i < var5Objects.Count; i++)
                {
                    var5Objects[i].SetActive(true);
                }

                return;
            }

            for (int i = 0; i < var7Objects.Count; i++)
            {
                var7Objects[i].SetActive(true);
            }

            return;
        }

        if (saveIndex == 2)
        {
            if (chapterFree)
            {
                for (int i = 0; i < var10Objects.Count; i++)
                {
                    var10Objects[i].SetActive(true);
                }

                return;
            }

            if (maxStories == 0)
            {
                for (int i = 0; i < var9Objects.Count; i++)
                {
                    var9Objects[i].SetActive(true);
                }

                return;
            }

            for (int i = 0; i < var11Objects.Count; i++)
            {
                var11Objects[i].SetActive(true);
            }

            return;
        }

        if (saveIndex == 3)
        {
            if (chapterFree)
            {
                for (int i = 0; i < var14Objects.Count; i++)
                {
                    var14Objects[i].SetActive(true);
                }

                return;
            }

            if (maxStories == 0)
            {
                for (int i = 0; i < var13Objects.Count; i++)
                {
                    var13Objects[i].SetActive(true);
                }

                return;
            }

            for (int i = 0; i < var15Objects.Count; i++)
            {
                var15Objects[i].SetActive(true);
            }

            return;
        }

        if (saveIndex == 4)
        {
            if (chapterFree)
            {
                for (int i = 0; i < var18Objects.Count; i++)
                {
                    var18Objects[i].SetActive(true);
                }

                return;
            }

            if (maxStories == 0)
            {
                for (int i = 0; i < var17Objects.Count; i++)
                {
                    var17Objects[i].SetActive(true);
                }

                return;
            }

            for (int i = 0; i < var19Objects.Count; i++)
            {
                var19Objects[i].SetActive(true);
            }
        }
    }

    private void Start()
    {
    }

    /// <summary>
    /// Deactivates every object in all 21 lists, varOldObjects included. Both setup methods call it
    /// first, so nothing from an earlier setup stays on.
    /// </summary>
    public void DisableAllVariants()
    {
        for (int i = 0; i < varOldObjects.Count; i++)
        {
            varOldObjects[i].SetActive(false);
        }

        for (int i = 0; i < var1Objects.Count; i++)
        {
            var1Objects[i].SetActive(false);
        }

        for (int i = 0; i < var2Objects.Count; i++)
        {
            var2Objects[i].SetActive(false);
        }

        for (int i = 0; i < var3Objects.Count; i++)
        {
            var3Objects[i].SetActive(false);
        }

        for (int i = 0; i < var4Objects.Count; i++)
        {
            var4Objects[i].SetActive(false);
        }

        for (int i = 0; i < var5Objects.Count; i++)
        {
            var5Objects[i].SetActive(false);
        }

        for (int i = 0; i < var6Objects.Count; i++)
        {
            var6Objects[i].SetActive(false);
        }

        for (int i = 0; i < var7Objects.Count; i++)
        {
            var7Objects[i].SetActive(false);
        }

        for (int i = 0; i < var8Objects.Count; i++)
        {
            var8Objects[i].SetActive(false);
        }

        for (int i = 0; i < var9Objects.Count; i++)
        {
            var9Objects[i].SetActive(false);
        }

        for (int i = 0; i < var10Objects.Count; i++)
        {
            var10Objects[i].SetActive(false);
        }

        for (int i = 0; i < var11Objects.Count; i++)
        {
            var11Objects[i].SetActive(false);
        }

        for (int i = 0; i < var12Objects.Count; i++)
        {
            var12Objects[i].SetActive(false);
        }

        for (int i = 0; i < var13Objects.Count; i++)
        {
            var13Objects[i].SetActive(false);
        }

        for (int i = 0; i < var14Objects.Count; i++)
        {
            var14Objects[i].SetActive(false);
        }

        for (int i = 0; i < var15Objects.Count; i++)
        {
            var15Objects[i].SetActive(false);
        }

        for (int i = 0; i < var16Objects.Count; i++)
        {
            var16Objects[i].SetActive(false);
        }

        for (int i = 0; i < var17Objects.Count; i++)
        {
            var17Objects[i].SetActive(false);
        }

        for (int i = 0; i < var18Objects.Count; i++)
        {
            var18Objects[i].SetActive(false);
        }

        for (int i = 0; i < var19Objects.Count; i++)
        {
            var19Objects[i].SetActive(false);
        }

        for (int i = 0; i < var20Objects.Count; i++)
        {
            var20Objects[i].SetActive(false);
        }
    }

    /// <summary>
    /// The restart may proceed if FirstTypeSpent.GetValue() is positive, or if the free-tea
    /// event or the free-story event for currentChapter is active. Otherwise the backend result is
    /// reset to -1, the out-of-energy popup is requested, and this popup closes. currentChapter is
    /// only set by Initialize; before that it is 0.
    /// </summary>
    public void NewRestartStory1Tea()
    {
        if (Account.Current.FirstTypeSpent.GetValue() > 0 ||
            LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeTea, -1, -1) ||
            LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeStory,
                currentChapter, -1))
        {
            EventDispatcher.Instance.Dispatch(onPopupStoryRestartManagerRestartStory1, 0f);
            return;
        }

        SceneLobbyManager2.startPlayChapterBackendOperationResult = -1;
        EventDispatcher.Instance.Dispatch("OnNeedToShowNoMoreEnergyPopup", 0f);
        Hide();
    }

    /// <summary>
    /// Uses the same gate as NewRestartStory1Tea but sends the chapter event. Unlike
    /// RestartChapter, it always checks, whatever the episode cost tag shows.
    /// </summary>
    public void NewRestartChapterTea()
    {
        if (Account.Current.FirstTypeSpent.GetValue() > 0 ||
            LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeTea, -1, -1) ||
            LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeStory,
                currentChapter, -1))
        {
            EventDispatcher.Instance.Dispatch(onPopupStoryRestartManagerRestartChapter, 0f);
            return;
        }

        SceneLobbyManager2.startPlayChapterBackendOperationResult = -1;
        EventDispatcher.Instance.Dispatch("OnNeedToShowNoMoreEnergyPopup", 0f);
        Hide();
    }

    /// <summary>
    /// The cost check applies only while the episode cost tag is active. When Initialize hid the
    /// tag, for example because a free event is running or the chapter is not free, the chapter
    /// event is dispatched with no check. activeSelf reads the tag's own flag, so this works even
    /// while the popup itself is inactive.
    /// </summary>
    public void RestartChapter()
    {
        if (currencyInfoEpisode.gameObject.activeSelf)
        {
            if (Account.Current.FirstTypeSpent.GetValue() > 0 ||
                LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeTea, -1, -1) ||
                LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeStory,
                    currentChapter, -1))
            {
                EventDispatcher.Instance.Dispatch(onPopupStoryRestartManagerRestartChapter, 0f);
                return;
            }

            SceneLobbyManager2.startPlayChapterBackendOperationResult = -1;
            EventDispatcher.Instance.Dispatch("OnNeedToShowNoMoreEnergyPopup", 0f);
            Hide();
            return;
        }

        EventDispatcher.Instance.Dispatch(onPopupStoryRestartManagerRestartChapter, 0f);
    }

    /// <summary>
    /// Same pattern as RestartChapter, but gated on the season cost tag and sending the story
    /// event. In the one-chapter, non-free case Initialize leaves that tag on, so this path
    /// charges.
    /// </summary>
    public void RestartStory()
    {
        if (currencyInfoSeason.gameObject.activeSelf)
        {
            if (Account.Current.FirstTypeSpent.GetValue() > 0 ||
                LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeTea, -1, -1) ||
                LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeStory,
                    currentChapter, -1))
            {
                EventDispatcher.Instance.Dispatch(onPopupStoryRestartManagerRestartStory, 0f);
                return;
            }

            SceneLobbyManager2.startPlayChapterBackendOperationResult = -1;
            EventDispatcher.Instance.Dispatch("OnNeedToShowNoMoreEnergyPopup", 0f);
            Hide();
            return;
        }

        EventDispatcher.Instance.Dispatch(onPopupStoryRestartManagerRestartStory, 0f);
    }

    /// <summary>
    /// Dispatches the story-0 event without any cost check.
    /// </summary>
    public void RestartStory0()
    {
        if (currencyInfoSeason.gameObject.activeSelf)
        {
            EventDispatcher.Instance.Dispatch(onPopupStoryRestartManagerRestartStory0, 0f);
            return;
        }

        EventDispatcher.Instance.Dispatch(onPopupStoryRestartManagerRestartStory0, 0f);
    }

    /// <summary>
    /// Same dispatch as RestartStory0, with no check either.
    /// </summary>
    public void NewRestartStory0Free()
    {
        EventDispatcher.Instance.Dispatch(onPopupStoryRestartManagerRestartStory0, 0f);
    }

    /// <summary>
    /// Same gate as NewRestartStory1Tea, sending the Story3 event on success.
    /// </summary>
    public void NewRestartStory3Tea()
    {
        if (Account.Current.FirstTypeSpent.GetValue() > 0 ||
            LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeTea, -1, -1) ||
            LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeStory,
                currentChapter, -1))
        {
            EventDispatcher.Instance.Dispatch(onPopupStoryRestartManagerRestartStory3, 0f);
            return;
        }

        SceneLobbyManager2.startPlayChapterBackendOperationResult = -1;
        EventDispatcher.Instance.Dispatch("OnNeedToShowNoMoreEnergyPopup", 0f);
        Hide();
    }

    /// <summary>
    /// The order of the steps below matters: each later rule may override buttons and tags set by
    /// an earlier one, and the final one-chapter block overrides all of them. It also writes
    /// currentChapter, so RestartOptionsAvailable changes the handlers' state.
    /// </summary>
    public void Initialize(AssetStoryHeader storyHeader, SaveStateSync storySave, int maxStories, int chapterIndex)
    {
        currentChapter = chapterIndex;

        // Clearing first and then enabling varOldObjects means this path always ends with only the
        // legacy set on, whatever InitializeVariants showed before.
        DisableAllVariants();
        for (int i = 0; i < varOldObjects.Count; i++)
        {
            varOldObjects[i].SetActive(true);
        }

        // Same lookup as InitializeVariants. Here saveIndex sets the season number in the labels
        // and decides the Story0 button.
        int saveIndex = 0;
        AssetAnthology anthology = AssetQueries.GetAnthologyByStorySafe(storyHeader.index);
        if (null != anthology)
            for (int i = 0; i < anthology.header.availableStories.Count; i++)
            {
                if (anthology.header.availableStories[i] == storyHeader.index)
                {
                    saveIndex = i;
                    break;
                }
            }


        // Each label is localized text, a space, and a number. The season number is saveIndex+1,
        // so the third story reads 3. The episode number is maxStories+1, so maxStories 4 reads 5.
        // storyRestartText0 is always numbered 1.
        storyRestartText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("restartseason") + " " +
                                 (saveIndex + 1));
        storyRestartText0.SetText(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("restartseason") + " " + 1);
        storyRestartTextOff.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("restartseason") + " " +
                                    (saveIndex + 1));
        chapterRestartText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("restartepisode") + " " +
                                   (maxStories + 1));
        chapterRestartTextOff.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("restartepisode") + " " +
                                      (maxStories + 1));


        // A free chapter gets the active chapter button. Its episode cost tag is hidden when
        // HasStoryFlag(chapterIndex, maxStories) is true. A non-free chapter gets the Off button
        // and no tag.
        bool chapterFree = false;
        if (storySave.IsStateActiveB() && currentChapterAvailableForSelectedLanguage)
        {
            chapterFree = true;
            if (Account.Current.HasStoryFlag(chapterIndex, maxStories))
            {
                currencyInfoEpisode.SetActive(false);
            }
            else
            {
                currencyInfoEpisode.SetActive(true);
            }

            buttonRestartChapterOff.gameObject.SetActive(false);
            buttonRestartChapter.gameObject.SetActive(true);
        }
        else
        {
            currencyInfoEpisode.SetActive(false);
            buttonRestartChapterOff.gameObject.SetActive(true);
            buttonRestartChapter.gameObject.SetActive(false);
        }

        // The season tag starts from HasStoryFlag(chapterIndex, 0), independent of chapterFree.
        if (Account.Current.HasStoryFlag(chapterIndex, 0))
        {
            currencyInfoSeason.SetActive(false);
        }
        else
        {
            currencyInfoSeason.SetActive(true);
        }

        // The story button is on by default. It switches to Off, with no season tag, only when
        // maxStories is 0 and the chapter was not free (chapter Off button showing).
        buttonRestartStory.gameObject.SetActive(true);
        buttonRestartStoryOff.gameObject.SetActive(false);
        if (maxStories == 0 && buttonRestartChapterOff.gameObject.activeSelf)
        {
            buttonRestartStory.gameObject.SetActive(false);
            buttonRestartStoryOff.gameObject.SetActive(true);
            currencyInfoSeason.SetActive(false);
        }

        if (saveIndex == 0)
        {
            buttonRestartStory0.gameObject.SetActive(false);
        }
        else
        {
            buttonRestartStory0.gameObject.SetActive(true);
        }

        // For a later story with maxStories 0 and both active buttons showing, the story button
        // turns Off and the cost moves to the episode tag. Because buttonRestartStory is then
        // inactive, the season rule below cannot turn its tag back on.
        if (maxStories == 0 && saveIndex > 0 && buttonRestartChapter.gameObject.activeSelf &&
            buttonRestartStory.gameObject.activeSelf)
        {
            buttonRestartStory.gameObject.SetActive(false);
            currencyInfoSeason.gameObject.SetActive(false);
            buttonRestartStoryOff.gameObject.SetActive(true);
            currencyInfoEpisode.gameObject.SetActive(true);
        }

        // For a later story, any visible active button has its tag forced on, overriding the
        // HasStoryFlag results above.
        if (saveIndex > 0 && buttonRestartChapter.gameObject.activeSelf)
        {
            currencyInfoEpisode.gameObject.SetActive(true);
        }

        if (saveIndex > 0 && buttonRestartStory.gameObject.activeSelf)
        {
            currencyInfoSeason.gameObject.SetActive(true);
        }

        // Free events hide both tags after all the forcing above. RestartChapter and RestartStory
        // then skip their cost checks.
        if (LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeTea, -1, -1) ||
            LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeStory,
                chapterIndex, -1))
        {
            currencyInfoEpisode.gameObject.SetActive(false);
            currencyInfoSeason.gameObject.SetActive(false);
        }

        // This block runs last and overrides everything else. For a one-chapter story where
        // storySave.State.AreBothSlotsUnset() is false, a free chapter leaves only the chapter restart.
        // Otherwise the story button is reused with the episode text and a season cost tag, even
        // while a free event is active.
        if (storyHeader.totalChaptersCount == 1 && !storySave.State.AreBothSlotsUnset())
        {
            if (chapterFree)
            {
                buttonRestartStory.gameObject.SetActive(false);
                buttonRestartStory0.gameObject.SetActive(false);
                buttonRestartStoryOff.gameObject.SetActive(false);
                currencyInfoSeason.gameObject.SetActive(false);

                return;
            }

            // In the non-free case both chapter buttons disappear and the story button stands in
            // for the episode restart. Pressing it goes through RestartStory, which checks cost
            // because the season tag is turned on below.
            buttonRestartChapter.gameObject.SetActive(false);
            buttonRestartChapterOff.gameObject.SetActive(false);
            currencyInfoEpisode.SetActive(false);
            buttonRestartStory.gameObject.SetActive(true);
            buttonRestartStoryOff.gameObject.SetActive(false);
            // Replaces the numbered season label set earlier with the bare episode text, with no
            // number.
            storyRestartText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("restartepisode"));
            currencyInfoSeason.gameObject.SetActive(true);
        }
    }


    public void NewRestartStory4Tea()
    {
        if (Account.Current.FirstTypeSpent.GetValue() > 0 ||
            LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeTea, -1, -1) ||
            LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeStory,
                currentChapter, -1))
        {
            EventDispatcher.Instance.Dispatch(onPopupStoryRestartManagerRestartStory4, 0f);
            return;
        }

        SceneLobbyManager2.startPlayChapterBackendOperationResult = -1;
        EventDispatcher.Instance.Dispatch("OnNeedToShowNoMoreEnergyPopup", 0f);
        Hide();
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Deactivating this GameObject hides the popup with all its children. The handlers call it
    /// after requesting the out-of-energy popup.
    /// </summary>
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs Initialize for its visible result, so the popup UI and currentChapter are left as
    /// configured. Returns false only when both Off buttons show and all three active buttons are
    /// hidden. Example: chapter not free, maxStories 0, first story, multi-chapter story gives
    /// chapter Off, story Off and Story0 hidden, so the result is false. Any exception is logged
    /// and treated as true, so a setup failure still offers the popup.
    /// </summary>
    public bool RestartOptionsAvailable(AssetStoryHeader storyHeader, SaveStateSync storySave, int maxStories,
        int chapterIndex)
    {
        try
        {
            Initialize(storyHeader, storySave, maxStories, chapterIndex);
            if (buttonRestartChapterOff.gameObject.activeSelf &&
                buttonRestartStoryOff.gameObject.activeSelf &&
                !buttonRestartChapter.gameObject.activeSelf &&
                !buttonRestartStory.gameObject.activeSelf &&
                !buttonRestartStory0.gameObject.activeSelf)
            {
                return false;
            }

            return true;
        }
        catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
            return true;
        }
    }

    /// <summary>
    /// Same gate as NewRestartStory1Tea, sending the Story2 event on success.
    /// </summary>
    public void NewRestartStory2Tea()
    {
        if (Account.Current.FirstTypeSpent.GetValue() > 0 ||
            LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeTea, -1, -1) ||
            LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeStory,
                currentChapter, -1))
        {
            EventDispatcher.Instance.Dispatch(onPopupStoryRestartManagerRestartStory2, 0f);
            return;
        }

        SceneLobbyManager2.startPlayChapterBackendOperationResult = -1;
        EventDispatcher.Instance.Dispatch("OnNeedToShowNoMoreEnergyPopup", 0f);
        Hide();
    }
    #endregion
}
