/*
 * Coroutines for the dialog's choice phase. One reveals the choice buttons: it hides them all,
 * optionally waits while text is typed, then fades and scales each in turn on a staggered delay
 * scaled by GameBalanceConfig. The other runs when the choice timer expires. It stops the warning
 * sounds, animates the timer out and plays the auto-choice animation. After that wait it resumes
 * the UI, applies firstStandardChoiceIndex to dialogState and dispatches OnStoryChoiceClick.
 */
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core.Enums;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class DialogNarratorManager : MonoBehaviour
{
    /// <summary>
    /// Shows choice buttons with short delay
    /// </summary>
    private System.Collections.IEnumerator BodyTypeRoutine()
    {
        int i;

        // Alpha is zeroed first so the buttons stay invisible during the optional wait below.
        for (i = 0; i < choiceButtons.Count; i++)
        {
            choiceButtons[i].GetComponent<CanvasGroup>().alpha = 0;
        }

        if (textTypeAnimation)
        {
            yield return new WaitForSeconds(firstButtonWaitInLine * GameBalanceConfig.Instance.GetSpeedFactor2());
        }

        for (i = 0; i < choiceButtons.Count; i++)
        {
            // The delay comes before each button, including the first. With a speed factor of 1
            // and three buttons, the third starts 0.75 s after the initial wait.
            yield return new WaitForSeconds(.25f * GameBalanceConfig.Instance.GetSpeedFactor2());
            choiceButtons[i].GetComponent<CanvasGroup>().DOFade(1,.35f*GameBalanceConfig.Instance.GetCachedFloat1());
            var rect=choiceButtons[i].GetComponent<RectTransform>();
            // Scale starts at 0.65, and the OutBack tween overshoots slightly before settling at
            // choicesScaleCoefficient.
            rect.localScale=new Vector3(.65f,.65f,.65f);
            rect.DOScale(choicesScaleCoefficient,.35f*GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// Choice without completing -> automation
    /// </summary>
    private System.Collections.IEnumerator AutoChoiceTimeoutEnumerator()
    {
        AudioManager.Instance.KillSfx("timeoutwarning", 1f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1f);
        // This key is the per-anthology variant, built by appending the preferred anthology's
        // AssetIndex.
        AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex, 1f);

        timerParent.GetComponent<AnimationCanvasGroupAlpha>().SetDirection(true);
        timerParent.GetComponent<AnimationCanvasGroupAlpha>().PlayAnimation(false);

        choiceButtons[0].GetComponent<ChoiceStandardManager>().ShowAutoChoiceAnimation();
        yield return new WaitForSeconds(ChoiceStandardManager.autoChoiceAnimationTime);

        CommonUserInterface.Instance.ResumeUX();

        // The state update comes before the dispatch, so listeners of OnStoryChoiceClick see the
        // chosen index already applied.
        dialogState.OnUpdate(firstStandardChoiceIndex);
        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }
}
