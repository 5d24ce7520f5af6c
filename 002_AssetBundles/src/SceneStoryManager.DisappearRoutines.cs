/*
 * Loads a story chapter and runs the timed routines that remove story visuals or change the
 * scenery. The chapter load fades the screen in and stops the splash music. It then loads the
 * shared story asset scene additively, merges it into the story's scene, registers assets, and
 * starts the story. Each removal coroutine follows the same order: start a disappear animation on
 * every listed object, wait one class-wide duration, then destroy them all. The player and
 * left-NPC removals also keep `sceneFrameCount` raised while they wait. The layer and environment
 * coroutines write the change into the active story's data and then dispatch a completion event.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;

using DG.Tweening;
using SimpleJSON;

public partial class SceneStoryManager : MonoBehaviour {
	void InitializeChapterSlots() 
	{
		// Builds a fresh array of seven zero-valued slots, so any values held by an earlier array
		// are dropped.
		chapterSlots = new KeyedInt[7];
		for (int i = 0; i < 7; i++) {chapterSlots[i] = new KeyedInt(0);}
	}
	
    /// <summary>
    /// These statics belong to the type rather than to one instance, so they are shared by every
    /// SceneStoryManager and keep their values when this component is destroyed.
    /// </summary>
    public static int consumeEnergyBackendOperationResult = -1;
    public static bool inkInterpretingIsPaused = false;
    public static List<string> freePremiumChoicesFallback = new List<string>();
    public static List<int> freePremiumChoices = new List<int>();
    public static JSONArray achievements = new JSONArray();
    public static int achievementSyncReward = 0;
    public static int premiumChoiceBackendOperationResult = 0;
    public static string chapterSecurityKey = "";
        public static List<string> choiceSecurityKeyList = new List<string> ();
        public static List<string> choiceSecurityIdList = new List<string> ();
        public static float choiceDecisionTime = 0f;
    public static bool anyChapterCompleted = false;
    public static int premiumChoiceManInTheMiddleAttack = 0;

    void ResetStoryState2()
    {
        RemoveAssetPacksByName(null);
        RunChoicesExcluding(null);
        RemoveStoriesMatching(null);
        RemoveCharactersById(null);
    }    

	void UpdateAvatarConfiguration(AvatarPart person, string configurationName) {
		// Expects a non-null name; an empty name does nothing.
		if (configurationName.Length > 0) {
			AssetAvatarComponent l_asset = AssetQueries.GetAvatarComponentAsset(person, configurationName);
			if (null != l_asset)
			{
				// Only components marked exposable are recorded on the active story; found
				// components with any other visibility are passed over without a notice.
				if (l_asset.exposition == AvatarVisibility.exposable)
				{
					Account.Current.GetActiveStory2 (-1).Data.AddHiddenAccessoryIfAbsent (configurationName);
				}
			}
			else
			{
				// A missing asset is only reported, so the caller carries on as if the update had
				// happened.
				AppUtilities.DiscardNoticeJ ("SceneStoryManager.UpdateAvatarConfiguration(), avatar component asset missing:" + configurationName);
			}
		}
	}

    IEnumerator ChapterLoadIterator()
    {
        EmotionLoopManager.ClearLoopHolder();

        // The fade-in starts first, and the wait below lasts exactly its duration, so the screen
        // is covered before splash objects are destroyed and the scene swap happens.
        CommonUserInterface.Instance.GetFader().FadeIn(null);

        AudioManager.Instance.KillMusic("splash", 1f);
        AudioManager.Instance.KillMusic("mussplash", 1f);
        // The music key is built from the preferred anthology's asset index, so an index of 3
        // stops "mussplash3".
        AudioManager.Instance.KillMusic("mussplash" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1f);

        yield return new WaitForSeconds(CommonUserInterface.Instance.GetFader().GetFadeInDuration());

        StorySplashManager[] l_storySplashManager = FindObjectsOfType(typeof(StorySplashManager)) as StorySplashManager[];
        foreach (StorySplashManager l_script in l_storySplashManager)
        { 
            Destroy(l_script.gameObject);
        }

        // Additive mode keeps the current scene loaded while the shared scene comes in.
        SceneManager.LoadScene(LoadableAsset.SceneStoryAssetPackSharedClient.ToString(), LoadSceneMode.Additive);

        // Polls once per frame until the helper reports the scene as loaded, because MergeScenes
        // needs the scene to be present.
        while (false == SceneManagerUtils.Instance.SceneLoaded(LoadableAsset.SceneStoryAssetPackSharedClient.ToString()))
            yield return null;

        // A negative assetsIndex means the story scene is named after the story's own index;
        // otherwise it is named after assetsIndex. The shared scene's objects are merged into
        // whichever scene that is.
        if (storyHeader.assetsIndex < 0)
        {
            SceneManager.MergeScenes(SceneManager.GetSceneByName(AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.SceneStoryAssetPackSharedClient, -1, -1, -1)),
                                         SceneManager.GetSceneByName(AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.SceneStory, storyHeader.index, -1, -1)));
        }
        else
        {
            SceneManager.MergeScenes(SceneManager.GetSceneByName(AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.SceneStoryAssetPackSharedClient, -1, -1, -1)),
                                        SceneManager.GetSceneByName(AssetBundleNameFormatter.BuildAssetNameWithPlaceholders(LoadableAsset.SceneStory, storyHeader.assetsIndex, -1, -1)));
        }

        // Asset registration happens only after the merge, when the shared objects live in the
        // story scene.
        RegisterAssetPacks();

		if (AssetsManager.IsInitialized()) {
			AssetsManager.Instance.RegisterStoryAssets(this);
		}
		// Splash bundle assets are released only after the splash managers were destroyed above.
		AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleStorySplash, -1);

		// The delay returned here decides when the screen is uncovered below.
		float l_configuration_delay = LoadStoryAndPlay();

        // The missing-language list is cleared and then rebuilt, with each supported language
        // added when this chapter lacks support for it.
        LanguageManager.SharedInstance.ClearCurrentChapterMissingLanguages();
        for (int i=0; i<LanguageManager.SharedInstance.environmentSettings.supportedLanguages.Count; i++ ) {
            if (!HasLanguageSupport(enabledChapterNumber, chapterKey.State.Index, LanguageManager.SharedInstance.environmentSettings.supportedLanguages[i])) {
                LanguageManager.SharedInstance.RegisterCurrenChapterMissingLanguages (LanguageManager.SharedInstance.environmentSettings.supportedLanguages[i]);
            }
        }

        // A positive delay defers the fade-out through WaitSecondsRoutine; zero or a negative
        // delay uncovers the screen at once.
        if (l_configuration_delay > 0)
        {
            StartCoroutine(WaitSecondsRoutine(l_configuration_delay));
        }
        else
        {
            CommonUserInterface.Instance.GetFader().FadeOut(null);
        }

		// The header is skipped only when the chat attempt is 1 and every chat object is present;
		// otherwise it is shown 1.5 s after the delay, so a delay of 2 s shows it at 3.5 s.
		if (null == chapterKey || chapterKey.Data.ChatAttempt != 1 || null == storyChatPrefab || null == audioController || null == chatSequence) {
            Invoke(nameof(ShowStoryHeader), 1.5f + l_configuration_delay);
        }
        yield return null;
    }

    IEnumerator WaitSecondsRoutine(float _resumeInSeconds)
    {
        yield return new WaitForSeconds(_resumeInSeconds);
        CommonUserInterface.Instance.GetFader().FadeOut(null);
    }
 
    #region Character Control
    /// <summary>
    /// Each entry must carry a NonPlayerCharacterManager, and all entries share one wait, so
    /// animations of different lengths would be cut off when destruction happens.
    /// </summary>
    IEnumerator DisappearNpcRoutine(List<ViewEntry> _objectsToDelete)
    {
        for (int i = 0; i < _objectsToDelete.Count; i++)
        {
            _objectsToDelete[i].ViewObject.GetComponent<NonPlayerCharacterManager>().AnimateDisappearance(StoryAnimation.animationStoryDisappearToRight);
        }

        yield return new WaitForSeconds(NonPlayerCharacterManager.GetAnimationDisappearTime());

        for (int i = 0; i < _objectsToDelete.Count; i++)
        {
            Destroy(_objectsToDelete[i].ViewObject);
        }

        yield return null;
    }

    IEnumerator FadeOutTapToContinueRoutine()
    {
        List<GameObject> l_objectToRemove = new List<GameObject>();
        // The objects are copied and spawnedObjects is cleared before waiting, so anything spawned
        // during the 0.45 s fade is kept out of this removal.
        for (int i = 0; i < spawnedObjects.Count; i++)
        {
            l_objectToRemove.Add(spawnedObjects[i]);
        }

        spawnedObjects.Clear();

        for (int i = 0; i < l_objectToRemove.Count; i++)
        {
            l_objectToRemove[i].GetComponent<TapToContinueManager>().FadeOut();
        }

        // This fixed wait stands in for the fade length, so the objects are destroyed at 0.45 s
        // whatever their fade takes.
        yield return new WaitForSeconds(0.45f);

        for (int i = 0; i < l_objectToRemove.Count; i++)
        {
            Destroy(l_objectToRemove[i]);
        }

        l_objectToRemove.Clear();
    }

    IEnumerator DisappearPlayerLeftRoutine(List<ViewEntry> _objectsToDelete)
    {
        // The counter stays one higher until destruction finishes; two overlapping removals raise
        // it by two.
        sceneFrameCount = sceneFrameCount + 1;

        for (int i = 0; i < _objectsToDelete.Count; i++)
        {
            // Compared with the right-hand routine, this one differs in its animation direction
            // and in passing false instead of true as the second argument.
            _objectsToDelete[i].ViewObject.GetComponent<PlayerCharacterManager>().AnimateDisappearance(StoryAnimation.animationStoryDisappearToLeft, false);
        }

        yield return new WaitForSeconds(PlayerCharacterManager.GetAnimationDisappearTime());

        for (int i = 0; i < _objectsToDelete.Count; i++)
        {
            Destroy(_objectsToDelete[i].ViewObject);
        }

        // The decrement sits after the loop, so the count drops only once the objects are gone.
        sceneFrameCount = sceneFrameCount - 1;

        yield return null;
    }

    IEnumerator DisappearPlayerRightRoutine(List<ViewEntry> _objectsToDelete)
    {
        sceneFrameCount = sceneFrameCount + 1;

        for (int i = 0; i < _objectsToDelete.Count; i++)
        {
            _objectsToDelete[i].ViewObject.GetComponent<PlayerCharacterManager>().AnimateDisappearance(StoryAnimation.animationStoryDisappearToRight, true);
        }

        yield return new WaitForSeconds(PlayerCharacterManager.GetAnimationDisappearTime());

        for (int i = 0; i < _objectsToDelete.Count; i++)
        {
            Destroy(_objectsToDelete[i].ViewObject);
        }

        sceneFrameCount = sceneFrameCount - 1;

        yield return null;
    }

    /// <summary>
    /// This removal animates NPCs to the left and, unlike DisappearNpcRoutine, counts itself in
    /// sceneFrameCount.
    /// </summary>
    IEnumerator DeleteObjectsIterator(List<ViewEntry> _objectsToDelete)
    {
        sceneFrameCount = sceneFrameCount + 1;

        for (int i = 0; i < _objectsToDelete.Count; i++)
        {
            _objectsToDelete[i].ViewObject.GetComponent<NonPlayerCharacterManager>().AnimateDisappearance(StoryAnimation.animationStoryDisappearToLeft);
        }

        yield return new WaitForSeconds(NonPlayerCharacterManager.GetAnimationDisappearTime());

        for (int i = 0; i < _objectsToDelete.Count; i++)
        {
            Destroy(_objectsToDelete[i].ViewObject);
        }

        sceneFrameCount = sceneFrameCount - 1;

        yield return null;
    }
    #endregion Character Control

    #region NarratorDialogs
    /// <summary>
    /// Narrator removal follows the same animate, wait, destroy order but does not touch
    /// sceneFrameCount.
    /// </summary>
    IEnumerator DisappearNarratorRoutine(List<ViewEntry> _objectsToDelete)
    {
        for (int i = 0; i < _objectsToDelete.Count; i++)
        {
            _objectsToDelete[i].ViewObject.GetComponent<DialogNarratorManager>().DisappearAnimation();
        }

        yield return new WaitForSeconds(DialogNarratorManager.GetDisappearAnimationLength());

        for (int i = 0; i < _objectsToDelete.Count; i++)
        {
            Destroy(_objectsToDelete[i].ViewObject);
        }

        yield return null;
    }
    #endregion NarratorDialogs

    #region NPCDialogTitle
    IEnumerator DisappearTitleRoutine(List<ViewEntry> _objectsToDelete)
    {
        for (int i = 0; i < _objectsToDelete.Count; i++)
        {
            _objectsToDelete[i].ViewObject.GetComponent<DialogTitleManager>().DisappearAnimation();
        }

        yield return new WaitForSeconds(DialogTitleManager.GetDisappearAnimationLength());

        for (int i = 0; i < _objectsToDelete.Count; i++)
        {
            Destroy(_objectsToDelete[i].ViewObject);
        }

        yield return null;
    }
    #endregion NPCDialogTitle

    #region Story Logo
    IEnumerator DisappearLogoRoutine(List<ViewEntry> _objectsToDelete)
    {
        for (int i = 0; i < _objectsToDelete.Count; i++)
        {
            _objectsToDelete[i].ViewObject.GetComponent<StoryLogoManager>().DisappearAnimation();
        }

        yield return new WaitForSeconds(StoryLogoManager.GetDisappearAnimationLength());

        for (int i = 0; i < _objectsToDelete.Count; i++)
        {
            Destroy(_objectsToDelete[i].ViewObject);
        }

        yield return null;
    }
    #endregion

    #region Choice Extended
    IEnumerator ChangeLayersRoutine(string _layerToShow, string _layerToHide)
    {
        // A null or empty layer name skips that half, so either a show or a hide can run alone.
        if (_layerToShow != null && _layerToShow.Length > 0)
        {
            // The shown layer fades from 0 to 1 over 1 s and the hidden layer from 1 to 0, and
            // each change is also written into the story data.
            ShowHideEnvironmentLayer3(_layerToShow, 0f, 1f, 1f, true, false);
            Account.Current.GetActiveStory2(-1).Data.AddEnvironmentLayer(_layerToShow, true);
        }
        if (_layerToHide != null && _layerToHide.Length > 0)
        {
            ShowHideEnvironmentLayer3(_layerToHide, 1f, 0f, 1f, false, false);
            Account.Current.GetActiveStory2(-1).Data.ToggleEnvironment(_layerToHide, true);
        }

        // The 1 s wait matches the fade length, so the event fires after both fades end, and it
        // fires even when both names were empty.
        yield return new WaitForSeconds(1f);

        EventDispatcher.Instance.Dispatch(onStoryScreenChoiceExtendedManagerLayerChangeComplete, 0f);
    }

    IEnumerator ChangeEnvironmentRoutine(string _environmentToSet, bool _instantChange)
    {
        if (_environmentToSet != null && _environmentToSet.Length > 0)
        {
            if (IsLayerNameMapped(_environmentToSet))
            {
                // The instant branch swaps and stores the environment with no covering fade and no
                // waits.
                if (true == _instantChange)
                {
                    ScrollToPage(CharacterRole.narrator, 0f);
                    ShowEnvironment3(_environmentToSet);
                    MoveEnvironment2(_environmentToSet, HorizontalAlignment.center, TextSpeed.immediate, Ease.InOutCubic);

                    // 2. Store the environment change in the story state
                    Account.Current.GetActiveStory2(-1).Data.Environment = _environmentToSet;
                    // Both branches store the same environment name and EpisodePosition value.
                    Account.Current.GetActiveStory2(-1).Data.EpisodePosition = 2;
                }
                else
                {
                    if (environmentController != null)
                    {
                        // The covering colour comes from the environment controller when there is
                        // one and falls back to "black". The scene is covered for 0.35 s, swapped
                        // while hidden, then uncovered over another 0.35 s.
                        FadeToLayer(environmentController.fadeColor, 0.35f);
                    }
                    else
                    {
                        FadeToLayer("black", 0.35f);
                    }

                    yield return new WaitForSeconds(0.35f);

                    // 1. Change the environment to the new one
                    ScrollToPage(CharacterRole.narrator, 0f);
                    ShowEnvironment3(_environmentToSet);
                    MoveEnvironment2(_environmentToSet, HorizontalAlignment.center, TextSpeed.immediate, Ease.InOutCubic);

                    // 2. Store the environment change in the story state
                    Account.Current.GetActiveStory2(-1).Data.Environment = _environmentToSet;
                    Account.Current.GetActiveStory2(-1).Data.EpisodePosition = 2;

                    // 3. Fade the covering layer out again
                    if (environmentController != null)
                    {
                        FadeOutLayerByName(environmentController.fadeColor, 0.35f);
                    }
                    else
                    {
                        FadeOutLayerByName("black", 0.35f);
                    }

                    yield return new WaitForSeconds(0.35f);
                }

            }
		    else
                AppUtilities.DiscardNoticeJ ("Error. OnChoiceExtendedEnvironmentChangePart2(), environment not found:" + _environmentToSet);
        }
        else
            AppUtilities.DiscardNoticeJ ("Error. OnChoiceExtendedEnvironmentChangePart2(), environmentToSet is null or length is 0:" + _environmentToSet);

        // Unknown or empty environments are only reported, and the completion event still goes out
        // after the frame ends, so listeners are never left waiting.
        yield return new WaitForEndOfFrame();
        EventDispatcher.Instance.Dispatch(onStoryScreenChoiceExtendedManagerEnvironmentChangeComplete, 0f);
    } 
    #endregion Choice Extended
}
