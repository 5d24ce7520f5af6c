/*
 * Runs the avatar customization screen. Show opens it from the lobby or from a story, loads the
 * saved avatar parts, and builds a character from six components: body, hair, clothes, face,
 * trinket and overlay. The next and previous handlers pick neighbouring components through
 * AssetQueries.AvatarShuffleSingle and rebuild the character with a slide-and-fade animation. The
 * screen reported by ScreenNavigator.PopToPrevious() decides whether the lobby avatar record or
 * the active story's avatar is read and written. ApplyChanges or DiscardChanges writes the ids
 * back, saves, and starts the exit chain LeaveScreen, HideAndLeave, OnFadeInComplete and
 * CloseSequence, which frees the characters and the avatar pack assets.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SceneAvatarManager : MonoBehaviour
{
    /// <summary>
    /// Show keeps exactly one of these two cameras active, chosen by its useVfxBackCamera argument.
    /// If either reference is null, both cameras keep their current state.
    /// </summary>
    public Camera cameraUI2;
    public Camera cameraUI2VFXBack;
    public AssetAnthologyAvatarHeader header;
    public GameObject content;
    public ParticleSystem applyParticles;
    public TextMeshProUGUI filterFaceCountText;
    public TextMeshProUGUI filterHairCountText;
    public TextMeshProUGUI filterClothesCountText;
    public TextMeshProUGUI filterTrinketsCountText;
    public TextMeshProUGUI filterOverlaysCountText;
    public Button buttonDiscardPanel;
    public Button buttonDiscardHeader;
    public Button buttonScrollNext;
    public Button buttonScrollPrev;
    /// <summary>
    /// Three parallel lists that SelectFilter indexes by (int)part - 1: the tab images, their
    /// highlighted sprites and their plain sprites.
    /// </summary>
    public List<Image> filters;
    public List<Sprite> filtersOnSD;
    public List<Sprite> filtersOffSD;
    public GameObject slidingPanel;
    public Button slidingPanelButtonShow;
    public Button slidingPanelButtonHide;
    public TextMeshProUGUI componentDesc;
    public TextMeshProUGUI componentTitle;
    public GameObject characterPivot;
    public GameObject environmentsPivot;
    public GameObject defaultEnvironment;
    public RectTransformOffsetManager panelButtonPositiveOffset;
    public RectTransformOffsetManager panelButtonNegativeOffsets;
    public StoryInterfaceHeaderManager storyInterfaceHeaderManager;
    public ImageEffectsSelector imageEffects;
    /// <summary>
    /// The components currently shown. LoadComponents fills them from the saved avatar, and the
    /// next and previous handlers replace one at a time. BuildAvatar refuses to run if any of the
    /// six is null.
    /// </summary>
    private AssetAvatarComponent bodyComponent;
    private AssetAvatarComponent hairComponent;
    private AssetAvatarComponent clothesComponent;
    private AssetAvatarComponent trinketComponent;
    private AssetAvatarComponent overlayComponent;
    private AssetAvatarComponent faceComponent;
    /// <summary>
    /// Set only in the story branch of LoadComponents and reset in Show. In the lobby it is passed
    /// as null to every lookup. In the story case DestroyUnusedAvatarPackAssets needs it.
    /// </summary>
    private AssetStoryHeader CurrentStory;
    private AssetAnthologyHeader anthologyHeader;
    /// <summary>
    /// Allow-lists passed in by Show for hair, trinkets, overlays and clothes. Body and face
    /// lookups pass null in their place.
    /// </summary>
    private List<string> allowedHair;
    private List<string> allowedTrinkets;
    private List<string> allowedOverlays;
    private List<string> allowedClothes;
    /// <summary>
    /// The environment object borrowed in Show, together with its previous parent and active flag.
    /// OnDisable uses them to put the object back.
    /// </summary>
    private GameObject environment;
    private Transform environmentOriginalParent;
    private bool environmentWasActive;
    /// <summary>
    /// The saved avatar records edited in the lobby and in a story. ApplyChanges writes the current
    /// ids into whichever one matches the screen the avatar screen was opened from.
    /// </summary>
    private ContentDescriptor lobbyAvatar;
    private ContentDescriptor storyAvatar;
    private int lobbyAvatarIndex;
    /// <summary>
    /// The avatar slot index handed to every AssetQueries lookup. LoadComponents copies it from
    /// lobbyAvatarIndex or from the active story's AvatarIndex.
    /// </summary>
    private int currentAvatarIndex;
    /// <summary>
    /// The panel's resting anchored position, captured in Awake. SlidePanel moves the panel between
    /// this point and a point below it.
    /// </summary>
    private Vector2 slidingPanelStartPosition;
    private RectTransform slidingPanelRect;
    /// <summary>
    /// True from the start of an animated character swap until the outgoing character's fade
    /// completes. The public next and previous handlers ignore input while it is set.
    /// </summary>
    private bool isAnimating;
    private bool keepCurrentMusic;
    private bool playApplyEffects;
    /// <summary>
    /// Set by Show and cleared in OnDisable. The environment restore and close event in OnDisable
    /// therefore run only for a session that Show actually started.
    /// </summary>
    private bool isShown;
    /// <summary>
    /// The horizontal offset of the positive panel button. It is 0 when discarding is allowed.
    /// Otherwise it is buttonPositiveOffsetWhenNegativeIsHidden, so the button shifts while the
    /// discard button is transparent.
    /// </summary>
    private int positiveButtonOffsetX;
    public int buttonPositiveOffsetWhenNegativeIsHidden = 80;
    /// <summary>
    /// Vertical slide distances for the panel. The main amount is scaled through NarrowScreenScaler
    /// before use. The narrow amount is multiplied by a factor from 0 to 1 taken from the aspect
    /// ratio.
    /// </summary>
    public int slidingPanelTranslationAmountY = 412;
    public int slidingPanelTranslationAmountNarrowY = 3;
    /// <summary>
    /// Added to the bottom buttons' vertical offset when the component description text is empty.
    /// </summary>
    public int bottomButtonsOffsetIfNoDescription = 20;
    /// <summary>
    /// ShowHideLayer matches these layers by GameObject name.
    /// </summary>
    public List<StoryEnvironmentLayerManager> environmentLayers = new List<StoryEnvironmentLayerManager>();
    /// <summary>
    /// Ids of the avatar on screen. Show resets them to empty, so the first BuildAvatar always
    /// counts as a change. ApplyChanges and DiscardChanges treat all six being empty as "nothing
    /// was built".
    /// </summary>
    private string currentFaceId = "";
    private string currentBodyId = "";
    private string currentClothesId = "";
    private string currentHairId = "";
    private string currentTrinketId = "";
    private string currentOverlayId = "";
    /// <summary>
    /// The part whose filter tab is selected. The next and previous buttons and the title text act
    /// on this part.
    /// </summary>
    private AvatarPart selectedPart = AvatarPart.face;
    /// <summary>
    /// Every character spawned in this session, in spawn order. The last entry is the one on
    /// display; earlier ones are faded out and deactivated but kept until DestroyCharacters.
    /// </summary>
    private List<PlayerCharacterManager> characters = new List<PlayerCharacterManager>();
    /// <summary>
    /// One flag per part, indexed by (int)AvatarPart, telling whether one step forward reaches a
    /// different component. Show fills indexes 0 to 4, and UpdateScrollButtons reads the entry of
    /// the selected part.
    /// </summary>
    private bool[] canScroll = new bool[6];
    /// <summary>
    /// The active story's hidden accessory component ids, passed to every AssetQueries lookup. The
    /// list is empty outside a story or when reading it throws.
    /// </summary>
    private List<string> storyComponentIds = new List<string>();

    /// <summary>
    /// Static social-stats state. Show resets topPercent to -1, and it must be positive before
    /// social stats are shown or marked ready.
    /// </summary>
    public static int topPercent = -1;
    public static int topPercentDifference = 0;
    public static int topPercentActiveStory = -1;
    /// <summary>
    /// Event names for the screen. The two social-stats names are passed to the backend request as
    /// its success and exception callbacks, and OnEnable maps them to OnSocialStatsSuccess and
    /// OnSocialStatsException.
    /// </summary>
    public static string onAvatarScreenLeft = "OnAvatarScreenLeft";
    public static string onSocialStatsAvatarScreenSuccess = "OnSocialStatsAvatarScreenSuccess";
    public static string onSocialStatsAvatarScreenException = "OnSocialStatsAvatarScreenException";

    /// <summary>
    /// Caches the panel's RectTransform and its designed position before any slide moves it, so
    /// every later slide is measured from that position.
    /// </summary>
    private void Awake()
    {
        slidingPanelRect = slidingPanel.GetComponent<RectTransform>();
        slidingPanelStartPosition = slidingPanelRect.anchoredPosition;
    }

    /// <summary>
    /// Drops the component references and destroys the spawned characters. It also stops any panel
    /// tween so none keeps running against a destroyed RectTransform.
    /// </summary>
    private void OnDestroy()
    {
        ClearComponents();
        slidingPanelRect.DOKill(false);
    }

    public void DontDestroyOnLoad()
    {
        UnityEngine.Object.DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Passing false for worldPositionStays keeps the local position, rotation and scale, so the
    /// screen keeps its layout under the new parent. A null parent moves the object to the scene
    /// root.
    /// </summary>
    public void SetParent(GameObject parent)
    {
        if (null != parent)
        {
            gameObject.transform.SetParent(parent.transform, false);
            return;
        }
        gameObject.transform.SetParent(null, false);
    }

    /// <summary>
    /// Decides whether social stats are shown, requested or hidden. When the account is logged in
    /// and ready to sync and the balance config has keys, cached data is shown if it is ready.
    /// Otherwise the profile is swapped out and stats are requested from the backend, unless the
    /// anthology syncs with a prequel. When those conditions fail, the stats are hidden if their
    /// data was ready.
    /// </summary>
    public void ShowHideSocialFeatures()
    {
        if (Account.Current.IsLoginReady() && Account.Current.IsReadyToSync() && !GameBalanceConfig.Instance.IsEmptyKeySet())
        {
            if (SocialStatsAvatarManager.InstanceInitialized() && SocialStatsAvatarManager.dataIsReady)
            {
                SocialStatsAvatarManager.Instance.Show();
            }
            else
            {
                Account.Current.SwapOutUserProfile();
                bool syncedWithPrequel = false;
                // Prequel sync counts only when the flag is set and both the prequel index and the
                // completed-story requirement are non-negative. In that case no request is sent.
                if (anthologyHeader.syncWithPrequel && anthologyHeader.prequelIndex >= 0 && anthologyHeader.completedStoryIndexRequirement >= 0)
                {
                    syncedWithPrequel = true;
                }
                if (!syncedWithPrequel)
                {
                    // The reply arrives as one of the two events registered in OnEnable and is
                    // handled by OnSocialStatsSuccess or OnSocialStatsException.
                    BackendOperationsManager.Instance.RequestGetSocialStatsAvatar(anthologyHeader.index, Account.Current.GetOrAddStory(anthologyHeader.index).CountAutoSuffixComponents(), onSocialStatsAvatarScreenSuccess, onSocialStatsAvatarScreenException);
                }
            }
        }
        else
        {
            if (SocialStatsAvatarManager.InstanceInitialized() && SocialStatsAvatarManager.dataIsReady)
            {
                SocialStatsAvatarManager.Instance.Hide();
            }
        }
    }

    /// <summary>
    /// Waits for the Facebook manager behind a connecting animation, then opens settings. After a
    /// 0.5 s pause it starts initialization and checks up to six times at 0.5 s intervals. Settings
    /// therefore open after at most about 3.5 s, whether or not initialization finished.
    /// </summary>
    private IEnumerator InitializeFacebookAndShowSettings()
    {
        CommonUserInterface.Instance.ShowConnectingAnimation(96);
        yield return new WaitForSeconds(0.5f);
        FacebookManager.Instance.InitializeFacebookManager();
        // Once the manager reports initialized, the remaining iterations pass without waiting, so
        // the loop ends in the same frame.
        for (int i = 0; i < 6; i++)
        {
            if (!FacebookManager.Instance.IsFacebookManagerInitialized())
            {
                yield return new WaitForSeconds(0.5f);
            }
        }
        CommonUserInterface.Instance.HideConnectingAnimation();
        CommonUserInterface.Instance.ShowSettings(false, anthologyHeader.enablePostEffects, false);
    }

    /// <summary>
    /// Opens settings directly when Facebook is ready, otherwise through the coroutine that
    /// initializes it first. In both paths the post-effects flag comes from the anthology header.
    /// </summary>
    public void OnSettingsClick()
    {
        if (FacebookManager.Instance.IsFacebookManagerInitialized())
        {
            CommonUserInterface.Instance.ShowSettings(false, anthologyHeader.enablePostEffects, false);
        }
        else
        {
            StartCoroutine(InitializeFacebookAndShowSettings());
        }
    }

    /// <summary>
    /// A settings click from the shared header counts only while the header is in an interactive
    /// state.
    /// </summary>
    private void HandleHeaderSettingsClicked()
    {
        if (null != storyInterfaceHeaderManager && storyInterfaceHeaderManager.CanInteract())
        {
            OnSettingsClick();
        }
    }

    /// <summary>
    /// A back click while the header is not interactive only reveals the header. A click once it
    /// can interact discards the changes and leaves the screen.
    /// </summary>
    private void HandleHeaderBackClicked()
    {
        if (null != storyInterfaceHeaderManager)
        {
            if (storyInterfaceHeaderManager.CanInteract())
            {
                DiscardChanges();
            }
            else
            {
                storyInterfaceHeaderManager.Show(0f);
            }
        }
    }

    /// <summary>
    /// ShowPanel and HidePanel gate social stats on the same five conditions, including a positive
    /// topPercent. The stats slide with the panel only after a successful reply has set the ready
    /// flag.
    /// </summary>
    public void ShowPanel()
    {
        SlidePanel(true);
        if (topPercent > 0 && Account.Current.IsLoginReady() && Account.Current.IsReadyToSync() && SocialStatsAvatarManager.InstanceInitialized() && SocialStatsAvatarManager.dataIsReady)
        {
            SocialStatsAvatarManager.Instance.Show();
        }
    }

    public void HidePanel()
    {
        SlidePanel(false);
        if (topPercent > 0 && Account.Current.IsLoginReady() && Account.Current.IsReadyToSync() && SocialStatsAvatarManager.InstanceInitialized() && SocialStatsAvatarManager.dataIsReady)
        {
            SocialStatsAvatarManager.Instance.Hide();
        }
    }

    /// <summary>
    /// Slides the component panel in or out with a 0.5 s OutSine tween. On very wide screens an
    /// extra offset pushes the hidden position further down. Example: an aspect ratio of 2.4 gives
    /// (2.4 - 2.25) / 0.35 ≈ 0.43, and times slidingPanelTranslationAmountNarrowY of 3 that is
    /// about 1.3 units. Ratios at or below 2.25 give 0, and ratios of 2.6 or more give the full 3.
    /// </summary>
    private void SlidePanel(bool show)
    {
        float narrowOffset = 0f;
        // Any exception from the screen or aspect queries is logged and leaves the narrow offset
        // at 0, so the slide still runs.
        try
        {
            if (NarrowScreenScaler.ScreenIsTooNarrow(850f))
            {
                float narrowFactor = Mathf.Clamp01(Mathf.Clamp01(DisplayQualityManager.GetAspectRatio() - 2.25f) / 0.3499999f);
                narrowOffset = slidingPanelTranslationAmountNarrowY * narrowFactor;
            }
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
        }
        if (show)
        {
            // The show button is swapped for the hide button, which stays non-interactive until
            // the tween completes. A tap therefore cannot start a second slide midway.
            slidingPanelButtonShow.gameObject.SetActive(false);
            slidingPanelButtonHide.gameObject.SetActive(true);
            slidingPanelButtonHide.interactable = false;
            // Snaps the panel to the hidden position first, then tweens it up to its resting
            // place. The main distance is slidingPanelTranslationAmountY multiplied by
            // NarrowScreenScaler.CalculateNewScaleUtil, and the narrow offset is added on top.
            LayoutHelper.SetAnchoredPositionTo(slidingPanelRect, (int)slidingPanelStartPosition.x, (int)slidingPanelStartPosition.y - narrowOffset - slidingPanelTranslationAmountY * NarrowScreenScaler.CalculateNewScaleUtil(850f, AspectRatioOverride.aspectRatio225));
            slidingPanelRect.DOAnchorPos(slidingPanelStartPosition, 0.5f, false).SetEase(Ease.OutSine).OnComplete(EnableHideButton);
        }
        else
        {
            // Hiding mirrors showing: the panel starts at rest, tweens down by the same distance,
            // and re-enables the show button on completion.
            slidingPanelButtonShow.gameObject.SetActive(true);
            slidingPanelButtonHide.gameObject.SetActive(false);
            slidingPanelButtonShow.interactable = false;
            LayoutHelper.SetAnchoredPositionTo(slidingPanelRect, (int)slidingPanelStartPosition.x, (int)slidingPanelStartPosition.y);
            slidingPanelRect.DOAnchorPos(slidingPanelStartPosition - new Vector2(0f, narrowOffset + slidingPanelTranslationAmountY * NarrowScreenScaler.CalculateNewScaleUtil(850f, AspectRatioOverride.aspectRatio225)), 0.5f, false).SetEase(Ease.OutSine).OnComplete(EnableShowButton);
        }
    }

    /// <summary>
    /// Tween completion callbacks passed to OnComplete in SlidePanel.
    /// </summary>
    private void EnableHideButton()
    {
        slidingPanelButtonHide.interactable = true;
    }

    private void EnableShowButton()
    {
        slidingPanelButtonShow.interactable = true;
    }

    /// <summary>
    /// Handler for the OnSocialModeChanged event; it reruns the full social-stats decision.
    /// </summary>
    public void OnSocialModeChanged()
    {
        ShowHideSocialFeatures();
    }

    /// <summary>
    /// Marks the social data ready only when topPercent has been set positive and the account can
    /// sync. In that case the stats manager, if it exists, is initialized with that percentage and
    /// shown. Otherwise the data is marked not ready, so the panel methods keep the stats hidden.
    /// </summary>
    private void OnSocialStatsSuccess()
    {
        if (topPercent > 0 && Account.Current.IsLoginReady() && Account.Current.IsReadyToSync())
        {
            SocialStatsAvatarManager.dataIsReady = true;
            if (SocialStatsAvatarManager.InstanceInitialized())
            {
                SocialStatsAvatarManager.Instance.InitializeSocialStats(topPercent);
                SocialStatsAvatarManager.Instance.Show();
            }
        }
        else
        {
            SocialStatsAvatarManager.dataIsReady = false;
        }
    }

    /// <summary>
    /// A failed request clears the ready flag only under the same conditions as a success.
    /// Otherwise the flag is left unchanged; Show has already set it to false.
    /// </summary>
    private void OnSocialStatsException()
    {
        if (topPercent > 0 && Account.Current.IsLoginReady() && Account.Current.IsReadyToSync())
        {
            SocialStatsAvatarManager.dataIsReady = false;
        }
    }

    /// <summary>
    /// Opens the screen and rebuilds all of its state, so it runs again on each visit. The order
    /// matters: the anthology header loads first, the avatar record and story ids are chosen before
    /// LoadComponents, and BuildAvatar runs before canScroll is computed because the scroll checks
    /// step from the current ids. If no anthology header is found it returns early with a notice,
    /// after the cameras and isShown have already been set.
    /// </summary>
    public void Show(List<string> clothesIds, List<string> hairIds, List<string> trinketIds, List<string> overlayIds, GameObject environmentObject, bool allowDiscard, bool keepMusic, bool playEffectsOnApply, bool useVfxBackCamera)
    {
        // Cleared so that social stats from an earlier visit cannot be shown before a new reply
        // arrives.
        topPercent = -1;
        ApplicationFocusManager.Deactivate();
        if (null != cameraUI2 && null != cameraUI2VFXBack)
        {
            if (useVfxBackCamera)
            {
                cameraUI2.gameObject.SetActive(false);
                cameraUI2VFXBack.gameObject.SetActive(true);
            }
            else
            {
                cameraUI2.gameObject.SetActive(true);
                cameraUI2VFXBack.gameObject.SetActive(false);
            }
        }
        isShown = true;
        // The anthology comes from the asset index of the account's preferred anthology.
        anthologyHeader = AssetQueries.GetAnthologyHeader(Account.Current.GetPreferredAnthology().AssetIndex);
        if (null == anthologyHeader)
        {
            AppUtilities.DiscardNoticeJ("Show() failed - anthologyHeader is null.");
            return;
        }
        PlayerCharacterManager.SetCurrentAnthologyIndex(anthologyHeader.index);
        playApplyEffects = playEffectsOnApply;
        // The avatar-screen packs are registered in story data only when the screen was opened
        // from a story. While the object is inactive, OnEnable has not pushed this screen yet, so
        // the screen it was opened from is still on top.
        if ((gameObject.activeInHierarchy ? ScreenNavigator.PopToPrevious() : ScreenNavigator.PeekScreen()) == ViewId.screenStory)
        {
            RegisterAvatarScreenPacks();
        }
        HandlePostEffectSettingsChanged();
        keepCurrentMusic = keepMusic;
        // With discarding allowed, both discard buttons are active and the shared header is
        // revealed one second later through Invoke. Without it, the panel discard button is made
        // fully transparent and the positive button shifts by
        // buttonPositiveOffsetWhenNegativeIsHidden.
        if (allowDiscard)
        {
            positiveButtonOffsetX = 0;
            buttonDiscardHeader.interactable = true;
            buttonDiscardPanel.interactable = true;
            buttonDiscardPanel.image.color = new Color(1f, 1f, 1f, 1f);
            // The string must match the method name exactly, because Invoke finds the method by
            // name.
            Invoke("OBMCMMPPEPH", 1f);
        }
        else
        {
            positiveButtonOffsetX = buttonPositiveOffsetWhenNegativeIsHidden;
            buttonDiscardHeader.interactable = false;
            buttonDiscardPanel.interactable = false;
            buttonDiscardPanel.image.color = new Color(1f, 1f, 1f, 0f);
        }
        // Empty ids make the BuildAvatar call below see every part as changed, so the first
        // character is always spawned.
        currentFaceId = "";
        currentBodyId = "";
        currentClothesId = "";
        currentHairId = "";
        currentTrinketId = "";
        currentOverlayId = "";
        isAnimating = false;
        // The music tries "musavatar" first, then "musavatar" suffixed with the anthology asset
        // index, then "avatar". For asset index 4 the second name would be musavatar4.
        if (!keepCurrentMusic)
        {
            if (!AudioManager.Instance.PlayMusic("musavatar", true, -1f, false))
            {
                if (!AudioManager.Instance.PlayMusic("musavatar" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), true, -1f, false))
                {
                    AudioManager.Instance.PlayMusic("avatar", true, -1f, false);
                }
            }
        }
        SlidePanel(true);
        CommonUserInterface.Instance.GetFader().FadeOut(null);
        // A supplied environment is reparented under environmentsPivot with its local transform
        // kept, and it is forced active. Its previous parent and active flag are stored so
        // OnDisable can put it back. Without one, the default environment is shown.
        environment = environmentObject;
        if (null != environment)
        {
            environmentOriginalParent = environment.transform.parent;
            environmentWasActive = environment.activeSelf;
            environment.transform.SetParent(environmentsPivot.transform, false);
            environment.SetActive(true);
            defaultEnvironment.SetActive(false);
        }
        else
        {
            defaultEnvironment.SetActive(true);
        }
        allowedHair = hairIds;
        allowedClothes = clothesIds;
        allowedTrinkets = trinketIds;
        allowedOverlays = overlayIds;
        // Activating the object here runs OnEnable, which pushes the avatar screen and registers
        // the listeners before any avatar data is loaded.
        gameObject.SetActive(true);
        storyComponentIds = new List<string>();
        // In a story, the components the story has hidden are passed to every lookup. A failure to
        // read them is logged and leaves the list empty.
        if (ScreenNavigator.PopToPrevious() == ViewId.screenStory)
        {
            try
            {
                storyComponentIds = Account.Current.GetActiveStory2(-1).Data.HiddenAccessoryComponents;
            }
            catch (System.Exception exception)
            {
                AppUtilities.LogExceptionWithPrefix(exception);
            }
        }
        content.SetActive(true);
        CurrentStory = null;
        lobbyAvatar = null;
        storyAvatar = null;
        // Starts from the anthology's stored avatar index and makes sure an avatar record exists
        // for it.
        lobbyAvatarIndex = Account.Current.GetPreferredAnthology().AvatarIndex;
        lobbyAvatar = Account.Current.GetPreferredAnthology().EnsureAvatarEntry(lobbyAvatarIndex);
        if (ScreenNavigator.PopToPrevious() == ViewId.screenLobby)
        {
            try
            {
                // In auto-suffix-and-sync anthologies, a lobby visit adopts the index reported by
                // GetAvatarIndex(-1) when that index is non-negative and differs from the stored
                // one. The new index is stored, its record is ensured, and every component id
                // suffix is rewritten: index 0 removes the suffix, index 3 sets it to +3.
                if (null != anthologyHeader && anthologyHeader.avatarCustomizationType == AvatarCustomizationMode.avatarCustomizationAutoSuffixAndSync && Account.Current.GetPreferredAnthology().GetAvatarIndex(-1) >= 0 && lobbyAvatarIndex != Account.Current.GetPreferredAnthology().GetAvatarIndex(-1))
                {
                    AppUtilities.DiscardNoticeB("SceneAvatarManager.Show(), silent update for avatar index on active slot, was:" + lobbyAvatarIndex.ToString() + ", setting to:" + Account.Current.GetPreferredAnthology().GetAvatarIndex(-1).ToString() + ", also auto-syncing all avatar elements with new index.");
                    lobbyAvatarIndex = Account.Current.GetPreferredAnthology().AvatarIndex = Account.Current.GetPreferredAnthology().GetAvatarIndex(-1);
                    lobbyAvatar = Account.Current.GetPreferredAnthology().EnsureAvatarEntry(lobbyAvatarIndex);
                    if (lobbyAvatarIndex == 0)
                    {
                        Account.Current.GetPreferredAnthology().ReplaceSuffixForComponents("");
                    }
                    else
                    {
                        Account.Current.GetPreferredAnthology().ReplaceSuffixForComponents("+" + lobbyAvatarIndex.ToString());
                    }
                }
            }
            catch (System.Exception exception)
            {
                AppUtilities.LogExceptionWithPrefix(exception);
            }
        }
        // Loads the components with their fallbacks, selects the face tab, and builds without
        // animation and with direction 0, which spawns the first character.
        LoadComponents();
        SelectFilter(AvatarPart.face);
        BuildAvatar(bodyComponent, hairComponent, clothesComponent, faceComponent, trinketComponent, overlayComponent, false, 0);
        // A part can scroll when one step forward, called with apply false so nothing changes,
        // yields a different component object. If the lookup returns the same object, the flag is
        // false and both scroll buttons stay disabled for that part.
        canScroll[0] = bodyComponent != _NextAssetOfComponentType(false, AvatarPart.body);
        canScroll[1] = hairComponent != _NextAssetOfComponentType(false, AvatarPart.hair);
        canScroll[3] = faceComponent != _NextAssetOfComponentType(false, AvatarPart.face);
        canScroll[4] = trinketComponent != _NextAssetOfComponentType(false, AvatarPart.trinket);
        canScroll[2] = clothesComponent != _NextAssetOfComponentType(false, AvatarPart.clothes);
        // Restores the environment layers: the anthology tokens first, then the layers of the
        // latest available story save. Shown layers fade to alpha 1 over one second, and hidden
        // ones go to alpha 0 with zero duration. Any failure is logged and the rest of Show
        // continues.
        try
        {
            if (null != anthologyHeader)
            {
                SaveSlotData anthologyState = Account.Current.FindAnthologyState(anthologyHeader.index);
                if (anthologyState != null)
                {
                    for (int i = 0; i < anthologyState.EnvSavedTokens.Count; i++)
                    {
                        ShowHideLayer(anthologyState.EnvSavedTokens[i], 1f, 1f, 0f, true);
                    }
                    for (int i = 0; i < anthologyState.EnvHistoryTokens.Count; i++)
                    {
                        ShowHideLayer(anthologyState.EnvHistoryTokens[i], 0f, 0f, 0f, false);
                    }
                    SaveStateSync latestSave = Account.Current.FindLatestAvailableStory(anthologyHeader);
                    if (latestSave != null)
                    {
                        for (int i = 0; i < latestSave.Data.SavedLayers.Count; i++)
                        {
                            ShowHideLayer(latestSave.Data.SavedLayers[i], 1f, 1f, 0f, true);
                        }
                        for (int i = 0; i < latestSave.Data.HiddenSavedLayers.Count; i++)
                        {
                            ShowHideLayer(latestSave.Data.HiddenSavedLayers[i], 0f, 0f, 0f, false);
                        }
                    }
                }
            }
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
        }
        UpdateScrollButtons();
        // The ready flag is reset on every visit; only a successful reply sets it again.
        SocialStatsAvatarManager.dataIsReady = false;
        // Social stats are requested automatically only for lobby visits where the account is
        // ready to sync, both balance-config checks pass, and the anthology is not synced with a
        // prequel.
        if (ScreenNavigator.PopToPrevious() == ViewId.screenLobby && Account.Current.IsReadyToSync() && !GameBalanceConfig.Instance.IsFdsmSet() && !GameBalanceConfig.Instance.IsEmptyKeySet())
        {
            Account.Current.SwapOutUserProfile();
            bool syncedWithPrequel = false;
            if (anthologyHeader.syncWithPrequel && anthologyHeader.prequelIndex >= 0 && anthologyHeader.completedStoryIndexRequirement >= 0)
            {
                syncedWithPrequel = true;
            }
            if (!syncedWithPrequel)
            {
                BackendOperationsManager.Instance.RequestGetSocialStatsAvatar(anthologyHeader.index, Account.Current.GetOrAddStory(anthologyHeader.index).CountAutoSuffixComponents(), onSocialStatsAvatarScreenSuccess, onSocialStatsAvatarScreenException);
            }
        }
    }

    /// <summary>
    /// Applies the show or hide to every layer whose GameObject name equals layerName, so layers
    /// sharing a name are all affected. A notice is logged when no layer matches.
    /// </summary>
    private void ShowHideLayer(string layerName, float alpha, float duration, float delay, bool show = true)
    {
        bool found = false;
        for (int i = 0; i < environmentLayers.Count; i++)
        {
            if (environmentLayers[i].gameObject.name.Equals(layerName))
            {
                found = true;
                if (show)
                {
                    environmentLayers[i].Show(alpha, duration, delay, null, false);
                }
                else
                {
                    environmentLayers[i].Hide(alpha, duration, delay);
                }
            }
        }
        if (!found)
        {
            AppUtilities.DiscardNoticeJ("Error. ShowHideLayer(), environmentLayer " + layerName + " not found.");
        }
    }

    /// <summary>
    /// Outside story visits, the lobby top-match selector is initialized and its PlayerPrefs are
    /// refreshed with the new avatar data before the exit starts. A delayed exit waits 1.25 s,
    /// which ApplyChanges asks for when the apply effects played, so the particles stay visible.
    /// </summary>
    private void LeaveScreen(bool delayed)
    {
        try
        {
            if (ScreenNavigator.PopToPrevious() != ViewId.screenStory)
            {
                LobbyTopMatchSelectorManager.InitializeInstance();
                if (LobbyTopMatchSelectorManager.InstanceInitialized())
                {
                    LobbyTopMatchSelectorManager.Instance.UpdatePlayerPrefsWithAvatarData(true);
                }
            }
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
        }
        if (delayed)
        {
            StartCoroutine(HideAndLeave(1.25f));
        }
        else
        {
            StartCoroutine(HideAndLeave(0f));
        }
    }

    /// <summary>
    /// First exit step: slides the panel out, hides social stats, then waits. Afterwards it stops
    /// the music over the fader's fade-in duration, unless the caller asked to keep the music, and
    /// starts the fade-in with OnFadeInComplete as its callback.
    /// </summary>
    private IEnumerator HideAndLeave(float delay)
    {
        SlidePanel(false);
        if (topPercent > 0 && Account.Current.IsLoginReady() && Account.Current.IsReadyToSync() && SocialStatsAvatarManager.InstanceInitialized() && SocialStatsAvatarManager.dataIsReady)
        {
            SocialStatsAvatarManager.Instance.Hide();
        }
        yield return new WaitForSeconds(delay);
        if (!keepCurrentMusic)
        {
            AudioManager.Instance.KillMusic("", CommonUserInterface.Instance.GetFader().GetFadeInDuration());
        }
        CommonUserInterface.Instance.GetFader().FadeIn(OnFadeInComplete);
    }

    /// <summary>
    /// Announces onAvatarScreenLeft after the fade-in finishes, then starts the teardown.
    /// </summary>
    private void OnFadeInComplete()
    {
        EventDispatcher.Instance.Dispatch(onAvatarScreenLeft, 0f);
        StartCoroutine(CloseSequence());
    }

    /// <summary>
    /// Tears down behind the fader: characters and references go first, then the pack assets.
    /// Object.Destroy takes effect at the end of the frame, so the three end-of-frame waits let the
    /// destroyed characters go before the object is deactivated and the fader fades out again.
    /// </summary>
    private IEnumerator CloseSequence()
    {
        // ClearComponents leaves CurrentStory and anthologyHeader in place, and
        // DestroyUnusedAvatarPackAssets still reads both of them.
        ClearComponents();
        DestroyUnusedAvatarPackAssets();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        Hide();
        CommonUserInterface.Instance.GetFader().FadeOut(null);
        EventDispatcher.Instance.Dispatch("OnNeedToActivateFocusItemCloseButton", 0f);
    }

    /// <summary>
    /// Drops every component and avatar record reference and destroys the spawned characters. Both
    /// teardown and OnDestroy use it.
    /// </summary>
    private void ClearComponents()
    {
        bodyComponent = null;
        hairComponent = null;
        clothesComponent = null;
        trinketComponent = null;
        overlayComponent = null;
        faceComponent = null;
        lobbyAvatar = null;
        storyAvatar = null;
        DestroyCharacters();
    }

    /// <summary>
    /// Turns off the untagged and blur image effects along with the screen. Deactivating the object
    /// runs OnDisable.
    /// </summary>
    public void Hide()
    {
        if (null != imageEffects)
        {
            imageEffects.HideAllEffectsWithTag("");
            imageEffects.HideAllEffectsWithTag("blur");
        }
        content.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Handler for the application-restart event; it deactivates the screen without touching the
    /// image effects.
    /// </summary>
    private void HideImmediately()
    {
        content.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each character's tweens on its CanvasGroup, RectTransform and component are killed before it
    /// is destroyed, so no tween or OnComplete callback targets a destroyed object. The list is
    /// emptied afterwards.
    /// </summary>
    private void DestroyCharacters()
    {
        for (int i = 0; i < characters.Count; i++)
        {
            characters[i].gameObject.SetActive(false);
            characters[i].GetComponent<CanvasGroup>().DOKill(false);
            characters[i].GetComponent<RectTransform>().DOKill(false);
            characters[i].DOKill(false);
            Object.Destroy(characters[i].gameObject);
        }
        characters.Clear();
    }

    /// <summary>
    /// Unloads avatar pack bundle assets that are no longer needed. After a story visit, packs
    /// still tied to the story are kept. After a lobby visit, every avatar-screen pack and
    /// extension pack is destroyed. It needs anthologyHeader and, in the story case, the
    /// CurrentStory set by LoadComponents. Any other origin destroys nothing but still runs the
    /// final collection.
    /// </summary>
    public void DestroyUnusedAvatarPackAssets()
    {
        if (null == anthologyHeader)
        {
            return;
        }
        if (ScreenNavigator.PopToPrevious() == ViewId.screenStory)
        {
            ApplicationFocusManager.Deactivate();
            // Avatar-screen packs are kept if the story data holds the app key, the next chapter
            // (ComputeNextIndexE) has an entry for them, or they are in use as an accessory.
            // Otherwise they are destroyed.
            for (int i = 0; i < anthologyHeader.avatarScreenAvatarPacks.Count; i++)
            {
                if (!Account.Current.GetActiveStory2(-1).Data.HasAppKey(anthologyHeader.avatarScreenAvatarPacks[i]) && !CurrentStory.ChapterHasAvatarPackEntry(Account.Current.GetActiveStory2(-1).State.ComputeNextIndexE(), anthologyHeader.avatarScreenAvatarPacks[i]) && !Account.Current.GetActiveStory2(-1).Data.IsAccessoryInUse(anthologyHeader.avatarScreenAvatarPacks[i]))
                {
                    AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAvatarPack, anthologyHeader.avatarScreenAvatarPacks[i]);
                }
            }
            // A story app key is destroyed only when it is not in use, not in the next chapter,
            // not matched by ScreenPackListMatchesFromZero and not a default pack. Each decision
            // is logged.
            for (int i = 0; i < Account.Current.GetActiveStory2(-1).Data.AppKeys.Count; i++)
            {
                if (!Account.Current.GetActiveStory2(-1).Data.IsAccessoryInUse(Account.Current.GetActiveStory2(-1).Data.AppKeys[i]) && !CurrentStory.ChapterHasAvatarPackEntry(Account.Current.GetActiveStory2(-1).State.ComputeNextIndexE(), Account.Current.GetActiveStory2(-1).Data.AppKeys[i]) && !anthologyHeader.ScreenPackListMatchesFromZero(Account.Current.GetActiveStory2(-1).Data.AppKeys[i]) && !anthologyHeader.HasDefaultPack(Account.Current.GetActiveStory2(-1).Data.AppKeys[i]))
                {
                    AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAvatarPack, Account.Current.GetActiveStory2(-1).Data.AppKeys[i]);
                    AppUtilities.IgnoreMessageA("Avatar pack has been destroyed:" + Account.Current.GetActiveStory2(-1).Data.AppKeys[i].ToString());
                }
                else
                {
                    AppUtilities.DiscardNoticeB("Avatar pack has been kept:" + Account.Current.GetActiveStory2(-1).Data.AppKeys[i].ToString());
                }
            }
            // Extension packs survive only if the next chapter's extension lookup finds them.
            for (int i = 0; i < anthologyHeader.avatarScreenAvatarExtensionPacks.Count; i++)
            {
                if (!CurrentStory.ChapterExtensionLookup(Account.Current.GetActiveStory2(-1).State.ComputeNextIndexE(), anthologyHeader.avatarScreenAvatarExtensionPacks[i]))
                {
                    AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAvatarExtensionPack, anthologyHeader.avatarScreenAvatarExtensionPacks[i]);
                }
            }
        }
        else if (ScreenNavigator.PopToPrevious() == ViewId.screenLobby)
        {
            ApplicationFocusManager.Activate();
            for (int i = 0; i < anthologyHeader.avatarScreenAvatarPacks.Count; i++)
            {
                AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAvatarPack, anthologyHeader.avatarScreenAvatarPacks[i]);
            }
            for (int i = 0; i < anthologyHeader.avatarScreenAvatarExtensionPacks.Count; i++)
            {
                AssetsManager.Instance.DestroyAssetBundleAssets(AssetBundleKind.AssetBundleAvatarExtensionPack, anthologyHeader.avatarScreenAvatarExtensionPacks[i]);
            }
        }
        // Forces collection of the managed references just released, then asks Unity to unload
        // every asset nothing references any more.
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Returns true when the component's pack index is one of the anthology's avatar-screen packs.
    /// A null component gives false.
    /// </summary>
    private bool IsAvatarScreenPackComponent(AssetAvatarComponent component)
    {
        if (null != component)
        {
            for (int i = 0; i < anthologyHeader.avatarScreenAvatarPacks.Count; i++)
            {
                if (anthologyHeader.avatarScreenAvatarPacks[i] == component.GetPackHeaderRef29().index)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// For lobby visits with an active share slot, seeds the lobby avatar from the shared story
    /// save. Emptiness is judged on every slot except the last two. Only when those are all null or
    /// empty are the shared components copied, skipping null entries. The overlay slot, index 5, is
    /// then reset to avataroverlay0. It takes the shared overlay only if that overlay resolves to a
    /// component flagged showOverlayOutsideStory. Errors are logged and leave the avatar as far as
    /// it got.
    /// </summary>
    private void SyncLobbyAvatarFromSharedSlot()
    {
        try
        {
            if (ScreenNavigator.PopToPrevious() == ViewId.screenLobby && lobbyAvatar != null)
            {
                bool isEmpty = true;
                for (int i = 0; i < lobbyAvatar.Components.Length - 2; i++)
                {
                    if (lobbyAvatar.Components[i] != null && lobbyAvatar.Components[i].Length > 0)
                    {
                        isEmpty = false;
                        break;
                    }
                }
                if (Account.Current.ActiveShareSlot >= 0)
                {
                    ContentDescriptor sharedAvatar = Account.Current.GetStorySave2(Account.Current.ActiveShareSlot, -1).Data.GetCurrentAvatar();
                    if (isEmpty)
                    {
                        for (int i = 0; i < sharedAvatar.Components.Length; i++)
                        {
                            if (sharedAvatar.Components[i] != null)
                            {
                                lobbyAvatar.Components[i] = sharedAvatar.Components[i];
                            }
                        }
                    }
                    lobbyAvatar.Components[5] = "avataroverlay0";
                    if (sharedAvatar.Components[5].Length > 1)
                    {
                        AssetAvatarComponent overlay = AssetQueries.AvatarShuffleSingle(sharedAvatar.Components[5], AvatarPart.overlay, NavigationDirection.none, CurrentStory, anthologyHeader, allowedOverlays, currentAvatarIndex, storyComponentIds);
                        if (null != overlay && overlay.showOverlayOutsideStory)
                        {
                            lobbyAvatar.Components[5] = sharedAvatar.Components[5];
                        }
                    }
                }
            }
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
        }
    }

    /// <summary>
    /// Instantiates a character from the shared prefab, anchors it bottom-centre under
    /// characterPivot, and appends it to characters. Without animation it simply appears at the
    /// prefab's position. All tweens last 0.4 s multiplied by the debug preset value.
    /// </summary>
    private void SpawnCharacter(bool animate, int direction, AssetAvatarComponent body, AssetAvatarComponent hair, AssetAvatarComponent clothes, AssetAvatarComponent face, AssetAvatarComponent trinket, AssetAvatarComponent overlay, SideAlignment alignment)
    {
        GameObject characterObject = Object.Instantiate(AssetsManager.Instance.playerCharacterPrefab);
        LayoutHelper.SetAnchorsTo(characterObject.GetComponent<RectTransform>(), ScreenAnchor.BottomCenter);
        characterObject.transform.SetParent(characterPivot.transform, false);
        PlayerCharacterManager character = characterObject.GetComponent<PlayerCharacterManager>();
        character.InitializeFromComponents(body, hair, clothes, face, trinket, overlay, alignment, null);
        if (animate)
        {
            // HideFadedCharacters clears this flag when the outgoing character's fade completes.
            isAnimating = true;
            // The outgoing character fades to 0, scales to its animation scale and moves by 50
            // units times the direction. The new character starts 50 units the opposite way, at
            // that scale and alpha 0, and tweens into place at full size and full alpha. With
            // direction 1 both move right by 50; with -1 both move left.
            if (characters.Count > 0)
            {
                characters[characters.Count - 1].GetComponent<CanvasGroup>().DOKill(false);
                characters[characters.Count - 1].GetComponent<CanvasGroup>().DOFade(0f, 0.4f * AppManager.Instance.debugSettings.GetPresetValue1()).OnComplete(HideFadedCharacters);
                characters[characters.Count - 1].GetComponent<RectTransform>().DOScale(characters[characters.Count - 1].GetAnimationScaleCoefficient(), 0.4f * AppManager.Instance.debugSettings.GetPresetValue1()).SetEase(Ease.OutQuad);
                characters[characters.Count - 1].GetComponent<RectTransform>().DOAnchorPos(characters[characters.Count - 1].GetComponent<RectTransform>().anchoredPosition + new Vector2(50f, 0f) * direction, 0.4f * AppManager.Instance.debugSettings.GetPresetValue1(), false).SetEase(Ease.OutQuad);
            }
            LayoutHelper.AddToAnchoredPosition(characterObject.GetComponent<RectTransform>(), new Vector2(-50f, 0f) * direction);
            characterObject.GetComponent<RectTransform>().DOAnchorPos(characterObject.GetComponent<RectTransform>().anchoredPosition + new Vector2(50f, 0f) * direction, 0.4f * AppManager.Instance.debugSettings.GetPresetValue1(), false).SetEase(Ease.OutQuad);
            characterObject.GetComponent<RectTransform>().localScale = new Vector3(character.GetAnimationScaleCoefficient(), character.GetAnimationScaleCoefficient(), character.GetAnimationScaleCoefficient());
            characterObject.GetComponent<RectTransform>().DOScale(1f, 0.4f * AppManager.Instance.debugSettings.GetPresetValue1()).SetEase(Ease.OutQuad);
            character.GetComponent<CanvasGroup>().alpha = 0f;
            character.GetComponent<CanvasGroup>().DOFade(1f, 0.4f * AppManager.Instance.debugSettings.GetPresetValue1()).SetEase(Ease.OutQuad);
        }
        characters.Add(character);
    }

    /// <summary>
    /// Deactivates characters whose alpha fell below 0.01, leaving the current one visible. They
    /// stay in the list until DestroyCharacters.
    /// </summary>
    private void HideFadedCharacters()
    {
        isAnimating = false;
        for (int i = 0; i < characters.Count; i++)
        {
            if (characters[i].gameObject.activeSelf && characters[i].GetComponent<CanvasGroup>().alpha < 0.01f)
            {
                characters[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Called by Invoke one second after Show when discarding is allowed; it reveals the shared
    /// header.
    /// </summary>
    private void OBMCMMPPEPH()
    {
        if (null != storyInterfaceHeaderManager)
        {
            storyInterfaceHeaderManager.Show(0f);
        }
    }

    /// <summary>
    /// Commits the edited avatar. When apply effects are on, it plays the first sparkle sound that
    /// succeeds out of four candidates, then the apply particles. Progress is saved before leaving,
    /// and the exit is delayed only when the effects played.
    /// </summary>
    public void ApplyChanges()
    {
        if (playApplyEffects)
        {
            if (AudioManager.Instance.PlaySfx("sparklesbundles", false) == false)
            {
                if (AudioManager.Instance.PlaySfx("sfxsparklesbundles", false) == false)
                {
                    if (AudioManager.Instance.PlaySfx("sfxsparklesbundles" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), false) == false)
                    {
                        AudioManager.Instance.PlaySfx("sparkles", false);
                    }
                }
            }
            applyParticles.GetComponent<AnimationScale>().PlayAnimation();
            applyParticles.Play();
        }
        // If all six ids are empty, nothing was ever built in this session. The record is then
        // left untouched instead of being filled with blanks.
        bool hasComponents = true;
        try
        {
            if (currentBodyId.Length == 0 && currentFaceId.Length == 0 && currentClothesId.Length == 0 && currentHairId.Length == 0 && currentTrinketId.Length == 0 && currentOverlayId.Length == 0)
            {
                hasComponents = false;
            }
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
        }
        // The record to write is picked by the screen the avatar screen came from. Any other
        // origin writes nothing but still saves.
        if (ScreenNavigator.PopToPrevious() == ViewId.screenLobby)
        {
            if (hasComponents)
            {
                lobbyAvatar.Components[(int)AvatarPart.body] = currentBodyId;
                lobbyAvatar.Components[(int)AvatarPart.face] = currentFaceId;
                lobbyAvatar.Components[(int)AvatarPart.clothes] = currentClothesId;
                lobbyAvatar.Components[(int)AvatarPart.hair] = currentHairId;
                lobbyAvatar.Components[(int)AvatarPart.trinket] = currentTrinketId;
                lobbyAvatar.Components[(int)AvatarPart.overlay] = currentOverlayId;
            }
        }
        else if (ScreenNavigator.PopToPrevious() == ViewId.screenStory)
        {
            if (hasComponents)
            {
                storyAvatar.Components[(int)AvatarPart.clothes] = currentClothesId;
                storyAvatar.Components[(int)AvatarPart.hair] = currentHairId;
                storyAvatar.Components[(int)AvatarPart.body] = currentBodyId;
                storyAvatar.Components[(int)AvatarPart.face] = currentFaceId;
                storyAvatar.Components[(int)AvatarPart.trinket] = currentTrinketId;
                storyAvatar.Components[(int)AvatarPart.overlay] = currentOverlayId;
            }
            // Story visits also register the parts that come from avatar-screen packs as story
            // accessories.
            RegisterStoryAvatarPackComponents();
        }
        Account.Current.SaveProgress();
        LeaveScreen(playApplyEffects);
    }

    /// <summary>
    /// Reloads the components from the saved record and rebuilds, animated with direction -1, so
    /// the current ids equal the stored ones. In a story these ids are written back and the
    /// avatar-screen pack parts registered, as in ApplyChanges; the lobby record is not touched. It
    /// then saves, leaves without delay and hides the shared header.
    /// </summary>
    public void DiscardChanges()
    {
        LoadComponents();
        BuildAvatar(bodyComponent, hairComponent, clothesComponent, faceComponent, trinketComponent, overlayComponent, true, -1);
        bool hasComponents = true;
        try
        {
            if (currentBodyId.Length == 0 && currentFaceId.Length == 0 && currentClothesId.Length == 0 && currentHairId.Length == 0 && currentTrinketId.Length == 0 && currentOverlayId.Length == 0)
            {
                hasComponents = false;
            }
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
        }
        if (ScreenNavigator.PopToPrevious() == ViewId.screenStory)
        {
            if (hasComponents)
            {
                storyAvatar.Components[(int)AvatarPart.clothes] = currentClothesId;
                storyAvatar.Components[(int)AvatarPart.hair] = currentHairId;
                storyAvatar.Components[(int)AvatarPart.body] = currentBodyId;
                storyAvatar.Components[(int)AvatarPart.face] = currentFaceId;
                storyAvatar.Components[(int)AvatarPart.trinket] = currentTrinketId;
                storyAvatar.Components[(int)AvatarPart.overlay] = currentOverlayId;
            }
            RegisterStoryAvatarPackComponents();
        }
        Account.Current.SaveProgress();
        LeaveScreen(false);
        if (null != storyInterfaceHeaderManager)
        {
            storyInterfaceHeaderManager.Hide();
        }
    }

    /// <summary>
    /// For each of the six story parts with a non-empty id, looks up the component asset. If the
    /// asset comes from an avatar-screen pack, it is added as an accessory of the active story
    /// together with that pack's index.
    /// </summary>
    private void RegisterStoryAvatarPackComponents()
    {
        AssetAvatarComponent component = null;
        if (storyAvatar.Components[(int)AvatarPart.clothes] != null && storyAvatar.Components[(int)AvatarPart.clothes].Length > 0)
        {
            component = AssetQueries.GetAvatarComponentAsset(AvatarPart.clothes, storyAvatar.Components[(int)AvatarPart.clothes]);
            if (IsAvatarScreenPackComponent(component))
            {
                Account.Current.GetActiveStory2(-1).Data.AddAccessory(component.id, component.GetPackHeaderRef29().index);
            }
        }
        if (storyAvatar.Components[(int)AvatarPart.hair] != null && storyAvatar.Components[(int)AvatarPart.hair].Length > 0)
        {
            component = AssetQueries.GetAvatarComponentAsset(AvatarPart.hair, storyAvatar.Components[(int)AvatarPart.hair]);
            if (IsAvatarScreenPackComponent(component))
            {
                Account.Current.GetActiveStory2(-1).Data.AddAccessory(component.id, component.GetPackHeaderRef29().index);
            }
        }
        if (storyAvatar.Components[(int)AvatarPart.body] != null && storyAvatar.Components[(int)AvatarPart.body].Length > 0)
        {
            component = AssetQueries.GetAvatarComponentAsset(AvatarPart.body, storyAvatar.Components[(int)AvatarPart.body]);
            if (IsAvatarScreenPackComponent(component))
            {
                Account.Current.GetActiveStory2(-1).Data.AddAccessory(component.id, component.GetPackHeaderRef29().index);
            }
        }
        if (storyAvatar.Components[(int)AvatarPart.face] != null && storyAvatar.Components[(int)AvatarPart.face].Length > 0)
        {
            component = AssetQueries.GetAvatarComponentAsset(AvatarPart.face, storyAvatar.Components[(int)AvatarPart.face]);
            if (IsAvatarScreenPackComponent(component))
            {
                Account.Current.GetActiveStory2(-1).Data.AddAccessory(component.id, component.GetPackHeaderRef29().index);
            }
        }
        if (storyAvatar.Components[(int)AvatarPart.trinket] != null && storyAvatar.Components[(int)AvatarPart.trinket].Length > 0)
        {
            component = AssetQueries.GetAvatarComponentAsset(AvatarPart.trinket, storyAvatar.Components[(int)AvatarPart.trinket]);
            if (IsAvatarScreenPackComponent(component))
            {
                Account.Current.GetActiveStory2(-1).Data.AddAccessory(component.id, component.GetPackHeaderRef29().index);
            }
        }
        if (storyAvatar.Components[(int)AvatarPart.overlay] != null && storyAvatar.Components[(int)AvatarPart.overlay].Length > 0)
        {
            component = AssetQueries.GetAvatarComponentAsset(AvatarPart.overlay, storyAvatar.Components[(int)AvatarPart.overlay]);
            if (IsAvatarScreenPackComponent(component))
            {
                Account.Current.GetActiveStory2(-1).Data.AddAccessory(component.id, component.GetPackHeaderRef29().index);
            }
        }
    }

    /// <summary>
    /// Both scroll buttons share one flag: the canScroll entry for the selected part.
    /// </summary>
    private void UpdateScrollButtons()
    {
        if (canScroll[(int)selectedPart])
        {
            buttonScrollNext.interactable = true;
            buttonScrollPrev.interactable = true;
        }
        else
        {
            buttonScrollNext.interactable = false;
            buttonScrollPrev.interactable = false;
        }
    }

    /// <summary>
    /// Tab click handlers that forward to SelectFilter.
    /// </summary>
    public void OnFilterFaceClick()
    {
        SelectFilter(AvatarPart.face);
    }

    public void OnFilterHairClick()
    {
        SelectFilter(AvatarPart.hair);
    }

    public void OnFilterClothesClick()
    {
        SelectFilter(AvatarPart.clothes);
    }

    public void OnFilterTrinketsClick()
    {
        SelectFilter(AvatarPart.trinket);
    }

    /// <summary>
    /// Switches the highlighted tab; overlay requests are ignored. For every other part, each tab
    /// for i from 1 to 4 except the chosen one gets its plain sprite, and the chosen tab at index
    /// (int)part - 1 gets its highlighted sprite. Then the title and scroll buttons are refreshed.
    /// Example: if face has the value 3, filters[2] is highlighted and filters[0], [1] and [3] are
    /// cleared.
    /// </summary>
    private void SelectFilter(AvatarPart part)
    {
        if (part != AvatarPart.overlay)
        {
            for (int i = 1; i < 6; i++)
            {
                if ((int)part != i && i != 5)
                {
                    filters[i - 1].sprite = filtersOffSD[i - 1];
                }
            }
            filters[(int)part - 1].sprite = filtersOnSD[(int)part - 1];
            selectedPart = part;
            UpdateComponentTitleDesc();
            UpdateScrollButtons();
        }
    }

    /// <summary>
    /// Public entry points, ignored while a swap animation is running.
    /// </summary>
    public void PreviousAssetOfComponentType()
    {
        if (!isAnimating)
        {
            _PreviousAssetOfComponentType(true, selectedPart);
        }
    }

    /// <summary>
    /// Looks one step back from the current id of the given part, using the same allow-lists as
    /// LoadComponents. With apply false it only reports the result. With apply true the part is
    /// replaced and the avatar rebuilt, animated with direction -1. Unknown parts return null.
    /// </summary>
    public AssetAvatarComponent _PreviousAssetOfComponentType(bool apply, AvatarPart part)
    {
        AssetAvatarComponent result;
        switch (part)
        {
            case AvatarPart.body:
                result = AssetQueries.AvatarShuffleSingle(currentBodyId, AvatarPart.body, NavigationDirection.prev, CurrentStory, anthologyHeader, null, currentAvatarIndex, storyComponentIds);
                if (apply)
                {
                    bodyComponent = result;
                    BuildAvatar(bodyComponent, hairComponent, clothesComponent, faceComponent, trinketComponent, overlayComponent, true, -1);
                }
                return result;
            case AvatarPart.face:
                result = AssetQueries.AvatarShuffleSingle(currentFaceId, AvatarPart.face, NavigationDirection.prev, CurrentStory, anthologyHeader, null, currentAvatarIndex, storyComponentIds);
                if (apply)
                {
                    faceComponent = result;
                    // A face can decide the body: its first parent id is resolved as a body. The
                    // existing body is kept when that lookup returns null.
                    if (null != faceComponent && faceComponent.parents.Count > 0)
                    {
                        AssetAvatarComponent parentBody = AssetQueries.AvatarShuffleSingle(faceComponent.parents[0], AvatarPart.body, NavigationDirection.none, CurrentStory, anthologyHeader, null, currentAvatarIndex, storyComponentIds);
                        if (null != parentBody)
                        {
                            bodyComponent = parentBody;
                        }
                    }
                    BuildAvatar(bodyComponent, hairComponent, clothesComponent, faceComponent, trinketComponent, overlayComponent, true, -1);
                }
                return result;
            case AvatarPart.clothes:
                result = AssetQueries.AvatarShuffleSingle(currentClothesId, AvatarPart.clothes, NavigationDirection.prev, CurrentStory, anthologyHeader, allowedClothes, currentAvatarIndex, storyComponentIds);
                if (apply)
                {
                    clothesComponent = result;
                    BuildAvatar(bodyComponent, hairComponent, clothesComponent, faceComponent, trinketComponent, overlayComponent, true, -1);
                }
                return result;
            case AvatarPart.hair:
                result = AssetQueries.AvatarShuffleSingle(currentHairId, AvatarPart.hair, NavigationDirection.prev, CurrentStory, anthologyHeader, allowedHair, currentAvatarIndex, storyComponentIds);
                if (apply)
                {
                    hairComponent = result;
                    BuildAvatar(bodyComponent, hairComponent, clothesComponent, faceComponent, trinketComponent, overlayComponent, true, -1);
                }
                return result;
            case AvatarPart.trinket:
                result = AssetQueries.AvatarShuffleSingle(currentTrinketId, AvatarPart.trinket, NavigationDirection.prev, CurrentStory, anthologyHeader, allowedTrinkets, currentAvatarIndex, storyComponentIds);
                if (apply)
                {
                    trinketComponent = result;
                    BuildAvatar(bodyComponent, hairComponent, clothesComponent, faceComponent, trinketComponent, overlayComponent, true, -1);
                }
                return result;
            case AvatarPart.overlay:
                result = AssetQueries.AvatarShuffleSingle(currentOverlayId, AvatarPart.overlay, NavigationDirection.prev, CurrentStory, anthologyHeader, allowedOverlays, currentAvatarIndex, storyComponentIds);
                if (apply)
                {
                    overlayComponent = result;
                    BuildAvatar(bodyComponent, hairComponent, clothesComponent, faceComponent, trinketComponent, overlayComponent, true, -1);
                }
                return result;
        }
        return null;
    }

    public void NextAssetOfComponentType()
    {
        if (!isAnimating)
        {
            _NextAssetOfComponentType(true, selectedPart);
        }
    }

    /// <summary>
    /// Steps forward the same way _PreviousAssetOfComponentType steps back. Show calls it with
    /// apply false to fill canScroll. Applied swaps pass direction 1, except the overlay case,
    /// which passes -1.
    /// </summary>
    public AssetAvatarComponent _NextAssetOfComponentType(bool apply, AvatarPart part)
    {
        AssetAvatarComponent result;
        switch (part)
        {
            case AvatarPart.body:
                result = AssetQueries.AvatarShuffleSingle(currentBodyId, AvatarPart.body, NavigationDirection.next, CurrentStory, anthologyHeader, null, currentAvatarIndex, storyComponentIds);
                if (apply)
                {
                    bodyComponent = result;
                    BuildAvatar(bodyComponent, hairComponent, clothesComponent, faceComponent, trinketComponent, overlayComponent, true, 1);
                }
                return result;
            case AvatarPart.face:
                result = AssetQueries.AvatarShuffleSingle(currentFaceId, AvatarPart.face, NavigationDirection.next, CurrentStory, anthologyHeader, null, currentAvatarIndex, storyComponentIds);
                if (apply)
                {
                    faceComponent = result;
                    if (null != faceComponent && faceComponent.parents.Count > 0)
                    {
                        AssetAvatarComponent parentBody = AssetQueries.AvatarShuffleSingle(faceComponent.parents[0], AvatarPart.body, NavigationDirection.none, CurrentStory, anthologyHeader, null, currentAvatarIndex, storyComponentIds);
                        if (null != parentBody)
                        {
                            bodyComponent = parentBody;
                        }
                    }
                    BuildAvatar(bodyComponent, hairComponent, clothesComponent, faceComponent, trinketComponent, overlayComponent, true, 1);
                }
                return result;
            case AvatarPart.clothes:
                result = AssetQueries.AvatarShuffleSingle(currentClothesId, AvatarPart.clothes, NavigationDirection.next, CurrentStory, anthologyHeader, allowedClothes, currentAvatarIndex, storyComponentIds);
                if (apply)
                {
                    clothesComponent = result;
                    BuildAvatar(bodyComponent, hairComponent, clothesComponent, faceComponent, trinketComponent, overlayComponent, true, 1);
                }
                return result;
            case AvatarPart.hair:
                result = AssetQueries.AvatarShuffleSingle(currentHairId, AvatarPart.hair, NavigationDirection.next, CurrentStory, anthologyHeader, allowedHair, currentAvatarIndex, storyComponentIds);
                if (apply)
                {
                    hairComponent = result;
                    BuildAvatar(bodyComponent, hairComponent, clothesComponent, faceComponent, trinketComponent, overlayComponent, true, 1);
                }
                return result;
            case AvatarPart.trinket:
                result = AssetQueries.AvatarShuffleSingle(currentTrinketId, AvatarPart.trinket, NavigationDirection.next, CurrentStory, anthologyHeader, allowedTrinkets, currentAvatarIndex, storyComponentIds);
                if (apply)
                {
                    trinketComponent = result;
                    BuildAvatar(bodyComponent, hairComponent, clothesComponent, faceComponent, trinketComponent, overlayComponent, true, 1);
                }
                return result;
            case AvatarPart.overlay:
                result = AssetQueries.AvatarShuffleSingle(currentOverlayId, AvatarPart.overlay, NavigationDirection.next, CurrentStory, anthologyHeader, allowedOverlays, currentAvatarIndex, storyComponentIds);
                if (apply)
                {
                    overlayComponent = result;
                    BuildAvatar(bodyComponent, hairComponent, clothesComponent, faceComponent, trinketComponent, overlayComponent, true, -1);
                }
                return result;
        }
        return null;
    }

    /// <summary>
    /// Spawns a new character only when at least one of the six ids differs from the current ids,
    /// and each changed id is updated first. If any component is null it logs and returns before
    /// touching the ids, so the previous character stays. Example: pressing next on hair when the
    /// lookup returns the same hair leaves every id equal, so nothing spawns and isAnimating stays
    /// false.
    /// </summary>
    private void BuildAvatar(AssetAvatarComponent body, AssetAvatarComponent hair, AssetAvatarComponent clothes, AssetAvatarComponent face, AssetAvatarComponent trinket, AssetAvatarComponent overlay, bool animate, int direction)
    {
        bool changed = false;
        if (null == body || null == hair || null == clothes || null == face || null == trinket || null == overlay)
        {
            AppUtilities.DiscardNoticeJ("BuildAvatar() failed - one of components is null. Aborting.");
            return;
        }
        if (currentBodyId.Equals(body.id) == false)
        {
            changed = true;
            currentBodyId = body.id;
        }
        if (currentHairId.Equals(hair.id) == false)
        {
            changed = true;
            currentHairId = hair.id;
        }
        if (currentClothesId.Equals(clothes.id) == false)
        {
            changed = true;
            currentClothesId = clothes.id;
        }
        if (currentFaceId.Equals(face.id) == false)
        {
            changed = true;
            currentFaceId = face.id;
        }
        if (currentTrinketId.Equals(trinket.id) == false)
        {
            changed = true;
            currentTrinketId = trinket.id;
        }
        if (currentOverlayId.Equals(overlay.id) == false)
        {
            changed = true;
            currentOverlayId = overlay.id;
        }
        if (changed)
        {
            SpawnCharacter(animate, direction, body, hair, clothes, face, trinket, overlay, SideAlignment.center);
            // The new character takes the extensions of whichever record is being edited. Any
            // other origin leaves its extensions uninitialized.
            if (ScreenNavigator.PopToPrevious() == ViewId.screenLobby)
            {
                characters[characters.Count - 1].InitializeExtensions(lobbyAvatar.Extensions);
            }
            else if (ScreenNavigator.PopToPrevious() == ViewId.screenStory)
            {
                characters[characters.Count - 1].InitializeExtensions(storyAvatar.Extensions);
            }
            UpdateComponentTitleDesc();
        }
    }

    /// <summary>
    /// Sets the title to the localized string for the selected component's id. The string comes
    /// from the avatarstitle table for the anthology's asset index, in the selected language.
    /// Overlay has no case and leaves the title blank. The description is cleared, so the check
    /// below takes the no-description branch: the buttons get bottomButtonsOffsetIfNoDescription,
    /// and the positive one also shifts by positiveButtonOffsetX.
    /// </summary>
    private void UpdateComponentTitleDesc()
    {
        componentDesc.SetText("");
        componentTitle.SetText("");
        switch (selectedPart)
        {
            case AvatarPart.body:
                if (null != bodyComponent)
                {
                    componentTitle.SetText(AssetQueries.GetString(bodyComponent.id, "avatarstitle" + anthologyHeader.ResolveAssetsIndexWithFallback().ToString(), LanguageManager.SharedInstance.GetSelectedLanguage()));
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("UpdateComponentTitleDesc() failed - AssetAvatarComponentType.body is null.");
                }
                break;
            case AvatarPart.face:
                if (null != faceComponent)
                {
                    componentTitle.SetText(AssetQueries.GetString(faceComponent.id, "avatarstitle" + anthologyHeader.ResolveAssetsIndexWithFallback().ToString(), LanguageManager.SharedInstance.GetSelectedLanguage()));
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("UpdateComponentTitleDesc() failed - AssetAvatarComponentType.face is null.");
                }
                break;
            case AvatarPart.clothes:
                if (null != clothesComponent)
                {
                    componentTitle.SetText(AssetQueries.GetString(clothesComponent.id, "avatarstitle" + anthologyHeader.ResolveAssetsIndexWithFallback().ToString(), LanguageManager.SharedInstance.GetSelectedLanguage()));
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("UpdateComponentTitleDesc() failed - AssetAvatarComponentType.clothes is null.");
                }
                break;
            case AvatarPart.hair:
                if (null != hairComponent)
                {
                    componentTitle.SetText(AssetQueries.GetString(hairComponent.id, "avatarstitle" + anthologyHeader.ResolveAssetsIndexWithFallback().ToString(), LanguageManager.SharedInstance.GetSelectedLanguage()));
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("UpdateComponentTitleDesc() failed - AssetAvatarComponentType.hair is null.");
                }
                break;
            case AvatarPart.trinket:
                if (null != trinketComponent)
                {
                    componentTitle.SetText(AssetQueries.GetString(trinketComponent.id, "avatarstitle" + anthologyHeader.ResolveAssetsIndexWithFallback().ToString(), LanguageManager.SharedInstance.GetSelectedLanguage()));
                }
                else
                {
                    AppUtilities.DiscardNoticeJ("UpdateComponentTitleDesc() failed - AssetAvatarComponentType.trinket is null.");
                }
                break;
        }
        componentDesc.SetText("");
        if (null != panelButtonPositiveOffset && null != panelButtonNegativeOffsets)
        {
            if (componentDesc.text.Length == 0)
            {
                panelButtonPositiveOffset.SetOffset(positiveButtonOffsetX, bottomButtonsOffsetIfNoDescription);
                panelButtonNegativeOffsets.SetOffset(0f, bottomButtonsOffsetIfNoDescription);
            }
            else
            {
                panelButtonPositiveOffset.SetOffset(positiveButtonOffsetX, 0f);
                panelButtonNegativeOffsets.SetOffset(0f, 0f);
            }
        }
    }

    /// <summary>
    /// Resolves the six components either from the lobby record, after syncing it from the shared
    /// slot, or from the active story's current avatar. The story path also sets storyAvatar, the
    /// avatar index and CurrentStory. Each id goes through AvatarShuffleSingle with no direction.
    /// The method then fills the tab counters.
    /// </summary>
    private void LoadComponents()
    {
        if (ScreenNavigator.PopToPrevious() == ViewId.screenLobby)
        {
            SyncLobbyAvatarFromSharedSlot();
            currentAvatarIndex = lobbyAvatarIndex;
            bodyComponent = AssetQueries.AvatarShuffleSingle(lobbyAvatar.Components[(int)AvatarPart.body], AvatarPart.body, NavigationDirection.none, CurrentStory, anthologyHeader, null, currentAvatarIndex, storyComponentIds);
            clothesComponent = AssetQueries.AvatarShuffleSingle(lobbyAvatar.Components[(int)AvatarPart.clothes], AvatarPart.clothes, NavigationDirection.none, CurrentStory, anthologyHeader, allowedClothes, currentAvatarIndex, storyComponentIds);
            hairComponent = AssetQueries.AvatarShuffleSingle(lobbyAvatar.Components[(int)AvatarPart.hair], AvatarPart.hair, NavigationDirection.none, CurrentStory, anthologyHeader, allowedHair, currentAvatarIndex, storyComponentIds);
            faceComponent = AssetQueries.AvatarShuffleSingle(lobbyAvatar.Components[(int)AvatarPart.face], AvatarPart.face, NavigationDirection.none, CurrentStory, anthologyHeader, null, currentAvatarIndex, storyComponentIds);
            trinketComponent = AssetQueries.AvatarShuffleSingle(lobbyAvatar.Components[(int)AvatarPart.trinket], AvatarPart.trinket, NavigationDirection.none, CurrentStory, anthologyHeader, allowedTrinkets, currentAvatarIndex, storyComponentIds);
            overlayComponent = AssetQueries.AvatarShuffleSingle(lobbyAvatar.Components[(int)AvatarPart.overlay], AvatarPart.overlay, NavigationDirection.none, CurrentStory, anthologyHeader, allowedOverlays, currentAvatarIndex, storyComponentIds);
        }
        else if (ScreenNavigator.PopToPrevious() == ViewId.screenStory)
        {
            storyAvatar = Account.Current.GetActiveStory2(-1).Data.GetCurrentAvatar();
            currentAvatarIndex = Account.Current.GetActiveStory2(-1).Data.AvatarIndex;
            CurrentStory = AssetQueries.GetStoryHeader(Account.Current.GetActiveStory2(-1).State.Index);
            bodyComponent = AssetQueries.AvatarShuffleSingle(storyAvatar.Components[(int)AvatarPart.body], AvatarPart.body, NavigationDirection.none, CurrentStory, anthologyHeader, null, currentAvatarIndex, storyComponentIds);
            hairComponent = AssetQueries.AvatarShuffleSingle(storyAvatar.Components[(int)AvatarPart.hair], AvatarPart.hair, NavigationDirection.none, CurrentStory, anthologyHeader, allowedHair, currentAvatarIndex, storyComponentIds);
            faceComponent = AssetQueries.AvatarShuffleSingle(storyAvatar.Components[(int)AvatarPart.face], AvatarPart.face, NavigationDirection.none, CurrentStory, anthologyHeader, null, currentAvatarIndex, storyComponentIds);
            clothesComponent = AssetQueries.AvatarShuffleSingle(storyAvatar.Components[(int)AvatarPart.clothes], AvatarPart.clothes, NavigationDirection.none, CurrentStory, anthologyHeader, allowedClothes, currentAvatarIndex, storyComponentIds);
            trinketComponent = AssetQueries.AvatarShuffleSingle(storyAvatar.Components[(int)AvatarPart.trinket], AvatarPart.trinket, NavigationDirection.none, CurrentStory, anthologyHeader, allowedTrinkets, currentAvatarIndex, storyComponentIds);
            overlayComponent = AssetQueries.AvatarShuffleSingle(storyAvatar.Components[(int)AvatarPart.overlay], AvatarPart.overlay, NavigationDirection.none, CurrentStory, anthologyHeader, allowedOverlays, currentAvatarIndex, storyComponentIds);
        }
        // Any part still null is looked up again with an empty id. If it stays null, BuildAvatar
        // refuses to build.
        if (null == clothesComponent)
        {
            clothesComponent = AssetQueries.AvatarShuffleSingle("", AvatarPart.clothes, NavigationDirection.none, CurrentStory, anthologyHeader, allowedClothes, currentAvatarIndex, storyComponentIds);
        }
        if (null == trinketComponent)
        {
            trinketComponent = AssetQueries.AvatarShuffleSingle("", AvatarPart.trinket, NavigationDirection.none, CurrentStory, anthologyHeader, allowedTrinkets, currentAvatarIndex, storyComponentIds);
        }
        if (null == overlayComponent)
        {
            overlayComponent = AssetQueries.AvatarShuffleSingle("", AvatarPart.overlay, NavigationDirection.none, CurrentStory, anthologyHeader, allowedOverlays, currentAvatarIndex, storyComponentIds);
        }
        if (null == hairComponent)
        {
            hairComponent = AssetQueries.AvatarShuffleSingle("", AvatarPart.hair, NavigationDirection.none, CurrentStory, anthologyHeader, allowedHair, currentAvatarIndex, storyComponentIds);
        }
        if (null == bodyComponent)
        {
            bodyComponent = AssetQueries.AvatarShuffleSingle("", AvatarPart.body, NavigationDirection.none, CurrentStory, anthologyHeader, null, currentAvatarIndex, storyComponentIds);
        }
        if (null == faceComponent)
        {
            faceComponent = AssetQueries.AvatarShuffleSingle("", AvatarPart.face, NavigationDirection.none, CurrentStory, anthologyHeader, null, currentAvatarIndex, storyComponentIds);
        }
        filterFaceCountText.SetText(AssetQueries.CountAvailableAvatarComponents(AvatarPart.face, CurrentStory, anthologyHeader, null, currentAvatarIndex, storyComponentIds).ToString());
        filterHairCountText.SetText(AssetQueries.CountAvailableAvatarComponents(AvatarPart.hair, CurrentStory, anthologyHeader, allowedHair, currentAvatarIndex, storyComponentIds).ToString());
        filterClothesCountText.SetText(AssetQueries.CountAvailableAvatarComponents(AvatarPart.clothes, CurrentStory, anthologyHeader, allowedClothes, currentAvatarIndex, storyComponentIds).ToString());
        // The trinket counter shows one less than the available count and is blank when that is
        // zero or less. Example: 4 available shows 3, and 1 available shows nothing.
        int trinketCount = AssetQueries.CountAvailableAvatarComponents(AvatarPart.trinket, CurrentStory, anthologyHeader, allowedTrinkets, currentAvatarIndex, storyComponentIds) - 1;
        if (trinketCount > 0)
        {
            filterTrinketsCountText.SetText(trinketCount.ToString());
        }
        else
        {
            filterTrinketsCountText.SetText("");
        }
    }

    /// <summary>
    /// Post effects are on when the "post" preference equals 1, with 1 assumed when the key is
    /// missing, and DisplayQualityManager.IsEnabledByDefaultF() also returns true.
    /// </summary>
    private bool IsPostEffectsEnabled()
    {
        int postEffects = 0;
        if (PlayerPrefs.HasKey("post"))
        {
            postEffects = PlayerPrefs.GetInt("post");
        }
        else
        {
            postEffects = 1;
        }
        return postEffects == 1 && DisplayQualityManager.IsEnabledByDefaultF();
    }

    /// <summary>
    /// Shows or hides both the untagged and the blur image effects to match the setting. Show calls
    /// it, and so does the post-effect settings event.
    /// </summary>
    private void HandlePostEffectSettingsChanged()
    {
        if (IsPostEffectsEnabled())
        {
            if (null != imageEffects)
            {
                imageEffects.ShowAllEffectsWithTag("");
                imageEffects.ShowAllEffectsWithTag("blur");
            }
        }
        else
        {
            if (null != imageEffects)
            {
                imageEffects.HideAllEffectsWithTag("");
                imageEffects.HideAllEffectsWithTag("blur");
            }
        }
    }

    /// <summary>
    /// Refreshes the localized title after a language change.
    /// </summary>
    private void HandleLanguageChanged()
    {
        UpdateComponentTitleDesc();
    }

    /// <summary>
    /// Adds every avatar-screen pack as a hidden app key of the active story. Show calls this only
    /// for story visits.
    /// </summary>
    private void RegisterAvatarScreenPacks()
    {
        for (int i = 0; i < anthologyHeader.avatarScreenAvatarPacks.Count; i++)
        {
            Account.Current.GetActiveStory2(-1).Data.AddAppKeyHidden(anthologyHeader.avatarScreenAvatarPacks[i]);
        }
    }

    /// <summary>
    /// Reveals the shared header when a left or right mouse button is released with the normalized
    /// y position above 0.85. Touches are checked only in frames without such a release, and use
    /// the same 0.85 threshold on the touch position.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
        {
            if (AppUtilities.NormalizedMousePositionB().y > 0.85f && null != storyInterfaceHeaderManager)
            {
                storyInterfaceHeaderManager.Show(0f);
            }
        }
        else
        {
            if (AppUtilities.AnyTouchEnded() && AppUtilities.NormalizedTouchPosition().y > 0.85f && null != storyInterfaceHeaderManager)
            {
                storyInterfaceHeaderManager.Show(0f);
            }
        }
    }

    /// <summary>
    /// Pushes the avatar screen and registers the handlers. OnDisable unregisters the same eight
    /// pairs, so the two lists must stay in step.
    /// </summary>
    private void OnEnable()
    {
        ScreenNavigator.PushScreen(ViewId.screenAvatar);
        EventDispatcher.Instance.RegisterListener("OnLanguageChange", HandleLanguageChanged);
        EventDispatcher.Instance.RegisterListener("OnPostEffectSettingsChanged", HandlePostEffectSettingsChanged);
        EventDispatcher.Instance.RegisterListener("OnApplicationRestart", HideImmediately);
        EventDispatcher.Instance.RegisterListener("OnStoryInterfaceHeaderBackClick", HandleHeaderBackClicked);
        EventDispatcher.Instance.RegisterListener("OnStoryInterfaceHeaderSettingsClick", HandleHeaderSettingsClicked);
        EventDispatcher.Instance.RegisterListener(onSocialStatsAvatarScreenSuccess, OnSocialStatsSuccess);
        EventDispatcher.Instance.RegisterListener(onSocialStatsAvatarScreenException, OnSocialStatsException);
        EventDispatcher.Instance.RegisterListener("OnSocialModeChanged", OnSocialModeChanged);
    }

    /// <summary>
    /// After unregistering, a session started by Show returns any borrowed environment to its
    /// original parent and active state. For story visits it also dispatches OnAvatarScreenClosed.
    /// </summary>
    private void OnDisable()
    {
        EventDispatcher.Instance.UnregisterHandler("OnLanguageChange", HandleLanguageChanged);
        EventDispatcher.Instance.UnregisterHandler("OnPostEffectSettingsChanged", HandlePostEffectSettingsChanged);
        EventDispatcher.Instance.UnregisterHandler("OnApplicationRestart", HideImmediately);
        EventDispatcher.Instance.UnregisterHandler("OnStoryInterfaceHeaderBackClick", HandleHeaderBackClicked);
        EventDispatcher.Instance.UnregisterHandler("OnStoryInterfaceHeaderSettingsClick", HandleHeaderSettingsClicked);
        EventDispatcher.Instance.UnregisterHandler(onSocialStatsAvatarScreenSuccess, OnSocialStatsSuccess);
        EventDispatcher.Instance.UnregisterHandler(onSocialStatsAvatarScreenException, OnSocialStatsException);
        EventDispatcher.Instance.UnregisterHandler("OnSocialModeChanged", OnSocialModeChanged);
        if (isShown)
        {
            if (null != environment)
            {
                environment.transform.SetParent(environmentOriginalParent, false);
                environment.SetActive(environmentWasActive);
                environmentOriginalParent = null;
                environment = null;
            }
            if (ScreenNavigator.PopToPrevious() == ViewId.screenStory)
            {
                EventDispatcher.Instance.Dispatch("OnAvatarScreenClosed", 0f);
            }
        }
        // The screen is popped on every disable, including ones without a Show, to balance the
        // push in OnEnable.
        ScreenNavigator.PopScreen();
        isShown = false;
    }
}
