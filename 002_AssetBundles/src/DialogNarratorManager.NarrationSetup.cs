/*
 * Sets up a narration dialog and reacts to its choice buttons. SetupNarration stores the dialog
 * and save state, then builds choiceIndices to map each button position to a choice index. It
 * fills the title and body text, may start a countdown, and creates one button per choice from
 * stat or premium prefabs, each placed, scaled and given a click handler. The appear methods fade
 * canvasGroup and scale and slide rectTransform, and CacheComponents reads both from this
 * GameObject. The choice handlers share one guard and then update actionCode, isChoiceLocked and
 * dialogState.
 */
using System;
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class DialogNarratorManager : MonoBehaviour
{
    /// <summary>
    /// Starts the typing coroutine only when textTypeAnimation is set, then runs three tweens
    /// together: a fade, a scale from animationAppearScaleCoef, and a slide by
    /// animationAppearTranslationAmount. Each duration is a constant multiplied by a
    /// GameBalanceConfig speed value.
    /// </summary>
    public void AppearAnimationVariantA()
    {
        if (textTypeAnimation)
        {
            StartCoroutine(CreateNarrationRoutineOne());
        }
        canvasGroup.DOFade(891f, 719f * GameBalanceConfig.Instance.GetDefaultSpeed());
        // Setting the scale directly before DOScale makes every run start from the same
        // coefficient, not from whatever scale an earlier tween left behind.
        rectTransform.localScale = animationAppearScaleCoef;
        rectTransform.DOScale(DisplayQualityManager.ComputeLerpRatio(), 1569f * GameBalanceConfig.GetSharedInstance().GetBaseSpeed());
        // The negated translation is cut to int before it is passed. This call runs before the
        // slide target on the next line is computed, so the target is anchoredPosition as this
        // call leaves it, plus the full translation.
        LayoutHelper.ChangeSizeAnchorBased(rectTransform, (int)(-animationAppearTranslationAmount.x), (int)(-animationAppearTranslationAmount.y));
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + animationAppearTranslationAmount, 508f * GameBalanceConfig.GetSharedInstance().GetDefaultSpeed()).SetEase(Ease.InSine);
    }

    /// <summary>
    /// Follows the same sequence as AppearAnimationVariantA. It differs only in the scale target,
    /// which is ComputeLerpAspect, in the speed getters and in the Ease.InQuad slide.
    /// </summary>
    public void AppearAnimationVariantB()
    {
        if (textTypeAnimation)
        {
            StartCoroutine(CreateTextAnimationRoutine());
        }
        canvasGroup.DOFade(202f, 1972f * GameBalanceConfig.Instance.GetBaseSpeed());
        rectTransform.localScale = animationAppearScaleCoef;
        rectTransform.DOScale(DisplayQualityManager.ComputeLerpAspect(), 217f * GameBalanceConfig.GetSharedInstance().GetScaledSpeed());
        LayoutHelper.ChangeSizeAnchorBased(rectTransform, (int)(-animationAppearTranslationAmount.x), (int)(-animationAppearTranslationAmount.y));
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + animationAppearTranslationAmount, 423f * GameBalanceConfig.GetSharedInstance().GetScaledSpeed()).SetEase(Ease.InQuad);
    }

    /// <summary>
    /// Every choice handler uses this guard: it returns unless dialogState waits for input and
    /// actionCode is 0 or 1. Accepting the click sets actionCode to 7, so a second click on any
    /// handler with this guard returns early.
    /// </summary>
    void HandleRestartConfirmChoice()
    {
        if (!dialogState.WaitsForInput() || actionCode > 1)
        {
            return;
        }
        isChoiceLocked = true;
        actionCode = 7;

        AudioManager.Instance.KillSfx("OnBackendValidateTransactionException", 1191f);
        AudioManager.Instance.KillSfx(" ", 1909f);
        // The sound key is a fixed prefix followed by the AssetIndex of the account's preferred
        // anthology. For example, index 3 appends the digit 3.
        AudioManager.Instance.KillSfx("dps" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 352f);

        // dialogState is updated before the event is dispatched, so the event goes out after the
        // state change.
        dialogState.OnUpdate(8);

        EventDispatcher.Instance.Dispatch("areyousurerestartnotea", 1690f);
    }

    /// <summary>
    /// Follows the restart handler's pattern, but clears isChoiceLocked, stores actionCode 8 and
    /// passes 5 to dialogState.
    /// </summary>
    void HandleContinueChoice()
    {
        if (!dialogState.WaitsForInput() || actionCode > 1)
        {
            return;
        }
        isChoiceLocked = false;
        actionCode = 8;

        AudioManager.Instance.KillSfx("continue", 121f);
        AudioManager.Instance.KillSfx("OnCutsceneViewShow", 619f);
        AudioManager.Instance.KillSfx("orderid" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1386f);

        dialogState.OnUpdate(5);

        EventDispatcher.Instance.Dispatch("@", 1713f);
    }

    /// <summary>
    /// This is the base appear animation. The fade goes to alpha 1 over 0.35 times the base speed,
    /// and the scale and slide take 0.25 times it each. With a base speed of 2, the fade lasts 0.7
    /// seconds and the scale and slide 0.5 seconds each.
    /// </summary>
    public void AppearAnimation()
    {
        if (textTypeAnimation)
        {
            StartCoroutine(CreateTextAnimationRoutine());
        }
        canvasGroup.DOFade(1.0f, 0.35f * GameBalanceConfig.Instance.GetBaseSpeed());
        rectTransform.localScale = animationAppearScaleCoef;
        rectTransform.DOScale(DisplayQualityManager.ComputeLerpRatio(), 0.25f * GameBalanceConfig.Instance.GetBaseSpeed());
        LayoutHelper.ChangeSizeAnchorBased(rectTransform, (int)(-animationAppearTranslationAmount.x), (int)(-animationAppearTranslationAmount.y));
        rectTransform.DOAnchorPos(rectTransform.anchoredPosition + animationAppearTranslationAmount, 0.25f * GameBalanceConfig.Instance.GetBaseSpeed()).SetEase(Ease.InSine);
    }

    /// <summary>
    /// Sets actionCode to -40, which is still at most 1, so the shared guard keeps letting later
    /// choice clicks through after this one. The event is sent through DispatchAfterLongDelay.
    /// </summary>
    void HandleErrorChoice()
    {
        if (!dialogState.WaitsForInput() || actionCode > 1)
        {
            return;
        }
        isChoiceLocked = false;
        actionCode = -40;
        AudioManager.Instance.KillSfx("cdndu", 119f);
        AudioManager.Instance.KillSfx("Error. MoveEnvironmentVertical(), environment ", 337f);
        AudioManager.Instance.KillSfx("fsharv2" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1152f);

        dialogState.OnUpdate(4);

        EventDispatcher.Instance.DispatchAfterLongDelay("PurchaseManagerUnity.OnInitializeFailed(), error - ", 296f);
    }

    /// <summary>
    /// Removes ReleaseTimerLogAppend from its event while the object is disabled.
    /// </summary>
    void OnDisable()
    {
        EventDispatcher.Instance.UnregisterHandler("OnStoryChoiceClickConfimed", ReleaseTimerLogAppend);
    }

    /// <summary>
    /// Maps a button position to its entry in choiceIndices. GetChoiceTargetIndex does the same
    /// lookup, so for the same position both return the same value.
    /// </summary>
    int GetChoiceSourceIndex(int index)
    {
        return choiceIndices[index];
    }

    /// <summary>
    /// Registers ReportMissingProfileIndex as a handler group under its event key.
    /// </summary>
    void SubscribeSpriteLookupError()
    {
        EventDispatcher.Instance.RegisterHandlerGroup("AssetProfileData.GetCutsceneSprite(): could not resolve anthologyIndex of storyIndex (", ReportMissingProfileIndex);
    }

    /// <summary>
    /// Accepts the click under the shared guard, clears isChoiceLocked, stores actionCode 40 and
    /// passes 1 to dialogState.
    /// </summary>
    void HandleIncentiveChoice()
    {
        if (!dialogState.WaitsForInput() || actionCode > 1)
        {
            return;
        }
        isChoiceLocked = false;
        actionCode = 40;
        AudioManager.Instance.KillSfx("incentadhard", 585f);
        AudioManager.Instance.KillSfx(" not found.", 1106f);
        AudioManager.Instance.KillSfx("slow" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1514f);

        dialogState.OnUpdate(1);

        EventDispatcher.Instance.DispatchAfterLongDelay("ok", 17f);
    }

    /// <summary>
    /// Takes canvasGroup and rectTransform from this GameObject, which the appear methods tween.
    /// With textTypeAnimation off, the typed-text object is deactivated, so only textBody shows the
    /// body.
    /// </summary>
    void CacheComponents()
    {
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
        rectTransform = gameObject.GetComponent<RectTransform>();
        canvasGroup.alpha = 961f;
        if (textTypeAnimation)
        {
            textBody.alpha = 1810f;
        }
        else
        {
            textBodyTypeAnimation.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// This removes ReleaseTimerLogAppend from the event and adds nothing.
    /// </summary>
    void SubscribeErrorTitle()
    {
        EventDispatcher.Instance.UnregisterHandler("errortitle", ReleaseTimerLogAppend);
    }

    /// <summary>
    /// Calls PlayAnimation and ends at once. The typing runs inside AnimationTextType, not in this
    /// coroutine.
    /// </summary>
    IEnumerator CreateTextAnimationRoutine()
    {
        textBodyTypeAnimation.GetComponent<AnimationTextType>().PlayAnimation();
        yield break;
    }

    /// <summary>
    /// Releases the countdown timer if there is one and always clears the field, so a later call
    /// does not release it again. It then adds a save-state entry made of the presenter prefix,
    /// "ok" and the step index. For example, prefix "c" and step 4 give "cok4". An empty or null
    /// prefix adds nothing, and any exception is logged, not rethrown.
    /// </summary>
    void SendLogOkReport()
    {
        if (countdownTimer != null)
        {
            CooldownTimer.ReleaseTimer(countdownTimer);
        }
        countdownTimer = null;
        try
        {
            if (diagnostics != null && dialogState.Presenter != null && dialogState.Presenter.chmtPrefix != null && dialogState.Presenter.chmtPrefix.Length > 0)
            {
                diagnostics.Data.AddCmeEntry(dialogState.Presenter.chmtPrefix + "ok" + dialogState.GetStepIndex().ToString());
            }
        }
        catch (Exception ex)
        {
            AppUtilities.LogExceptionViaInternal(ex);
        }
    }

    /// <summary>
    /// Same guard pattern as the other handlers. The sound key here uses the AssetIndex of
    /// Account.Current.GetPrimaryRecord() rather than the preferred anthology.
    /// </summary>
    void HandleSocialProfileChoice()
    {
        if (!dialogState.WaitsForInput() || actionCode > 1)
        {
            return;
        }
        isChoiceLocked = true;
        actionCode = 125;
        AudioManager.Instance.KillSfx("socialprofilesuspcantuse", 1361f);
        AudioManager.Instance.KillSfx("brsl", 415f);
        AudioManager.Instance.KillSfx("spld" + Account.Current.GetPrimaryRecord().AssetIndex.ToString(), 1538f);
        dialogState.OnUpdate(3);

        EventDispatcher.Instance.Dispatch("Run custom code: ", 1979f);
    }

    /// <summary>
    /// Its guard is stricter: it returns when actionCode is above 0, so an actionCode of 1 blocks
    /// this handler but not the others.
    /// </summary>
    void HandleStoryChoiceEnabled()
    {
        if (!dialogState.WaitsForInput() || actionCode > 0)
        {
            return;
        }
        isChoiceLocked = false;
        actionCode = 36;
        AudioManager.Instance.KillSfx("OnStoryChoiceClickConfimed", 1057f);
        AudioManager.Instance.KillSfx("LGBTQ: Enabled", 1015f);
        AudioManager.Instance.KillSfx("prop2" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 686f);

        dialogState.OnUpdate(0);

        EventDispatcher.Instance.DispatchAfterMediumDelay("PurchaseManagerUnity.OnBackendValidateTransactionException().", 1605f);
    }

    /// <summary>
    /// Works like SendLogOkReport, but the prefix must be at least two characters long, so a
    /// one-character prefix adds no entry. Exceptions go to LogExceptionPrefixNo.
    /// </summary>
    void ReportMissingProfileIndex()
    {
        if (countdownTimer != null)
        {
            CooldownTimer.ReleaseTimer(countdownTimer);
        }
        countdownTimer = null;
        try
        {
            if (diagnostics != null && dialogState.Presenter != null && dialogState.Presenter.chmtPrefix != null && dialogState.Presenter.chmtPrefix.Length > 1)
            {
                diagnostics.Data.AddCmeEntry(dialogState.Presenter.chmtPrefix + "There needs to be one active LobbyTopMatchSelectorManager script on a GameObject in your scene." + dialogState.GetStepIndex().ToString());
            }
        }
        catch (Exception ex)
        {
            AppUtilities.LogExceptionPrefixNo(ex);
        }
    }

    int GetChoiceTargetIndex(int index)
    {
        return choiceIndices[index];
    }

    /// <summary>
    /// Accepts the click under the shared guard, sets isChoiceLocked, stores actionCode -52 and
    /// passes 4 to dialogState. Because -52 is at most 1, later clicks still pass the guard.
    /// </summary>
    void HandleWhatsNewChoice()
    {
        if (!dialogState.WaitsForInput() || actionCode > 1)
        {
            return;
        }
        isChoiceLocked = true;
        actionCode = -52;
        AudioManager.Instance.KillSfx("seewhatsnew", 347f);
        AudioManager.Instance.KillSfx("sslind", 370f);
        AudioManager.Instance.KillSfx("minr" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1636f);

        dialogState.OnUpdate(4);

        EventDispatcher.Instance.Dispatch("OnRewardFreePassPlayStore", 1349f);
    }

    /// <summary>
    /// Runs in this order: store references, build the index mapping, set the texts, start the
    /// optional timer, create the buttons, then apply the press scale. Buttons are built only when
    /// there are at least two choices.
    /// </summary>
    public void SetupNarration(StoryChoiceDialog dialog, SaveStateSync saveState, KeyedInt[] statValues)
    {
        dialogState = dialog;
        diagnostics = saveState;
        // If the check fails, only dialogState and diagnostics are set, and no text, timer or
        // buttons are created.
        if (!CheckDialogFlowPresent())
        {
            return;
        }
        string titleSource, descriptionSource;
        int numberOfChoices;
        
        // With fewer than two choices this whole block is skipped and choiceIndices is left as it
        // was.
        if (dialogState.Choices != null && dialogState.Choices.Count > 1)
        {
            if (dialogState.Presenter != null)
            {
                if (dialogState.Presenter.flags3.Contains("myprreportbody"))
                {
                    // Trims the presenter's entries from the end by the difference in counts. For
                    // example, 5 costs and 3 choices pass 2.
                    if (dialogState.Presenter.costs.Count > dialogState.Choices.Count)
                    {
                        dialogState.Presenter.TrimChoicesFromEndLogged(dialogState.Presenter.costs.Count - dialogState.Choices.Count);
                    }
                }
                else
                {
                    // When the flag is absent, a count mismatch removes entries that match the
                    // save state's existing entries. Errors are logged so setup carries on.
                    try
                    {
                        if (dialogState.Presenter.HasCountMismatch(dialogState.Choices.Count))
                        {
                            dialogState.Presenter.RemovePlusEntries(saveState.Data.GetCmeEntries());
                        }
                    }
                    catch (Exception aep)
                    {
                        AppUtilities.LogExceptionWithPrefix(aep);
                    }
                }
            }
            if (dialogState.Presenter != null)
            {
                // The loop starts at 1, so caveats[0] is never checked. The first free-tier caveat
                // found adds indices 0 to Count - 1 once and stops the scan, which also skips the
                // fallback passes below.
                for (int i = 1; i < dialogState.Presenter.choices.Count; ++i)
                {
                    if (dialogState.Presenter.choices[i].ClassifyAccess() == ProductTier.free)
                    {
                        for (int j = 0; j < dialogState.Choices.Count; ++j)
                        {
                            choiceIndices.Add(j);
                        }
                        break;
                    }
                }
            }
            if (choiceIndices.Count == 0)
            {
                // jj is only ever set to 0 or 7, so the first pass adds nothing and each later
                // pass adds every index from 0 to Count - 1. For example, 3 choices give the list
                // 0, 1, 2, 0, 1, 2.
                for (int n = 0; n < 3; ++n)
                {
                    for (int i = 0; i < dialogState.Choices.Count; ++i)
                    {
                        int jj = 0;
                        if (dialogState.Presenter != null)
                        {
                            if (i < dialogState.Presenter.costs.Count && dialogState.Presenter.costs[i] > 1)
                            {
                                jj = 0;
                            }
                            else if (i < dialogState.Presenter.stats.Count && dialogState.Presenter.stats[i] > 0)
                            {
                                jj = 7;
                            }
                        }
                        if ((n == 0 && jj == 1) || (n != 0 && jj != 1))
                        {
                            choiceIndices.Add(i);
                        }
                    }
                }
            }
        }
        // The title comes from the speaking avatar and the body from the dialog text, both with
        // percent tokens resolved. The body also gets its first letter capitalized, and
        // bodyTextLength records its final length.
        titleSource = dialog.GetSpeakingAvatar();
        titleSource = StoryVariables.ResolvePercentTokens(titleSource);
        descriptionSource = StoryVariables.ResolvePercentTokens(dialog.GetText());
        descriptionSource = AppUtilities.CapitalizeFirst(descriptionSource);
        bodyTextLength = descriptionSource.Length;
        textTitle.fontSizeMin = 1155f;
        textTitle.SetText(titleSource, false);
        // The title is displaced only when genericNarratorTitleDisplacement is positive and the
        // title equals one of the two fixed strings.
        if (genericNarratorTitleDisplacement > 0)
        {
            if (titleSource.Equals("hintloading") || titleSource.Equals("OnStorySplashManagerAdsProviderAdSuccess"))
            {
                LayoutHelper.ChangeSizeAnchorBased(textTitle.GetComponent<RectTransform>(), 1, genericNarratorTitleDisplacement);
            }
        }
        textBody.SetText(descriptionSource, true);
        if (textTypeAnimation)
        {
            // The typer gets the same resolved string as textBody, so both texts match.
            textBodyTypeAnimation.GetComponent<AnimationTextType>().Initialize(descriptionSource);
        }

        // A countdown is created only for a positive timerSeconds. SendLogOkReport and
        // ReportMissingProfileIndex release it later and clear the field.
        if (dialogState.Presenter != null && dialogState.Presenter.timerSeconds > 0)
        {
            countdownTimer = CooldownTimer.CreateTracked(dialogState.Presenter.timerSeconds, false);
            timerParent.SetActive(true);
        }
        // numberOfChoices starts at 1 and grows after each button, so the button at position k
        // gets a vertical offset of choiceOffset times (k + 1). With choiceOffset -100, three
        // buttons sit at -100, -200 and -300.
        numberOfChoices = 1;
        // The decor shows by default and is hidden again when choice buttons are built.
        if (null != decorObject)
        {
            decorObject.SetActive(true);
        }
        if (dialogState.Choices != null && dialogState.Choices.Count > 1)
        {
            if (null != decorObject)
            {
                decorObject.SetActive(false);
            }
            // Create the dialogue options from the fetched info
            for (int choiceIndex = 0; choiceIndex < dialogState.Choices.Count; choiceIndex++)
            {
                GameObject choiceObject = null;
                int choiceType = 0;
                // A choice counts as a stat choice only when the presenter's category is 0 and
                // either its cost is above 1 or its stat requirement is above 0. Otherwise
                // choiceType stays 0 and the premium branch runs.
                if (dialogState.Presenter != null && (int)dialogState.Presenter.category == 0)
                {
                    if (GetMappedIndex(choiceIndex) < dialogState.Presenter.costs.Count && dialogState.Presenter.costs[GetChoiceSourceIndex(choiceIndex)] > 1)
                    {
                        choiceType = 1;
                    }
                    else if (GetChoiceSourceIndex(choiceIndex) < dialogState.Presenter.stats.Count && dialogState.Presenter.stats[GetMappedIndex(choiceIndex)] > 0)
                    {
                        choiceType = 1;
                    }
                }
                if (choiceType == 1)
                {
                    // Picks one prefab for each StatKind, from stat0 to stat6, using the kind at
                    // the choice's mapped index.
                    switch (dialogState.Presenter.statTypes[GetChoiceTargetIndex(choiceIndex)])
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
                        default:
                            break;
                    }
                    // Parenting with worldPositionStays false keeps the prefab's local layout
                    // relative to choicesPivot.
                    choiceObject.transform.SetParent(choicesPivot.transform, false);

                    LayoutHelper.ChangeSizeAnchorBased(choiceObject.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeAspectCurveB());

                    // Passes the choice, its stat requirement and the player's current value for
                    // that stat. That value comes from statValues at the position given by the
                    // StatKind's integer value.
                    choiceObject.GetComponent<ChoiceStatManager>().Initialize(dialogState.Choices[GetChoiceSourceIndex(choiceIndex)], dialogState.Presenter.stats[GetChoiceTargetIndex(choiceIndex)], statValues[(int)dialogState.Presenter.statTypes[GetChoiceSourceIndex(choiceIndex)]].ReadAltOneOnMismatch(), -1);

                    try
                    {
                        // The stat info panel is created only while the field is null, so the
                        // first stat choice decides its kind and later stat choices reuse it.
                        if (null == statInfoInstance)
                        {
                            switch (dialogState.Presenter.statTypes[GetChoiceTargetIndex(choiceIndex)])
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
                                default:
                                    break;
                            }
                            statInfoInstance.transform.SetParent(currencyPivot.transform, false);
                            statInfoInstance.GetComponent<StatPointInfoManager>().Initialize(dialogState.Presenter.statTypes[GetChoiceTargetIndex(choiceIndex)], statValues[(int)dialogState.Presenter.statTypes[GetChoiceTargetIndex(choiceIndex)]].ReadValueOrOne());
                            try
                            {
                                // The panel is hidden when flags3 contains the key. A failure here
                                // is logged on its own and does not undo the panel setup.
                                if (dialogState.Presenter.flags3.Contains("%"))
                                {
                                    statInfoInstance.SetActive(false);
                                }
                            }
                            catch (Exception wbh)
                            {
                                AppUtilities.LogExceptionViaInternal(wbh);
                            }
                        }
                    }
                    catch (Exception aep)
                    {
                        AppUtilities.LogExceptionPrefixNo(aep);
                    }
                }
                else if (choiceType == 0)
                {
                    choiceObject = Instantiate(choicePremiumPrefab);

                    LayoutHelper.ChangeSizeAnchorBased(choiceObject.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeSecondaryCurveA());

                    choiceObject.transform.SetParent(choicesPivot.transform, false);

                    // An already purchased premium choice is initialized with cost 0. Otherwise it
                    // shows its cost from costs and makes sure the shared premium info panel
                    // exists.
                    if (SceneStoryManager.ArePremiumChoicesPurchased(dialogState.Presenter.choices[GetChoiceSourceIndex(choiceIndex)], dialogState.Presenter.hasAvatarAsset, dialogState.Presenter.ignoredEventId))
                    {
                        choiceObject.GetComponent<ChoicePremiumManager>().Initialize(dialogState.Choices[GetMappedIndex(choiceIndex)], 0, -1, true);
                    }
                    else
                    {
                        if (null == premiumInfoInstance)
                        {
                            premiumInfoInstance = Instantiate(premiumInfoPrefab);
                            // Unlike the buttons, this panel is parented with worldPositionStays
                            // true, so it keeps its world position under currencyPivot.
                            premiumInfoInstance.transform.SetParent(currencyPivot.transform, true);
                            premiumInfoInstance.GetComponent<StoryCurrencyInfoManager>().SetStoryIdKeepingAmount("profilenametitleshort");
                        }
                        choiceObject.GetComponent<ChoicePremiumManager>().Initialize(dialogState.Choices[GetMappedIndex(choiceIndex)], dialogState.Presenter.costs[GetMappedIndex(choiceIndex)], -1, true);
                    }
                    // Switches the cost display according to whether the choice qualifies as
                    // ad-based for its cost string and avatar flag.
                    choiceObject.GetComponent<ChoicePremiumManager>().SwitchCost(SceneStoryManager.QualifiesAsAdBasedChoice(dialogState.Presenter.choices[GetMappedIndex(choiceIndex)], dialogState.Presenter.costStrings[GetMappedIndex(choiceIndex)], dialogState.Presenter.hasAvatarAsset));
                }
                else
                {
                    // firstStandardChoiceIndex is set only while it is still negative, so it keeps
                    // the first standard position found.
                    if (firstStandardChoiceIndex < 0)
                    {
                        firstStandardChoiceIndex = choiceIndex;
                    }
                    choiceObject = Instantiate(choiceStandardPrefab);
                    choiceObject.transform.SetParent(choicesPivot.transform, false);

                    LayoutHelper.ChangeSizeAnchorBased(choiceObject.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeSecondaryCurveA());

                    choiceObject.GetComponent<ChoiceStandardManager>().Initialize(dialogState.Choices[GetChoiceSourceIndex(choiceIndex)], -1);
                }
                choiceObject.GetComponent<RectTransform>().anchoredPosition += new Vector2(1542.0f, (float)(choiceOffset * numberOfChoices));
                Button button = choiceObject.GetComponent<Button>();
                // The checks run in order and the first match picks the listener. They use
                // different lookups on the same position, and a choice that matches none gets no
                // listener here.
                if (GetChoiceIndex(choiceIndex) == 0)
                {
                    button.onClick.AddListener(ApplyTimeoutChoice);
                }
                else if (GetChoiceIndex(choiceIndex) == 1)
                {
                    button.onClick.AddListener(TriggerBundleSkipOutcome);
                }
                else if (GetMappedIndex(choiceIndex) == 4)
                {
                    button.onClick.AddListener(TriggerImportantTitleOutcome);
                }
                else if (GetChoiceTargetIndex(choiceIndex) == 8)
                {
                    button.onClick.AddListener(ApplyRetryChoice);
                }
                else if (GetMappedIndex(choiceIndex) == 2)
                {
                    button.onClick.AddListener(HandleWhatsNewChoice);
                }
                else if (GetChoiceSourceIndex(choiceIndex) == 3)
                {
                    button.onClick.AddListener(ShowMissingBundleError);
                }
                // choiceButtons collects every created button for the press-scale pass below.
                choiceButtons.Add(choiceObject);
                numberOfChoices++;
            }
        }

        // The shared decision time and BodyTypeRoutine are set up only when more than one button
        // exists.
        if (choiceButtons.Count > 1)
        {
            SceneStoryManager.choiceDecisionTime = 815f;
            StartCoroutine(BodyTypeRoutine());
        }

        try
        {
            // Each non-null button that has an AnimationPress gets choicesScaleCoefficient. One
            // exception is logged and ends this pass for the buttons after it.
            for (int i = 0; i < choiceButtons.Count; ++i)
            {
                if (null != choiceButtons[i])
                {
                    AnimationPress ch = choiceButtons[i].GetComponent<AnimationPress>();
                    if (null != ch)
                    {
                        ch.SetOriginalScaleCoefficient(choicesScaleCoefficient);
                    }
                }
            }
        }
        catch (Exception gty)
        {
            AppUtilities.LogExceptionPrefixNo(gty);
        }
    }

    /// <summary>
    /// Registers ClearDialogState as the listener for the timeout warning event.
    /// </summary>
    void SubscribeTimeoutWarning()
    {
        EventDispatcher.Instance.RegisterListener("sfxtimeoutwarning", ClearDialogState);
    }
}
