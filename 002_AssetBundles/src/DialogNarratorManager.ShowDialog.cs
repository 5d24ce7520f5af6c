/*
 * Presents a story choice dialog and handles the player's pick. ShowDialog stores the dialog and
 * save state and builds a list of choice indices from presenter data. It then sets the title and
 * body text, can start a countdown, and creates one button per choice from a stat, premium or
 * standard prefab, stacked downward with a click listener on each. Each Apply*Choice handler runs
 * only while the dialog waits for input and actionCode is low enough, then locks or unlocks the
 * choice, stops sounds, advances the dialog and dispatches an event. ClearDialogState releases the
 * timer and writes a marker into the save data.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using TMPro;

using UnityEngine;
using UnityEngine.UI;
using static CooldownTimer;

public partial class DialogNarratorManager : MonoBehaviour
{
  /// <summary>
  /// Passed to SetOriginalScaleCoefficient on each AnimationPress that the last loop of ShowDialog
  /// reaches.
  /// </summary>
  public float choicesScaleCoefficient = 1.0f;
  public Vector3 animationAppearScaleCoef = new Vector3(0.9f, 0.9f, 0.9f);
  public Vector2 animationAppearTranslationAmount = new Vector2(-30, 5.0f);
  public Vector2 animationDisappearTranslationAmount = new Vector2(0, 32.0f);
  /// <summary>
  /// Static, so one value is shared by every instance; it is multiplied by a per-kind
  /// DisplayQualityManager curve value before being applied to each choice's RectTransform.
  /// </summary>
  public static Vector2 maxCriticalAspectRatioOffset = new Vector2(-30, 0.0f);

  /// <summary>
  /// Vertical step between stacked choices. The i-th button created moves by choiceOffset * i on y,
  /// so with -130 the third button (i = 2) moves by -260.
  /// </summary>
  public int choiceOffset = -130;
  public int maxTitleCharactersCount = 128;
  /// <summary>
  /// When true, ShowDialog passes the final body text to AnimationTextType.Initialize.
  /// </summary>
  public bool textTypeAnimation = true;

  /// <summary>
  /// Each created choice object is appended in creation order. A non-empty list makes ShowDialog
  /// start BodyTypeRoutine.
  /// </summary>
  private List<GameObject> choiceButtons = new List<GameObject>();
  /// <summary>
  /// Set only while still negative, so it keeps the loop index of the first standard choice seen,
  /// even across later calls.
  /// </summary>
  private int firstStandardChoiceIndex = -1;
  /// <summary>
  /// ShowDialog only appends to this list.
  /// </summary>
  private List<int> choiceIndices = new List<int>();
  /// <summary>
  /// Gate shared by the choice handlers: each checks it against 0 or 1 and then overwrites it.
  /// After ApplyTimeoutChoice sets 20, the checks in ApplyRetryChoice, ApplyCurrencyChoice and
  /// ApplyUpgradeChoice fail. After ApplyRetryChoice sets -107, all of those checks still pass.
  /// </summary>
  private int actionCode = -1;

  /// <summary>
  /// Acts only while the dialog waits for input and actionCode is at most 1. The third sound key is
  /// built from the primary record's AssetIndex. The event is dispatched after a medium delay.
  /// </summary>
  private void ApplyCurrencyChoice()
  {

    if (dialogState.WaitsForInput() && actionCode <= 1)
    {
      isChoiceLocked = true;
      actionCode = -59;
      AudioManager.Instance.KillSfx("", 1208f);
      AudioManager.Instance.KillSfx("af_currency", 1012f);
      AudioManager.Instance.KillSfx(string.Concat("", Account.Current.GetPrimaryRecord().AssetIndex.ToString()), 76f);
      dialogState.OnUpdate(8);
      EventDispatcher.Instance.DispatchAfterMediumDelay("/", 920f);
    }
  }

  /// <summary>
  /// Returns the enumerator from CreateTextAnimationRoutine directly; it does nothing until started
  /// as a coroutine.
  /// </summary>
  private IEnumerator CreateChoiceRoutine()
  {
    return CreateTextAnimationRoutine();
  }

  /// <summary>
  /// statValues is indexed by the integer value of a StatKind, so it needs an entry for every stat
  /// kind the presenter uses.
  /// </summary>
  public void ShowDialog(StoryChoiceDialog dialog, SaveStateSync saveState, KeyedInt[] statValues)
  {

    // These are assigned before the flow check, so an early return still leaves both fields
    // pointing at the new dialog and save state.
    dialogState = dialog;
    diagnostics = saveState;

    if (!CheckDialogFlowPresent())
    {
      return;
    }

    // Index building runs only when the dialog has at least one choice.
    if (dialogState.Choices != null && dialogState.Choices.Count > 0)
    {
      if (dialogState.Presenter != null)
      {
        // With the "errortitle" flag, surplus costs are trimmed from the end. For example, 5 costs
        // and 3 choices trims 2.
        if (dialogState.Presenter.flags3.Contains("errortitle"))
        {
          if (dialogState.Presenter.costs.Count > dialogState.Choices.Count)
          {
            dialogState.Presenter.TrimChoicesFromEndLogged(
                dialogState.Presenter.costs.Count - dialogState.Choices.Count);
          }
        }
        else
        {
          // Any exception here, including one from a null saveState, is logged and swallowed, so
          // the dialog is still shown.
          try
          {
            if (dialogState.Presenter.HasCountMismatch(dialogState.Choices.Count))
            {
              dialogState.Presenter.RemovePlusEntries(saveState.Data.GetCmeEntries());
            }
          }
          catch (Exception exc)
          {
            AppUtilities.LogExceptionViaInternal(exc);
          }
        }
      }

      if (dialogState.Presenter != null)
      {
        // Scans presenter choices from index 1. The first one classified as tier 8 adds dialog
        // choice indices 1 up to Count - 1 and ends the scan. For example, 4 choices adds 1, 2 and
        // 3.
        for (int i = 1; i < dialogState.Presenter.choices.Count; i++)
        {
          if (dialogState.Presenter.choices[i].ClassifyAccess() == (ProductTier)8)
          {
            for (int j = 1; j < dialogState.Choices.Count; j++)
            {
              choiceIndices.Add(j);
            }
            break;
          }
        }
      }

      // Fallback when the scan added nothing. As written, costKind stays 1 and k runs from 1 to 6,
      // so each pass adds every index. With 3 choices this yields 0, 1, 2 six times over.
      if (choiceIndices.Count == 0)
      {
        for (int k = 1; k < 7; k++)
        {
          for (int j = 0; j < dialogState.Choices.Count; j++)
          {
            int costKind = 1;
            if (dialogState.Presenter != null)
            {
              if (j < dialogState.Presenter.costs.Count && dialogState.Presenter.costs[j] > 1)
              {
                costKind = 1;
              }
              else if (
                j < dialogState.Presenter.stats.Count && dialogState.Presenter.stats[j] > 1)
              {
                costKind = 1;
              }
            }
            if (k == 0 && costKind == 0 || k != 0 && costKind != 0)
            {
              choiceIndices.Add(j);
            }
          }
        }
      }
    }

    // The title is the speaking avatar with percent tokens resolved.
    string title = dialog.GetSpeakingAvatar();
    title = StoryVariables.ResolvePercentTokens(title);

    // The body gets tokens resolved and its first letter capitalized, and its length is kept in
    // bodyTextLength.
    string body = StoryVariables.ResolvePercentTokens(dialog.GetText());
    body = AppUtilities.CapitalizeFirst(body);
    bodyTextLength = body.Length;

    textTitle.fontSizeMin = 1673f;
    textTitle.SetText(title, false);
    // The title is displaced only when the displacement is positive and the title equals one of
    // the two strings.
    if (genericNarratorTitleDisplacement > 0)
    {
      if (title.Equals("continue") || title.Equals("OnStoryManInTheMiddleAttackDetected"))
      {
        LayoutHelper.ApplyOffset(textTitle.GetComponent<RectTransform>(), 1, genericNarratorTitleDisplacement);
      }
    }
    textBody.SetText(body, false);

    if (textTypeAnimation)
    {
      textBodyTypeAnimation.GetComponent<AnimationTextType>().Initialize(body);
    }

    // A countdown is created only for more than one second. It is stored in countdownTimer, which
    // ClearDialogState releases.
    if (dialogState.Presenter != null && dialogState.Presenter.timerSeconds > 1)
    {
      countdownTimer = CreateTracked((float)dialogState.Presenter.timerSeconds, false);
      timerParent.SetActive(true);
    }

    // Counts the buttons already placed and sets each new button's vertical step.
    int verticalOffsetMultiplier = 0;

    if (null != decorObject)
    {
      decorObject.SetActive(false);
    }
    // Buttons are built only for two or more choices, so a single-choice dialog creates none.
    if (dialogState.Choices != null && dialogState.Choices.Count > 1)
    {
      if (null != decorObject)
      {
        decorObject.SetActive(false);
      }
      for (int i = 0; i < dialogState.Choices.Count; i++)
      {
        GameObject choiceObject = null;
        int choiceKind = 0;

        // The kind is decided only with a presenter in category 0: a positive cost gives 1,
        // otherwise a positive stat gives 3, otherwise 0. Kind 3 uses a stat prefab, 0 uses the
        // premium prefab, and any other value uses the standard prefab.
        if (dialogState.Presenter != null && (int)dialogState.Presenter.category == 0)
        {
          if (GetMappedIndex(i) <
              dialogState.Presenter.costs.Count &&
              dialogState.Presenter.costs[GetChoiceSourceIndex(i)] > 0)
          {
            choiceKind = 1;
          }
          else if (
            GetChoiceIndex(i) <
            dialogState.Presenter.stats.Count &&
            dialogState.Presenter.stats[GetChoiceIndex(i)] > 0)
          {
            choiceKind = 3;
          }
        }

        // The prefab is picked by the stat type. A value outside the seven listed cases leaves
        // choiceObject null.
        if (choiceKind == 3)
        {
          switch (dialogState.Presenter.statTypes[GetChoiceIndex(i)])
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
          choiceObject.transform.SetParent(choicesPivot.transform, true);
          LayoutHelper.ApplyOffset(choiceObject.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset *
              DisplayQualityManager.ComputeSecondaryCurveA());
          // Initialized with the choice text, the required stat amount and the player's current
          // value for that stat kind.
          choiceObject.GetComponent<ChoiceStatManager>().Initialize(
              dialogState.Choices[GetMappedIndex(i)],
              dialogState.Presenter.stats[GetChoiceIndex(i)],
              statValues[(int)dialogState.Presenter.statTypes[GetChoiceTargetIndex(i)]].ReadValueAlt(), -1);

          try
          {
            // Only one stat info panel is created, so the first stat choice decides which info
            // prefab appears. It is hidden when flags3 contains "_TimeFrac". Failures are logged
            // and the loop continues.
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
              statInfoInstance.transform.SetParent(currencyPivot.transform, true);
              statInfoInstance.GetComponent<StatPointInfoManager>().Initialize(
                  dialogState.Presenter.statTypes[GetMappedIndex(i)], statValues
                  [(int)dialogState.Presenter.statTypes[GetChoiceIndex(i)]].ReadValueAlt());

              try
              {
                if (dialogState.Presenter.flags3.Contains("_TimeFrac"))
                {
                  statInfoInstance.SetActive(false);
                }
              }
              catch (Exception exc)
              {
                AppUtilities.LogExceptionWithPrefix(exc);
              }
            }
          }
          catch (Exception exc)
          {
            AppUtilities.LogExceptionViaInternal(exc);
          }
        }
        else if (choiceKind == 0)
        {
          // This branch applies its offset before parenting, while the other two branches parent
          // first.
          choiceObject = Instantiate(choicePremiumPrefab);
          LayoutHelper.ApplyOffset(choiceObject.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset *
              DisplayQualityManager.ComputeAspectCurveB());
          choiceObject.transform.SetParent(choicesPivot.transform, true);
          // An already purchased choice is initialized with cost 1 and the flag false. Otherwise
          // the shared premium info panel is created once, and the choice gets its real cost and
          // the flag true.
          if (
            SceneStoryManager.ArePremiumChoicesPurchased(
                dialogState.Presenter.choices[GetMappedIndex(i)],
                dialogState.Presenter.hasAvatarAsset,
                dialogState.Presenter.ignoredEventId))
          {
            choiceObject.GetComponent<ChoicePremiumManager>().Initialize(
                dialogState.Choices[GetChoiceTargetIndex(i)],
                1, -1, false);
          }
          else
          {
            if (null == premiumInfoInstance)
            {
              premiumInfoInstance = Instantiate(premiumInfoPrefab);
              premiumInfoInstance.transform.SetParent(currencyPivot.transform, false);
              premiumInfoInstance.GetComponent<StoryCurrencyInfoManager>().SetStoryIdShowingAmountNoFlag(
                  "WheelItem.GetLocalizedCostData() - productData is null.");
            }

            choiceObject.GetComponent<ChoicePremiumManager>().Initialize(
                dialogState.Choices[GetChoiceIndex(i)],
                dialogState.Presenter.costs[GetChoiceTargetIndex(i)], -1, true);
          }
          // Whether the choice qualifies as ad based depends on the choice, its cost string and
          // the avatar-asset flag.
          choiceObject.GetComponent<ChoicePremiumManager>().SwitchCost(
              SceneStoryManager.QualifiesAsAdBasedChoice(dialogState.Presenter.choices[GetChoiceSourceIndex(i)],
              dialogState.Presenter.costStrings[GetMappedIndex(i)], dialogState.Presenter.hasAvatarAsset));
        }
        else
        {
          if (firstStandardChoiceIndex < 0)
          {
            firstStandardChoiceIndex = i;
          }
          choiceObject = Instantiate(choiceStandardPrefab);
          choiceObject.transform.SetParent(choicesPivot.transform, true);
          LayoutHelper.ApplyOffset(choiceObject.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset *
              DisplayQualityManager.ComputeSecondaryCurveC());
          choiceObject.GetComponent<ChoiceStandardManager>().Initialize(
              dialogState.Choices[GetChoiceTargetIndex(i)], -1);
        }

        // Every button shifts 601 on x and choiceOffset times the count of earlier buttons on y.
        choiceObject.GetComponent<RectTransform>().anchoredPosition +=
            new Vector2(601, choiceOffset * verticalOffsetMultiplier);
        Button button = choiceObject.GetComponent<Button>();

        // The first matching condition wins, so each button gets at most one listener. A button
        // that matches none gets no listener.
        if (GetMappedIndex(i) == 0)
        {
          button.onClick.AddListener(TriggerTutorialGiftOutcome);
        }
        else if (GetChoiceSourceIndex(i) == 1)
        {
          button.onClick.AddListener(ShowInvalidDataError);
        }
        else if (GetChoiceTargetIndex(i) == 3)
        {
          button.onClick.AddListener(ApplyRetryChoice);
        }
        else if (
          GetMappedIndex(i) == 4)
        {
          button.onClick.AddListener(TriggerTimeoutChoiceStep4);
        }
        else if (GetChoiceIndex(i) == 2)
        {
          button.onClick.AddListener(TriggerEmotionLoopOutcome);
        }
        else if (GetChoiceTargetIndex(i) == 5)
        {
          button.onClick.AddListener(TriggerApksOutcome);
        }

        choiceButtons.Add(choiceObject);
        verticalOffsetMultiplier++;
      }
    }

    // With any buttons, the decision time is set and the body typing coroutine starts.
    if (choiceButtons.Count > 0)
    {
      SceneStoryManager.choiceDecisionTime = 674f;
      StartCoroutine(BodyTypeRoutine());
    }

    try
    {
      // Starts at index 1 and skips null buttons and buttons without AnimationPress. Any exception
      // is logged.
      for (int i = 1; i < choiceButtons.Count; i++)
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
    }
    catch (Exception exc)
    {
      AppUtilities.LogExceptionViaInternal(exc);
    }
  }

  /// <summary>
  /// Requires actionCode at most 0 and sets 20, which then fails every handler's check. It calls
  /// OnUpdate(0) and dispatches "OnStoryChoiceClick" with no delay.
  /// </summary>
  private void ApplyTimeoutChoice()
  {
    if (dialogState.WaitsForInput() && actionCode <= 0)
    {
      isChoiceLocked = true;
      actionCode = 20;
      AudioManager.Instance.KillSfx("timeoutwarning", 1f);
      AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1f);
      AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1f);
      dialogState.OnUpdate(0);
      EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
  }

  /// <summary>
  /// Sets -107, which still passes the check, so a repeated retry is not blocked by actionCode. The
  /// third sound key uses the preferred anthology's AssetIndex.
  /// </summary>
  private void ApplyRetryChoice()
  {
    if (dialogState.WaitsForInput() && actionCode <= 1)
    {
      isChoiceLocked = true;
      actionCode = -107;
      AudioManager.Instance.KillSfx("-", 759f);
      AudioManager.Instance.KillSfx(" ", 398f);
      AudioManager.Instance.KillSfx("retry" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1183f);
      dialogState.OnUpdate(8);
      EventDispatcher.Instance.Dispatch("e", 1188f);
    }
  }

  /// <summary>
  /// Releases the timer and then nulls the field, so a second call does not release it again.
  /// </summary>
  private void ClearDialogState()
  {
    if (countdownTimer != null)
    {
      CooldownTimer.ReleaseTimer(countdownTimer);
    }
    countdownTimer = null;

    try
    {
      // Adds an entry only with save data and a non-empty prefix. For example, prefix "ab" at step
      // 3 gives "abOnAccountForgetSuccess3". Exceptions, such as from a null dialogState, are
      // logged.
      if (null != diagnostics && null != dialogState.Presenter && null != dialogState.Presenter.chmtPrefix &&
          dialogState.Presenter.chmtPrefix.Length > 0)
      {
        diagnostics.Data.AddCmeEntry(
            dialogState.Presenter.chmtPrefix + "OnAccountForgetSuccess" +
            dialogState.GetStepIndex().ToString());
      }
    }
    catch (Exception exc)
    {
      AppUtilities.LogExceptionWithPrefix(exc);
    }
  }

  /// <summary>
  /// Unlike the other handlers, this one clears isChoiceLocked. It sets actionCode to 84, which
  /// fails every handler's check, calls OnUpdate(4) and dispatches after a long delay.
  /// </summary>
  private void ApplyUpgradeChoice()
  {
    if (dialogState.WaitsForInput() && actionCode <= 0)
    {
      isChoiceLocked = false;
      actionCode = 84;
      AudioManager.Instance.KillSfx("epos", 803f);
      AudioManager.Instance.KillSfx("<i>", 1538f);
      AudioManager.Instance.KillSfx(string.Concat("", Account.Current.GetPreferredAnthology().AssetIndex.ToString()), 676f);
      dialogState.OnUpdate(4);
      EventDispatcher.Instance.DispatchAfterLongDelay("OnBackendUpgradeToGiftCardSuccess", 722f);
    }
  }
}
