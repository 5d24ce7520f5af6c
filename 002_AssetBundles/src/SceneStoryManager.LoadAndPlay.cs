/*
 * Loads a chapter's encrypted Ink story into a playable Story and rebuilds the scene from the
 * account's active story data: saved ink state, environment, audio, chat objects and version
 * settings. It then returns an estimated wait time for the background. Helpers around that path
 * stop or restart the load coroutines and fade in one named fade layer while resetting the others.
 * Others scroll the dialog and choice containers to a page and open the avatar or purchasing views
 * after hiding the story scene. Active-story data is fetched again through
 * Account.Current.GetActiveStory2(-1) at each use, so every read sees the current active story.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using Ink.Runtime;
using DG.Tweening;
using System;

public partial class SceneStoryManager: MonoBehaviour
{
    /// <summary>
    /// Fades in the fade layer whose GameObject name equals layerName and resets every other layer
    /// in fadeLayers in the same pass. If no layer matches, it repeats the pass for the layer named
    /// "black". If that layer is also missing, it posts a notice and nothing fades in. The data
    /// version of the active story selects the fade behaviour.
    /// </summary>
    private void FadeToLayer( String layerName, float fadeInDuration )
    {
        // Stories with data version below 2 always restart the matched layer's fade from the
        // beginning, even when that layer is already showing.
        if ( Account.Current.GetActiveStory2( -1 ).Data.GetDataVersion() < 2 )
        {
            bool fadeInDone = false;
            for ( int i = 0; i < fadeLayers.Count; i++ )
            {
                if ( fadeLayers[i].gameObject.name.Equals( layerName) )
                {
                    fadeInDone = true;
                    fadeLayers[i].SetFadeInDuration( fadeInDuration );
                    fadeLayers[i].FadeIn();
                }
                else
                {
                    fadeLayers[i].Reset();
                }
            }
            // Fallback pass. The failed first pass has already reset every layer, so the "black"
            // layer becomes the only one fading in.
            if ( !fadeInDone )
            {
                layerName = "black";
                for ( int i = 0; i < fadeLayers.Count; i++ )
                {
                    if ( fadeLayers[i].gameObject.name.Equals( layerName ) )
                    {
                        fadeInDone = true;
                        fadeLayers[i].SetFadeInDuration( fadeInDuration );
                        fadeLayers[i].FadeIn();
                    }
                    else
                    {
                        fadeLayers[i].Reset();
                    }
                }
                if ( !fadeInDone )
                {
                    AppUtilities.DiscardNoticeJ("Error. FadeSrc(), layer "+layerName+" not found.");
                    return;
                }
            }
        }
        else
        {
            // From data version 2 onward, a target layer that is already active continues from its
            // current state instead of restarting, so an on-screen layer does not flash back to
            // the start.
            bool fadeInDone = false;
            for ( int i = 0; i < fadeLayers.Count; i++ )
            {
                if ( fadeLayers[i].gameObject.name.Equals( layerName ))
                {
                    fadeInDone = true;
                    fadeLayers[i].SetFadeInDuration( fadeInDuration );
                    if ( !fadeLayers[i].gameObject.activeSelf )
                    {
                        fadeLayers[i].FadeIn();
                    }
                    else
                    {
                        fadeLayers[i].FadeInFromCurrent();
                    }
                }
                else
                {
                    fadeLayers[i].Reset();
                }
            }
            if ( !fadeInDone )
            {
                // The fallback layer always uses a full FadeIn, whatever its active state.
                layerName = "black";
                for ( int i = 0; i < fadeLayers.Count; i++ )
                {
                    if ( fadeLayers[i].gameObject.name.Equals( layerName ) )
                    {
                        fadeInDone = true;
                        fadeLayers[i].SetFadeInDuration( fadeInDuration );
                        fadeLayers[i].FadeIn();
                    }
                    else
                    {
                        fadeLayers[i].Reset();
                    }
                }
                if ( !fadeInDone )
                {
                    AppUtilities.DiscardNoticeJ( "Error. FadeSrc(), layer " + layerName + " not found." );
                }
            }
        }
    }

    /// <summary>
    /// Cancels any in-flight chapter load or download. Both coroutine fields are set to null even
    /// when they were already null, so later null checks treat loading as idle. It then clears the
    /// loading UI, restarts the last step's pulse and zeroes the retry and swap counters through
    /// ResetCounters.
    /// </summary>
    private void ResetLoadState()
    {
        if ( loadCoroutine != null )
        {
            StopCoroutine( loadCoroutine );
        }
        loadCoroutine = null;

        if ( downloadCoroutine != null )
        {
            StopCoroutine( downloadCoroutine );
        }
        downloadCoroutine = null;

        ResetLoadingState();

        CommonUserInterface.Instance.HideConnectingAnimation();
        gameSession.GetLastStep().StartPulse( 0.0f, 1 );

        ResetCounters();
    }

    /// <summary>
    /// Does nothing unless the session has a last use-item step. Otherwise it runs
    /// RunSafeStoryAction, then restarts that step's pulse if its component has ended. The step is
    /// looked up again after the action, so the check uses the session's state at that moment.
    /// </summary>
    private void ResumeSessionIfActive()
    {
        if ( gameSession.FindLastUseItemStepOrFail() == null )
        {
            return;
        }
        RunSafeStoryAction();

        if ( gameSession.FindLastUseItemStepOrFail().ComponentHasEnded() )
        {
            gameSession.FindLastUseItemStepOrFail().StartPulse( 0.0f, 1 );
        }
    }

    /// <summary>
    /// A missing "sparkles" preference counts as 1. The result is true when the stored value is
    /// anything other than 1, or when DisplayQualityManager reports the feature on by default.
    /// Example: no key and IsEnabledByDefaultF false gives 1 != 1, which is false, so the result is
    /// false.
    /// </summary>
    private bool ShouldShowReplay()
    {
        int sparklesPreference = 1;
        if( UnityEngine.PlayerPrefs.HasKey( "sparkles" ) ) {
            sparklesPreference = UnityEngine.PlayerPrefs.GetInt( "sparkles" );
        }else {
            sparklesPreference = 1;
        }
        return ( sparklesPreference != 1 || DisplayQualityManager.IsEnabledByDefaultF() );
    }

    /// <summary>
    /// Returns false for a chapter index past the end of chapterAssetPacks. Otherwise it finds the
    /// first ink revision entry whose revision number equals the requested one and checks only that
    /// entry's supported languages. The break stops the search there, so a later entry with the
    /// same revision number is never examined. An unmatched revision also gives false.
    /// </summary>
    private bool HasLanguageSupport( int chapterIndex, int revision, Language storyLanguage )
    {
        if ( chapterIndex >= storyHeader.chapterAssetPacks.Count )
        {
            return false;
        }

        for ( int i = 0; i < storyHeader.chapterAssetPacks[chapterIndex].inkRevisions.Count; i++ )
        {
            if ( storyHeader.chapterAssetPacks[chapterIndex].inkRevisions[i].revision == revision )
            {
                for ( int j = 0; j < storyHeader.chapterAssetPacks[chapterIndex].inkRevisions[i].supportedLanguages.Count; j++ )
                {
                    if ( storyLanguage == storyHeader.chapterAssetPacks[chapterIndex].inkRevisions[i].supportedLanguages[j] )
                    {
                        return true;
                    }
                }
                break;
            }
        }
        return false;
    }

    /// <summary>
    /// Switches on the GameObject of every camera in the cameras list.
    /// </summary>
    private void ActivateCameras2()
    {
        for ( int i = 0; i < cameras.Count; i++ )
        {
            cameras[i].gameObject.SetActive( true );
        }
    }

    /// <summary>
    /// Moves pendingDeletes into a fresh list before clearing it. Clearing the field therefore does
    /// not empty the list handed to DisappearTitleRoutine, and entries added while that coroutine
    /// runs start a new batch.
    /// </summary>
    private void DeletePendingObjects()
    {
        List<ViewEntry> objectsToDelete = new List<ViewEntry>();
        for ( int i = 0; i < pendingDeletes.Count; i++ )
        {
            objectsToDelete.Add( pendingDeletes[i] );
        }
        pendingDeletes.Clear();
        StartCoroutine( DisappearTitleRoutine( objectsToDelete ) );
    }

    // ///////////////////
    // EVENTS
    // ///////////////////

    public void OnPopupNotEnoughEnergyOrHardCurrencyGetMore2()
    {
        // Runs after the screen fader has faded in. It hides the story canvases, cameras and
        // player character before showing the purchasing view.
        DisableCanvases();
        DisableCameras();
        HidePlayerCharacterRender();
        // isLayerHidden chooses the currency filter: energy when set, hard currency otherwise.
        if ( isLayerHidden )
        {
            CommonUserInterface.Instance.GetPurchasingViewManager().SetResourcesFilter( CurrencyType.energy );
        }
        else
        {
            CommonUserInterface.Instance.GetPurchasingViewManager().SetResourcesFilter( CurrencyType.hardCurrency );
        }
        CommonUserInterface.Instance.GetPurchasingViewManager().Show( true );
    }

    /// <summary>
    /// Moves the dialog and choice containers to the page for the given role and returns the tween
    /// length, or 0 when no move is needed. Running tweens on both rects are completed first so a
    /// new scroll never competes with an old one. Page x is (role value − 1) × PageWidth × base
    /// speed. Example: role value 3 with PageWidth 800 and base speed 1 gives 1600.
    /// </summary>
    private float ScrollToPage( CharacterRole state, float animationTweenDuration = -1.0f )
    {
        ShortcutExtensions.DOKill( dialogContainerRect, true );
        ShortcutExtensions.DOKill( choiceContainerRect, true );
        float posX = ((int)state-1) * PageWidth * GameBalanceConfig.Instance.GetBaseSpeed();
        // Positions within 0.001 count as already there, so no tween starts and 0 is returned.
        if ( Mathf.Abs( posX - dialogContainerRect.anchoredPosition.x ) > 0.001f )
        {
            // A negative duration, including the default −1, means "use the default length", which
            // is taken from baseScrollDistance and a debug preset value. A zero or positive
            // duration is scaled by the cached balance factor.
            if ( animationTweenDuration*GameBalanceConfig.Instance.GetCachedFloat1() >= 0.0f )
            {
                ShortcutExtensions46.DOAnchorPosX( dialogContainerRect, posX, animationTweenDuration*GameBalanceConfig.Instance.GetCachedFloat1(), false).SetEase( Ease.InOutCubic );
                ShortcutExtensions46.DOAnchorPosX( choiceContainerRect, posX, animationTweenDuration*GameBalanceConfig.Instance.GetCachedFloat1(), false).SetEase( Ease.InOutCubic );
                return animationTweenDuration*GameBalanceConfig.Instance.GetCachedFloat1();
            }
            else
            {
                ShortcutExtensions46.DOAnchorPosX( dialogContainerRect, posX, baseScrollDistance * AppManager.Instance.debugSettings.GetPresetValue1()*GameBalanceConfig.Instance.GetCachedFloat1(), false ).SetEase( Ease.InOutCubic );
                ShortcutExtensions46.DOAnchorPosX( choiceContainerRect, posX, baseScrollDistance * AppManager.Instance.debugSettings.GetPresetValue1() * GameBalanceConfig.Instance.GetCachedFloat1(), false).SetEase( Ease.InOutCubic );
                return baseScrollDistance * AppManager.Instance.debugSettings.GetPresetValue1()*GameBalanceConfig.Instance.GetCachedFloat1();
            }
        }
        return 0.0f;
    }

    /// <summary>
    /// The parameter is inverted: passing true makes the avatar button non-interactable.
    /// </summary>
    private void SetAvatarInteractable( bool disable )
    {
        avatarButton.interactable = !disable;
    }

    // ///////////////////
    // EVENTS
    // ///////////////////

    public void OnPopupNotEnoughEnergyOrHardCurrencyGetMore()
    {
        // Starts the shared screen fader and passes OnPopupNotEnoughEnergyOrHardCurrencyGetMore2
        // as its callback, which hides the scene and opens the purchasing view.
        CommonUserInterface.Instance.GetFader().FadeIn( OnPopupNotEnoughEnergyOrHardCurrencyGetMore2 );
    }

    /// <summary>
    /// Clears the forced no-parallel-loading flag and the loading UI before starting
    /// ChapterLoadRoutine again from the beginning. Running load coroutines are not stopped here.
    /// </summary>
    private void ResetAndReload()
    {
        AssetsManager.Instance.ResetForceNoParallelLoadOperations();

        CommonUserInterface.Instance.HideConnectingAnimation();
        ResetLoadingState();
        StartCoroutine( ChapterLoadRoutine() );
    }

    // ///////////////////
    // EVENTS
    // ///////////////////

    private void HandleSettingsShortcut()
    {
        // The shortcut is ignored when there is no header manager, when it cannot accept
        // interaction, or when it is paused.
        if ( null != storyInterfaceHeaderManager && storyInterfaceHeaderManager.CanInteract() )
        {
            if ( storyInterfaceHeaderManager.IsPaused() )
            {
                return;
            }
            OnSettingsClick();
        }
    }

    /// <summary>
    /// Builds the Story from chapterInk and restores the saved scene. It returns a wait-time
    /// estimate for the high-quality background, which stays 0 unless the condition further down
    /// holds. Each failure shows a load-error popup whose buttons call OnBackClick, then returns 0
    /// with isStoryLoaded left unchanged.
    /// </summary>
    private float LoadStoryAndPlay()
    {
        float waitTimeForHighQualityBackgroundImgAproxRemaining = 0.0f;
        // The emotion and animation versions are reset to defaults first, so a failed load leaves
        // neutral settings. The active story's own versions are applied only at the end of a
        // successful load.
        NonPlayerCharacterManager.SetEmotionsSystemVersion( 0 );
        PlayerCharacterManager.SetEmotionsSystemVersion( 0 );
        ImageFrameAnimation.SetAnimationSystemVersionOverride( -1 );
        if ( null != chapterInk )
        {
            // An empty chapterSecurityKey cannot decrypt the chapter, so the error popup is shown
            // instead.
            if ( chapterSecurityKey.Length == 0 )
            {
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride( LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("storyloaderr0"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnBackClick, OnBackClick, ViewId.popupStoryLoadError, 0.0f );
            }
            else
            {
                // The lookup tables from the active story data are assigned before decryption,
                // ahead of any text parsing.
                TextParsingUtils.AssignLookupTables( Account.Current.GetActiveStory2( -1 ).Data.SckInventory, Account.Current.GetActiveStory2( -1 ).Data.SckValues );
                try
                {
                    decryptedStoryJson = AppUtilities.DecryptAesBase64( chapterInk.text, chapterSecurityKey );
                }
                catch ( Exception e )
                {
                    CommonUserInterface.Instance.ShowGenericPopupTwoOverride( LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("storyloaderr4"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnBackClick, OnBackClick, ViewId.popupStoryLoadError, 0.0f );
                    AppUtilities.LogExceptionWithPrefix( e );
                    return 0.0f;
                }

                // Decrypted text without the "DEFAULTLANG" marker is rejected with a separate
                // error popup, and no Story is created.
                if ( decryptedStoryJson.Contains( "DEFAULTLANG" ) )
                {
                    try
                    { 
                        // The shared story reference is set only after the Story is built
                        // successfully.
                        currentStory = new Story( decryptedStoryJson );
                        StoryVariables.SetStoryReference( currentStory );
                    }
                    catch (Exception e)
                    {
                        CommonUserInterface.Instance.ShowGenericPopupTwoOverride( LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("storyloaderr1"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnBackClick, OnBackClick, ViewId.popupStoryLoadError, 0.0f );
                        AppUtilities.LogExceptionWithPrefix( e );
                        return 0.0f;
                    }

                    FindChapterEndIndex();

                    anthology = AssetQueries.GetAnthologyByStorySafe( storyHeader.index );
                    // A non-empty saved ink state while Progress[0] equals Progress[1] is treated
                    // as a corrupted save. The saved state is cleared and an OK-only popup is
                    // shown, and loading continues from the start of the chapter instead of
                    // returning.
                    if ( Account.Current.GetActiveStory2( -1 ).Data.InkName != null && Account.Current.GetActiveStory2( -1 ).Data.InkName.Length > 0 && Account.Current.GetActiveStory2( -1 ).State.Progress[0] == Account.Current.GetActiveStory2( -1 ).State.Progress[1] )
                    {
                        Account.Current.GetActiveStory2( -1 ).Data.InkName = "";
                        CommonUserInterface.Instance.ShowGenericPopup( LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("savecorrupterr"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupStoryLoadError, 0.0f, 28 );
                    }

                    // Restores the Ink runtime state from the saved JSON. Failure to parse it
                    // aborts the whole load.
                    if ( Account.Current.GetActiveStory2( -1 ).Data.InkName != null && Account.Current.GetActiveStory2( -1 ).Data.InkName.Length > 0)
                    {
                        try
                        {
                            currentStory.state.LoadJson( Account.Current.GetActiveStory2( -1 ).Data.InkName );
                        }
                        catch ( Exception e )
                        {
                            CommonUserInterface.Instance.ShowGenericPopupTwoOverride( LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("storyloaderr2"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnBackClick, OnBackClick, ViewId.popupStoryLoadError, 0.0f );
                            AppUtilities.LogExceptionWithPrefix( e );
                            return 0.0f;
                        }
                    }

                    // A saved environment that maps to a layer is shown and snapped into place
                    // immediately with the saved horizontal and vertical positions, and the
                    // pre-warm fader is hidden. Otherwise the pre-warm fader stays active and
                    // covers the scene.
                    if ( IsLayerNameMapped( Account.Current.GetActiveStory2( -1 ).Data.Environment ) )
                    {
                        ShowEnvironment3( Account.Current.GetActiveStory2( -1 ).Data.Environment );
                        MoveEnvironment2( Account.Current.GetActiveStory2( -1 ).Data.Environment, (HorizontalAlignment)Account.Current.GetActiveStory2( -1 ).Data.EpisodePosition, TextSpeed.immediate, Ease.InOutCubic );
                        MoveEnvironmentVertical3( Account.Current.GetActiveStory2( -1 ).Data.Environment, (VerticalPosition)Account.Current.GetActiveStory2( -1 ).Data.EpisodePositionVersion, TextSpeed.immediate, Ease.InOutCubic );
                        preWarmFader.gameObject.SetActive( false );
                    }
                    else
                    {
                        preWarmFader.gameObject.SetActive( true );
                    }

                    // Returns a non-zero wait only when layer visibility is applied, the chapter
                    // data is version 2 or later, a video camera exists, the device tier allows it
                    // and the balance flag is unset.
                    if ( ApplyLayerVisibility( false ) && chapterKey.Data.GetDataVersion() >= 2 && null != videoPlaybackCamera && DeviceTierUtility.IsSafeAreaSupported() && !GameBalanceConfig.Instance.IsFdvpSet() )
                    {
                        waitTimeForHighQualityBackgroundImgAproxRemaining = DeviceTierUtility.GetTierScaleFactor();
                    }

                    // The saved music volume is faded in over one second. Ambience and music start
                    // only when their saved names are non-empty, and the ambience name is first
                    // resolved through the chapter's alias table.
                    AudioManager.Instance.FadeMusic( Account.Current.GetActiveStory2( -1 ).Data.MusicVolume, 1.0f );
                    if ( Account.Current.GetActiveStory2( -1 ).Data.Ambience.Length > 0 )
                    {
                        AudioManager.Instance.PlayAmbient( chapterKey.Data.ResolveAlias( Account.Current.GetActiveStory2( -1 ).Data.Ambience ), -1.0f );
                    }
                    if ( Account.Current.GetActiveStory2( -1 ).Data.Music.Length > 0 )
                    {
                        // The anthology header flag is passed as PlayMusic's second argument. It
                        // is the only difference between the two calls.
                        if( anthology.header.ambientFreeAudio )
                        {
                            AudioManager.Instance.PlayMusic( Account.Current.GetActiveStory2( -1 ).Data.Music, true, 1.0f, false );
                        }
                        else
                        {
                            AudioManager.Instance.PlayMusic( Account.Current.GetActiveStory2( -1 ).Data.Music, false, 1.0f, false );
                        }
                    }
                    // The saved language string becomes the active language used for language
                    // conditions.
                    LanguageCondition.ActiveLanguage = LanguageManager.FromString( Account.Current.GetActiveStory2( -1 ).Data.Language );

                    // Chat meta and chat opening objects are rebuilt from the saved strings only
                    // when a chat prefab is assigned. A saved chat opening also shows the story
                    // chat immediately. Without a prefab the saved chat data is left unused and a
                    // notice is posted for each non-empty value.
                    if ( null != storyChatPrefab )
                    {
                        if ( Account.Current.GetActiveStory2( -1 ).Data.ChatMeta != null && Account.Current.GetActiveStory2( -1 ).Data.ChatMeta.Length > 0)
                        {
                            audioController = new StoryChatMessage( Account.Current.GetActiveStory2( -1 ).Data.ChatMeta );
                        }
                        else
                        {
                            audioController = null;
                        }
                        if ( Account.Current.GetActiveStory2( -1 ).Data.ChatOpening != null && Account.Current.GetActiveStory2( -1 ).Data.ChatOpening.Length > 0)
                        {
                            chatSequence = new ChatOpenCommand( Account.Current.GetActiveStory2( -1 ).Data.ChatOpening );
                            ShowStoryChat( 0 );
                        }
                        else
                        {
                            chatSequence = null;
                        }
                    }
                    else
                    {
                        if (Account.Current.GetActiveStory2( -1 ).Data.ChatMeta != null && Account.Current.GetActiveStory2( -1 ).Data.ChatMeta.Length > 0)
                        {
                            AppUtilities.DiscardNoticeJ("storyChatPrefab is null!");
                        }
                        if (Account.Current.GetActiveStory2( -1 ).Data.ChatOpening != null && Account.Current.GetActiveStory2( -1 ).Data.ChatOpening.Length > 0)
                        {
                            AppUtilities.DiscardNoticeJ("storyChatPrefab is null!");
                        }
                    }

                    // Choice metadata is rebuilt whenever it is saved. An exception from its cost
                    // check is logged without stopping the load.
                    if (Account.Current.GetActiveStory2( -1 ).Data.ChatMetadata != null && Account.Current.GetActiveStory2( -1 ).Data.ChatMetadata.Length > 0)
                    {
                        environmentController = new StoryStepChoiceMeta( Account.Current.GetActiveStory2( -1 ).Data.ChatMetadata );
                        try
                        {
                            if ( environmentController.HasPositiveCost() )
                            {
                                ApplicationFocusManager.Activate();
                            }
                        }
                        catch ( Exception e )
                        {
                            AppUtilities.LogExceptionWithPrefix( e );
                        }
                    }
                    else
                    {
                        environmentController = null;
                    }

                    if ( Account.Current.GetActiveStory2( -1 ).Data.ChatMetaOther != null && Account.Current.GetActiveStory2( -1 ).Data.ChatMetaOther.Length > 0 )
                    {
                        ambientConfig = new StoryStepChoice( Account.Current.GetActiveStory2( -1 ).Data.ChatMetaOther );
                    }
                    else
                    {
                        ambientConfig = null;
                    }

                    // Disables the avatar button while the story is locked (LockState 1) or a
                    // saved ink state exists.
                    SetAvatarInteractable( (Account.Current.GetActiveStory2( -1 ).Data.LockState == 1 || Account.Current.GetActiveStory2( -1 ).Data.InkName.Length > 0) ? true : false );
                    isStoryLoaded = true;

                    UpdateImageEffects();

                    NonPlayerCharacterManager.SetEmotionsSystemVersion( Account.Current.GetActiveStory2( -1 ).Data.GetEmoteVersion() );
                    PlayerCharacterManager.SetEmotionsSystemVersion( Account.Current.GetActiveStory2( -1 ).Data.GetEmoteVersion() );
                    ImageFrameAnimation.SetAnimationSystemVersionOverride( Account.Current.GetActiveStory2( -1 ).Data.GetAudioVersion() );
                    AnimationTranslation.SetTranslationSystemVersion( Account.Current.GetActiveStory2( -1 ).Data.GetTransitionVersion() );

                    // Loading UI is cleared only on this successful path. The error popups leave
                    // it as it is.
                    ResetLoadingState();
                }
                else
                {
                    CommonUserInterface.Instance.ShowGenericPopupTwoOverride( LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("storyloaderr3"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), OnBackClick, OnBackClick, ViewId.popupStoryLoadError, 0.0f );
                }
            }
        }
        else
        {
            AppUtilities.DiscardNoticeJ( "Ink asset is null!" );
        }
        return waitTimeForHighQualityBackgroundImgAproxRemaining;
    }

    /// <summary>
    /// Shows a notice about post effects with an OK button.
    /// </summary>
    private void ShowPostEffectsNotice()
    {
        CommonUserInterface.Instance.ShowGenericPopup( LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("notifposteffects"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupSignInSuccess, 0.2f, 28 );
    }

    // ///////////////////
    // EVENTS
    // ///////////////////

    public void OnAvatarClickPart2()
    {
        // Header events are paused before the avatar view opens so story input does not run
        // underneath it.
        if ( null != storyInterfaceHeaderManager )
        {
            storyInterfaceHeaderManager.PauseEvents();
        }

        DisableCanvases();
        HidePlayerCharacterRender();

        // When the last step is not an avatar setup action, the avatar view opens with no outfit
        // or environment. Video layers are paused, and audio is paused as well when
        // PauseActiveVideoLayers reports true. Cameras are disabled here only.
        if ( gameSession.GetLastStep().AsAvatarSetupAction() == null )
        {
            if ( PauseActiveVideoLayers() )
            {
                PauseAudio();
            }
            DisableCameras();
            AssetsManager.Instance.GetSceneAvatarManager( 0 ).Show( null, null, null, null, null, true, false, true, false );
        }
        else if ( null == FindEnvironmentObject2( gameSession.GetLastStep().AsAvatarSetupAction().EnvironmentName ) )
        {
            AssetsManager.Instance.GetSceneAvatarManager(0).Show( gameSession.GetLastStep().AsAvatarSetupAction().Clothes, gameSession.GetLastStep().AsAvatarSetupAction().Hair, gameSession.GetLastStep().AsAvatarSetupAction().Trinkets, gameSession.GetLastStep().AsAvatarSetupAction().Overlays, FindEnvironmentObject2( gameSession.GetLastStep().AsAvatarSetupAction().EnvironmentName), false, true, false, false);
        }
        else
        {
            // The blur effect is applied before showing the avatar only when post-processing is
            // enabled and image effects exist.
            if ( IsPostProcessingEnabled() && null != imageEffects)
            {
                imageEffects.ShowAllEffectsWithTag( "blur" );
                AssetsManager.Instance.GetSceneAvatarManager(0).Show( gameSession.GetLastStep().AsAvatarSetupAction().Clothes, gameSession.GetLastStep().AsAvatarSetupAction().Hair, gameSession.GetLastStep().AsAvatarSetupAction().Trinkets, gameSession.GetLastStep().AsAvatarSetupAction().Overlays, FindEnvironmentObject2( gameSession.GetLastStep().AsAvatarSetupAction().EnvironmentName), false, true, false, false);
            }
            else
            {
                // Force no post effects
                AssetsManager.Instance.GetSceneAvatarManager(0).Show( gameSession.GetLastStep().AsAvatarSetupAction().Clothes, gameSession.GetLastStep().AsAvatarSetupAction().Hair, gameSession.GetLastStep().AsAvatarSetupAction().Trinkets, gameSession.GetLastStep().AsAvatarSetupAction().Overlays, FindEnvironmentObject2( gameSession.GetLastStep().AsAvatarSetupAction().EnvironmentName), false, true, false, true );
            }
        }

        // Music is brought back to full volume over one second in every branch.
        AudioManager.Instance.FadeMusic( 1.0f, 1.0f );
    }

    /// <summary>
    /// Does nothing without an interaction counter. Otherwise it adds the interval to the counter's
    /// ExecutionOrder, and once the total reaches 3 it calls TryHideSaveCutsceneButton(false).
    /// Example: three calls with interval 1 from 0 reach 3 on the third call, and every later call
    /// repeats that call.
    /// </summary>
    private void AddInteraction( int interval )
    {
        if ( interactionCounter != null )
        {
            interactionCounter.ExecutionOrder += interval;
            if ( interactionCounter.ExecutionOrder >= 3 )
            {
                TryHideSaveCutsceneButton( false );
            }
        }
    }
    /// <summary>
    /// Zeroes the layer-swap and both CDN retry counters so the next load starts its retry limits
    /// from scratch.
    /// </summary>
    private void ResetCounters()
    {
        layerSwapCount = 0;
        cdnRetryCount2 = 0;
        cdnRetryCount = 0;
    }

    /// <summary>
    /// Resumes every sound the AudioManager has paused.
    /// </summary>
    private void ResumeAllAudio2()
    {
        AudioManager.Instance.ResumeAll();
    }
}
