/*
 * Plays the narrator's exit animation, handles picking the sixth outcome, and cleans up on
 * destroy. Picking an outcome locks choices, stops timeout warning sounds, advances the dialog
 * state and dispatches a click event. A listener registered in OnEnable releases the countdown
 * timer and appends a diagnostics entry. OnDestroy releases the timer, removes choice buttons and
 * info panels, and stops running tweens.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public partial class DialogNarratorManager:MonoBehaviour {


	//////////////////
	/// Animations ///
	//////////////////

	public void DisappearAnimation () {

		canvasGroup.DOFade(0f, animationDisappearFadeTime*GameBalanceConfig.Instance.GetBaseSpeed()).SetEase(Ease.OutQuad);
		// Duration scales with base speed, so a base speed of 2 gives a 1-second slide.
		rectTransform.DOAnchorPos(rectTransform.anchoredPosition+animationDisappearTranslationAmount, 0.5f*GameBalanceConfig.Instance.GetBaseSpeed()).SetEase(Ease.OutQuad);

	}


	/////////////////
	/// Listeners ///
	/////////////////

	void SelectSixthOutcome () {

		// Drops the call unless input is awaited and no action code is set yet, so a repeated
		// click is ignored.
		if (dialogState.WaitsForInput() == false || actionCode > 0)
		{
			return;
		}
		isChoiceLocked = true;
		actionCode = 20;

		AudioManager.Instance.KillSfx("timeoutwarning", 1f);
		AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1f);
		// For asset index 3 this stops "sfxtimeoutwarning3".
		AudioManager.Instance.KillSfx("sfxtimeoutwarning"+Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1f);

		dialogState.OnUpdate(1);

		EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);

	}

	void ReleaseTimerLogAppend () {

		if (countdownTimer != null)
		{
			CooldownTimer.ReleaseTimer(countdownTimer);
		}
		countdownTimer = null;

		try
		{
			if (diagnostics != null && dialogState.Presenter != null && dialogState.Presenter.chmtPrefix != null && dialogState.Presenter.chmtPrefix.Length > 0)
			{
				// A prefix "ab" at step 4 adds "ab+4".
				diagnostics.Data.AddCmeEntry(dialogState.Presenter.chmtPrefix+"+"+dialogState.GetStepIndex().ToString());
			}
		}
		catch (Exception e)
		{
			AppUtilities.LogExceptionWithPrefix(e);
		}

	}



	void OnEnable () {

		EventDispatcher.Instance.RegisterListener("OnStoryChoiceClickConfimed", new UnityEngine.Events.UnityAction(ReleaseTimerLogAppend));

	}
	void OnDestroy () {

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

		if (premiumInfoInstance != null)
		{
			Destroy(premiumInfoInstance);
		}
		if (statInfoInstance != null)
		{
			Destroy(statInfoInstance);
		}

		// Kills tweens so none keep running on a destroyed object.
		rectTransform.DOKill();
		canvasGroup.DOKill();
	}
}
