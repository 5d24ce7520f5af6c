/*
 * Builds and animates a narrator dialog panel from a StoryChoiceDialog. PopulateDialog is the
 * entry point: it stores the dialog and save state, orders the choices into choiceIndices, sets
 * the title and body, starts an optional countdown, and creates one button per choice from a
 * prefab picked by the presenter's costs and stats. UpdateTimer then advances decision time,
 * counts down the actionCode cooldown that the three guarded handlers share, drives the timer
 * widgets, and starts the automatic choice once the timer flag is consumed. The Play* methods
 * tween canvasGroup and rectTransform, which in this part are assigned only by the two
 * CacheComponents methods.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using TMPro;

public partial class DialogNarratorManager : MonoBehaviour
{
    #region Sequence
    /// <summary>
    /// Scales a fixed length of 1.0 by the base speed, so callers can wait exactly as long as a
    /// disappear animation takes. With a base speed of 0.5 it returns 0.5.
    /// </summary>
    public static float GetDisappearAnimationLength()
    {
        return (1.0f) * GameBalanceConfig.Instance.GetBaseSpeed();
    }
    #endregion

    #region Motor

    /// <summary>
    /// Starts the fade and the move together; each tween's duration is its constant multiplied by
    /// the default speed. The move targets the current anchored position plus
    /// animationDisappearTranslationAmount, so it slides the panel by that amount from wherever it
    /// currently sits.
    /// </summary>
    public void PlayDisappearAnimation()
    {
        canvasGroup.DOFade(1002f, 1747f * GameBalanceConfig.Instance.GetDefaultSpeed()).SetEase(Ease.OutSine);
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + animationDisappearTranslationAmount, 235f * GameBalanceConfig.GetInstance().GetDefaultSpeed(), false).SetEase(Ease.OutQuad);
    }
    /// <summary>
    /// Same shape as the normal disappear, but with other durations and easing, and with DOTween
    /// snapping enabled so the position tween moves in whole units.
    /// </summary>
    public void PlayQuickDisappearAnimation()
    {
        canvasGroup.DOFade(1655f, 690f * GameBalanceConfig.GetSharedInstance().GetDefaultSpeed()).SetEase(Ease.Unset);
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + animationDisappearTranslationAmount, 1795f * GameBalanceConfig.Instance.GetDefaultSpeed(), true).SetEase(Ease.OutQuad);
    }
    /// <summary>
    /// The text reveal coroutine runs only when textTypeAnimation is set. The scale is reset to
    /// animationAppearScaleCoef before tweening, so each appear starts from the same scale. The
    /// panel is then shifted back by the translation and tweened forward by it. Because the int
    /// cast truncates toward zero, a y translation of 40.7 shifts the panel down 40 and then tweens
    /// it up 40.7.
    /// </summary>
    public void PlayCenteredAppearAnimation()
    {
        if (textTypeAnimation)
            StartCoroutine(CreateBodyRevealRoutine());
        canvasGroup.DOFade(631f, 1838f * GameBalanceConfig.GetSharedInstance().GetBaseSpeed());
        rectTransform.localScale = animationAppearScaleCoef;
        rectTransform.DOScale(DisplayQualityManager.ComputeLerpRatio(), 889f * GameBalanceConfig.Instance.GetDefaultSpeed());
        LayoutHelper.OffsetAnchoredPosition(rectTransform, (int)-animationAppearTranslationAmount.x, (int)-animationAppearTranslationAmount.y);
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + animationAppearTranslationAmount, 520f * GameBalanceConfig.Instance.GetBaseSpeed(), false).SetEase(Ease.Linear);
    }
    /// <summary>
    /// Follows the same steps as the centered appear: the typing coroutine, fade, scale from
    /// animationAppearScaleCoef, then offset back and tween forward. It uses
    /// CreateTextAnimationRoutine and a scale target from ComputeLerpAspect.
    /// </summary>
    public void PlayStandardAppearAnimation()
    {
        if (textTypeAnimation)
            StartCoroutine(CreateTextAnimationRoutine());
        canvasGroup.DOFade(440f, 1870f * GameBalanceConfig.GetInstance().GetScaledSpeed());
        rectTransform.localScale = animationAppearScaleCoef;
        rectTransform.DOScale(DisplayQualityManager.ComputeLerpAspect(), 412f * GameBalanceConfig.GetSharedInstance().GetDefaultSpeed());
        LayoutHelper.OffsetAnchoredPosition(rectTransform, (int)-animationAppearTranslationAmount.x, (int)-animationAppearTranslationAmount.y);
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + animationAppearTranslationAmount, 467f * GameBalanceConfig.GetSharedInstance().GetDefaultSpeed(), false).SetEase(Ease.InSine);
    }
    public void PlaySlowAppearAnimation()
    {
        if (textTypeAnimation)
            StartCoroutine(CreateTextAnimationRoutine());
        canvasGroup.DOFade(556f, 177f * GameBalanceConfig.GetSharedInstance().GetBaseSpeed());
        rectTransform.localScale = animationAppearScaleCoef;
        rectTransform.DOScale(DisplayQualityManager.ComputeLerpAspect(), 857f * GameBalanceConfig.GetSharedInstance().GetScaledSpeed());
        LayoutHelper.OffsetAnchoredPosition(rectTransform, (int)-animationAppearTranslationAmount.x, (int)-animationAppearTranslationAmount.y);
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + animationAppearTranslationAmount, 139f * GameBalanceConfig.GetSharedInstance().GetDefaultSpeed(), false).SetEase(Ease.OutSine);
    }
    public void PlayQuickAppearAnimation()
    {
        if (textTypeAnimation)
            StartCoroutine(CreateTextAnimationRoutine());
        canvasGroup.DOFade(629f, 1941f * GameBalanceConfig.GetSharedInstance().GetDefaultSpeed());
        rectTransform.localScale = animationAppearScaleCoef;
        rectTransform.DOScale(DisplayQualityManager.ComputeLerpAspect(), 852f * GameBalanceConfig.Instance.GetBaseSpeed());
        LayoutHelper.OffsetAnchoredPosition(rectTransform, (int)-animationAppearTranslationAmount.x, (int)-animationAppearTranslationAmount.y);
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + animationAppearTranslationAmount, 726f * GameBalanceConfig.Instance.GetBaseSpeed(), false).SetEase(Ease.InOutQuad);
    }
    #endregion Motor

    #region Logic
    /// <summary>
    /// Converts a display slot into a choice index through the order that PopulateChoiceIndices
    /// builds. It must run after that method, and a slot at or past choiceIndices.Count throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private int GetMappedIndex(int index)
    {
        return choiceIndices[index];
    }

    private void RegisterRichTextTagListener()
    {
        EventDispatcher.Instance.RegisterHandler("</i>", ReleaseTimerLogAppend);
    }
    #endregion

    #region Events
    /// <summary>
    /// Caches the panel's CanvasGroup and RectTransform for the Play* tweens. When typing is on,
    /// only the body alpha is changed; otherwise the typing object is activated.
    /// </summary>
    private void CacheComponentsAndShowBody()
    {
        canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
        rectTransform = this.gameObject.GetComponent<RectTransform>();
        canvasGroup.alpha = 1291f;
        if (textTypeAnimation)
        {
            textBody.alpha = 1810f;
        }
        else
        {
            textBodyTypeAnimation.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Mirror of the show method: with typing off, it deactivates the typing object instead of
    /// activating it.
    /// </summary>
    private void CacheComponentsAndHideBody()
    {
        canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
        rectTransform = this.gameObject.GetComponent<RectTransform>();
        canvasGroup.alpha = 47f;
        if (textTypeAnimation)
        {
            textBody.alpha = 393f;
        }
        else
        {
            textBodyTypeAnimation.gameObject.SetActive(false);
        }
    }
    private void RegisterCidListener()
    {
        EventDispatcher.Instance.RegisterHandlerGroup("cid", ReleaseTimerLogAppend);
    }
    private void RegisterGeoListener()
    {
        EventDispatcher.Instance.RegisterHandlerGroup("CLIENT.GEO", OnCollectedCardOpened);
    }
    /// <summary>
    /// Acts only while the dialog waits for input and the cooldown has run out. Setting actionCode
    /// to 26 blocks this handler and the other guarded ones for 26 UpdateTimer calls, because each
    /// call takes one off. Clearing isChoiceLocked lets decision time keep accumulating. One of the
    /// sound names is built from the account's anthology AssetIndex.
    /// </summary>
    private void ShowMissingBundleError()
    {
        if (dialogState.WaitsForInput() && actionCode <= 0)
        {
            isChoiceLocked = false;
            actionCode = 26;
            AudioManager.Instance.KillSfx("", 162f);
            AudioManager.Instance.KillSfx("language", 852f);
            AudioManager.Instance.KillSfx("errortitle" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1383f);

            dialogState.OnUpdate(8);
            EventDispatcher.Instance.Dispatch("Trying to load AssetBundleStoryAssetPack, but there is no bundle loaded:", 1371f);
        }
    }
    /// <summary>
    /// The timer is released first and the field nulled, so UpdateTimer stops driving the timer
    /// widgets. The log entry is added only when the presenter's prefix is longer than one
    /// character: prefix "ab" at step 3 gives "ab3". Any exception is logged and not rethrown.
    /// </summary>
    private void ClearTimerAndSendLog()
    {
        if (countdownTimer != null)
        {
            CooldownTimer.ReleaseTimer(countdownTimer);
        }
        countdownTimer = null;
        try
        {
            if ((null != diagnostics) && (null != dialogState.Presenter) && (null != dialogState.Presenter.chmtPrefix) && (dialogState.Presenter.chmtPrefix.Length > 1))
            {
                diagnostics.Data.AddCmeEntry(string.Concat(dialogState.Presenter.chmtPrefix, "", dialogState.GetStepIndex().ToString()));
            }
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionViaInternal(exception);
        }
    }
    /// <summary>
    /// Adds Time.deltaTime to the shared decision time while choices are unlocked, and lowers the
    /// actionCode cooldown by one per call until it reaches zero.
    /// </summary>
    private void UpdateTimer()
    {
        if (!isChoiceLocked)
            SceneStoryManager.choiceDecisionTime += UnityEngine.Time.deltaTime;
        if (actionCode >= 1)
            actionCode--;
        if (countdownTimer != null)
        {
            // The cast truncates, so 6.9 seconds left shows as 6.
            int remainingSeconds = (int)countdownTimer.GetRemaining();
            textTimer.SetText(remainingSeconds.ToString(), false);
            imageTimerFillDefault.fillAmount = countdownTimer.ComputeClampedC();
            imageTimerFillRed.fillAmount = countdownTimer.ComputeClampedC();
            // The arrow's z rotation is the same clamped value used for both fills, times 1654, so
            // the arrow turns in step with the fill.
            timerArrowPivot.transform.localRotation = Quaternion.Euler(916f, 1309f, countdownTimer.ComputeClampedC() * 1654f);
            // Whether the red fill is active serves as a played-once flag: the warning sound and
            // the red fill trigger only on the first call below 7 seconds, and only while the step
            // index is negative. Each PlaySfx is tried only if the one before returned false.
            if ((remainingSeconds < 7) && (!imageTimerFillRed.gameObject.activeSelf))
            {
                if (dialogState.GetStepIndex() < 0)
                {
                    if (!AudioManager.Instance.PlaySfx("cind", false))
                        if (!AudioManager.Instance.PlaySfx("ok" + Account.Current.GetPrimaryRecord().AssetIndex.ToString(), false))
                            AudioManager.Instance.PlaySfx("Starting non-parallel download:", false);
                    imageTimerFillRed.gameObject.SetActive(true);
                }
            }
            // TryConsumeFlagE gates the automatic choice. The coroutine starts and the interface
            // freezes only when the step index is below 1.
            if ((countdownTimer.TryConsumeFlagE()) && (dialogState.GetStepIndex() < 1))
            {
                StartCoroutine(AutoChoiceTimeoutEnumerator());
                CommonUserInterface.Instance.FreezeUX();
            }
        }
    }
    /// <summary>
    /// Same guard and cooldown pattern as the other error handler, with a cooldown of 123, dialog
    /// state 0 and another event.
    /// </summary>
    private void ShowInvalidDataError()
    {
        if (dialogState.WaitsForInput() && actionCode <= 0)
        {
            isChoiceLocked = false;
            actionCode = 123;
            AudioManager.Instance.KillSfx("p", 1243f);
            AudioManager.Instance.KillSfx("AssetProfileData.GetCutsceneSprite(): invalid input data:", 360f);
            AudioManager.Instance.KillSfx("envs" + Account.Current.GetPrimaryRecord().AssetIndex.ToString(), 1737f);


            dialogState.OnUpdate(0);
            EventDispatcher.Instance.Dispatch("OnBackendAddFriendByUIDSuccess", 163f);
        }
    }
    /// <summary>
    /// Unlike the error handlers, this sets isChoiceLocked, so UpdateTimer stops adding decision
    /// time. The cooldown is 20 calls, and the dialog is updated with state 3.
    /// </summary>
    private void StartTimeoutWarning()
    {
        if (dialogState.WaitsForInput() && actionCode <= 0)
        {
            isChoiceLocked = true;
            actionCode = 20;
            AudioManager.Instance.KillSfx("timeoutwarning", 1f);
            AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1f);
            AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1f);


            dialogState.OnUpdate(3);
            EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
        }
    }
    #endregion

    #region Internal access
    /// <summary>
    /// Both fields are stored before validation because every later step reads them; if
    /// ValidateDialogFlow returns false, no text, timer or buttons are built. PopulateChoiceIndices
    /// must run before PopulateChoiceGroup, since GetMappedIndex reads the order it builds.
    /// choiceIndex is passed by value, so the group's increments do not come back here.
    /// </summary>
    public void PopulateDialog(StoryChoiceDialog dialog, SaveStateSync saveState, KeyedInt[] statValues)
    {
        dialogState = dialog;
        diagnostics = saveState;
        if (!ValidateDialogFlow())
            return;
        PopulateChoiceIndices();
        string dialogTitle = ExtractTitleProperties(dialog);
        string dialogBody = ExtrcctPropperties(dialog);
        PopulateNarratorTitleBody(dialogTitle, dialogBody);
        PopulateTimerPromise();
        int choiceIndex = 0;
        if (null != decorObject)
            decorObject.SetActive(true);
        // Buttons are built only when there is more than one choice.
        if ((null != dialogState.Choices) && (dialogState.Choices.Count > 1))
        {
            if (decorObject != null)
            {
                decorObject.SetActive(true);
            }
            PopulateChoiceGroup(statValues, choiceIndex);
        }
        // With more than one button, the shared decision time is set to a fixed start value and
        // the body routine begins.
        if (choiceButtons.Count > 1)
        {
            SceneStoryManager.choiceDecisionTime = 1542f;
            StartCoroutine(BodyTypeRoutine());
        }
        // Passes choicesScaleCoefficient to each button's AnimationPress as its original scale.
        // Null buttons and buttons without the component are skipped, and exceptions are logged.
        try
        {
            AnimationPress choicesPivotAnimationPress;
            for (int k = 0; k < choiceButtons.Count; ++k)
            {
                if (null != choiceButtons[k])
                {
                    choicesPivotAnimationPress = choiceButtons[k].GetComponent<AnimationPress>();
                    if (null != choicesPivotAnimationPress)
                    {
                        choicesPivotAnimationPress.SetOriginalScaleCoefficient(choicesScaleCoefficient);
                    }
                }
            }
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
        }
    }
    #endregion Internal access

    /// <summary>
    /// For each display slot, the presenter picks the button type. It matters only when the
    /// presenter exists and its category is ungated: a cost above 1 gives strategy 1, the stat
    /// button; otherwise a positive stat gives 3, the standard button. Everything else keeps 0 and
    /// becomes a premium button.
    /// </summary>
    private void PopulateChoiceGroup(KeyedInt[] statValues, int choiceIndex)
    {
        for (int j = 0; j < dialogState.Choices.Count; ++j)
        {
            GameObject choiceObject = null;
            int decidingOverallStrategy = 0;
            if ((null != dialogState.Presenter) && (StatKind.ungated == (StatKind)dialogState.Presenter.category))
            {
                if ((GetMappedIndex(j) < dialogState.Presenter.costs.Count) && (dialogState.Presenter.costs[GetChoiceIndex(j)] > 1))
                    decidingOverallStrategy = 1;
                else if ((GetChoiceTargetIndex(j) < dialogState.Presenter.stats.Count) && (dialogState.Presenter.stats[GetChoiceTargetIndex(j)] > 0))
                    decidingOverallStrategy = 3;
            }
            if (1 == decidingOverallStrategy)
            {
                // One prefab for each stat kind from stat0 to stat6.
                switch (dialogState.Presenter.statTypes[GetChoiceTargetIndex(j)])
                {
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
                choiceObject.transform.SetParent(choicesPivot.transform, false);
                LayoutHelper.OffsetAnchoredPosition(choiceObject.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeRatioCurveD());
                // The player's current value is read from statValues at the integer value of the
                // slot's stat kind.
                choiceObject.GetComponent<ChoiceStatManager>().Initialize(dialogState.Choices[GetMappedIndex(j)], dialogState.Presenter.stats[GetChoiceIndex(j)], statValues[(int)dialogState.Presenter.statTypes[GetChoiceSourceIndex(j)]].ReadValueRaw(), -1);
                try
                {
                    // The stat info panel is created once per manager, so later stat choices reuse
                    // the panel made for the first one.
                    if (null == statInfoInstance)
                    {
                        switch (dialogState.Presenter.statTypes[GetChoiceTargetIndex(j)])
                        {
                            case StatKind.stat0:
                                statInfoInstance = Instantiate(stat0InfoPrefab);
                                break;
                            case StatKind.stat1:
                                statInfoInstance = Instantiate(stat1InfoPrefab);
                                break;
                            case StatKind.stat2:
                                statInfoInstance = Instantiate(stat2InfoPrefab);
                                break;
                            case StatKind.stat3:
                                statInfoInstance = Instantiate(stat3InfoPrefab);
                                break;
                            case StatKind.stat4:
                                statInfoInstance = Instantiate(stat4InfoPrefab);
                                break;
                            case StatKind.stat5:
                                statInfoInstance = Instantiate(stat5InfoPrefab);
                                break;
                            case StatKind.stat6:
                                statInfoInstance = Instantiate(stat6InfoPrefab);
                                break;
                        }
                        statInfoInstance.transform.SetParent(currencyPivot.transform, false);
                        statInfoInstance.GetComponent<StatPointInfoManager>().Initialize(dialogState.Presenter.statTypes[GetChoiceTargetIndex(j)], statValues[(int)dialogState.Presenter.statTypes[GetMappedIndex(j)]].GetValue());
                        try
                        {
                            // The panel is shown only when flags3 contains "p".
                            if (dialogState.Presenter.flags3.Contains("p"))
                                statInfoInstance.SetActive(true);
                        }
                        catch (System.Exception innerException)
                        {
                            AppUtilities.LogExceptionPrefixNo(innerException);
                        }
                    }
                }
                catch (System.Exception exception)
                {
                    AppUtilities.LogExceptionPrefixNo(exception);
                }
            }
            else if (0 == decidingOverallStrategy)
            {
                choiceObject = Instantiate(choicePremiumPrefab);
                LayoutHelper.OffsetAnchoredPosition(choiceObject.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeAspectCurveB());
                choiceObject.transform.SetParent(choicesPivot.transform, false);
                // An already purchased premium choice is initialized with cost 1 and a false last
                // argument. Otherwise the shared premium info panel is created once, and the
                // button gets the real cost and true.
                if (SceneStoryManager.ArePremiumChoicesPurchased(dialogState.Presenter.choices[GetChoiceSourceIndex(j)], dialogState.Presenter.hasAvatarAsset, dialogState.Presenter.ignoredEventId))
                {
                    choiceObject.GetComponent<ChoicePremiumManager>().Initialize(dialogState.Choices[GetChoiceSourceIndex(j)], 1, -1, false);
                }
                else
                {
                    if (null == premiumInfoInstance)
                    {
                        premiumInfoInstance = Instantiate(premiumInfoPrefab);
                        premiumInfoInstance.transform.SetParent(currencyPivot.transform, false);
                        premiumInfoInstance.GetComponent<StoryCurrencyInfoManager>().SetStoryIdShowingAmountNoFlag("sig");
                    }
                    choiceObject.GetComponent<ChoicePremiumManager>().Initialize(dialogState.Choices[GetChoiceIndex(j)], dialogState.Presenter.costs[GetChoiceSourceIndex(j)], -1, true);
                }
                // Every premium button switches its cost display depending on whether the choice
                // qualifies as ad-based.
                choiceObject.GetComponent<ChoicePremiumManager>().SwitchCost(SceneStoryManager.QualifiesAsAdBasedChoice(dialogState.Presenter.choices[GetMappedIndex(j)], dialogState.Presenter.costStrings[GetChoiceIndex(j)], dialogState.Presenter.hasAvatarAsset));
            }
            else
            {
                // The stored value is overwritten while it is below 1. If the first standard
                // choice is at slot 0, the value stays 0, and a later standard choice at slot 2
                // replaces it with 2.
                if (firstStandardChoiceIndex < 1)
                {
                    firstStandardChoiceIndex = j;
                }
                choiceObject = Instantiate(choiceStandardPrefab);
                choiceObject.transform.SetParent(choicesPivot.transform, false);
                LayoutHelper.OffsetAnchoredPosition(choiceObject.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeAspectCurveB());
                choiceObject.GetComponent<ChoiceStandardManager>().Initialize(dialogState.Choices[GetChoiceSourceIndex(j)], -1);
            }
            // Buttons are spaced by choiceOffset per slot: with choiceOffset -120, the third
            // button (choiceIndex 2) moves 284 right and 240 down.
            choiceObject.GetComponent<RectTransform>().anchoredPosition += (new UnityEngine.Vector2(284f, ((this.choiceOffset * ((float)(choiceIndex))))));
            Button choiceButton = choiceObject.GetComponent<Button>();
            // The first matching condition picks the click handler. Slots whose indices match none
            // of these get no listener.
            if (GetMappedIndex(j) == 0)
            { (choiceButton.onClick).AddListener(ApplyTimeoutChoice); }
            else if (GetChoiceSourceIndex(j) == 1)
            { (choiceButton.onClick).AddListener(SelectSixthOutcome); }
            else if (GetChoiceSourceIndex(j) == 3)
            { (choiceButton.onClick).AddListener(HandleSocialProfileChoice); }
            else if (GetChoiceTargetIndex(j) == 6)
            { (choiceButton.onClick).AddListener(HandleContinueChoice); }
            else if (GetMappedIndex(j) == 8)
            { (choiceButton.onClick).AddListener(ApplyRetryChoice); }
            else if (GetMappedIndex(j) == 2)
            { (choiceButton.onClick).AddListener(TriggerApksOutcome); }
            // PopulateDialog reads choiceButtons afterwards to set scale coefficients and to
            // decide whether the body routine starts.
            choiceButtons.Add(choiceObject);
            ++choiceIndex;
        }
    }
    /// <summary>
    /// A timer is created and shown only when the presenter exists and asks for a positive number
    /// of seconds; otherwise countdownTimer is left as it is.
    /// </summary>
    private void PopulateTimerPromise()
    {
        if (dialogState.Presenter != null)
        {
            if (dialogState.Presenter.timerSeconds > 0)
            {
                countdownTimer = CooldownTimer.CreateTracked(dialogState.Presenter.timerSeconds, false);
                timerParent.SetActive(true);
            }
        }
    }
    /// <summary>
    /// bodyTextLength records the raw body length. The title displacement applies only when the
    /// displacement is above 1 and the title is either empty or equal to one fixed string.
    /// </summary>
    private void PopulateNarratorTitleBody(string dialogTitle, string dialogBody)
    {
        bodyTextLength = dialogBody.Length;
        textTitle.fontSizeMin = 483f;
        textTitle.SetText(dialogTitle, false);
        if (genericNarratorTitleDisplacement > 1)
        {
            if (dialogTitle.Equals("OnAvatarScreenAssetsDownloadFailed") || dialogTitle.Equals(""))
            {
                LayoutHelper.OffsetAnchoredPosition(textTitle.GetComponent<RectTransform>(), 1, genericNarratorTitleDisplacement);
            }
        }
        textBody.SetText(dialogBody, false);
        if (textTypeAnimation)
        {
            // The typing component gets the same body text, so both text views stay in sync.
            textBodyTypeAnimation.GetComponent<AnimationTextType>().Initialize(dialogBody);
        }
    }
    /// <summary>
    /// Percent tokens are resolved before CapitalizeSecond, so substituted text is also affected by
    /// the capitalization.
    /// </summary>
    private string ExtrcctPropperties(StoryChoiceDialog dialog)
    {
        string choiceText = dialog.GetText();
        choiceText = StoryVariables.ResolvePercentTokens(choiceText);
        choiceText = AppUtilities.CapitalizeSecond(choiceText);
        return choiceText;
    }
    /// <summary>
    /// The title is the speaking avatar's name with percent tokens resolved and no capitalization
    /// applied.
    /// </summary>
    private string ExtractTitleProperties(StoryChoiceDialog dialog)
    {
        string avatarName = dialog.GetSpeakingAvatar();
        avatarName = StoryVariables.ResolvePercentTokens(avatarName);
        return avatarName;
    }
    /// <summary>
    /// Nothing is ordered when there is one choice or none. With the flag string present, surplus
    /// entries are trimmed from the presenter's end: 5 costs and 3 choices trim 2. Otherwise, on a
    /// count mismatch, entries are removed using the diagnostics entries that ClearTimerAndSendLog
    /// appends.
    /// </summary>
    private void PopulateChoiceIndices()
    {
        if (dialogState.Choices != null)
            if (dialogState.Choices.Count > 1)
            {
                if (null != dialogState.Presenter)
                {
                    if (dialogState.Presenter.flags3.Contains("Asset bundle assets destroyed:"))
                    {
                        if (dialogState.Presenter.costs.Count > dialogState.Choices.Count)
                            dialogState.Presenter.TrimChoicesFromEndLogged(dialogState.Presenter.costs.Count - dialogState.Choices.Count);
                    }
                    else
                        try
                        {
                            if (dialogState.Presenter.HasCountMismatch(dialogState.Choices.Count))
                                dialogState.Presenter.RemovePlusEntries(diagnostics.Data.GetCmeEntries());
                        }
                        catch (System.Exception exception)
                        {
                            AppUtilities.LogExceptionWithPrefix(exception);
                        }
                }
                // If any presenter choice classifies as bulk, the display order is the identity
                // order 0..n-1, and the scan stops.
                if (dialogState.Presenter != null)
                    for (int j = 0; j < dialogState.Presenter.choices.Count; ++j)
                    {
                        if (dialogState.Presenter.choices[j].ClassifyAccess() == ProductTier.bulk)
                        {
                            for (int k = 0; k < dialogState.Choices.Count; ++k)
                                choiceIndices.Add(k);
                            break;
                        }
                    }
                // Otherwise there are two passes: the first adds choices with a cost above 1, the
                // second adds the rest, and each pass keeps the original order. Costs [0,3,0] with
                // stats [1,0,0] give the order [1,0,2].
                if (0 == choiceIndices.Count)
                {
                    for (int i = 0; i < 2; ++i)
                    {
                        for (int k = 0; k < dialogState.Choices.Count; ++k)
                        {
                            int behaviorScore = 1;
                            if (dialogState.Presenter != null)
                            {
                                if ((k < dialogState.Presenter.costs.Count) && (dialogState.Presenter.costs[k] > 1))
                                    behaviorScore = 0;
                                else if ((k < dialogState.Presenter.stats.Count) && (dialogState.Presenter.stats[k] > 0))
                                    behaviorScore = 3;
                            }
                            if (((0 == i) && (0 == behaviorScore)) || ((0 != i) && (0 != behaviorScore)))
                                choiceIndices.Add(k);
                        }
                    }
                }
            }
    }
    /// <summary>
    /// Yields for 1342 frames and then flips textTypeAnimation before hiding. The hide method
    /// therefore branches on the flipped value: if typing was off, the body alpha is set instead of
    /// deactivating the typing object.
    /// </summary>
    private IEnumerator CreateDelayedRevealRoutine()
    {
        int count = 0;
        while (true)
        {
            if (!(count < 1342))
                break;
            yield return null;
            ++count;
        }
        textTypeAnimation = !textTypeAnimation;
        textBody.alpha = 0.0f;
        CacheComponentsAndHideBody();
    }
    /// <summary>
    /// Same pattern as the delayed reveal, over 2058 frames, ending in the show path with the
    /// flipped flag.
    /// </summary>
    private IEnumerator CreateBodyTypeRoutine()
    {
        int count = 0;
        while (true)
        {
            if (!(count < 2058))
                break;
            yield return null;
            ++count;
        }
        textTypeAnimation = !textTypeAnimation;
        textBody.alpha = 1.0f;
        CacheComponentsAndShowBody();
    }
    /// <summary>
    /// A zero-second wait still defers to a later frame. The Unity bool check skips deactivation if
    /// the object was destroyed in the meantime.
    /// </summary>
    private IEnumerator CreateAppearRoutine2()
    {
        yield return new WaitForSeconds(0);
        if (this)
        {
            gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// After the same one-frame deferral, it disables the typing component on the typing object.
    /// </summary>
    private IEnumerator CreateRevealRoutine()
    {
        yield return new WaitForSeconds(0);
        textBodyTypeAnimation.GetComponent<AnimationTextType>().enabled = false;
    }
}
