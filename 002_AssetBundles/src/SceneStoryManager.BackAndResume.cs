/*
 * Gathers environments, layers, items, NPCs and the chapter Ink asset from every asset pack object
 * in the scene into this manager's lists, then destroys the pack objects. It also handles leaving
 * the story for the lobby, resuming after an interruption, saving a cutscene, retrying CDN
 * downloads, restart and error popups, and premium-choice checks. The isAvatarDownloadPending flag
 * ties leaving and resuming together: OnBackClick sets it and returns early while it is set, and
 * the two resume methods clear it. Several steps finish through fader callbacks, so their second
 * half runs only after the fade completes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using Ink.Runtime;

public partial class SceneStoryManager : MonoBehaviour
{
    public List<FaderManager> fadeLayers = new List<FaderManager>();
    public List<Sprite> availableStoryLogos = new List<Sprite>();
    public List<Canvas> canvases = new List<Canvas>();
    public List<Camera> cameras = new List<Camera>();
    /// <summary>
    /// The back, front, layer, item and NPC lists start empty and are filled only by
    /// RegisterAssetPacks; the environment lookups below search these lists.
    /// </summary>
    private List<StoryEnvironmentManager> backEnvironments = new List<StoryEnvironmentManager>();
    private List<StoryEnvironmentManager> frontEnvironments = new List<StoryEnvironmentManager>();
    private List<StoryEnvironmentLayerManager> environmentLayers = new List<StoryEnvironmentLayerManager>();
    private List<AssetStoryItem> storyItems = new List<AssetStoryItem>();
    private List<AssetStoryNpc> storyNpcs = new List<AssetStoryNpc>();
    private StoryStepList gameSession = new StoryStepList();
    private List<ViewEntry> reserveCharactersA = new List<ViewEntry>();
    private List<ViewEntry> reserveCharactersB = new List<ViewEntry>();
    private List<int> reserveIdsA = new List<int>();
    private List<ViewEntry> pendingDeletes = new List<ViewEntry>();
    private List<ViewEntry> reserveCharactersD = new List<ViewEntry>();
    private List<ViewEntry> reserveCharactersE = new List<ViewEntry>();
    private List<ViewEntry> reserveCharactersF = new List<ViewEntry>();
    private List<ViewEntry> reserveCharactersG = new List<ViewEntry>();
    private List<ViewEntry> pendingCharacters = new List<ViewEntry>();
    private List<ViewEntry> activeCharacters = new List<ViewEntry>();
    private List<GameObject> spawnedObjects = new List<GameObject>();
    private List<ViewEntry> reserveCharactersH = new List<ViewEntry>();
    private List<ViewEntry> reserveCharactersI = new List<ViewEntry>();
    private List<ViewEntry> reserveCharactersJ = new List<ViewEntry>();
    private List<ViewEntry> reserveCharactersK = new List<ViewEntry>();
    private List<int> reserveIdsB = new List<int>();
    private List<ViewEntry> reserveCharactersL = new List<ViewEntry>();
    private List<ViewEntry> chatEntries = new List<ViewEntry>();
    /// <summary>
    /// Tuning values in seconds or scene units, read by other parts of the class; the music volume
    /// starts at full scale, 1.0.
    /// </summary>
    private float baseScrollDistance = 0.5f;
    private float fadeOutDuration = 0.35f;
    private float musicVolume = 1.0f;
    private float cdnTimeoutSeconds = 15f;
    private string decryptedStoryJson = "";
    private string pendingStoryName = "";
    private string pendingAnthologyName = "";
    private string pendingChapterName = "";
    private string pendingPopupText = "";
    /// <summary>
    /// Both start at -1 rather than 0, so a real first value can be told apart from the initial
    /// one.
    /// </summary>
    private float lastPlaybackTime = -1f;
    private int lastSelectedIndex = -1;
    
    private void RegisterAssetPacks()
    {
        // Each pack manager found is handled in turn. Null entries in its lists are logged and
        // skipped rather than added, so the gathered lists never hold null from this source.
        SceneStoryAssetPackManager[] storyAssetPackManagers = FindObjectsOfType(typeof(SceneStoryAssetPackManager)) as SceneStoryAssetPackManager[];
        for (int i = 0; i < storyAssetPackManagers.Length; i++)
        {
            for (int j = 0; j < storyAssetPackManagers[i].environmentsBackList.Count; j++)
            {
                if (null != storyAssetPackManagers[i].environmentsBackList[j])
                {
                    // Passing false to SetParent keeps the environment's local position, rotation
                    // and scale, so it sits relative to the back pivot rather than keeping its old
                    // world placement.
                    storyAssetPackManagers[i].environmentsBackList[j].transform.SetParent(environmentsBackPivot.transform, false);
                    backEnvironments.Add(storyAssetPackManagers[i].environmentsBackList[j]);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("storyAssetPackManager[i].environmentsBackList[j] is null!");
                }
            }
            for (int j = 0; j < storyAssetPackManagers[i].environmentsFrontList.Count; j++)
            {
                if (null != storyAssetPackManagers[i].environmentsFrontList[j])
                {
                    storyAssetPackManagers[i].environmentsFrontList[j].transform.SetParent(environmentsFrontPivot.transform, false);
                    frontEnvironments.Add(storyAssetPackManagers[i].environmentsFrontList[j]);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("storyAssetPackManager[i].environmentsFrontList[j] is null!");
                }
            }
            for (int j = 0; j < storyAssetPackManagers[i].environmentsLayersList.Count; j++)
            {
                if (null != storyAssetPackManagers[i].environmentsLayersList[j])
                {
                    environmentLayers.Add(storyAssetPackManagers[i].environmentsLayersList[j]);
                    // Every non-null layer is registered. Only shared layers are moved under the
                    // shared front pivot, and only when that pivot exists; the others stay where
                    // they are.
                    if (null != sharedLayersFrontPivot && storyAssetPackManagers[i].environmentsLayersList[j].isShared)
                    {
                        storyAssetPackManagers[i].environmentsLayersList[j].transform.SetParent(sharedLayersFrontPivot.transform, false);
                    }
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("storyAssetPackManager[i].environmentsFrontList[j] is null!");
                }
            }
            for (int j = 0; j < storyAssetPackManagers[i].storyItemsAssets.Count; j++)
            {
                if (null != storyAssetPackManagers[i].storyItemsAssets[j])
                {
                    storyItems.Add(storyAssetPackManagers[i].storyItemsAssets[j]);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("storyAssetPackManager[i].storyItemsAssets[j] is null!");
                }
            }
            for (int j = 0; j < storyAssetPackManagers[i].storyNpcAssets.Count; j++)
            {
                if (null != storyAssetPackManagers[i].storyNpcAssets[j])
                {
                    storyNpcs.Add(storyAssetPackManagers[i].storyNpcAssets[j]);
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("storyAssetPackManager[i].storyNpcAssets[j] is null!");
                }
            }
            // Each pack with a chapter Ink overwrites the previous one, so when several packs
            // carry one, the last pack visited in the FindObjectsOfType result wins.
            if (null != storyAssetPackManagers[i].chapterInk)
            {
                chapterInk = storyAssetPackManagers[i].chapterInk;
            }
            // The pack object is destroyed only after its environments have been reparented, so
            // those environments are no longer its children when Unity removes it at the end of
            // the frame.
            Destroy(storyAssetPackManagers[i].gameObject);
        }
    }
    
    /// <summary>
    /// Stops both loading coroutines and resets the loading state, then counts the failure. Below
    /// the limit it restarts the queued-story download. At the limit it zeroes the counter, logs
    /// the failure and shows a popup whose two buttons both call ClearStoryEntities. For example,
    /// with a limit of 3, the first two failures retry silently and the third shows the popup.
    /// </summary>
    private void HandleCdnRetry()
    {
        if (null != loadCoroutine)
        {
            StopCoroutine(loadCoroutine);
        }
        loadCoroutine = null;
        if (null != downloadCoroutine)
        {
            StopCoroutine(downloadCoroutine);
        }
        downloadCoroutine = null;
        ResetLoadingState();
        ++cdnRetryCount;
        if (cdnRetryCount >= GameConfig2.SecondaryTierCount)
        {
            cdnRetryCount = 0;
            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.cdnActiv.ToString(), DiagnosticEvent.dldFail.ToString(), AnalyticsEvent.cdnStyOnDemand.ToString(), false, false);
            CommonUserInterface.Instance.HideConnectingAnimation();
            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cdnerror"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), () => { ClearStoryEntities(); }, () => { ClearStoryEntities(); }, ViewId.popupCdnDownloadFailed, 0f);
            return;
        }
        if (null != downloadCoroutine)
        {
            StopCoroutine(downloadCoroutine);
        }
        downloadCoroutine = StartCoroutine(ProcessQueuedStoriesRoutine());
    }
    
    private void HideHeaderAndFadeOut()
    {
        if (null != storyInterfaceHeaderManager)
        {
            storyInterfaceHeaderManager.Hide();
        }
        // OnStoryCurrencyInfoClickPart2 is handed to the fader as its callback, so that step runs
        // only after the fade, once the header is already hidden.
        CommonUserInterface.Instance.GetFader().FadeIn(OnStoryCurrencyInfoClickPart2);
    }
    
    /// <summary>
    /// Leaves the story for the lobby. The flag set first makes any repeated click return at once
    /// until a resume method clears it. Progress is saved before the audio and scene teardown
    /// begins.
    /// </summary>
    public void OnBackClick()
    {
        if (isAvatarDownloadPending)
        {
            return;
        }
        isAvatarDownloadPending = true;
        isEnvironmentChanging = true;
        SaveStoryProgress();
        AudioManager.Instance.FadeMusic(1f, 1f);
        // Music and ambient are killed over the fader's own duration, so sound ends together with
        // the fade.
        AudioManager.Instance.KillMusic("", CommonUserInterface.Instance.GetFader().GetFadeInDuration());
        AudioManager.Instance.KillAmbient("", CommonUserInterface.Instance.GetFader().GetFadeInDuration());
        CommonUserInterface.Instance.GetFader().FadeIn(OnBackClickPart2);
        // The default bundles are requested with success and failure handlers named by string. The
        // request runs alongside the fade, which ends in OnBackClickPart2 loading the transition
        // scene.
        BackendOperationsManager.Instance.RequestLoadDefaultBundles("OnBackendGetDefaultBundlesSuccess", "OnBackendGetDefaultBundlesException", true);
        if (null != storyInterfaceHeaderManager)
        {
            storyInterfaceHeaderManager.Hide();
        }
        AdsManager.Instance.RefreshAdUnits();
        ApplicationFocusManager.Deactivate();
    }
    
    /// <summary>
    /// Undoes the pause started by OnBackClick without leaving: it clears the re-entry flag and
    /// turns the canvases, cameras and offscreen rendering back on. Every active character is then
    /// rebuilt from the current avatar in the active story's save data. Each active character's
    /// view object must carry a PlayerCharacterManager.
    /// </summary>
    private void ResumeStoryScene()
    {
        if (null != storyInterfaceHeaderManager)
        {
            storyInterfaceHeaderManager.ResumeEvents();
        }
        isAvatarDownloadPending = false;
        EnableAllCanvases();
        ActivateCameras();
        EnableOffscreenRender();
        for (int i = 0; i < activeCharacters.Count; i++)
        {
            activeCharacters[i].ViewObject.GetComponent<PlayerCharacterManager>().InitializeFromSaveData(Account.Current.GetActiveStory2(-1).Data.GetCurrentAvatar(), SideAlignment.left, characterCanvasGroup);
        }
        ShowStoryHeader();
        StartCoroutine(WaitForFacebookRoutine());
    }
    
    public void OnBackClickPart2()
    {
        SceneManager.LoadScene("SceneTransitionToLobby");
    }
    
    /// <summary>
    /// Splits pendingCharacters by Title. A null or empty argument sends every character to the
    /// delete list. Otherwise entries whose Title differs go to the delete list and matching ones
    /// are kept. For example, titles A, B, A with "A" keep both A entries and hand B to the
    /// disappear coroutine.
    /// </summary>
    private void RemoveCharactersById(string aNameOrId)
    {
        List<ViewEntry> charsToDelete = new List<ViewEntry>();
        List<ViewEntry> charsToKeep = new List<ViewEntry>();
        for (int i = 0; i < pendingCharacters.Count; i++)
        {
            if (null == aNameOrId || 0 == aNameOrId.Length || (aNameOrId.Length > 0 && (!pendingCharacters[i].Title.Equals(aNameOrId))))
            {
                charsToDelete.Add(pendingCharacters[i]);
            }
            else
            {
                charsToKeep.Add(pendingCharacters[i]);
            }
        }
        // The list is replaced before the coroutine starts, so later code sees only the kept
        // entries while the deleted ones animate out.
        pendingCharacters = charsToKeep;
        StartCoroutine(DisappearPlayerRightRoutine(charsToDelete));
    }
    
    /// <summary>
    /// Only active layers whose object name contains "layervideo" and not "loop" are considered (an
    /// ordinal, case-sensitive match). Their pause counts are summed, and the method returns true
    /// when at least one video was paused.
    /// </summary>
    private bool PauseActiveVideoLayers()
    {
        int count = 0;
        for (int i = 0; i < environmentLayers.Count; i++)
        {
            if (null != environmentLayers[i] && environmentLayers[i].gameObject.name.Contains("layervideo") && !environmentLayers[i].gameObject.name.Contains("loop") && environmentLayers[i].gameObject.activeSelf)
            {
                count += environmentLayers[i].PauseVideoIfPlaying();
            }
        }
        return (count > 0);
    }
    
    /// <summary>
    /// Returns the first pending character whose PlayerCharacterManager reports IsEqual for the
    /// record, or null when none does.
    /// </summary>
    private ViewEntry FindCharacterByRecord(ContentDescriptor record)
    {
        for (int i = 0; i < pendingCharacters.Count; i++)
        {
            if (pendingCharacters[i].ViewObject.GetComponent<PlayerCharacterManager>().IsEqual(record))
            {
                return pendingCharacters[i];
            }
        }
        return null;
    }
    
    /// <summary>
    /// Same resume as ResumeStoryScene, but it uses the second camera setup, moves the header
    /// instead of showing it, and starts its loop at index 1, so the character at index 0 is not
    /// rebuilt.
    /// </summary>
    private void ResumeStoryWithoutLeader()
    {
        if (null != storyInterfaceHeaderManager)
        {
            storyInterfaceHeaderManager.ResumeEvents();
        }
        isAvatarDownloadPending = false;
        EnableAllCanvases();
        ActivateCameras2();
        EnableOffscreenRender();
        for (int i = 1; i < activeCharacters.Count; i++)
        {
            activeCharacters[i].ViewObject.GetComponent<PlayerCharacterManager>().InitializeFromSaveData(Account.Current.GetActiveStory2(-1).Data.GetCurrentAvatar(), SideAlignment.left, characterCanvasGroup);
        }
        MoveStoryHeader();
        StartCoroutine(WaitForFacebookRoutine());
    }
    
    /// <summary>
    /// InitializeChapterSlots runs first so the slots exist before they are written. Slot i takes
    /// the stored Ink value of stat variable i when one exists, and otherwise the default at the
    /// same index. The slot and default lists must therefore be at least as long as the variable
    /// list.
    /// </summary>
    private void ApplyInkStatVariables()
    {
        InitializeChapterSlots();
        for (int i = 0; i < anthology.header.inkStatVariables.Count; i++)
        {
            if (StoryVariables.HasVariableValue(anthology.header.inkStatVariables[i]))
            {
                chapterSlots[i].StoreValueDirect(StoryVariables.ReadIntOrZeroQuiet(anthology.header.inkStatVariables[i]));
                continue;
            }
            chapterSlots[i].StoreValueDirect(anthology.header.inkStatVariablesDefaultValues[i]);
        }
    }
    
    /// <summary>
    /// Saves the current scene as a named cutscene. This happens only when the filtered payload
    /// title is non-empty and an interaction exists. Video layers and audio are resumed on every
    /// path, including when nothing is saved.
    /// </summary>
    private void SaveStoryCutsceneProgress()
    {
        string optionTitle = AppUtilities.FilterAllowedGlyphs(EventDispatcher.Instance.GetStringPayload());
        if (null != optionTitle && optionTitle.Length > 0 && null != interactionCounter)
        {
            StoryEnvironmentManager storyEnvironmentManager = FindEnvironmentObject2(interactionCounter.Id11).GetComponent<StoryEnvironmentManager>();
            if (null != storyEnvironmentManager)
            {
                List<string> environmentNames = Account.Current.GetActiveStory2(-1).Data.GetEnvironmentsWithPrefix(storyEnvironmentManager.name);
                List<string> environmentOnlyShows = Account.Current.GetActiveStory2(-1).Data.GetNonVideoEnvironments(storyEnvironmentManager.name);
                string storyLayerVideoAssetBundleName = "";
                // The last video layer is added only when both its name and its bundle name are
                // set. From load version 3 on, the name is first resolved through the chapter
                // alias. It must start with the environment name plus "layervideo" and not already
                // be in the list.
                if (StoryEnvironmentLayerManager.lastVideoLayerName.Length > 0 && StoryEnvironmentLayerManager.lastVideoLayerAssetBundleName.Length > 0)
                {
                    string pnme = StoryEnvironmentLayerManager.lastVideoLayerName;
                    if (chapterKey.Data.GetLoadVersion() >= 3)
                    {
                        pnme = chapterKey.Data.ResolveAlias(pnme);
                    }
                    if (pnme.StartsWith(storyEnvironmentManager.name + "layervideo") && false == environmentNames.Contains(pnme))
                    {
                        storyLayerVideoAssetBundleName = StoryEnvironmentLayerManager.lastVideoLayerAssetBundleName;
                        environmentNames.Add(pnme);
                    }
                }
                // The music and sfx bundle names stay empty when AudioManager has no container for
                // the clip, and are sent as empty strings.
                string storyMusicAssetBundleName = "";
                AudioContainer audioContainerForStoryMusic = AudioManager.Instance.GetContainerForAudioClip(AudioChannel.music, interactionCounter.MusicName);
                if (null != audioContainerForStoryMusic)
                {
                    storyMusicAssetBundleName = audioContainerForStoryMusic.GetAssetBundleName();
                }
                string storySfxAssetBundleName = "";
                AudioContainer audioContainerForStorySfx = AudioManager.Instance.GetContainerForAudioClip(AudioChannel.sfx, interactionCounter.SfxName);
                if (null != audioContainerForStorySfx)
                {
                    storySfxAssetBundleName = audioContainerForStorySfx.GetAssetBundleName();
                }
                Account.Current.QueueSignedRequest(storyEnvironmentManager.name, interactionCounter.AppendVariantPlus(storyEnvironmentManager.name), CollectActiveLayerNames(storyEnvironmentManager, environmentNames, environmentOnlyShows), environmentOnlyShows, chapterKey.Data.GetLoadVersion(), optionTitle, interactionCounter.Position, interactionCounter.MoveToPosition, storyEnvironmentManager.GetAssetBundleName(), interactionCounter.MusicName, storyMusicAssetBundleName, interactionCounter.SfxName, storySfxAssetBundleName, storyLayerVideoAssetBundleName, interactionCounter.VerticalPosition, interactionCounter.MoveToVerticalPosition, storyEnvironmentManager.GetAssetBundleFolderIndex());
                // "(X)" is replaced by the italic quoted title before any parentheses are swapped,
                // so the placeholder is found first. Commas and parentheses, including any in the
                // title, then become the characters shown here, so the body( ) wrapper holds the
                // only ASCII parentheses in the line. For example, the title Rain (night) becomes
                // "Rain 〈night〉" in italics.
                string noteShow = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("savecutscenedone");
                noteShow = noteShow.Replace("(X)", "<i>\"" + optionTitle + "\"</i>");
                noteShow = noteShow.Replace(",", "،");
                noteShow = noteShow.Replace("(", "〈");
                noteShow = noteShow.Replace(")", "〉");
                gameSession.AddLine("$NOTESHOW body(" + noteShow + ")", new List<string>(), new List<Choice>(), false, false, false, false);
                FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socActiv.ToString(), DiagnosticEvent.socCut.ToString(), AnalyticsEvent.socCutSave.ToString(), false, false);
            }
            // This runs whenever the title and interaction checks pass, even if no environment
            // manager was found.
            TryHideSaveCutsceneButton(true);
        }
        ResumeVideoLayers();
        ResumeAllAudio();
    }
    
    /// <summary>
    /// Returns the enumerator without running it; the caller must pass it to StartCoroutine.
    /// </summary>
    private IEnumerator RunStoryCoroutine()
    {
        return SavingHintCoroutine();
    }
    
    /// <summary>
    /// Differs from RestartAppClearCache only in the second argument passed to RestartApp.
    /// </summary>
    private void RestartAppKeepCache()
    {
        AppManager.Instance.RestartApp(true, false);
    }
    
    /// <summary>
    /// Both this method and the Alt variant return a fresh AvatarScreenDownloadCoroutine
    /// enumerator; neither starts it.
    /// </summary>
    private IEnumerator RunAssetLoadRoutine()
    {
        return AvatarScreenDownloadCoroutine();
    }
    
    private void RefreshStoryView()
    {
        ShowStoryHeader();
    }
    
    /// <summary>
    /// ResetCounters runs right after the fade begins, before the ActivateAssetScenes callback
    /// fires.
    /// </summary>
    private void FadeOutAfterConnectionFailure()
    {
        ResetLoadingState();
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.GetFader().FadeIn(ActivateAssetScenes);
        ResetCounters();
    }
    
    /// <summary>
    /// Stops at the first body that is not purchased, so later bodies are neither checked nor
    /// logged.
    /// </summary>
    public static bool ArePremiumChoicesPurchased(MessageNode choiceNode, bool logIfValid, int choicePedestalIndex)
    {
        List<string> list = choiceNode.GetAllBodies();
        // Every body must be purchased; a node with no body counts as purchased.
        for (int i = 0; i < list.Count; i++)
        {
            if (!PremiumChoicePurchased(list[i], logIfValid, choicePedestalIndex))
            {
                return false;
            }
        }
        return true;
    }
    
    private IEnumerator RunAssetLoadRoutineAlt()
    {
        return AvatarScreenDownloadCoroutine();
    }
    
    private void RestartStoryLoad()
    {
        ShowRateEpisodePopup();
    }
    
    private void ShowHeaderAtPosition()
    {
        if (null != storyInterfaceHeaderManager)
        {
            // Runs only when a header exists, and RunSafeStoryAction comes before the header is
            // shown at 1835.
            RunSafeStoryAction();
            storyInterfaceHeaderManager.Show(1835f);
        }
    }
    
    /// <summary>
    /// Both popups wire the same actions (yes requests energy consumption, no goes through
    /// RestartStoryLoad); only the body text differs. The first text is chosen when no chapter is
    /// enabled and the story index is a multiple of 5, or when either live event is active. For
    /// example, index 10 with enabledChapterNumber 0 gets the first text, while index 7 gets it
    /// only during one of the events.
    /// </summary>
    private void ConfirmRestartStory()
    {
        StarRatingSelector.RememberLastRating(true);
        if ((0 == enabledChapterNumber && storyHeader.index % 5 == 0) ||
            LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeTea, -1, -1) ||
            LiveEventsManager.Instance.LiveEventActive(LiveEventReward.liveEventFreeStory, AssetQueries.GetFirstAnthologyStoryIndex(anthology.header.index), -1))
        {
            CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousurerestartepbody0"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"), () => { RequestEnergyConsumption(); }, () => { RestartStoryLoad(); }, ViewId.popupSignInQuestion, 0.2f, 28);
        }
        else
        {
            CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousurerestartepbody1"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"), () => { RequestEnergyConsumption(); }, () => { RestartStoryLoad(); }, ViewId.popupSignInQuestion, 0.2f, 28);
        }
    }
    
    private void ShowAdErrorPopup()
    {
        // The pending-ad flag is cleared before the popup appears, so a new ad request is not
        // blocked while it is shown.
        isAdRequestPending = false;
        CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("adserrorbody"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupIncentAd2Failed, 0f, 28);
    }
    
    /// <summary>
    /// Rebuilds the hidden-pack set from scratch. It clears the set, then, for the six avatar parts
    /// of every player avatar and every avatar snapshot, adds the pack index of each component
    /// whose exposition is undefined or hidden. The clear happens before the try block, so an
    /// exception leaves the set only partly rebuilt; the exception itself is logged.
    /// </summary>
    private void UnlockHiddenAssets()
    {
        Account.Current.GetActiveStory2(-1).Data.ClearAppKeyHidden();
        try
        {
            AssetAvatarComponent avatarComponent;
            int playerAvatarCount = Account.Current.GetActiveStory2(-1).Data.GetAvatarCount();
            for (int i = 0; i < playerAvatarCount; i++)
            {
                ContentDescriptor descriptor = Account.Current.GetActiveStory2(-1).Data.GetAvatarAt(i);
                for (int part = 0; part < 6; part++)
                {
                    if (null != descriptor && null != descriptor.Components[part] && descriptor.Components[part].Length > 0)
                    {
                        avatarComponent = AssetQueries.GetAvatarComponentAsset((AvatarPart)part, descriptor.Components[part]);
                        if (null != avatarComponent && (avatarComponent.exposition == AvatarVisibility.undefined || avatarComponent.exposition == AvatarVisibility.hidden))
                        {
                            Account.Current.GetActiveStory2(-1).Data.AddAppKeyHidden(avatarComponent.GetPackHeaderRef29().index);
                        }
                    }
                }
            }
            int npcAvatarCount = Account.Current.GetActiveStory2(-1).Data.GetAvatarSnapshotCount();
            for (int i = 0; i < npcAvatarCount; i++)
            {
                ContentDescriptor descriptor = Account.Current.GetActiveStory2(-1).Data.GetAvatarSnapshot(i);
                for (int part = 0; part < 6; part++)
                {
                    if (null != descriptor && null != descriptor.Components[part] && descriptor.Components[part].Length > 0)
                    {
                        avatarComponent = AssetQueries.GetAvatarComponentAsset((AvatarPart)part, descriptor.Components[part]);
                        if (null != avatarComponent && (avatarComponent.exposition == AvatarVisibility.undefined || avatarComponent.exposition == AvatarVisibility.hidden))
                        {
                            Account.Current.GetActiveStory2(-1).Data.AddAppKeyHidden(avatarComponent.GetPackHeaderRef29().index);
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }
    
    /// <summary>
    /// The error body ends with the account email in parentheses. Retry requests energy consumption
    /// again, and the other button goes to the rate-episode popup.
    /// </summary>
    private void ShowBackendErrorPopup2()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error") + " (" + Account.Current.Email + ")", LocalizedTextProvider.Default.GetDecodedTextByKeySelected("retry"), () => { RequestEnergyConsumption(); }, () => { ShowRateEpisodePopup(); }, ViewId.popupBackendError, 0f);
    }
    
    private void ResetAudioAndSync()
    {
        AudioManager.Instance.FadeMusic(1f, 1f);
        // A duration of -1 is passed here instead of the fader duration that OnBackClick uses. A
        // basic sync is queued before the reward screen coroutine starts.
        AudioManager.Instance.KillMusic("", -1f);
        AudioManager.Instance.KillAmbient("", -1f);
        BackendOperationsManager.Instance.QueueBasicSync();
        StartCoroutine(RewardScreenCoroutine());
    }
    
    /// <summary>
    /// A string match against freePremiumChoicesFallback wins first. Otherwise the digits after the
    /// first "id" are parsed and compared with freePremiumChoices. For example, "pc_id42" yields
    /// 42. On a parse failure the error is logged, paidId stays -1, and the search still runs with
    /// -1.
    /// </summary>
    public static bool PremiumChoicePurchasedReal(string choiceData)
    {
        for (int i = 0; i < freePremiumChoicesFallback.Count; i++)
        {
            if (freePremiumChoicesFallback[i].Equals(choiceData))
            {
                return true;
            }
        }
        int paidId = -1;
        try
        {
            paidId = int.Parse(choiceData.Substring(choiceData.IndexOf("id") + 2));
        }
        catch (Exception e1)
        {
            AppUtilities.DiscardNoticeJ("PremiumChoicePurchased(2) - Could not parse choice data:" + choiceData);
            AppUtilities.LogExceptionWithPrefix(e1);
        }
        for (int i = 0; i < freePremiumChoices.Count; i++)
        {
            if (freePremiumChoices[i] == paidId)
            {
                return true;
            }
        }
        return false;
    }
    
    private void RestartAppClearCache()
    {
        AppManager.Instance.RestartApp(true, true);
    }
    
    /// <summary>
    /// The name is always resolved through the chapter alias first, then matched exactly against
    /// the back environments only. Returns null when nothing matches.
    /// </summary>
    private GameObject FindEnvironmentObject(string environmentName)
    {
        string localizedName = chapterKey.Data.ResolveAlias(environmentName);
        for (int i = 0; i < backEnvironments.Count; i++)
        {
            if (backEnvironments[i].gameObject.name.Equals(localizedName))
            {
                return backEnvironments[i].gameObject;
            }
        }
        return null;
    }
}
