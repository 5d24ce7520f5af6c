/*
 * Runs a story chat screen: it shows message bubbles, typing indicators and tap-to-continue
 * prompts, then builds and animates choice buttons. Messages flow through ShowMessage, which
 * starts ShowMessageCoroutine and returns an estimated display time to the caller. Choices are
 * built by PushChoicesCoroutine, which waits until no message is being shown, and are torn down by
 * FadeOutChoicesCoroutine and ClearChoices after the confirm event arrives. Most coroutines poll
 * every 0.1 seconds while the user has scrolled away or the story is paused. Shared flags link the
 * pieces: _inputBlockedBecausePlayerMessage, _messageIsBeingShown and _choiceClickCooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

using TMPro;

using System.Linq;

/// <summary>
/// MonoBehaviour that owns every spawned chat and choice object below the assigned pivots and
/// destroys them in ClearChoices and OnDestroy.
/// </summary>
public class StoryChatManager : MonoBehaviour
{
    /// <summary>
    /// Heights of the empty spacers placed above and below the stat info header; AddVerticalSpace
    /// adds no spacer for a value of zero or less.
    /// </summary>
    public int verticalSpaceToAddBeforeStatInfo = 0;
    public int verticalSpaceToAddAfterStatInfo;
    /// <summary>
    /// Heights of the spacers placed above and below the premium currency info header; zero or less
    /// adds no spacer.
    /// </summary>
    public int verticalSpaceToAddBeforeGemsInfo = 0;
    public int verticalSpaceToAddAfterGemsInfo;

    /// <summary>
    /// While a tap-to-continue prompt is shown, the bottom padding of the message layout is set to
    /// chateOffsetOnInput, then set to chateOffsetRevertOnInput once the prompt fades out.
    /// </summary>
    public bool enableChatOffsetOnInput = true;
    public int chateOffsetOnInput = 80;
    public int chateOffsetRevertOnInput = 40;

    /// <summary>
    /// Per-button fade length and stagger delay for the choice buttons, each scaled by
    /// GameBalanceConfig factors at use.
    /// </summary>
    public const float buttonFadeInTime = 0.15f;
    public const float buttonWaitInLine = 0.05f;

    /// <summary>
    /// Final scale the choice buttons tween to, also handed to each button's AnimationPress as its
    /// resting scale.
    /// </summary>
    public float choicesScaleCoefficient = 1.0f;

    /// <summary>
    /// Button prefabs: standard for free choices, premium for choices with a cost, and one per
    /// StatKind for stat-gated choices.
    /// </summary>
    public GameObject choiceStandardPrefab;
    public GameObject choicePremiumPrefab;
    public GameObject choiceStat0Prefab;
    public GameObject choiceStat1Prefab;
    public GameObject choiceStat2Prefab;
    public GameObject choiceStat3Prefab;
    public GameObject choiceStat4Prefab;
    public GameObject choiceStat5Prefab;
    public GameObject choiceStat6Prefab;

    /// <summary>
    /// Container that all choice buttons, info headers and spacers are parented to; it is moved to
    /// last sibling whenever something is added so choices sit below the latest message.
    /// </summary>
    public GameObject choicesPivot;
    /// <summary>
    /// pausePivot is shown while the message list is scrolled off its rest position.
    /// </summary>
    public GameObject statPivot;
    public GameObject pausePivot;

    /// <summary>
    /// Header prefabs shown once above the choices: the premium one when an unpurchased paid choice
    /// exists, and one per StatKind for a stat-gated choice.
    /// </summary>
    public GameObject premiumInfoPrefab;
    public GameObject stat0InfoPrefab;
    public GameObject stat1InfoPrefab;
    public GameObject stat2InfoPrefab;
    public GameObject stat3InfoPrefab;
    public GameObject stat4InfoPrefab;
    public GameObject stat5InfoPrefab;
    public GameObject stat6InfoPrefab;

    [HideInInspector]
    public RectTransform chatImageRectTransform;

    /// <summary>
    /// Single instances of the premium and stat headers for the current choice set; null means not
    /// yet created, which lets the header loop create each at most once.
    /// </summary>
    private GameObject _premiumInfo;
    private GameObject _statInfo;
    /// <summary>
    /// Spacers created by AddVerticalSpace, destroyed in ClearChoices.
    /// </summary>
    private List<GameObject> _addedPivots = new List<GameObject>();
    /// <summary>
    /// Every choice button of the current set, in creation order; fade-in, fade-out and
    /// ClearChoices all walk this list.
    /// </summary>
    private List<GameObject> _choicePivots = new List<GameObject>();

    /// <summary>
    /// Only the premium buttons, so HandleBackendPremiumChoiceSuccess can hide their tips.
    /// </summary>
    private List<GameObject> _choices = new List<GameObject>();

    /// <summary>
    /// Message bubbles, typing indicators and tap-to-continue prompts; they stay for the life of
    /// the chat and are destroyed in OnDestroy.
    /// </summary>
    private List<GameObject> _spawnedObjects = new List<GameObject>();

    /// <summary>
    /// Set at the start of each choice build; the click handlers and the confirm handler read it.
    /// </summary>
    private StoryChoiceNode _step;
    private bool _choiceSelected = false;
    private SaveStateSync _storySave;

    /// <summary>
    /// Index of the first free (standard) choice in the current set, -1 when none has been built;
    /// reset by ClearChoices.
    /// </summary>
    private int _firstFreeChoiceIndex = -1;
    /// <summary>
    /// Choice indices ordered with paid choices first, filled in PushChoicesCoroutine and replaced
    /// by a new empty list in ClearChoices.
    /// </summary>
    private List<int> _showedStatsIndexList = new List<int>();
    /// <summary>
    /// Frame counter: -1 idle, set to 20 on a click and counted down in Update; clicks are ignored
    /// while it is above zero.
    /// </summary>
    private int _choiceClickCooldown = -1;

    public GameObject inputAnimationPivot;
    public GameObject typeAnimationPivotNpc;
    public GameObject typeAnimationPivotPlayer;

    public Transform messagesContainer;
    public ScrollRect messagesScrollView;

    public GameObject playerMessagePrefab;
    public GameObject nonPlayerMessagePrefab;
    public GameObject systemMessagePrefab;
    public GameObject typeAnimationPrefab;

    public GameObject inputAnimationPrefab;

    public TextMeshProUGUI titleText;

    /// <summary>
    /// _inputBlockedBecausePlayerMessage holds a tap-to-continue wait open until UserInputProcessed
    /// or the next ShowMessage clears it.
    /// </summary>
    private CanvasGroup _thisCanvasGroup;
    private bool _inputBlockedBecausePlayerMessage = false;
    /// <summary>
    /// Estimated duration of the last message sent through PushMessage; PushMessageChoice does not
    /// update it.
    /// </summary>
    private float _lastPostMessageWaitTime = 0.0f;

    /// <summary>
    /// True while the message list is scrolled away from its rest position; every waiting coroutine
    /// pauses on it.
    /// </summary>
    private bool _isInScrollState = false;

    /// <summary>
    /// The tap-to-continue prompt currently on screen, or null; OnScroll hides and reshows it.
    /// </summary>
    private GameObject _inputAnimation;

    /// <summary>
    /// Set while ShowMessageCoroutine runs, so PushChoicesCoroutine waits for the current message
    /// before adding buttons.
    /// </summary>
    private bool _messageIsBeingShown = false;

    /// <summary>
    /// Starts fully transparent so nothing shows until one of the appear animations fades the
    /// canvas group in.
    /// </summary>
    private void Awake()
    {
        _thisCanvasGroup = this.gameObject.GetComponent<CanvasGroup>();
        _thisCanvasGroup.alpha = 0.0f;
    }

    /// <summary>
    /// Hooks scroll changes so scrolling away pauses message and choice animations; OnDestroy
    /// removes the listener.
    /// </summary>
    private void Start()
    {
        messagesScrollView.onValueChanged.AddListener(OnScroll);
    }

    /// <summary>
    /// The confirm and premium-success events are paired with unregistration in OnDisable, so the
    /// handlers only fire while the chat is enabled; the event name strings must match the
    /// dispatching side exactly.
    /// </summary>
    private void OnEnable()
    {
        messagesScrollView.scrollSensitivity = 100.0f;
        EventDispatcher.Instance.RegisterListener("OnStoryChoiceClickConfimed", OnStoryChoiceClickConfirmed);
        EventDispatcher.Instance.RegisterListener("OnBackendPremiumChoiceSuccess", HandleBackendPremiumChoiceSuccess);
    }

    private void OnDisable()
    {
        EventDispatcher.Instance.UnregisterHandler("OnStoryChoiceClickConfimed", OnStoryChoiceClickConfirmed);
        EventDispatcher.Instance.UnregisterHandler("OnBackendPremiumChoiceSuccess", HandleBackendPremiumChoiceSuccess);
    }

    /// <summary>
    /// The decision timer grows only while no choice has been picked; PushChoicesCoroutine resets
    /// it to zero when buttons appear. The cooldown counts one per frame, so after a click 20
    /// frames pass before it reaches 0 and clicks are accepted again.
    /// </summary>
    private void Update()
    {
        if (false == _choiceSelected)
        {
            SceneStoryManager.choiceDecisionTime += Time.deltaTime;
        }

        if (_choiceClickCooldown >= 0)
        {
            _choiceClickCooldown--;
        }
    }

    /// <summary>
    /// Uses the container's anchored y rather than the scroll value: anything outside plus or minus
    /// 0.5 counts as scrolled, so y = 12 enters scroll state, shows the pause pivot and hides the
    /// prompt, and y = 0.3 reverses both.
    /// </summary>
    private void OnScroll(Vector2 scrollPosition)
    {
        float currentYPosition = messagesContainer.GetComponent<RectTransform>().anchoredPosition.y;

        if (currentYPosition < -0.5f || currentYPosition > 0.5f)
        {
            _isInScrollState = true;
            if (!pausePivot.gameObject.activeSelf)
            {
                pausePivot.gameObject.SetActive(true);
            }

            if (null != _inputAnimation && _inputAnimation.activeSelf)
            {
                _inputAnimation.SetActive(false);
            }
        }
        else
        {
            _isInScrollState = false;
            if (pausePivot.gameObject.activeSelf)
            {
                pausePivot.gameObject.SetActive(false);
            }

            if (null != _inputAnimation && !_inputAnimation.activeSelf)
            {
                _inputAnimation.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Snaps the chat image to its screen-fitted scale, computed from a reference width of 822, and
    /// fades the canvas in over 0.35 times the base speed.
    /// </summary>
    public void AppearAnimation0()
    {
        chatImageRectTransform.localScale =
            NarrowScreenScaler.CalculateNewScaleUtil(new Vector3(1.0f, 1.0f, 1.0f), 822.0f, AspectRatioOverride.doNotOverride);

        _thisCanvasGroup.DOFade(1.0f, 0.35f * GameBalanceConfig.Instance.GetBaseSpeed());
    }

    /// <summary>
    /// Starts the image at 90% of its fitted scale and offset by (-50, 25), then tweens scale and
    /// position back, so the chat grows into place while fading in.
    /// </summary>
    public void AppearAnimation1()
    {
        _thisCanvasGroup.DOFade(1.0f, 0.35f * GameBalanceConfig.Instance.GetBaseSpeed());

        chatImageRectTransform.localScale =
            0.9f * NarrowScreenScaler.CalculateNewScaleUtil(new Vector3(1.0f, 1.0f, 1.0f), 822.0f, AspectRatioOverride.doNotOverride);

        LayoutHelper.ShiftAnchoredPosition(chatImageRectTransform, -50, 25);

        // DOScale gets only the x component of the fitted scale, applied uniformly to all axes.
        chatImageRectTransform.DOScale(NarrowScreenScaler.CalculateNewScaleUtil(new Vector3(1.0f, 1.0f, 1.0f), 822.0f, AspectRatioOverride.doNotOverride).x,
            0.35f * GameBalanceConfig.Instance.GetBaseSpeed());

        chatImageRectTransform.DOAnchorPos(chatImageRectTransform.anchoredPosition + new Vector2(50, -25),
            0.35f * GameBalanceConfig.Instance.GetBaseSpeed(), false);
    }

    /// <summary>
    /// Mirror of AppearAnimation1: fades out while shrinking to 90% and sliding by (50, -25) over
    /// the same duration.
    /// </summary>
    public void DisappearAnimation()
    {
        _thisCanvasGroup.DOFade(0.0f, 0.35f * GameBalanceConfig.Instance.GetBaseSpeed());

        chatImageRectTransform.DOScale(0.9f * NarrowScreenScaler.CalculateNewScaleUtil(new Vector3(1.0f, 1.0f, 1.0f), 822.0f, AspectRatioOverride.doNotOverride).x,
            0.35f * GameBalanceConfig.Instance.GetBaseSpeed());

        chatImageRectTransform.DOAnchorPos(chatImageRectTransform.anchoredPosition + new Vector2(50, -25),
            0.35f * GameBalanceConfig.Instance.GetBaseSpeed(), false);
    }

    public float GetLastPostMessageWaitTime()
    {
        return _lastPostMessageWaitTime;
    }

    public bool IsInScrollState()
    {
        return _isInScrollState;
    }

    /// <summary>
    /// Case-insensitive match against slow, normal and fast; any other text falls back to normal,
    /// and a null string throws on ToLowerInvariant.
    /// </summary>
    public static AnimationSpeed StringToChatMessageInputSpeed(string speed)
    {
        if (speed.ToLowerInvariant().Equals("slow"))
        {
            return AnimationSpeed.slow;
        }

        if (speed.ToLowerInvariant().Equals("normal"))
        {
            return AnimationSpeed.normal;
        }

        if (speed.ToLowerInvariant().Equals("fast"))
        {
            return AnimationSpeed.fast;
        }

        return AnimationSpeed.normal;
    }

    /// <summary>
    /// Replays saved history: each string is parsed and shown with timings and typing off, so no
    /// tap prompt, sound or delay is added, though each message still waits out any scroll or
    /// pause. _storySave is stored before the null check on chatMeta, so it is set even when the
    /// method logs and returns early.
    /// </summary>
    public void Initialize(List<string> messages, StoryChatMessage chatMeta, SaveStateSync storySave)
    {
        _storySave = storySave;

        if (null == chatMeta)
        {
            AppUtilities.DiscardNoticeJ("StoryChatManager.Initialize(), _chatMeta is null");
            return;
        }

        if (null != titleText)
        {
            // Both calls set the same fallback text on the title.
            titleText.SetText(chatMeta.GetFallbackText());
            titleText.text = chatMeta.GetFallbackText();
        }

        for (var i = 0; i < messages.Count; i++)
        {
            var message = new RewardSheetLoader();
            message.ParseNotifyQueue(messages[i]);
            ShowMessage(message, chatMeta, false, false);
        }
    }

    /// <summary>
    /// Returns the index unchanged, so choice i is read from position i of every Style list and
    /// maps to click handler i.
    /// </summary>
    private int ChoiceIndex(int index)
    {
        return index;
    }

    /// <summary>
    /// Shows the picked option as a timed message without the typing indicator and returns its
    /// estimated duration; _lastPostMessageWaitTime is left as it was.
    /// </summary>
    public float PushMessageChoice(StoryChoiceNode step, StoryChatMessage chatMeta, int choiceIndex)
    {
        return ShowMessage(step.BuildOptionLogEntry(chatMeta, choiceIndex), chatMeta, true, false);
    }

    /// <summary>
    /// Shows the step's next message with timings and the typing indicator, and stores the returned
    /// duration for GetLastPostMessageWaitTime.
    /// </summary>
    public float PushMessage(StoryChoiceNode step, StoryChatMessage chatMeta)
    {
        _lastPostMessageWaitTime = ShowMessage(step.BuildTimedLogEntry(chatMeta), chatMeta, true, true);
        return _lastPostMessageWaitTime;
    }

    /// <summary>
    /// Sets the block flag before the coroutine starts, so the prompt it spawns stays up until
    /// UserInputProcessed or a later ShowMessage clears the flag.
    /// </summary>
    public void PushMessageWaitForInput()
    {
        _inputBlockedBecausePlayerMessage = true;
        StartCoroutine(WaitForInputCoroutine());
    }

    public void UserInputProcessed()
    {
        _inputBlockedBecausePlayerMessage = false;
    }

    /// <summary>
    /// Starts the display coroutine by level (0 player bubble, 1 non-player bubble, 2 system
    /// message) and returns an estimated time without waiting. For levels 0 and 1 the estimate is
    /// 1.5 times the column width: width 2 at preset 1 gives 3 seconds, matching the typing wait
    /// plus the half-width pause after the bubble. Level 2 returns 1 times the preset. Without
    /// timings, or for an unknown level, it returns 0.
    /// </summary>
    private float ShowMessage(RewardSheetLoader message, StoryChatMessage chatMeta, bool enableTimings, bool enableTypeAnimation)
    {
        // Each call clears the block flag first, so a new message also releases any
        // tap-to-continue wait still running.
        _inputBlockedBecausePlayerMessage = false;

        if (message.Level == 0)
        {
            // Only a manual (non-automatic) timed player message holds for a tap; automatic chats
            // continue on their own.
            if (!chatMeta.IsAutomatic && enableTimings)
            {
                _inputBlockedBecausePlayerMessage = true;
            }

            StartCoroutine(ShowMessageCoroutine(message, chatMeta, enableTimings, enableTypeAnimation));

            if (enableTimings)
            {
                return (message.ComputeColumnWidth(chatMeta.Speed) + message.ComputeColumnWidth(chatMeta.Speed) / 2.0f) * AppManager.Instance.debugSettings.GetPresetValue1();
            }
            return 0.0f;
        }

        if (message.Level == 1)
        {
            StartCoroutine(ShowMessageCoroutine(message, chatMeta, enableTimings, enableTypeAnimation));

            if (enableTimings)
            {
                return (message.ComputeColumnWidth(chatMeta.Speed) + message.ComputeColumnWidth(chatMeta.Speed) / 2.0f) * AppManager.Instance.debugSettings.GetPresetValue1();
            }
            return 0.0f;
        }

        if (message.Level == 2)
        {
            StartCoroutine(ShowMessageCoroutine(message, chatMeta, enableTimings, enableTypeAnimation));

            if (enableTimings)
            {
                return 1.0f * AppManager.Instance.debugSettings.GetPresetValue1();
            }
            return 0.0f;
        }

        AppUtilities.DiscardNoticeJ("StoryChatManager.ShowMessage(), unsupported message type:" + message.Level.ToString());
        return 0.0f;
    }

    /// <summary>
    /// Displays one message once any scroll or pause ends, then keeps _messageIsBeingShown set
    /// until the bubble and its trailing delay are done. Every wait loop is rechecked after each
    /// timed step so no UI is added while the user is scrolled away or the story is paused.
    /// </summary>
    private IEnumerator ShowMessageCoroutine(RewardSheetLoader message, StoryChatMessage chatMeta, bool enableTimings, bool enableTypeAnimation)
    {
        _messageIsBeingShown = true;

        if (message.Level == 0)
        {
            // An active player message skips both the prompt and the typing indicator and only
            // waits 0.5 times the preset before its bubble.
            if (message.IsActive)
            {
                while (IsInScrollState() || SceneStoryManager.inkInterpretingIsPaused)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                yield return new WaitForSeconds(0.5f * AppManager.Instance.debugSettings.GetPresetValue1());
            }
            else if (!chatMeta.IsAutomatic && enableTimings)
            {
                while (IsInScrollState() || SceneStoryManager.inkInterpretingIsPaused)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                if (enableChatOffsetOnInput)
                {
                    messagesContainer.GetComponent<VerticalLayoutGroup>().padding.bottom = chateOffsetOnInput;
                    LayoutRebuilder.ForceRebuildLayoutImmediate(messagesContainer.GetComponent<RectTransform>());
                }

                // The prompt is tracked in _spawnedObjects so OnDestroy removes it even if this
                // coroutine never finishes.
                _inputAnimation = Instantiate(inputAnimationPrefab);
                _spawnedObjects.Add(_inputAnimation);
                _inputAnimation.transform.SetParent(inputAnimationPivot.transform, false);

                while (_inputBlockedBecausePlayerMessage || SceneStoryManager.inkInterpretingIsPaused)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                while (IsInScrollState() || SceneStoryManager.inkInterpretingIsPaused)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                // A short 0.1 second pause lets the fade start before the reference is dropped and
                // the padding reverted.
                _inputAnimation.GetComponent<TapToContinueManager>().FadeOut();
                yield return new WaitForSeconds(0.1f);

                _inputAnimation = null;

                if (enableChatOffsetOnInput)
                {
                    messagesContainer.GetComponent<VerticalLayoutGroup>().padding.bottom = chateOffsetRevertOnInput;
                    LayoutRebuilder.ForceRebuildLayoutImmediate(messagesContainer.GetComponent<RectTransform>());
                }
            }
            else if (enableTypeAnimation)
            {
                while (IsInScrollState() || SceneStoryManager.inkInterpretingIsPaused)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                foreach (Transform child in typeAnimationPivotPlayer.transform)
                {
                    child.gameObject.SetActive(false);
                }

                var typeAnimation = Instantiate(typeAnimationPrefab);
                _spawnedObjects.Add(typeAnimation);
                typeAnimationPivotPlayer.SetActive(true);
                typeAnimationPivotPlayer.transform.SetAsLastSibling();
                typeAnimation.transform.SetParent(typeAnimationPivotPlayer.transform, false);
                // A -1 x scale mirrors the indicator for the player side; the non-player branch
                // uses 1.
                typeAnimation.GetComponent<StoryChatDelayManager>().SetScaleX(-1);
                LayoutRebuilder.ForceRebuildLayoutImmediate(messagesContainer.GetComponent<RectTransform>());

                yield return new WaitForSeconds(message.ComputeColumnWidth(chatMeta.Speed) * AppManager.Instance.debugSettings.GetPresetValue1());

                while (IsInScrollState() || SceneStoryManager.inkInterpretingIsPaused)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                typeAnimation.GetComponent<StoryChatDelayManager>().FadeOut();
                yield return new WaitForSeconds(0.35f * AppManager.Instance.debugSettings.GetPresetValue1());

                while (IsInScrollState() || SceneStoryManager.inkInterpretingIsPaused)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                // The pivot is hidden before the bubble is added so the indicator and the bubble
                // never show together.
                typeAnimationPivotPlayer.SetActive(false);
                LayoutRebuilder.ForceRebuildLayoutImmediate(messagesContainer.GetComponent<RectTransform>());
                typeAnimation = null;
            }

            while (IsInScrollState() || SceneStoryManager.inkInterpretingIsPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }

            var playerMessage = Instantiate(playerMessagePrefab);
            _spawnedObjects.Add(playerMessage);
            playerMessage.transform.SetParent(messagesContainer.transform, false);
            playerMessage.GetComponent<StoryChatPlayerMessageManager>().Initialize(message, chatMeta, _storySave);
            LayoutRebuilder.ForceRebuildLayoutImmediate(messagesContainer.GetComponent<RectTransform>());

            if (enableTimings)
            {
                // The notification sound name has the preferred anthology's AssetIndex appended,
                // so each anthology can use its own clip.
                AudioManager.Instance.PlaySfx("sfxchatnotification" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), false);
                // Trailing half-width wait that keeps _messageIsBeingShown set and delays queued
                // choices; it is skipped without timings.
                yield return new WaitForSeconds(message.ComputeColumnWidth(chatMeta.Speed) / 2.0f * AppManager.Instance.debugSettings.GetPresetValue1());
            }
        }
        else if (message.Level == 1)
        {
            // Non-player messages use the same typing indicator sequence on their own pivot,
            // unmirrored, with no tap-to-continue option.
            if (enableTypeAnimation)
            {
                while (IsInScrollState() || SceneStoryManager.inkInterpretingIsPaused)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                foreach (Transform child in typeAnimationPivotNpc.transform)
                {
                    child.gameObject.SetActive(false);
                }

                var typeAnimation = Instantiate(typeAnimationPrefab);
                _spawnedObjects.Add(typeAnimation);
                typeAnimationPivotNpc.SetActive(true);
                typeAnimationPivotNpc.transform.SetAsLastSibling();
                typeAnimation.transform.SetParent(typeAnimationPivotNpc.transform, false);
                typeAnimation.GetComponent<StoryChatDelayManager>().SetScaleX(1);
                LayoutRebuilder.ForceRebuildLayoutImmediate(messagesContainer.GetComponent<RectTransform>());

                yield return new WaitForSeconds(message.ComputeColumnWidth(chatMeta.Speed) * AppManager.Instance.debugSettings.GetPresetValue1());

                while (IsInScrollState() || SceneStoryManager.inkInterpretingIsPaused)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                typeAnimation.GetComponent<StoryChatDelayManager>().FadeOut();
                yield return new WaitForSeconds(0.35f * AppManager.Instance.debugSettings.GetPresetValue1());

                while (IsInScrollState() || SceneStoryManager.inkInterpretingIsPaused)
                {
                    yield return new WaitForSeconds(0.1f);
                }

                typeAnimationPivotNpc.SetActive(false);
                LayoutRebuilder.ForceRebuildLayoutImmediate(messagesContainer.GetComponent<RectTransform>());
                typeAnimation = null;
            }

            while (IsInScrollState() || SceneStoryManager.inkInterpretingIsPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }

            var nonPlayerMessage = Instantiate(nonPlayerMessagePrefab);
            _spawnedObjects.Add(nonPlayerMessage);
            nonPlayerMessage.transform.SetParent(messagesContainer.transform, false);
            nonPlayerMessage.GetComponent<StoryChatNonPlayerMessageManager>().Initialize(message, chatMeta, _storySave);
            LayoutRebuilder.ForceRebuildLayoutImmediate(messagesContainer.GetComponent<RectTransform>());

            if (enableTimings)
            {
                AudioManager.Instance.PlaySfx("sfxchatnotification" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), false);
                yield return new WaitForSeconds(message.ComputeColumnWidth(chatMeta.Speed) / 2.0f * AppManager.Instance.debugSettings.GetPresetValue1());
            }
        }
        else if (message.Level == 2)
        {
            while (IsInScrollState() || SceneStoryManager.inkInterpretingIsPaused)
            {
                yield return new WaitForSeconds(0.1f);
            }

            if (enableTimings)
            {
                yield return new WaitForSeconds(0.5f * AppManager.Instance.debugSettings.GetPresetValue1());
            }

            var systemMessage = Instantiate(systemMessagePrefab);
            _spawnedObjects.Add(systemMessage);
            systemMessage.transform.SetParent(messagesContainer.transform, false);
            systemMessage.GetComponent<StoryChatSystemMessageManager>().Initialize(message, chatMeta);
            LayoutRebuilder.ForceRebuildLayoutImmediate(messagesContainer.GetComponent<RectTransform>());

            if (enableTimings)
            {
                AudioManager.Instance.PlaySfx("sfxchatnotification" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), false);
                yield return new WaitForSeconds(0.5f * AppManager.Instance.debugSettings.GetPresetValue1());
            }
        }
        else
        {
            AppUtilities.DiscardNoticeJ("StoryChatManager.ShowMessageCoroutine(), unsupported message type:" + message.Level.ToString());
        }

        // Reached only when the coroutine runs to its end, so a coroutine stopped mid-way leaves
        // the flag set.
        _messageIsBeingShown = false;
    }

    /// <summary>
    /// Standalone tap-to-continue sequence used by PushMessageWaitForInput, following the same
    /// steps as the manual branch of ShowMessageCoroutine.
    /// </summary>
    private IEnumerator WaitForInputCoroutine()
    {
        while (IsInScrollState() || SceneStoryManager.inkInterpretingIsPaused)
        {
            yield return new WaitForSeconds(0.1f);
        }

        if (enableChatOffsetOnInput)
        {
            messagesContainer.GetComponent<VerticalLayoutGroup>().padding.bottom = chateOffsetOnInput;
            LayoutRebuilder.ForceRebuildLayoutImmediate(messagesContainer.GetComponent<RectTransform>());
        }

        _inputAnimation = Instantiate(inputAnimationPrefab);
        _spawnedObjects.Add(_inputAnimation);
        _inputAnimation.transform.SetParent(inputAnimationPivot.transform, false);

        while (_inputBlockedBecausePlayerMessage || SceneStoryManager.inkInterpretingIsPaused)
        {
            yield return new WaitForSeconds(0.1f);
        }

        while (IsInScrollState() || SceneStoryManager.inkInterpretingIsPaused)
        {
            yield return new WaitForSeconds(0.1f);
        }

        _inputAnimation.GetComponent<TapToContinueManager>().FadeOut();
        yield return new WaitForSeconds(0.1f);

        _inputAnimation = null;

        if (enableChatOffsetOnInput)
        {
            messagesContainer.GetComponent<VerticalLayoutGroup>().padding.bottom = chateOffsetRevertOnInput;
            LayoutRebuilder.ForceRebuildLayoutImmediate(messagesContainer.GetComponent<RectTransform>());
        }
    }

    /// <summary>
    /// Builds the choice buttons asynchronously; they appear only after any current message, scroll
    /// or pause has ended.
    /// </summary>
    public void PushChoices(StoryChoiceNode step, SaveStateSync storySave, KeyedInt[] stats)
    {
        StartCoroutine(PushChoicesCoroutine(step, storySave, stats));
    }

    /// <summary>
    /// Creates an empty RectTransform of the given height under parent and records it in
    /// _addedPivots so ClearChoices destroys it; a null parent or a space of zero or less adds
    /// nothing.
    /// </summary>
    private void AddVerticalSpace(Transform parent, int space)
    {
        if (null == parent || space <= 0)
        {
            return;
        }

        var spacer = new GameObject();
        var spacerRectTransform = spacer.AddComponent<RectTransform>();
        LayoutHelper.SetHeight(spacerRectTransform, space);
        LayoutHelper.RectSizeSetter(spacerRectTransform, space);

        spacer.transform.SetParent(parent, false);
        _addedPivots.Add(spacer);
    }

    /// <summary>
    /// Builds one choice set in three passes: it reconciles the Style lists with the choice count,
    /// creates at most one stat header and one premium header, then creates one button per choice
    /// not yet ready, picking the prefab by cost or stat. Buttons go into _choicePivots and are
    /// faded in together once the loop finishes.
    /// </summary>
    private IEnumerator PushChoicesCoroutine(StoryChoiceNode step, SaveStateSync storySave, KeyedInt[] stats)
    {
        while (IsInScrollState() || _messageIsBeingShown || SceneStoryManager.inkInterpretingIsPaused)
        {
            yield return new WaitForSeconds(0.1f);
        }

        _step = step;
        _storySave = storySave;

        // With the dynamic flag, surplus cost entries are trimmed from the end, so 5 costs for 3
        // choices trims 2. Otherwise a count mismatch removes entries using the save's CME list,
        // the same list OnStoryChoiceClickConfirmed appends to; a failure there is logged and
        // building continues.
        if (null != _step.Style)
        {
            if (_step.Style.flags3.Contains("dynamic"))
            {
                if (_step.Style.costs.Count > _step.choices.Count)
                {
                    _step.Style.TrimChoicesFromEndLogged(_step.Style.costs.Count - _step.choices.Count);
                }
            }
            else
            {
                try
                {
                    if (_step.Style.HasCountMismatch(_step.choices.Count))
                    {
                        _step.Style.RemovePlusEntries(storySave.Data.GetCmeEntries());
                    }
                }
                catch (Exception e)
                {
                    AppUtilities.LogExceptionWithPrefix(e);
                }
            }
        }

        // If any Style choice classifies as the bulk tier, every choice index is listed in its
        // natural order and the paid-first ordering below is skipped.
        if (null != _step.Style)
        {
            for (var i = 0; i < _step.Style.choices.Count; i++)
            {
                if (_step.Style.choices[i].ClassifyAccess() == ProductTier.bulk)
                {
                    for (var j = 0; j < _step.choices.Count; j++)
                    {
                        _showedStatsIndexList.Add(j);
                    }
                    break;
                }
            }
        }

        // Two passes list paid choices first, then all others. Example: costs [0,5,0] and stats
        // [0,0,3] give [1] on the first pass and [0,2] on the second, so the list is [1,0,2]. A
        // positive cost beats a positive stat for the same index.
        if (_showedStatsIndexList.Count == 0)
        {
            for (var j = 0; j < 2; j++)
            {
                for (var i = 0; i < _step.choices.Count; i++)
                {
                    var assetToShowType = 0;

                    if (null != _step.Style)
                    {
                        if (i < _step.Style.costs.Count && _step.Style.costs[i] > 0)
                        {
                            assetToShowType = 1;
                        }
                        else if (i < _step.Style.stats.Count && _step.Style.stats[i] > 0)
                        {
                            assetToShowType = 2;
                        }
                    }

                    if ((j == 0 && assetToShowType == 1) ||
                        (j != 0 && assetToShowType != 1))
                    {
                        _showedStatsIndexList.Add(i);
                    }
                }
            }
        }

        // Header pass: the first stat-gated choice creates the stat header for its StatKind, and
        // the first unpurchased paid choice creates the premium header. Unlike the ordering pass,
        // it requires Style.category to be 0, so other categories build only standard buttons.
        // Exceptions are logged so button creation still runs.
        try
        {
            for (var i = 0; i < _step.choices.Count; i++)
            {
                if (false == _step.choices[i].IsReady)
                {
                    var assetToShowType = 0;

                    if ((null != _step.Style) && _step.Style.category == 0)
                    {
                        if (ChoiceIndex(i) < _step.Style.costs.Count && _step.Style.costs[ChoiceIndex(i)] > 0)
                        {
                            assetToShowType = 1;
                        }
                        else if (ChoiceIndex(i) < _step.Style.stats.Count && _step.Style.stats[ChoiceIndex(i)] > 0)
                        {
                            assetToShowType = 2;
                        }
                    }

                    if (assetToShowType == 2)
                    {
                        try
                        {
                            if (null == _statInfo)
                            {
                                choicesPivot.SetActive(true);
                                choicesPivot.transform.SetAsLastSibling();

                                AddVerticalSpace(choicesPivot.transform, verticalSpaceToAddBeforeStatInfo);

                                // The StatKind selects the header prefab, and its integer value
                                // indexes the stats array to read the player's current value for
                                // that kind.
                                switch (_step.Style.statTypes[ChoiceIndex(i)])
                                {
                                    case StatKind.stat0: _statInfo = Instantiate(stat0InfoPrefab); break;
                                    case StatKind.stat1: _statInfo = Instantiate(stat1InfoPrefab); break;
                                    case StatKind.stat2: _statInfo = Instantiate(stat2InfoPrefab); break;
                                    case StatKind.stat3: _statInfo = Instantiate(stat3InfoPrefab); break;
                                    case StatKind.stat4: _statInfo = Instantiate(stat4InfoPrefab); break;
                                    case StatKind.stat5: _statInfo = Instantiate(stat5InfoPrefab); break;
                                    case StatKind.stat6: _statInfo = Instantiate(stat6InfoPrefab); break;
                                }
                                _statInfo.transform.SetParent(choicesPivot.transform, false);

                                _statInfo.GetComponent<StatPointInfoManager>().Initialize(_step.Style.statTypes[ChoiceIndex(i)], stats[(int)_step.Style.statTypes[ChoiceIndex(i)]].GetValue());

                                try
                                {
                                    // The hidestatinfo flag keeps the header and its spacers but
                                    // hides the header itself.
                                    if (_step.Style.flags3.Contains("hidestatinfo"))
                                    {
                                        _statInfo.SetActive(false);
                                    }
                                }
                                catch (Exception e)
                                {
                                    AppUtilities.LogExceptionWithPrefix(e);
                                }

                                AddVerticalSpace(choicesPivot.transform, verticalSpaceToAddAfterStatInfo);
                            }
                        }
                        catch (Exception e)
                        {
                            AppUtilities.LogExceptionWithPrefix(e);
                        }
                    }
                    else
                    {
                        // Already-purchased paid choices create no premium header; it is only for
                        // choices the player still has to pay for.
                        if (assetToShowType == 1 && null == _premiumInfo &&
                            false == SceneStoryManager.ArePremiumChoicesPurchased(_step.Style.choices[ChoiceIndex(i)],
                            _step.Style.hasAvatarAsset, _step.Style.ignoredEventId))
                        {
                            choicesPivot.SetActive(true);
                            choicesPivot.transform.SetAsLastSibling();

                            AddVerticalSpace(choicesPivot.transform, verticalSpaceToAddBeforeGemsInfo);

                            _premiumInfo = Instantiate(premiumInfoPrefab);
                            _premiumInfo.transform.SetParent(choicesPivot.transform, false);
                            _premiumInfo.GetComponent<StoryCurrencyInfoManager>().Initialize("OnStoryCurrencyInfoClick");

                            AddVerticalSpace(choicesPivot.transform, verticalSpaceToAddAfterGemsInfo);
                        }
                    }
                }
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }

        // adPlayedLast stays -1 unless StoryStep3.ResetCount is exactly 1, and is passed unchanged
        // to every button's Initialize.
        var adPlayedLast = -1;

        if (StoryStep3.ResetCount == 1)
        {
            adPlayedLast = 520;
        }

        for (var i = 0; i < _step.choices.Count; i++)
        {
            if (false == _step.choices[i].IsReady)
            {
                GameObject choice = null;

                var assetToShowType = 0;

                if (null != _step.Style && _step.Style.category == 0)
                {
                    if (ChoiceIndex(i) < _step.Style.costs.Count && _step.Style.costs[ChoiceIndex(i)] > 0)
                    {
                        assetToShowType = 1;
                    }
                    else if (ChoiceIndex(i) < _step.Style.stats.Count && _step.Style.stats[ChoiceIndex(i)] > 0)
                    {
                        assetToShowType = 2;
                    }
                }

                // A stat-gated button gets the required stat amount and the player's current value
                // for that StatKind. Layout is rebuilt for both the pivot and the message list
                // after each button so the scroll content height stays current.
                if (assetToShowType == 2)
                {
                    switch (_step.Style.statTypes[ChoiceIndex(i)])
                    {
                        case StatKind.stat0: choice = Instantiate(choiceStat0Prefab); break;
                        case StatKind.stat1: choice = Instantiate(choiceStat1Prefab); break;
                        case StatKind.stat2: choice = Instantiate(choiceStat2Prefab); break;
                        case StatKind.stat3: choice = Instantiate(choiceStat3Prefab); break;
                        case StatKind.stat4: choice = Instantiate(choiceStat4Prefab); break;
                        case StatKind.stat5: choice = Instantiate(choiceStat5Prefab); break;
                        case StatKind.stat6: choice = Instantiate(choiceStat6Prefab); break;
                    }

                    choicesPivot.SetActive(true);
                    choicesPivot.transform.SetAsLastSibling();

                    choice.transform.SetParent(choicesPivot.transform, false);
                    choice.GetComponent<ChoiceStatManager>().Initialize(_step.choices[ChoiceIndex(i)], _step.Style.stats[ChoiceIndex(i)], stats[(int)_step.Style.statTypes[ChoiceIndex(i)]].GetValue(), adPlayedLast);

                    LayoutRebuilder.ForceRebuildLayoutImmediate(choicesPivot.GetComponent<RectTransform>());
                    LayoutRebuilder.ForceRebuildLayoutImmediate(messagesContainer.GetComponent<RectTransform>());
                }
                else if (assetToShowType == 1)
                {
                    choicesPivot.SetActive(true);
                    choicesPivot.transform.SetAsLastSibling();

                    choice = Instantiate(choicePremiumPrefab);
                    choice.transform.SetParent(choicesPivot.transform, false);

                    // Purchased choices are shown with cost 0 and no tip. Otherwise the tip flag
                    // is true only when completed flag 0 is unset and FirstTypeGained covers the
                    // cost: cost 5 with 7 gained gives true, with 3 gained gives false.
                    if (SceneStoryManager.ArePremiumChoicesPurchased(_step.Style.choices[ChoiceIndex(i)],
                            _step.Style.hasAvatarAsset, _step.Style.ignoredEventId))
                    {
                        choice.GetComponent<ChoicePremiumManager>().Initialize(_step.choices[ChoiceIndex(i)], 0,
                            adPlayedLast, false);
                    }
                    else
                    {
                        choice.GetComponent<ChoicePremiumManager>().Initialize(_step.choices[ChoiceIndex(i)], _step.Style.costs[ChoiceIndex(i)],
                        adPlayedLast, (false == Account.Current.IsCompletedFlagSet(0)) && !(Account.Current.FirstTypeGained.GetValue() < _step.Style.costs[ChoiceIndex(i)]));
                    }

                    // SwitchCost receives whether the choice qualifies as ad-based, from its Style
                    // entry and cost string.
                    choice.GetComponent<ChoicePremiumManager>().SwitchCost(SceneStoryManager.QualifiesAsAdBasedChoice(_step.Style.choices[ChoiceIndex(i)], _step.Style.costStrings[ChoiceIndex(i)],
                        _step.Style.hasAvatarAsset));
                    _choices.Add(choice);

                    LayoutRebuilder.ForceRebuildLayoutImmediate(choicesPivot.GetComponent<RectTransform>());
                    LayoutRebuilder.ForceRebuildLayoutImmediate(messagesContainer.GetComponent<RectTransform>());
                }
                else
                {
                    // Records the lowest index that received a standard button.
                    if (_firstFreeChoiceIndex < 0)
                    {
                        _firstFreeChoiceIndex = i;
                    }

                    choicesPivot.SetActive(true);
                    choicesPivot.transform.SetAsLastSibling();

                    choice = Instantiate(choiceStandardPrefab);
                    choice.transform.SetParent(choicesPivot.transform, false);

                    choice.GetComponent<ChoiceStandardManager>().Initialize(_step.choices[ChoiceIndex(i)], adPlayedLast);

                    LayoutRebuilder.ForceRebuildLayoutImmediate(choicesPivot.GetComponent<RectTransform>());
                    LayoutRebuilder.ForceRebuildLayoutImmediate(messagesContainer.GetComponent<RectTransform>());
                }

                var button = choice.GetComponent<Button>();

                // Handlers exist for indices 0 to 5; each forwards its own fixed index to the
                // step.
                if (ChoiceIndex(i) == 0)
                {
                    button.onClick.AddListener(OnChoice0Click);
                }
                else if (ChoiceIndex(i) == 1)
                {
                    button.onClick.AddListener(OnChoice1Click);
                }
                else if (ChoiceIndex(i) == 2)
                {
                    button.onClick.AddListener(OnChoice2Click);
                }
                else if (ChoiceIndex(i) == 3)
                {
                    button.onClick.AddListener(OnChoice3Click);
                }
                else if (ChoiceIndex(i) == 4)
                {
                    button.onClick.AddListener(OnChoice4Click);
                }
                else if (ChoiceIndex(i) == 5)
                {
                    button.onClick.AddListener(OnChoice5Click);
                }
                _choicePivots.Add(choice);
            }
        }

        // The decision timer restarts only when at least one button was built.
        if (_choicePivots.Count > 0)
        {
            SceneStoryManager.choiceDecisionTime = 0.0f;
            StartCoroutine(FadeInChoicesCoroutine());
        }

        try
        {
            // AnimationPress gets choicesScaleCoefficient as its resting scale so press animations
            // return to the same size the fade-in tweens to.
            for (var i = 0; i < _choicePivots.Count; i++)
            {
                if (null != _choicePivots[i])
                {
                    var abp = _choicePivots[i].GetComponent<AnimationPress>();
                    if (null != abp)
                    {
                        abp.SetOriginalScaleCoefficient(choicesScaleCoefficient);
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
    /// Hides every button first, then reveals them one by one: each waits buttonWaitInLine times
    /// the speed factor, fades in, and grows from 0.95 to choicesScaleCoefficient with an OutBack
    /// ease. With three buttons and factor 1 the third starts after 0.15 seconds.
    /// </summary>
    private IEnumerator FadeInChoicesCoroutine()
    {
        for (var i = 0; i < _choicePivots.Count; i++)
        {
            _choicePivots[i].GetComponent<CanvasGroup>().alpha = 0.0f;
        }

        for (var i = 0; i < _choicePivots.Count; i++)
        {
            yield return new WaitForSeconds(buttonWaitInLine * GameBalanceConfig.Instance.GetSpeedFactor2());

            _choicePivots[i].GetComponent<CanvasGroup>().DOFade(1.0f, buttonFadeInTime * GameBalanceConfig.Instance.GetCachedFloat1());

            var choiceRectTransform = _choicePivots[i].GetComponent<RectTransform>();
            LayoutHelper.SetLocalScale(choiceRectTransform, 0.95f, 0.95f, 0.95f);
            choiceRectTransform.DOScale(choicesScaleCoefficient, buttonFadeInTime * GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// Fades and shrinks the buttons to 0.95 in the same staggered order, then waits one more fade
    /// length so the last tween can finish before ClearChoices destroys the objects.
    /// </summary>
    private IEnumerator FadeOutChoicesCoroutine()
    {
        for (var i = 0; i < _choicePivots.Count; i++)
        {
            yield return new WaitForSeconds(buttonWaitInLine * GameBalanceConfig.Instance.GetSpeedFactor2());

            _choicePivots[i].GetComponent<CanvasGroup>().DOFade(0.0f, buttonFadeInTime * GameBalanceConfig.Instance.GetCachedFloat1());
            _choicePivots[i].GetComponent<RectTransform>().DOScale(new Vector3(0.95f, 0.95f, 0.95f), buttonFadeInTime * GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutBack);
        }

        yield return new WaitForSeconds(buttonFadeInTime * GameBalanceConfig.Instance.GetCachedFloat1());

        ClearChoices();
    }

    /// <summary>
    /// Records the chosen step as the CME entry prefix plus "+" plus the step index (prefix P at
    /// step 3 gives P+3) when a save and a non-empty prefix exist, then starts the fade-out. Errors
    /// in recording are logged and do not stop the fade-out.
    /// </summary>
    private void OnStoryChoiceClickConfirmed()
    {
        try
        {
            if (null != _storySave && null != _step.Style && null != _step.Style.chmtPrefix && _step.Style.chmtPrefix.Length > 0)
            {
                _storySave.Data.AddCmeEntry(_step.Style.chmtPrefix + "+" + _step.GetStepIndex().ToString());
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }

        StartCoroutine(FadeOutChoicesCoroutine());
    }

    /// <summary>
    /// Runs once per account: the first backend success sets completed flag 0 and hides the tip on
    /// every premium button; once the flag is set the handler does nothing.
    /// </summary>
    private void HandleBackendPremiumChoiceSuccess()
    {
        if (false == Account.Current.IsCompletedFlagSet(0))
        {
            Account.Current.SetFlagBit(0);

            for (var i = 0; i < _choices.Count; i++)
            {
                _choices[i].GetComponent<ChoicePremiumManager>().HideTip();
            }
        }
    }

    /// <summary>
    /// Ignored when the step is not waiting for input or during the 20-frame cooldown. Otherwise it
    /// stops the decision timer, silences the timeout warning sounds under all three names, reports
    /// the index to the step and dispatches OnStoryChoiceClick.
    /// </summary>
    private void OnChoice0Click()
    {
        if (false == _step.WaitsForInput() || _choiceClickCooldown > 0) { return; }

        _choiceSelected = true;
        _choiceClickCooldown = 20;

        AudioManager.Instance.KillSfx("timeoutwarning", 1.0f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1.0f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1.0f);

        _step.OnUpdate(0);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0.0f);
    }

    /// <summary>
    /// Same as OnChoice0Click for index 1.
    /// </summary>
    private void OnChoice1Click()
    {
        if (false == _step.WaitsForInput() || _choiceClickCooldown > 0) { return; }

        _choiceSelected = true;
        _choiceClickCooldown = 20;

        AudioManager.Instance.KillSfx("timeoutwarning", 1.0f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1.0f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1.0f);

        _step.OnUpdate(1);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0.0f);
    }

    /// <summary>
    /// Same as OnChoice0Click for index 2.
    /// </summary>
    private void OnChoice2Click()
    {
        if (false == _step.WaitsForInput() || _choiceClickCooldown > 0) { return; }

        _choiceSelected = true;
        _choiceClickCooldown = 20;

        AudioManager.Instance.KillSfx("timeoutwarning", 1.0f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1.0f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1.0f);

        _step.OnUpdate(2);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0.0f);
    }

    /// <summary>
    /// Same as OnChoice0Click for index 3.
    /// </summary>
    private void OnChoice3Click()
    {
        if (false == _step.WaitsForInput() || _choiceClickCooldown > 0) { return; }

        _choiceSelected = true;
        _choiceClickCooldown = 20;

        AudioManager.Instance.KillSfx("timeoutwarning", 1.0f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1.0f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1.0f);

        _step.OnUpdate(3);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0.0f);
    }

    /// <summary>
    /// Same as OnChoice0Click for index 4.
    /// </summary>
    private void OnChoice4Click()
    {
        if (false == _step.WaitsForInput() || _choiceClickCooldown > 0) { return; }

        _choiceSelected = true;
        _choiceClickCooldown = 20;

        AudioManager.Instance.KillSfx("timeoutwarning", 1.0f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1.0f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1.0f);

        _step.OnUpdate(4);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0.0f);
    }

    /// <summary>
    /// Same as OnChoice0Click for index 5.
    /// </summary>
    private void OnChoice5Click()
    {
        if (false == _step.WaitsForInput() || _choiceClickCooldown > 0) { return; }

        _choiceSelected = true;
        _choiceClickCooldown = 20;

        AudioManager.Instance.KillSfx("timeoutwarning", 1.0f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1.0f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1.0f);

        _step.OnUpdate(5);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0.0f);
    }

    /// <summary>
    /// Tears down the current choice set and resets all per-set state, so the next PushChoices
    /// starts from a clean slate. The pivot is hidden and the layout rebuilt first so the message
    /// list shrinks back before the objects are destroyed.
    /// </summary>
    private void ClearChoices()
    {
        choicesPivot.SetActive(false);
        LayoutRebuilder.ForceRebuildLayoutImmediate(messagesContainer.GetComponent<RectTransform>());

        for (var i = 0; i < _choicePivots.Count; i++)
        {
            // Listeners are removed and fade tweens killed before Destroy so no handler or tween
            // touches a destroyed button.
            _choicePivots[i].GetComponent<Button>().onClick.RemoveAllListeners();
            _choicePivots[i].GetComponent<CanvasGroup>().DOKill();
            Destroy(_choicePivots[i]);
        }

        _choicePivots.Clear();
        _choices.Clear();

        if (null != _premiumInfo)
        {
            Destroy(_premiumInfo);
        }
        _premiumInfo = null;

        if (null != _statInfo)
        {
            Destroy(_statInfo);
        }
        _statInfo = null;

        for (var i = 0; i < _addedPivots.Count; i++)
        {
            if (null != _addedPivots[i])
            {
                Destroy(_addedPivots[i]);
            }
        }

        _addedPivots.Clear();

        // Resetting the cooldown to -1 and _choiceSelected to false restarts the decision timer in
        // Update.
        _firstFreeChoiceIndex = -1;
        _showedStatsIndexList = new List<int>();
        _choiceClickCooldown = -1;
        _choiceSelected = false;
    }

    /// <summary>
    /// Clears the choice objects, then kills tweens on and destroys every spawned message object;
    /// each of them is expected to carry a CanvasGroup. The chat's own tweens are killed and the
    /// scroll listener added in Start is removed.
    /// </summary>
    private void OnDestroy()
    {
        _inputAnimation = null;

        ClearChoices();

        for (var i = 0; i < _spawnedObjects.Count; i++)
        {
            _spawnedObjects[i].GetComponent<CanvasGroup>().DOKill();
            Destroy(_spawnedObjects[i]);
        }
        _spawnedObjects.Clear();

        _thisCanvasGroup.DOKill();

        chatImageRectTransform.DOKill();

        messagesScrollView.onValueChanged.RemoveListener(OnScroll);
    }
}
