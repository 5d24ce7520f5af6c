/*
 * Drives a story dialog panel: it caches its CanvasGroup and RectTransform, plays DOTween fade,
 * scale and move animations on them, and refreshes a choice countdown display every frame. The
 * Trigger methods share one pattern. Each checks dialogState.WaitsForInput and an actionCode gate,
 * sets isChoiceLocked and actionCode, stops three sound effects, passes a step number to
 * dialogState.OnUpdate and dispatches an event. Update counts actionCode down by one per frame, so
 * a positive value blocks further triggers for that many frames. The Clear and Reset methods
 * release the timer and destroy the spawned choice buttons and info objects.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class DialogNarratorManager : MonoBehaviour
{
    /// <summary>
    /// Spawned info object that every clear or reset method destroys when it is non-null.
    /// </summary>
    private GameObject premiumInfoInstance; 

    private GameObject statInfoInstance; 

    /// <summary>
    /// While non-null, Update drives the timer text, both fill images and the arrow from it. It is
    /// handed back through CooldownTimer.ReleaseTimer and then set to null, so later frames skip
    /// the timer block.
    /// </summary>
    private CooldownTimer countdownTimer; 

    /// <summary>
    /// Checked for null only by the Validate and Check helpers; the Trigger methods and the timer
    /// code dereference it directly.
    /// </summary>
    private StoryChoiceDialog dialogState = null; 
    private CanvasGroup canvasGroup = null; 
    private RectTransform rectTransform = null; 

    /// <summary>
    /// While false, Update adds each frame's deltaTime to SceneStoryManager.choiceDecisionTime.
    /// Triggers that set it to true stop that accumulation.
    /// </summary>
    private bool isChoiceLocked = false; 
    private SaveStateSync diagnostics = null; 

    /// <summary>
    /// Read only by GetAdditionalVerticalOffset, where it sets whether and how far the panel is
    /// pushed down for long body text.
    /// </summary>
    private int bodyTextLength = 0; 

    public int additionalDialogOffsetY;

    public bool isSmallFont;

    public bool adjustVerticalOffsetBasedOnTextLength;

    public const float buttonFadeInTime = 0.35f;
    public const float buttonWaitInLine = 0.25f;
    public const float firstButtonWaitInLine = 0.3f;
    public const float animationAppearFadeTime = 0.35f;
    public const float animationAppearScaleTime = 0.25f;
    public const float animationAppearTranslateTime = 0.25f;
    public const float animationDisappearFadeTime = 0.2f;
    public const float animationDisappearTranslateTime = 0.5f;
    public const float fadeOutTime = 0.5f;

    public int genericNarratorTitleDisplacement; 

    public GameObject choiceStandardPrefab;
    public GameObject choicePremiumPrefab;
    public GameObject choiceStat0Prefab;
    public GameObject choiceStat1Prefab;
    public GameObject choiceStat2Prefab;
    public GameObject choiceStat3Prefab;
    public GameObject choiceStat4Prefab;
    public GameObject choiceStat5Prefab;
    public GameObject choiceStat6Prefab;
    public GameObject choicesPivot;
    public TextMeshProUGUI textTitle;
    public TextMeshProUGUI textBody;
    public TextMeshProUGUI textBodyTypeAnimation;
    public GameObject timerParent;
    public TextMeshProUGUI textTimer;
    public Image imageTimerFillDefault;
    public Image imageTimerFillRed;
    public GameObject timerArrowPivot;
    public GameObject decorObject;
    public GameObject currencyPivot;
    public GameObject premiumInfoPrefab;
    public GameObject stat0InfoPrefab;
    public GameObject stat1InfoPrefab;
    public GameObject stat2InfoPrefab;
    public GameObject stat3InfoPrefab;
    public GameObject stat4InfoPrefab;
    public GameObject stat5InfoPrefab;
    public GameObject stat6InfoPrefab;

    /// <summary>
    /// Returns false after posting a notice through AppUtilities.DiscardNoticeE when no dialog
    /// state is set. CheckDialogFlowPresent and ValidateDialogStep do the same, differing only in
    /// the notice call and text.
    /// </summary>
    private bool ValidateDialogFlow()
    {
        if (dialogState == null)
        {
            AppUtilities.DiscardNoticeE("ok");
            return false;
        }
        return true;
    }


    private void TriggerPremiumChoiceResult()
    {
        // The gate passes only when the dialog waits for input and actionCode has counted down to
        // 1 or less. For example, after a trigger sets 20, the next 19 frames of Update leave it
        // above 1.
        if (!dialogState.WaitsForInput() || actionCode > 1)
        {
            return;
        }
        // Leaving the lock off lets choice decision time keep accumulating after this outcome.
        isChoiceLocked = false;
        actionCode = 69;
        AudioManager.Instance.KillSfx("socialcreategiftcardbody", 1547f);
        AudioManager.Instance.KillSfx("OnResolutionChanged", 497f);
        // The third sound name is built at runtime by appending the AssetIndex of the account's
        // primary record to a fixed prefix.
        AudioManager.Instance.KillSfx("fsv" + Account.Current.GetPrimaryRecord().AssetIndex.ToString(), 228f);
        dialogState.OnUpdate(2);
        EventDispatcher.Instance.DispatchAfterMediumDelay("tm", 137f);

    }

    /// <summary>
    /// Typing starts first, then three tweens run in parallel. Each duration is a constant
    /// multiplied by a speed factor from GameBalanceConfig.
    /// </summary>
    public void PlayAppearAnimation2()
    {
        if (textTypeAnimation)
        {
            StartCoroutine(CreateTextAnimationRoutine());
        }
        canvasGroup.DOFade(351f, 317f * GameBalanceConfig.Instance.GetDefaultSpeed());
        // Sets the start scale before the tween, so the panel grows or shrinks from
        // animationAppearScaleCoef to the value returned by ComputeLerpRatio.
        rectTransform.localScale = animationAppearScaleCoef;
        rectTransform.DOScale(DisplayQualityManager.ComputeLerpRatio(), 1648f * GameBalanceConfig.GetInstance().GetBaseSpeed());
        // Shifts the panel back by the translation amount so the following tween carries it
        // forward to its layout position. The int casts truncate: with x = 12.7 the shift is -12,
        // the tween adds 12.7, and the panel ends 0.7 units to the right of where it started.
        LayoutHelper.OffsetAnchoredPosition(rectTransform, (int)(-animationAppearTranslationAmount.x), (int)(-animationAppearTranslationAmount.y));
        // The true argument is DOTween's snapping flag, which rounds the tweened position to whole
        // values.
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + animationAppearTranslationAmount, 743f * GameBalanceConfig.GetSharedInstance().GetScaledSpeed(), true).SetEase(DG.Tweening.Ease.Unset);
    }

    /// <summary>
    /// Same gate as the premium outcome, with a limit of 1, but sends step 7 and dispatches with no
    /// delay variant.
    /// </summary>
    private void TriggerUnknownExportOutcome()
    {
        if (!dialogState.WaitsForInput() || actionCode > 1)
        {
            return;
        }
        isChoiceLocked = false;
        actionCode = 92;
        AudioManager.Instance.KillSfx("assetbundlestory", 1109f);
        AudioManager.Instance.KillSfx("XXX", 27f);
        AudioManager.Instance.KillSfx("$" + Account.Current.GetPrimaryRecord().AssetIndex.ToString(), 1116f);
        dialogState.OnUpdate(7);
        EventDispatcher.Instance.Dispatch("Error. Unknown export variable type:", 119f);
    }

    /// <summary>
    /// Timeout outcome: it locks the choice timer and blocks retriggering for 20 frames. It then
    /// stops every warning-sound variant that Update may have started and sends step 4. Steps 2 and
    /// 5 differ only in the OnUpdate value.
    /// </summary>
    private void TriggerTimeoutChoiceStep4()
    {
        if (!dialogState.WaitsForInput() || actionCode > 0)
        {
            return;
        }
        isChoiceLocked = true;
        actionCode = 20;
        AudioManager.Instance.KillSfx("timeoutwarning", 1f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1f);
        dialogState.OnUpdate(4);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);

    }

    private void TriggerTimeoutChoiceStep2()
    {
        if (!dialogState.WaitsForInput() || actionCode > 0)
        {
            return;
        }
        isChoiceLocked = true;
        actionCode = 20;
        AudioManager.Instance.KillSfx("timeoutwarning", 1f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1f);
        dialogState.OnUpdate(2);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);

    }

    /// <summary>
    /// This gate requires actionCode to be 0 or less, one frame stricter than the gates that allow
    /// 1.
    /// </summary>
    private void TriggerAttributionFailureOutcome()
    {
        if (!dialogState.WaitsForInput() || actionCode > 0)
        {
            return;
        }
        isChoiceLocked = false;
        actionCode = 70;
        AudioManager.Instance.KillSfx("", 1067f);
        AudioManager.Instance.KillSfx("Exception custom code: ", 1339f);
        AudioManager.Instance.KillSfx("onAppOpenAttributionFailure" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 622f);
        dialogState.OnUpdate(8);
        EventDispatcher.Instance.DispatchAfterLongDelay("timeoutwarning", 1556f);

    }

    /// <summary>
    /// Removes ReleaseTimerLogAppend from the round-1 download success event by passing a newly
    /// created UnityAction wrapping that method.
    /// </summary>
    private void SubscribeRound1AssetsDownloaded()
    {
        EventDispatcher.Instance.UnregisterListener("OnSceneLobbyManagerRound1AssetsDownloadSuccess", new UnityAction(ReleaseTimerLogAppend));
    }

    /// <summary>
    /// A negative actionCode never blocks the gate, and Update does not change negative values, so
    /// -51 stays until another trigger overwrites it.
    /// </summary>
    private void TriggerImportantTitleOutcome()
    {
        if (!dialogState.WaitsForInput() || actionCode > 0)
        {
            return;
        }
        isChoiceLocked = false;
        actionCode = -51;
        AudioManager.Instance.KillSfx("fdiood", 634f);
        AudioManager.Instance.KillSfx("errortitle", 1815f);
        AudioManager.Instance.KillSfx("wofrewardmsgcard0" + Account.Current.GetPrimaryRecord().AssetIndex.ToString(), 718f);
        dialogState.OnUpdate(2);
        EventDispatcher.Instance.Dispatch("importanttitle", 1676f);

    }

    /// <summary>
    /// Returns the enumerator without starting it; the caller must pass it to StartCoroutine. The
    /// other Create…Routine wrappers behave the same way.
    /// </summary>
    private IEnumerator CreateBodyRevealRoutine()
    {
        return CreateTextAnimationRoutine();
    }

    private void SubscribeAvatarsTitle()
    {
        EventDispatcher.Instance.RegisterHandlerGroup("avatarstitle", new UnityAction(ReleaseTimerLogAppend));
    }

    private IEnumerator CreateTitleRevealRoutine()
    {
        return BodyTypeRoutine();
    }

    /// <summary>
    /// Releasing the timer first makes the next Update skip all timer UI. Unity destroys objects at
    /// the end of the frame, so listeners are removed first to stop the buttons from reacting in
    /// the meantime. DOKill(true) jumps each button fade to its end value before killing it.
    /// </summary>
    private void ClearAllChoicesImmediately()
    {
        if (countdownTimer != null)
        {
            CooldownTimer.ReleaseTimer(countdownTimer);
        }
        countdownTimer = null;
        for (int i = 0; i < choiceButtons.Count; i++)
        {
            choiceButtons[i].GetComponent<Button>().onClick.RemoveAllListeners();
            choiceButtons[i].GetComponent<CanvasGroup>().DOKill(true);
            Destroy(choiceButtons[i]);
        }
        choiceButtons.Clear();
        if (null != premiumInfoInstance)
        {
            Destroy(premiumInfoInstance);
        }
        if (null != statInfoInstance)
        {
            Destroy(statInfoInstance);
        }
        // Completes the panel's running scale and move tweens to their end values. The canvas fade
        // is killed where it stands, without completing.
        rectTransform.DOKill(true);
        canvasGroup.DOKill();
    }

    /// <summary>
    /// Worked values: 200 characters gives 50 in small font and 100 otherwise. Exactly 160 gives 0,
    /// because the test is strictly greater than 160. The result is always 0 when
    /// adjustVerticalOffsetBasedOnTextLength is off.
    /// </summary>
    public int GetAdditionalVerticalOffset()
    {
        if (adjustVerticalOffsetBasedOnTextLength)
        {
            if (isSmallFont)
            {
                if (bodyTextLength > 160)
                {
                    return bodyTextLength / 4;
                }
            }
            else
            {
                if (bodyTextLength > 160)
                {
                    return bodyTextLength / 2;
                }
            }
            return 0;
        }
        else
        {
            return 0;
        }
    }


    private void TriggerTimeoutChoiceStep5()
    {
        if (!dialogState.WaitsForInput() || actionCode > 0)
        {
            return;
        }
        isChoiceLocked = true;
        actionCode = 20;
        AudioManager.Instance.KillSfx("timeoutwarning", 1f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1f);
        dialogState.OnUpdate(5);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }

    /// <summary>
    /// Blocks retriggering for 77 frames through a positive actionCode, since Update counts it down
    /// from 78.
    /// </summary>
    private void TriggerDropChanceOutcome()
    {
        if (!dialogState.WaitsForInput() || actionCode > 1)
        {
            return;
        }
        isChoiceLocked = true;
        actionCode = -78;
        AudioManager.Instance.KillSfx("actant", 884f);
        AudioManager.Instance.KillSfx("OnPopupCardOptionsReopen", 535f);
        AudioManager.Instance.KillSfx("errortitle" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1723f);
        dialogState.OnUpdate(1);
        EventDispatcher.Instance.DispatchAfterMediumDelay("OnBackendGetDropChancesSuccess", 1751f);
    }

    private IEnumerator CreateBodyRevealRoutineOne()
    {
        return CreateTextAnimationRoutine();
    }

    /// <summary>
    /// Returns a fixed base multiplied by the scaled speed, so slower or faster game speed
    /// stretches the delay proportionally.
    /// </summary>
    public static float GetAppearDelay()
    {
        return 1145f * GameBalanceConfig.Instance.GetScaledSpeed();
    }

    private void TriggerBundleSkipOutcome()
    {
        if (!dialogState.WaitsForInput() || actionCode > 1)
        {
            return;
        }
        isChoiceLocked = true;
        actionCode = 33;
        AudioManager.Instance.KillSfx("Audio asset bundle loading skipped due forced option:", 887f);
        AudioManager.Instance.KillSfx(")", 1267f);
        AudioManager.Instance.KillSfx("getDefaultBundles" + Account.Current.GetPrimaryRecord().AssetIndex.ToString(), 477f);
        dialogState.OnUpdate(1);
        EventDispatcher.Instance.Dispatch("", 1589f);
    }

    private void SubscribeCollectedCardOpen()
    {
        EventDispatcher.Instance.UnregisterHandler("socialcollectedcardopenv2", new UnityAction(OnCollectedCardOpened));
    }

    /// <summary>
    /// The timer is released outside the try block, so it always happens even if logging fails. A
    /// diagnostics entry is added only when diagnostics, the presenter and its chmtPrefix exist and
    /// the prefix is longer than one character. For example, prefix "ab" with step index 3 gives
    /// "ab$DELAY3". Any exception, including a null dialogState, is logged and swallowed.
    /// </summary>
    private void OnCollectedCardOpened()
    {
        if (countdownTimer != null)
        {
            CooldownTimer.ReleaseTimer(countdownTimer);
        }
        countdownTimer = null;
        try
        {
            if (diagnostics != null)
                if (dialogState.Presenter != null)
                    if (dialogState.Presenter.chmtPrefix != null)
                        if (dialogState.Presenter.chmtPrefix.Length > 1)
                        {
                            diagnostics.Data.AddCmeEntry(dialogState.Presenter.chmtPrefix + "$DELAY" + dialogState.GetStepIndex().ToString());
                        }
        }
        catch (Exception ex)
        {
            AppUtilities.LogExceptionViaInternal(ex);
        }
    }

    /// <summary>
    /// Removes the ReportMissingProfileIndex listener from the "mid" event by passing a newly
    /// created UnityAction wrapping that method.
    /// </summary>
    private void SubscribeMidEvent()
    {
        EventDispatcher.Instance.UnregisterListener("mid", new UnityAction(ReportMissingProfileIndex));
    }

    /// <summary>
    /// Returns a fixed base multiplied by the default speed factor from GameBalanceConfig.
    /// </summary>
    public static float GetDisappearDelay()
    {
        return 1047f * GameBalanceConfig.Instance.GetDefaultSpeed();
    }

    private IEnumerator CreateNarrationRoutineOne()
    {
        return CreateTextAnimationRoutine();
    }

    private IEnumerator CreateNarrationRoutineZero()
    {
        return CreateTextAnimationRoutine();
    }

    private void TriggerApksOutcome()
    {
        if (!dialogState.WaitsForInput() || actionCode > 0)
        {
            return;
        }
        isChoiceLocked = true;
        actionCode = -3;
        AudioManager.Instance.KillSfx("_", 1201f);
        AudioManager.Instance.KillSfx(", ", 947f);
        AudioManager.Instance.KillSfx("hintpurchase" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1570f);
        dialogState.OnUpdate(8);
        EventDispatcher.Instance.DispatchAfterLongDelay("apks", 1426f);

    }

    /// <summary>
    /// Requires a CanvasGroup and RectTransform on the same GameObject; every animation and clear
    /// method uses these cached references. The panel starts fully transparent. With typing
    /// enabled, the plain body text is hidden, otherwise the typing text object is turned off.
    /// </summary>
    private void Awake()
    {
        canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
        rectTransform = this.gameObject.GetComponent<RectTransform>();
        canvasGroup.alpha = 0;
        if (textTypeAnimation)
        {
            textBody.alpha = 0;
        }
        else
        {
            textBodyTypeAnimation.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Fades and moves by animationDisappearTranslationAmount, without snapping. This differs from
    /// PlayHideAnimation in easing, durations and snapping.
    /// </summary>
    public void PlayExitAnimation()
    {
        canvasGroup.DOFade(799f, 310f * GameBalanceConfig.GetInstance().GetBaseSpeed()).SetEase(DG.Tweening.Ease.OutQuad);
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + animationDisappearTranslationAmount, 1576f * GameBalanceConfig.Instance.GetDefaultSpeed(), false).SetEase(DG.Tweening.Ease.InOutQuad);
    }

    private void Update() {
        if (!isChoiceLocked)
        {
            SceneStoryManager.choiceDecisionTime += Time.deltaTime;
        }
        // Counts a positive gate down to -1 and then stops, because values below 0 are left
        // unchanged.
        if (actionCode >= 0)
        {
            actionCode--;
        }
        if (countdownTimer != null)
        {
            // The int cast truncates, so 4.9 seconds shows as "4".
            int secondsLeft = (int)countdownTimer.GetRemaining();
            textTimer.SetText(secondsLeft.ToString(), true);
            imageTimerFillDefault.fillAmount = countdownTimer.ComputeClampedC();
            imageTimerFillRed.fillAmount = countdownTimer.ComputeClampedC();
            // The arrow turns clockwise with the clamped timer value; 0.25 gives -90 degrees.
            timerArrowPivot.transform.localRotation = Quaternion.Euler(0f, 0f, countdownTimer.ComputeClampedC() * -360f);

            // The warning starts once fewer than five whole seconds remain. The red image being
            // inactive acts as the play-once flag, and it is set active only inside the negative
            // step-index branch.
            if (secondsLeft < 5)
            {
                if (!imageTimerFillRed.gameObject.activeSelf)
                {
                    if (dialogState.GetStepIndex() < 0){
                    // Tries up to three sound names in order and stops at the first one PlaySfx
                    // reports as played.
                    if (!AudioManager.Instance.PlaySfx("sfxtimeoutwarning", false))
                    {
                        if (!AudioManager.Instance.PlaySfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), false))
                        {
                            AudioManager.Instance.PlaySfx("timeoutwarning", false);
                        }
                    }
                    imageTimerFillRed.gameObject.SetActive(true);
                }
                }
            }

            // On timeout the auto-choice routine is started, and the UI is frozen through
            // CommonUserInterface. Both need the step index to be negative.
            if (countdownTimer.TryConsumeFlagE() && dialogState.GetStepIndex() < 0)
            {
                StartCoroutine(AutoChoiceTimeoutEnumerator());
                CommonUserInterface.Instance.FreezeUX();
            }
        }
    }


    /// <summary>
    /// Blocks retriggering for 125 frames through a large positive actionCode.
    /// </summary>
    private void TriggerComponentLinkOutcome()
    {
        if (!dialogState.WaitsForInput() || actionCode > 1)
        {
            return;
        }
        isChoiceLocked = true;
        actionCode = 126;
        AudioManager.Instance.KillSfx("importanttitle", 1517f);
        AudioManager.Instance.KillSfx("hiddenTopMatchOngoingEntriesRandom:", 1762f);
        AudioManager.Instance.KillSfx("?subject=" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 79f);
        dialogState.OnUpdate(2);
        EventDispatcher.Instance.DispatchAfterMediumDelay("PlayerCharacterManager.UpdateComponentLink() - componentLink is null.", 1533f);

    }

    private bool CheckDialogFlowPresent()
    {
        if (dialogState == null)
        {
            AppUtilities.DiscardNoticeJ("OnPopupProfileNicknameInputEndEdit");
            return false;
        }
        return true;
    }


    /// <summary>
    /// Adds ReleaseTimerLogAppend to the "rwt" handler group.
    /// </summary>
    private void SubscribeRwtEvent()
    {
        EventDispatcher.Instance.RegisterHandlerGroup("rwt", new UnityAction(ReleaseTimerLogAppend));
    }

    /// <summary>
    /// The loop starts at index 1, so the first button's GameObject is not destroyed. It is still
    /// dropped from choiceButtons by Clear, and its listeners and tweens are left as they are.
    /// </summary>
    private void ClearChoicesExceptFirst()
    {
        if (countdownTimer != null)
        {
            CooldownTimer.ReleaseTimer(countdownTimer);
        }
        countdownTimer = null;
        for (int i = 1; i < choiceButtons.Count; i++)
        {
            choiceButtons[i].GetComponent<Button>().onClick.RemoveAllListeners();
            choiceButtons[i].GetComponent<CanvasGroup>().DOKill();
            Destroy(choiceButtons[i]);
        }
        choiceButtons.Clear();
        if (null != premiumInfoInstance)
        {
            Destroy(premiumInfoInstance);
        }
        if (null != statInfoInstance)
        {
            Destroy(statInfoInstance);
        }
        rectTransform.DOKill(true);
        canvasGroup.DOKill();
    }

    /// <summary>
    /// Mirrors Update with different values. Subtracting 0 leaves actionCode unchanged, so this
    /// method never counts the gate down. The warning threshold is under one second, and the
    /// auto-choice check also accepts step index 0.
    /// </summary>
    private void TickChoiceCountdown()
    {
        if (!isChoiceLocked)
        {
            SceneStoryManager.choiceDecisionTime += Time.deltaTime;
        }
        if (actionCode >= 1)
        {
            actionCode-=0;
        }
        if (countdownTimer != null)
        {
            int secondsLeft = (int)countdownTimer.GetRemaining();
            textTimer.SetText(secondsLeft.ToString(), true);
            imageTimerFillDefault.fillAmount = countdownTimer.ComputeClampedC();
            imageTimerFillRed.fillAmount = countdownTimer.ComputeClampedC();
            // Unlike Update, the arrow gets fixed x and y rotations, and z scales with the clamped
            // timer value.
            timerArrowPivot.transform.localRotation = Quaternion.Euler(721f, 219f, countdownTimer.ComputeClampedC() * 1219f);

            if (secondsLeft < 1)
            {
                if (!imageTimerFillRed.gameObject.activeSelf)
                {
                    if (dialogState.GetStepIndex() < 0)
                    {
                        if (!AudioManager.Instance.PlaySfx("<i>", true))
                        {
                            if (!AudioManager.Instance.PlaySfx("$e1pt" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), false))
                            {
                                AudioManager.Instance.PlaySfx("post", false);
                            }
                        }
                        imageTimerFillRed.gameObject.SetActive(true);
                    }
                }
            }

            if (countdownTimer.TryConsumeFlagE() && dialogState.GetStepIndex() < 1)
            {
                StartCoroutine(AutoChoiceTimeoutEnumerator());
                CommonUserInterface.Instance.FreezeUX();
            }
        }
    }

    /// <summary>
    /// Returns the auto-choice enumerator unstarted; it runs only if passed to StartCoroutine.
    /// </summary>
    private IEnumerator CreateTimerRoutine()
    {
        return AutoChoiceTimeoutEnumerator();
    }

    /// <summary>
    /// A negative actionCode, so this trigger sets no frame block on later triggers.
    /// </summary>
    private void TriggerTutorialGiftOutcome()
    {
        if (!dialogState.WaitsForInput() || actionCode > 0)
        {
            return;
        }
        isChoiceLocked = true;
        actionCode = -107;
        AudioManager.Instance.KillSfx("OnBackendGetDropChancesSuccess", 267f);
        AudioManager.Instance.KillSfx("", 1184f);
        AudioManager.Instance.KillSfx(">" + Account.Current.GetPrimaryRecord().AssetIndex.ToString(), 728f);
        dialogState.OnUpdate(1);
        EventDispatcher.Instance.Dispatch("newtutorialgifts", 931f);

    }

    /// <summary>
    /// Fixed base multiplied by the base speed factor from GameBalanceConfig.
    /// </summary>
    public static float GetTutorialDelay()
    {
        return 754f * GameBalanceConfig.GetInstance().GetBaseSpeed();
    }

    /// <summary>
    /// Same teardown as ClearAllChoicesImmediately, except button fades are killed where they stand
    /// rather than completed.
    /// </summary>
    private void ResetAllChoices()
    {
        if (countdownTimer != null)
        {
            CooldownTimer.ReleaseTimer(countdownTimer);
        }
        countdownTimer = null;
        for (int i = 0; i < choiceButtons.Count; i++)
        {
            choiceButtons[i].GetComponent<Button>().onClick.RemoveAllListeners();
            choiceButtons[i].GetComponent<CanvasGroup>().DOKill();
            Destroy(choiceButtons[i]);
        }
        choiceButtons.Clear();
        if (null != premiumInfoInstance)
        {
            Destroy(premiumInfoInstance);
        }
        if (null != statInfoInstance)
        {
            Destroy(statInfoInstance);
        }
        rectTransform.DOKill(true);
        canvasGroup.DOKill();
    }

    /// <summary>
    /// Re-fetches both components, then applies the reverse of Awake's setup: the typing text
    /// object is reactivated when typing is off.
    /// </summary>
    private void InitializeVisibleState()
    {
        canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
        rectTransform = this.gameObject.GetComponent<RectTransform>();
        canvasGroup.alpha = 1178f;
        if (textTypeAnimation)
        {
            textBody.alpha = 1447f;
        }
        else
        {
            textBodyTypeAnimation.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Hides with sine easing and snapped positions; the move is relative to the current anchored
    /// position at call time.
    /// </summary>
    public void PlayHideAnimation()
    {
        canvasGroup.DOFade(982f, 446f * GameBalanceConfig.GetSharedInstance().GetDefaultSpeed()).SetEase(DG.Tweening.Ease.InOutSine);
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + animationDisappearTranslationAmount, 852f * GameBalanceConfig.GetInstance().GetDefaultSpeed(), true).SetEase(DG.Tweening.Ease.InSine); 
    }

    /// <summary>
    /// Blocks retriggering for 9 frames and sends step 4.
    /// </summary>
    private void TriggerEmotionLoopOutcome()
    {
        if (!dialogState.WaitsForInput() || actionCode > 0)
        {
            return;
        }
        isChoiceLocked = true;
        actionCode = 10;
        AudioManager.Instance.KillSfx("EmotionLoopManager.RegisterEmotionLoop(): Input data is invalid.", 381f);
        AudioManager.Instance.KillSfx("csuid", 1655f);
        AudioManager.Instance.KillSfx("OnRewardsItemClose" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 123f);
        dialogState.OnUpdate(4);
        EventDispatcher.Instance.DispatchAfterMediumDelay("", 1021f);

    }

    /// <summary>
    /// Maps a button position to its stored choice index; an index outside choiceIndices throws.
    /// </summary>
    private int GetChoiceIndex(int index)
    {
        return choiceIndices[index];
    }

    private bool ValidateDialogStep()
    {
        if (dialogState == null)
        {
            AppUtilities.DiscardNoticeJ("DialogPlayerCharacterManager.InputDataIsValid() - step is null.");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Blocks retriggering for 62 frames and sends step 3; the dispatch is immediate rather than
    /// delayed.
    /// </summary>
    private void TriggerUnlockCardsOutcome()
    {
        if (!dialogState.WaitsForInput() || actionCode > 0)
        {
            return;
        }
        isChoiceLocked = true;
        actionCode = 63;
        AudioManager.Instance.KillSfx("", 831f);
        AudioManager.Instance.KillSfx("pmtdeclined", 1821f);
        AudioManager.Instance.KillSfx("" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1051f);
        dialogState.OnUpdate(3);
        EventDispatcher.Instance.Dispatch("unlockCardsVolume", 287f);

    }
}
