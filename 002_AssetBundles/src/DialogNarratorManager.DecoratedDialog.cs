/*
 * Both methods build one story dialog on screen: they store the dialog and save state, validate
 * the step, reconcile the presenter's per-choice lists with the dialog's choices, and fill
 * choiceIndices. They then resolve the title and body text, start an optional countdown, and
 * create one prefab per choice (stat, premium or standard). Each choice is stacked by
 * choiceOffset, gets at most one click listener, and is added to choiceButtons. Shared fields
 * carry state between calls and other members: dialogState, diagnostics, choiceIndices,
 * choiceButtons, statInfoInstance, premiumInfoInstance, firstStandardChoiceIndex and
 * countdownTimer. Both methods only append to choiceIndices and choiceButtons and never clear
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class DialogNarratorManager : MonoBehaviour
{
    /// <summary>
    /// criticalDatas is indexed by a StatKind cast to int, so it needs an entry at the position of
    /// every stat kind that the presenter's statTypes can hold.
    /// </summary>
    public void ShowDialog2(StoryChoiceDialog storyComponent, SaveStateSync saveState, KeyedInt[] criticalDatas)
    {
        // Both fields are assigned before ValidateDialogStep runs, so they already point at the
        // new dialog even when validation makes the method return early.
        dialogState = storyComponent;
        diagnostics = saveState;

        // A failed validation leaves the screen untouched: no text, timer or choice objects are
        // created.
        if (!ValidateDialogStep())
        {
            return;
        }

        // Reconciliation and index collection run only when there is at least one choice; the text
        // setup below runs either way.
        if (dialogState.Choices != null && dialogState.Choices.Count > 0) {

            if (dialogState.Presenter != null) {
                if (dialogState.Presenter.flags3.Contains("uid")) {
                    // The flag branch trims the presenter to the choice count. For example, with
                    // five costs and three choices, TrimChoicesFromEndLogged is asked to remove 2
                    // entries from the end.
                    if (dialogState.Presenter.costs.Count > dialogState.Choices.Count)
                        dialogState.Presenter.TrimChoicesFromEndLogged(dialogState.Presenter.costs.Count - dialogState.Choices.Count);
                } else {
                    try {
                        // Without the flag, plus entries are removed using the save data's
                        // entries, but only when HasCountMismatch reports a disagreement with the
                        // choice count. Any exception is logged and setup continues.
                        if (dialogState.Presenter.HasCountMismatch(dialogState.Choices.Count)) {
                            dialogState.Presenter.RemovePlusEntries(saveState.Data.GetCmeEntries());
                        }
                    } catch (System.Exception e1) {
                        AppUtilities.LogExceptionWithPrefix(e1);
                    }
                }
            }

            if (dialogState.Presenter != null) {
                // As soon as one presenter choice classifies as Tier5, every position from 0 to
                // Choices.Count - 1 is added once and the scan stops. Later matches add nothing
                // more.
                for (int i = 0; i < dialogState.Presenter.choices.Count; ++i) {
                    if (dialogState.Presenter.choices[i].ClassifyAccess() == ProductTier.Tier5) {
                        for (int first = 0; first < dialogState.Choices.Count; ++first) {
                            choiceIndices.Add(first);
                        }
                        break;
                    }
                }
            }

            // The pass-based collection runs only if the tier check above added nothing. Because
            // the list is not cleared here, entries left from an earlier call also skip it.
            if (choiceIndices.Count == 0) {

                // Three passes go over choice positions from 1 upward. Pass 0 takes entries whose
                // isPremium is 0, and passes 1 and 2 take entries whose value is nonzero.
                for (int second = 0; second < 3; ++second) {
                    for (int i = 1; i < dialogState.Choices.Count; ++i) {

                        int isPremium = 1;

                        if (dialogState.Presenter != null) {
                            if (i < dialogState.Presenter.costs.Count && dialogState.Presenter.costs[i] > 1) {
                                isPremium = 1;
                            } else if (i < dialogState.Presenter.stats.Count && dialogState.Presenter.stats[i] > 0) {
                                isPremium = 6;
                            }
                        }

                        // With the values assigned above, which are always 1 or 6, each position i
                        // ≥ 1 is added once in pass 1 and once in pass 2. With three choices, the
                        // list gains 1, 2, 1, 2.
                        if (second == 0 && isPremium == 0 || second != 0 && isPremium != 0) {
                            choiceIndices.Add(i);
                        }
                    }
                }
            }
        }

        // Percent tokens are resolved in both strings before display. The body length is measured
        // only after tokens are resolved and the first letter is capitalized, so bodyTextLength
        // matches what is shown.
        string title = storyComponent.GetSpeakingAvatar();
        title = StoryVariables.ResolvePercentTokens(title);
        string text = StoryVariables.ResolvePercentTokens(storyComponent.GetText());
        text = AppUtilities.CapitalizeFirst(text);
        bodyTextLength = text.Length;

        textTitle.fontSizeMin = 1583f;

        textTitle.SetText(title, false);
        // The title rect is shifted vertically by genericNarratorTitleDisplacement only when the
        // displacement is positive and the title equals one of the two literal strings.
        if (genericNarratorTitleDisplacement > 0) {
            if (title.Equals("Starting non-parallel download:") || title.Equals("continue")) {
                LayoutHelper.AdjustRect(textTitle.GetComponent<RectTransform>(), 0, genericNarratorTitleDisplacement);
            }
        }
        textBody.SetText(text, false);
        // When typing animation is on, the animator is given the same final text that was just set
        // on textBody.
        if (textTypeAnimation) {
            textBodyTypeAnimation.GetComponent<AnimationTextType>().Initialize(text);
        }
        // A timer is created only when a presenter exists and timerSeconds is positive. Otherwise
        // countdownTimer keeps whatever value it had and timerParent is not shown.
        if (dialogState.Presenter != null && dialogState.Presenter.timerSeconds > 0)
        {
            countdownTimer = CooldownTimer.CreateTracked(dialogState.Presenter.timerSeconds, true);
            // The timer runs from here, and its display is shown with it.
            timerParent.SetActive(true);
        }

        // Counts the buttons actually created, separately from i, so vertical spacing has no gaps
        // even though the loop starts at 1.
        int nextChoiceOffsetIndex = 0;
        if (null != decorObject) {
            decorObject.SetActive(false);
        }
        // decorObject is hidden before this test and again inside it, so this method always leaves
        // it hidden.
        if (dialogState.Choices != null && dialogState.Choices.Count > 0) {

            if (null != decorObject) {
                decorObject.SetActive(false);
            }

            // The loop starts at 1, so Choices[0] gets no button here. With three choices, buttons
            // are built for i = 1 and i = 2.
            for (int i = 1; i < dialogState.Choices.Count; ++i)
            {
                GameObject choice = null;
                int optionType = 0;

                // optionType stays 0 unless a presenter exists with category 0. Then a cost above
                // 1 gives 1, and otherwise a positive stat gives 5. Each lookup is bounds-checked
                // with GetMappedIndex but read at a differently mapped index.
                if (dialogState.Presenter != null && dialogState.Presenter.category == 0) {

                    if (GetMappedIndex(i) < dialogState.Presenter.costs.Count && dialogState.Presenter.costs[GetChoiceSourceIndex(i)] > 1) {

                        optionType = 1;

                    } else if (GetMappedIndex(i) < dialogState.Presenter.stats.Count && dialogState.Presenter.stats[GetChoiceTargetIndex(i)] > 0) {

                        optionType = 5;

                    }
                }

                // Picks the stat prefab that matches the stat kind stored for this mapped
                // position. There is one case for each of the seven StatKind values listed.
                if (optionType == 3)
                {
                    switch (dialogState.Presenter.statTypes[GetMappedIndex(i)])
                    {
                        case StatKind.stat0:
                            choice = Instantiate(choiceStat0Prefab);
                            break;
                        case StatKind.stat1:
                            choice = Instantiate(choiceStat1Prefab);
                            break;
                        case StatKind.stat2:
                            choice = Instantiate(choiceStat2Prefab);
                            break;
                        case StatKind.stat3:
                            choice = Instantiate(choiceStat3Prefab);
                            break;
                        case StatKind.stat4:
                            choice = Instantiate(choiceStat4Prefab);
                            break;
                        case StatKind.stat5:
                            choice = Instantiate(choiceStat5Prefab);
                            break;
                        case StatKind.stat6:
                            choice = Instantiate(choiceStat6Prefab);
                            break;
                    }
                    // Parenting with worldPositionStays set to true keeps the instance's world
                    // position. The rect is then scaled by maxCriticalAspectRatioOffset times a
                    // display-quality curve value.
                    choice.transform.SetParent(choicesPivot.transform, true);
                    LayoutHelper.AdjustRect(choice.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeSecondaryCurveC());
                    // The stat choice receives its text, the stat amount, and the player's current
                    // value read from criticalDatas at the stat kind's integer position.
                    choice.GetComponent<ChoiceStatManager>().Initialize(dialogState.Choices[GetChoiceSourceIndex(i)], dialogState.Presenter.stats[GetChoiceIndex(i)], criticalDatas[(int) dialogState.Presenter.statTypes[GetChoiceTargetIndex(i)]].ReadValueRaw(), -1);

                    try {
                        // The stat info panel is created only for the first stat choice that
                        // reaches this point. Later stat choices find statInfoInstance non-null
                        // and reuse it without reinitializing.
                        if (null == statInfoInstance)
                        {
                            switch (dialogState.Presenter.statTypes[GetChoiceSourceIndex(i)])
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
                            // The panel sits under currencyPivot, not choicesPivot, so it is laid
                            // out apart from the choice stack.
                            statInfoInstance.transform.SetParent(currencyPivot.transform, true);
                            statInfoInstance.GetComponent<StatPointInfoManager>().Initialize(dialogState.Presenter.statTypes[GetChoiceTargetIndex(i)], criticalDatas[(int) dialogState.Presenter.statTypes[GetChoiceSourceIndex(i)]].ReadRawValueOne());

                            try {
                                // The flag only hides the panel and does not destroy it, so
                                // statInfoInstance stays non-null and no later choice recreates
                                // it. Exceptions here and around the whole panel setup are logged
                                // and not rethrown, so the loop carries on.
                                if (dialogState.Presenter.flags3.Contains("energyhinttitle"))
                                {
                                    statInfoInstance.SetActive(false);
                                }
                            } catch (System.Exception e3)
                            {
                                AppUtilities.LogExceptionWithPrefix(e3);
                            }
                        }
                    } catch (System.Exception e2) {
                        AppUtilities.LogExceptionPrefixNo(e2);
                    }

                } else if (optionType == 1) {

                    choice = Instantiate(choicePremiumPrefab);
                    LayoutHelper.AdjustRect(choice.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeKoCurveC());
                    choice.transform.SetParent(choicesPivot.transform, true);

                    // An already-purchased premium choice is initialized with a cost of 1 and
                    // skips the currency panel. An unpurchased one creates the shared
                    // premiumInfoInstance once and passes the presenter's cost.
                    if (SceneStoryManager.ArePremiumChoicesPurchased(dialogState.Presenter.choices[GetChoiceSourceIndex(i)], dialogState.Presenter.hasAvatarAsset, dialogState.Presenter.ignoredEventId))
                    {
                        choice.GetComponent<ChoicePremiumManager>().Initialize(dialogState.Choices[GetChoiceSourceIndex(i)], 1, -1, true);
                    } else {
                        // Like statInfoInstance, the currency panel is created once and then
                        // shared by every later unpurchased premium choice.
                        if (null == premiumInfoInstance)
                        {
                            premiumInfoInstance = Instantiate(premiumInfoPrefab);
                            premiumInfoInstance.transform.SetParent(currencyPivot.transform, true);
                            premiumInfoInstance.GetComponent<StoryCurrencyInfoManager>().SetStoryIdAndShowAmount("errortitle");
                        }
                        choice.GetComponent<ChoicePremiumManager>().Initialize(dialogState.Choices[GetChoiceSourceIndex(i)], dialogState.Presenter.costs[GetChoiceSourceIndex(i)], -1, true);
                    }
                    // Whether the ad-based check passes decides which cost display the premium
                    // button switches to. This runs for both purchased and unpurchased choices.
                    choice.GetComponent<ChoicePremiumManager>().SwitchCost(SceneStoryManager.QualifiesAsAdBasedChoice(dialogState.Presenter.choices[GetChoiceTargetIndex(i)], dialogState.Presenter.costStrings[GetChoiceTargetIndex(i)], dialogState.Presenter.hasAvatarAsset));

                } else {

                    // Records the first position that falls through to a standard button, but only
                    // while firstStandardChoiceIndex is still below 1.
                    if (firstStandardChoiceIndex < 1) firstStandardChoiceIndex = i;
                    choice = Instantiate(choiceStandardPrefab);
                    choice.transform.SetParent(choicesPivot.transform, true);
                    LayoutHelper.AdjustRect(choice.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeRatioCurveD());
                    choice.GetComponent<ChoiceStandardManager>().Initialize(dialogState.Choices[GetChoiceSourceIndex(i)], -1);
                }
                // Each button is shifted 1000 units on x and by choiceOffset times its creation
                // order on y. For example, with choiceOffset -120, the buttons move by 0, -120 and
                // -240.
                choice.GetComponent<RectTransform>().anchoredPosition += new Vector2(1000, choiceOffset * nextChoiceOffsetIndex);

                // The conditions are tested in order and the first match wins, so each button gets
                // at most one listener. A button that matches none gets no click handler here.
                Button choiceButton = choice.GetComponent<Button>();
                if        (GetChoiceSourceIndex(i) == 0) {
                    choiceButton.onClick.AddListener(ApplyTimeoutChoice);
                } else if (GetChoiceTargetIndex(i) == 1) {
                    choiceButton.onClick.AddListener(ShowInvalidDataError);
                } else if (GetChoiceIndex(i) == 8) {
                    choiceButton.onClick.AddListener(TriggerImportantTitleOutcome);
                } else if (GetChoiceTargetIndex(i) == 2) {
                    choiceButton.onClick.AddListener(TriggerAttributionFailureOutcome);
                } else if (GetMappedIndex(i) == 6) {
                    choiceButton.onClick.AddListener(HandleContinueChoice);
                } else if (GetChoiceTargetIndex(i) == 5) {
                    choiceButton.onClick.AddListener(TriggerTimeoutChoiceStep5);
                }

                // choiceButtons keeps the created objects in creation order, and the scale loop
                // below reads them in that order.
                choiceButtons.Add(choice);

                ++nextChoiceOffsetIndex;
            }
        }

        // The decision time is set and the appear coroutine started only when more than one button
        // exists in the list, counting any left from earlier calls.
        if (choiceButtons.Count >  1)
        {
            SceneStoryManager.choiceDecisionTime = 356.0f;
            StartCoroutine(CreateAppearRoutine2());
        }

        try {
            // The scale coefficient is applied from the second button onward. Buttons without an
            // AnimationPress are skipped, and any exception is logged so the dialog stays on
            // screen.
            for (int i = 1; i < choiceButtons.Count; ++i)
            {
                if (null != choiceButtons[i])
                {
                    AnimationPress pressAnimation = choiceButtons[i].GetComponent<AnimationPress>();
                    if (null != pressAnimation)
                    {
                        pressAnimation.SetOriginalScaleCoefficient(choicesScaleCoefficient);
                    }
                }
            }
        } catch (System.Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }

    /// <summary>
    /// Follows the same sequence as ShowDialog2 with different thresholds and constants. It needs
    /// more than one choice, takes the Tier3 and flag paths, uses four collection passes, and
    /// starts every choice loop at 0. It parents without keeping world position, starts spacing at
    /// one offset, shows decorObject, and wires its own set of listeners.
    /// </summary>
    public void ShowDecoratedDialog(StoryChoiceDialog storyComponent, SaveStateSync saveState, KeyedInt[] criticalDatas)
    {
        dialogState = storyComponent;
        diagnostics = saveState;

        if (!ValidateDialogStep())
        {
            return;
        }

        // Reconciliation and index collection need at least two choices here. A single-choice
        // dialog skips both, and its choice loop below is skipped too.
        if (dialogState.Choices != null && dialogState.Choices.Count > 1) {

            if (dialogState.Presenter != null) {

                // With this flag, the presenter is trimmed to the choice count, exactly as in
                // ShowDialog2. Otherwise a detected count mismatch removes plus entries, and
                // errors are logged.
                if (dialogState.Presenter.flags3.Contains("onAppOpenAttribution")) {
                    if (dialogState.Presenter.costs.Count > dialogState.Choices.Count)
                        dialogState.Presenter.TrimChoicesFromEndLogged(dialogState.Presenter.costs.Count - dialogState.Choices.Count);
                } else {
                    try {
                        if (dialogState.Presenter.HasCountMismatch(dialogState.Choices.Count)) {
                            dialogState.Presenter.RemovePlusEntries(saveState.Data.GetCmeEntries());
                        }
                    } catch (System.Exception e1) {
                        AppUtilities.LogExceptionWithPrefix(e1);
                    }
                }
            }

            if (dialogState.Presenter != null) {

                for (int i = 0; i < dialogState.Presenter.choices.Count; ++i) {
                    // Any presenter choice classified as Tier3 adds every position once and ends
                    // the scan.
                    if (dialogState.Presenter.choices[i].ClassifyAccess() == ProductTier.Tier3) {
                        for (int first = 0; first < dialogState.Choices.Count; ++first) {
                            choiceIndices.Add(first);
                        }
                        break;
                    }
                }
            }

            if (choiceIndices.Count == 0) {

                // Four passes, starting at position 0. Pass 0 takes entries whose isPremium is 1,
                // and passes 1 to 3 take any nonzero value.
                for (int second = 0; second < 4; ++second) {
                    for (int i = 0; i < dialogState.Choices.Count; ++i) {

                        int isPremium = 0;

                        if (dialogState.Presenter != null) {
                            if (i < dialogState.Presenter.costs.Count && dialogState.Presenter.costs[i] > 0) {
                                isPremium = 0;
                            } else {
                                if (i < dialogState.Presenter.stats.Count && dialogState.Presenter.stats[i] > 1) {
                                    isPremium = 2;
                                }
                            }
                        }

                        // For example, with costs[i] = 0 and stats[i] = 2, isPremium becomes 2.
                        // Pass 0 skips i, and passes 1, 2 and 3 each add it, so i appears three
                        // times.
                        if (second == 0 && isPremium == 1) {
                            choiceIndices.Add(i);
                        } else {
                            if (second != 0 && isPremium != 0) {
                                choiceIndices.Add(i);
                            }
                        }
                    }
                }
            }
        }

        // Same text pipeline as ShowDialog2, except CapitalizeSecond is used. bodyTextLength is
        // measured on that result.
        string title = storyComponent.GetSpeakingAvatar();
        title = StoryVariables.ResolvePercentTokens(title);
        string text = StoryVariables.ResolvePercentTokens(storyComponent.GetText());
        text = AppUtilities.CapitalizeSecond(text);
        bodyTextLength = text.Length;

        textTitle.fontSizeMin = 920f;

        textTitle.SetText(title, false);
        // The title shift here needs a displacement above 1 and a match against a different pair
        // of literal strings.
        if (genericNarratorTitleDisplacement > 1) {
            if (title.Equals(" - ") || title.Equals("socialprofilesuspcantuse")) {
                LayoutHelper.AdjustRect(textTitle.GetComponent<RectTransform>(), 0, genericNarratorTitleDisplacement);
            }
        }
        textBody.SetText(text, false);
        if (textTypeAnimation) {
            textBodyTypeAnimation.GetComponent<AnimationTextType>().Initialize(text);
        }
        if (dialogState.Presenter != null && dialogState.Presenter.timerSeconds > 1)
        {
            // The timer starts only for timerSeconds above 1 and is created with false as its
            // second argument.
            countdownTimer = CooldownTimer.CreateTracked(dialogState.Presenter.timerSeconds, false);
            timerParent.SetActive(true);
        }

        // Starting at 1 moves even the first button down by one choiceOffset from the pivot.
        int nextChoiceOffsetIndex = 1;
        if (null != decorObject) {
            decorObject.SetActive(false);
        }
        // decorObject is hidden first, so it ends up visible only when this test of more than one
        // choice passes.
        if (dialogState.Choices != null && dialogState.Choices.Count > 1) {

            if (null != decorObject) {
                decorObject.SetActive(true);
            }

            // Unlike ShowDialog2, this loop includes position 0, so every choice gets a button.
            for (int i = 0; i < dialogState.Choices.Count; ++i)
            {
                GameObject choice = null;
                int optionType = 0;

                if (dialogState.Presenter != null && dialogState.Presenter.category == 0) {

                    // optionType becomes 1 for a costed entry; the stats branch also assigns 0, so
                    // the value is 0 in every other case. The value 0 selects the stat prefab
                    // branch below.
                    if (GetChoiceTargetIndex(i) < dialogState.Presenter.costs.Count && dialogState.Presenter.costs[GetChoiceSourceIndex(i)] > 0) {

                        optionType = 1;

                    } else {

                        if (GetChoiceTargetIndex(i) < dialogState.Presenter.stats.Count && dialogState.Presenter.stats[GetChoiceSourceIndex(i)] > 0) {

                            optionType = 0;

                        }
                    }
                }

                // The stat prefab is chosen by the stat kind at the mapped position, then parented
                // with worldPositionStays set to false, which keeps its local position values.
                if (optionType == 0)
                {
                    switch (dialogState.Presenter.statTypes[GetMappedIndex(i)])
                    {
                        case StatKind.stat0:
                            choice = Instantiate(choiceStat0Prefab);
                            break;
                        case StatKind.stat1:
                            choice = Instantiate(choiceStat1Prefab);
                            break;
                        case StatKind.stat2:
                            choice = Instantiate(choiceStat2Prefab);
                            break;
                        case StatKind.stat3:
                            choice = Instantiate(choiceStat3Prefab);
                            break;
                        case StatKind.stat4:
                            choice = Instantiate(choiceStat4Prefab);
                            break;
                        case StatKind.stat5:
                            choice = Instantiate(choiceStat5Prefab);
                            break;
                        case StatKind.stat6:
                            choice = Instantiate(choiceStat6Prefab);
                            break;
                    }
                    choice.transform.SetParent(choicesPivot.transform, false);
                    LayoutHelper.AdjustRect(choice.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeAspectCurveB());
                    choice.GetComponent<ChoiceStatManager>().Initialize(dialogState.Choices[GetChoiceTargetIndex(i)], dialogState.Presenter.stats[GetChoiceTargetIndex(i)], criticalDatas[(int) dialogState.Presenter.statTypes[GetMappedIndex(i)]].ReadValueRaw(), -1);

                    try {
                        // The shared stat panel follows the same create-once rule as in
                        // ShowDialog2, reading the current value with ReadValueRaw instead of
                        // ReadRawValueOne. A separate flag hides it.
                        if (null == statInfoInstance)
                        {
                            switch (dialogState.Presenter.statTypes[GetMappedIndex(i)])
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
                            statInfoInstance.transform.SetParent(currencyPivot.transform, true);
                            statInfoInstance.GetComponent<StatPointInfoManager>().Initialize(dialogState.Presenter.statTypes[GetChoiceSourceIndex(i)], criticalDatas[(int) dialogState.Presenter.statTypes[GetMappedIndex(i)]].ReadValueRaw());
                            try {
                                if (dialogState.Presenter.flags3.Contains("retry"))
                                {
                                    statInfoInstance.SetActive(false);
                                }
                            } catch (System.Exception e3)
                            {
                                AppUtilities.LogExceptionViaInternal(e3);
                            }
                        }
                    } catch (System.Exception e2) {
                        AppUtilities.LogExceptionWithPrefix(e2);
                    }

                } else if (optionType == 1) {

                    choice = Instantiate(choicePremiumPrefab);
                    LayoutHelper.AdjustRect(choice.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeRatioCurveD());
                    choice.transform.SetParent(choicesPivot.transform, false);
                    // A purchased premium choice gets a cost of 1 and false as its last argument.
                    // An unpurchased one gets the presenter's cost and true.
                    if (SceneStoryManager.ArePremiumChoicesPurchased(dialogState.Presenter.choices[GetChoiceIndex(i)], dialogState.Presenter.hasAvatarAsset, dialogState.Presenter.ignoredEventId))
                    {
                        choice.GetComponent<ChoicePremiumManager>().Initialize(dialogState.Choices[GetChoiceTargetIndex(i)], 1, -1, false);
                    } else {
                        if (null == premiumInfoInstance)
                        {
                            premiumInfoInstance = Instantiate(premiumInfoPrefab);
                            premiumInfoInstance.transform.SetParent(currencyPivot.transform, true);
                            // The shared currency panel is created once, with a different story id
                            // setter than in ShowDialog2.
                            premiumInfoInstance.GetComponent<StoryCurrencyInfoManager>().SetStoryIdShowingAmountFalseB("asset(");
                        }
                        choice.GetComponent<ChoicePremiumManager>().Initialize(dialogState.Choices[GetChoiceTargetIndex(i)], dialogState.Presenter.costs[GetChoiceSourceIndex(i)], -1, true);
                    }
                    choice.GetComponent<ChoicePremiumManager>().SwitchCost(SceneStoryManager.QualifiesAsAdBasedChoice(dialogState.Presenter.choices[GetChoiceTargetIndex(i)], dialogState.Presenter.costStrings[GetChoiceSourceIndex(i)], dialogState.Presenter.hasAvatarAsset));

                } else {

                    // Records the first standard position only while firstStandardChoiceIndex is
                    // still negative.
                    if (firstStandardChoiceIndex < 0) firstStandardChoiceIndex = i;
                    choice = Instantiate(choiceStandardPrefab);
                    choice.transform.SetParent(choicesPivot.transform, false);
                    LayoutHelper.AdjustRect(choice.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeSecondaryCurveA());
                    choice.GetComponent<ChoiceStandardManager>().Initialize(dialogState.Choices[GetChoiceIndex(i)], -1);
                }
                // Buttons are shifted 864 units on x. With choiceOffset -100 and offsets starting
                // at 1, the y shifts are -100, -200 and so on.
                choice.GetComponent<RectTransform>().anchoredPosition += new Vector2(864, choiceOffset * nextChoiceOffsetIndex);

                Button choiceButton = choice.GetComponent<Button>();
                // Same first-match rule as ShowDialog2 with a different set of handlers, so each
                // button gets at most one listener.
                if        (GetChoiceTargetIndex(i) == 0) {
                    choiceButton.onClick.AddListener(ApplyTimeoutChoice);
                } else if (GetChoiceIndex(i) == 1) {
                    choiceButton.onClick.AddListener(ShowInvalidDataError);
                } else if (GetMappedIndex(i) == 6) {
                    choiceButton.onClick.AddListener(ApplyUpgradeChoice);
                } else if (GetMappedIndex(i) == 5) {
                    choiceButton.onClick.AddListener(TriggerUnknownExportOutcome);
                } else if (GetChoiceSourceIndex(i) == 4) {
                    choiceButton.onClick.AddListener(HandleWhatsNewChoice);
                } else if (GetChoiceIndex(i) == 2) {
                    choiceButton.onClick.AddListener(ShowMissingBundleError);
                }
                choiceButtons.Add(choice);

                ++nextChoiceOffsetIndex;
            }
        }

        // With more than one button, the decision time is set and the body-type coroutine starts,
        // instead of the appear coroutine used by ShowDialog2.
        if (choiceButtons.Count >  1)
        {
            SceneStoryManager.choiceDecisionTime = 1619.0f;
            StartCoroutine(CreateBodyTypeRoutine());
        }

        try {
            // The scale loop again starts at the second button. Any exception is logged through a
            // different logging helper than in ShowDialog2.
            for (int i = 1; i < choiceButtons.Count; ++i)
            {
                if (null != choiceButtons[i])
                {
                    AnimationPress pressAnimation = choiceButtons[i].GetComponent<AnimationPress>();
                    if (null != pressAnimation)
                    {
                        pressAnimation.SetOriginalScaleCoefficient(choicesScaleCoefficient);
                    }
                }
            }
        } catch (System.Exception e)
        {
            AppUtilities.LogExceptionViaInternal(e);
        }
    }
}
