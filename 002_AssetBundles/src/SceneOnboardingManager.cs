/*
 * Runs a four-step onboarding screen. Awake shows the step chosen by the static startAtStep, and
 * each OnStepNContinue fades in, then passes ShowStepN+1 as the fade callback to swap the visible
 * step and fade back out. Chosen genres live in the selectedGenres bitmask, which OnGenreClick
 * toggles while it refreshes the counter, the highlights and the continue button. OnStep3Continue
 * resets the account's story state, unlocks one filter per selected genre and shows a thank-you
 * popup. Closing that popup fades in and restarts the app. While the object is enabled, a
 * resolution change offers a restart popup.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SceneOnboardingManager : MonoBehaviour
{
	/// <summary>
	/// Shown as the counter's target, and the count at which unselected genres switch to their
	/// inactive look. The continue button enables at a single selection.
	/// </summary>
	private const int MIN_GENRES_NEEDED = 3;
	/// <summary>
	/// Awake reads this to pick the first visible step, and OnStep3Continue reads it to pick the
	/// thank-you body text. Any value other than 0, 1 or 2 shows step3.
	/// </summary>
	public static int startAtStep;
	public GameObject step0;
	public GameObject step1;
	public GameObject step2;
	public GameObject step3;
	public List<GameObject> animList;
	public List<GameObject> selectionList;
	public List<GameObject> activeList;
	public List<GameObject> inactiveList;
	public List<GameObject> lgbtqContent;
	public TextMeshProUGUI counterText;
	public GameObject buttonPositiveParent;
	public Button buttonPositive;
	/// <summary>
	/// Bit i marks genre index i (0–9), which GenreIndexToFilter maps to a StoryFilter.
	/// </summary>
	private int selectedGenres;
	/// <summary>
	/// Both buttons of the step-0 thank-you popup route here.
	/// </summary>
	private void OnThankYouClosed()
	{
		FinishOnboarding();
	}
	private void Start()
	{
	}
	private void OnDisable()
	{
		EventDispatcher.Instance.UnregisterHandler("OnResolutionChanged", HandleResolutionChanged);
	}
	private void ShowStep3()
	{
		step2.SetActive(false);
		step3.SetActive(true);
		// Fading out after the swap reveals the new step. ShowStep1 and ShowStep2 follow the same
		// pattern.
		CommonUserInterface.Instance.GetFader().FadeOut(0.6f, (TweenCallback)null);
	}
	private void FinishOnboarding()
	{
		// Only the notice depends on this check. The fade and restart below run in every case.
		if (SceneLobbyManager2.NeedToReloadPreview2Assets())
		{
			AppUtilities.DiscardNoticeB("High/low version preview 2 assets scheme will be re-loaded: recommended setup changed.");
		}
		CommonUserInterface.Instance.GetFader().FadeIn(RestartAfterOnboarding);
	}
	private void ShowStep2()
	{
		step1.SetActive(false);
		step2.SetActive(true);
		CommonUserInterface.Instance.GetFader().FadeOut(0.6f, (TweenCallback)null);
	}
	private void Awake()
	{
		// Every step is hidden first so that only one ends up active. For example, startAtStep 5
		// falls through to step3.
		step0.SetActive(false);
		step1.SetActive(false);
		step2.SetActive(false);
		step3.SetActive(false);
		if (startAtStep == 0)
		{
			step0.SetActive(true);
			return;
		}
		if (startAtStep == 1)
		{
			step1.SetActive(true);
			return;
		}
		if (startAtStep == 2)
		{
			step2.SetActive(true);
			return;
		}
		step3.SetActive(true);
	}
	private void HandleResolutionChanged()
	{
		// While either manager reports busy, the event is ignored and no restart is offered.
		if (!App42Manager.Instance.IsBusy() && !AssetsManager.Instance.IsBusy())
		{
			// Both popup buttons lead to the same restart.
			CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("needtorestartgeneric"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), RestartAfterResolutionChange, RestartAfterResolutionChange, ViewId.popupSignInSuccess, 0.2f);
			AudioManager.Instance.ResetAudioSettings();
		}
	}
	private void RestartAfterResolutionChange()
	{
		AppManager.Instance.RestartApp(true, false);
	}
	public void OnStep2Continue()
	{
		CommonUserInterface.Instance.GetFader().FadeIn(0.6f, ShowStep3);
	}
	public void OnStep3Continue()
	{
		if (startAtStep == 0)
		{
			CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("onboardingthankyoutitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("onboardingthankyoubody0"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), OnThankYouClosed, OnThankYouClosed, ViewId.popupTools, 0f);
		}
		else
		{
			CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("onboardingthankyoutitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("onboardingthankyoubody1"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), FinishOnboarding, FinishOnboarding, ViewId.popupTools, 0f);
		}
		// Unlocks and story progress are cleared before the loop below adds the new genre filters,
		// so the unlocked set matches the current selection.
		Account.Current.ClearUnlockedIds();
		Account.Current.ClearAnthologyQueues();
		Account.Current.ActiveShareSlot = -1;
		Account.Current.ActiveSlot = -1;
		Account.Current.ClearPendingList();
		Account.Current.ResetStoryCounters();
		// Walks all ten genre bits. For example, selectedGenres 0b101 unlocks the filters for
		// indices 0 and 2 and logs one gnrSelect event per filter, with the filter's integer value
		// appended to "gnr".
		for (int i = 0; i < 10; i++)
		{
			if (AppUtilities.IsBitSet(selectedGenres, i))
			{
				int filter = (int)GenreIndexToFilter(i);
				Account.Current.AddUnlockedId(filter);
				FirebaseAnalyticsManager.Instance.LogEvent(true, FeatureEvent.gnrSelect.ToString(), "gnr" + filter.ToString(), AnalyticsEvent.gmLocOnb.ToString(), false, false);
			}
		}
	}
	private void RestartAfterOnboarding()
	{
		AppManager.Instance.RestartApp(false, false);
	}
	private void Update()
	{
	}
	/// <summary>
	/// Index 9, and any value outside 0–8, returns newFilterLgbtq.
	/// </summary>
	private StoryFilter GenreIndexToFilter(int ID)
	{
		if (ID == 0)
		{
			return StoryFilter.newFilterSupernatural;
		}
		if (ID == 1)
		{
			return StoryFilter.newFilterFantasy;
		}
		if (ID == 2)
		{
			return StoryFilter.newFilterDrama;
		}
		if (ID == 3)
		{
			return StoryFilter.newFilterSizzling;
		}
		if (ID == 4)
		{
			return StoryFilter.newFilterContemporary;
		}
		if (ID == 5)
		{
			return StoryFilter.newFilterSciFi;
		}
		if (ID == 6)
		{
			return StoryFilter.newFilterAdventure;
		}
		if (ID == 7)
		{
			return StoryFilter.newFilterHorror;
		}
		if (ID == 8)
		{
			return StoryFilter.newFilterThriller;
		}
		return StoryFilter.newFilterLgbtq;
	}
	public void OnStep1Continue()
	{
		CommonUserInterface.Instance.GetFader().FadeIn(0.6f, ShowStep2);
	}
	public void OnGenreClick(int by)
	{
		// The AnimationCanvasGroupAlpha component is disabled before the CanvasGroup alpha is set
		// directly below.
		buttonPositiveParent.GetComponent<AnimationCanvasGroupAlpha>().enabled = false;
		// Clicking an already selected genre deselects it.
		if (AppUtilities.IsBitSet(selectedGenres, by))
		{
			AppUtilities.ClearBitViaArray(ref selectedGenres, by);
		}
		else
		{
			AppUtilities.SetBitChecked(ref selectedGenres, by);
		}
		// The animList objects show only while nothing is selected.
		if (selectedGenres != 0)
		{
			for (int i = 0; i < animList.Count; i++)
			{
				animList[i].SetActive(false);
			}
		}
		else
		{
			for (int i = 0; i < animList.Count; i++)
			{
				animList[i].SetActive(true);
			}
		}
		int selectedGenreCount = 0;
		// The count is rebuilt from the mask on every click, and each selection marker is synced
		// to its bit along the way.
		for (int i = 0; i < 10; i++)
		{
			if (AppUtilities.IsBitSet(selectedGenres, i))
			{
				selectionList[i].SetActive(true);
				selectedGenreCount++;
			}
			else
			{
				selectionList[i].SetActive(false);
			}
		}
		counterText.text = selectedGenreCount.ToString() + " / " + MIN_GENRES_NEEDED.ToString();
		counterText.SetText(selectedGenreCount.ToString() + " / " + MIN_GENRES_NEEDED.ToString(), true);
		// With one or more selections the button is opaque and clickable. At zero it is dimmed to
		// half alpha and disabled.
		if (selectedGenreCount >= 1)
		{
			buttonPositiveParent.GetComponent<CanvasGroup>().alpha = 1f;
			buttonPositive.interactable = true;
		}
		else if (selectedGenreCount == 0)
		{
			buttonPositiveParent.GetComponent<CanvasGroup>().alpha = 0.5f;
			buttonPositive.interactable = false;
		}
		// At three or more selections, each unselected genre shows its inactive object. For
		// example, with bits 0–2 set, indices 3–9 swap to inactiveList. Below three, all ten
		// revert to the active look.
		if (selectedGenreCount >= MIN_GENRES_NEEDED)
		{
			for (int i = 0; i < 10; i++)
			{
				if (!AppUtilities.IsBitSet(selectedGenres, i))
				{
					inactiveList[i].SetActive(true);
					activeList[i].SetActive(false);
				}
			}
			return;
		}
		for (int i = 0; i < 10; i++)
		{
			inactiveList[i].SetActive(false);
			activeList[i].SetActive(true);
		}
	}
	private void OnEnable()
	{
		// OnDisable removes this handler, so resolution changes are handled only while the object
		// is enabled. The counter text starts at "0 / 3".
		EventDispatcher.Instance.RegisterListener("OnResolutionChanged", HandleResolutionChanged);
		counterText.text = "0 / " + MIN_GENRES_NEEDED.ToString();
		counterText.SetText("0 / " + MIN_GENRES_NEEDED.ToString(), true);
	}
	public void OnTermsClick()
	{
		Application.OpenURL(GameConfig2.PaddingBlockA);
	}
	public void OnStep0Continue()
	{
		// ShowStep1 runs as the fade-in callback, so the step swap happens behind the fader.
		CommonUserInterface.Instance.GetFader().FadeIn(0.6f, ShowStep1);
	}
	private void ShowStep1()
	{
		step0.SetActive(false);
		step1.SetActive(true);
		CommonUserInterface.Instance.GetFader().FadeOut(0.6f, (TweenCallback)null);
	}
}
