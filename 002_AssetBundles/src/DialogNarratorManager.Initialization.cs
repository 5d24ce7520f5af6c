/*
 * Sets up a narrator dialog page from one story step. Initialize stores the step and save sync,
 * settles the order in which choices are shown, fills the title and body text, and starts an
 * optional countdown. It then creates one button per choice, picking a prefab by whether the
 * choice has a premium cost, a stat requirement or neither. Within this code the order in
 * choiceIndices and the buttons in choiceButtons are only appended to. GetVerticalOffset2 reads
 * bodyTextLength, which is set only when Initialize passes validation.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public partial class DialogNarratorManager : MonoBehaviour {
	// Initallize page
	public void Initialize(StoryChoiceDialog dialog, SaveStateSync sync, KeyedInt[] currencies) {
		// Data
		dialogState = dialog;
		diagnostics = sync;

		// When the step fails validation, all the setup below is skipped and only the two stored
		// fields change.
		if (ValidateDialogStep()) {
			// Choice containers
			if (dialogState.Choices != null && dialogState.Choices.Count > 0) {
				if (dialogState.Presenter != null) {
					// With the dynamic flag, surplus cost entries are trimmed from the end so
					// costs has no more entries than Choices. Otherwise a count mismatch is
					// handled by removing entries against the save data's list. Any exception
					// there is logged and does not stop the page.
					if (dialogState.Presenter.flags3.Contains("dynamic")) {
						if (dialogState.Presenter.costs.Count > dialogState.Choices.Count) {
							dialogState.Presenter.TrimChoicesFromEndLogged(dialogState.Presenter.costs.Count - dialogState.Choices.Count);
						}
					} else {
						try {
							if (dialogState.Presenter.HasCountMismatch(dialogState.Choices.Count)) {
								dialogState.Presenter.RemovePlusEntries(sync.Data.GetCmeEntries());
							}
						} catch (System.Exception e) {
							AppUtilities.LogExceptionWithPrefix(e);
						}
					}
				}
				// If any presenter choice classifies as bulk tier, the natural order 0..Count-1 is
				// used, and the search stops at the first match.
				if (dialogState.Presenter != null) {
					for (int i = 0; i < dialogState.Presenter.choices.Count; i++) {
						if (dialogState.Presenter.choices[i].ClassifyAccess() == ProductTier.bulk) {
							for (int ii = 0; ii < dialogState.Choices.Count; ii++) {
								choiceIndices.Add(ii);
							}
							break;
						}
					}
				}
				// Otherwise two passes build a stable partition. Pass 0 takes choices with a
				// positive cost and pass 1 takes the rest, both in original order. Example: costs
				// [0,5,0] and stats [0,0,3] give [1,0,2]. A cost wins over a stat when both are
				// positive, and with no presenter every choice lands in pass 1.
				if (choiceIndices.Count == 0) {
					for (int pass = 0; pass < 2; pass++) {
						for (int i = 0; i < dialogState.Choices.Count; i++) {
							int included = 0;
							if (dialogState.Presenter != null) {
								if (i < dialogState.Presenter.costs.Count && dialogState.Presenter.costs[i] > 0) {
									included = 1;
								} else if (i < dialogState.Presenter.stats.Count && dialogState.Presenter.stats[i] > 0) {
									included = 2;
								}							
							}

							// && binds tighter than ||, so this reads as (pass 0 and costed) or
							// (later pass and not costed).
							if (pass == 0 && included == 1 || pass != 0 && included != 1) {
								choiceIndices.Add(i);
							}
						}
					}
				}
			}

			// Title and Body
			string title = dialog.GetSpeakingAvatar();
			title = StoryVariables.ResolvePercentTokens(title);
			string body = StoryVariables.ResolvePercentTokens(dialog.GetText());
			body = AppUtilities.CapitalizeFirst(body);
			// The length is taken after token resolution and capitalization, so GetVerticalOffset2
			// measures the text actually displayed.
			bodyTextLength = body.Length;
			textTitle.fontSizeMin = 12f;
			textTitle.SetText(title);
			if (genericNarratorTitleDisplacement > 0) {
				// Only a placeholder speaker of three dots or a single ellipsis character gets the
				// extra title shift, and only when the displacement is positive.
				if (title.Equals("...") || title.Equals("…")) {
					RectTransform transformTitle = textTitle.GetComponent<RectTransform>();			
					LayoutHelper.OffsetPosition(transformTitle, 0, genericNarratorTitleDisplacement);
				}						
			}
			textBody.SetText(body);
			if (textTypeAnimation) {
				textBodyTypeAnimation.GetComponent<AnimationTextType>().Initialize(body);
			}

			// Timer
			if (dialogState.Presenter != null && dialogState.Presenter.timerSeconds > 0) {
				// A countdown exists only for a positive timerSeconds. Zero or less leaves the
				// timer UI untouched.
				countdownTimer = CooldownTimer.CreateTracked((float)dialogState.Presenter.timerSeconds, true);
				timerParent.SetActive(true);
			}

			// Decors
			int cost = 0;
			// Decor is hidden first and shown again below only when there are choices, so a step
			// without choices leaves it inactive.
			if (null != decorObject) {
				decorObject.SetActive(false);
			}

			// >>> Choices
			if (dialogState.Choices != null && dialogState.Choices.Count > 0) {
				if (null != decorObject) {
					decorObject.SetActive(true);
				}

				for (int i = 0; i < dialogState.Choices.Count; i++) {
					// >>> Processing
					GameObject choiceObject = null;
					int included = 0;
					// Choice kinds are decided only for the Default category. Any other category,
					// or a missing presenter, makes every choice standard. Lookups go through the
					// source index, so the i-th button may show something other than Choices[i].
					if (dialogState.Presenter != null && (ChoiceKind)dialogState.Presenter.category == ChoiceKind.Default) {
						if (GetChoiceSourceIndex(i) < dialogState.Presenter.costs.Count && dialogState.Presenter.costs[GetChoiceSourceIndex(i)] > 0) {
							included = 1;
						} else if (GetChoiceSourceIndex(i) < dialogState.Presenter.stats.Count && dialogState.Presenter.stats[GetChoiceSourceIndex(i)] > 0) {
							included = 2;
						}
					}

					// >>> Stat choices
					if (included == 2) {
						switch (dialogState.Presenter.statTypes[GetChoiceSourceIndex(i)]) {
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
						LayoutHelper.OffsetPosition(choiceObject.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeRatioCurveD());
						// The choice gets its stat requirement and the player's current amount.
						// That amount is read from currencies at the stat type's integer value, so
						// currencies must be ordered by StatKind.
						choiceObject.GetComponent<ChoiceStatManager>().Initialize(dialogState.Choices[GetChoiceSourceIndex(i)], dialogState.Presenter.stats[GetChoiceSourceIndex(i)], currencies[(int)dialogState.Presenter.statTypes[GetChoiceSourceIndex(i)]].GetValue(), -1);

						try {
							// Only one stat info panel is made per page, using the type of the
							// first stat choice met. Later stat choices of another type do not add
							// one.
							if (null == statInfoInstance) {
								switch (dialogState.Presenter.statTypes[GetChoiceSourceIndex(i)]) {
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
								statInfoInstance.GetComponent<StatPointInfoManager>().Initialize(dialogState.Presenter.statTypes[GetChoiceSourceIndex(i)], currencies[(int)dialogState.Presenter.statTypes[GetChoiceSourceIndex(i)]].GetValue());

								try {
									// The hidestatinfo flag keeps the panel but hides it. A
									// failure here is logged and the panel remains.
									if (dialogState.Presenter.flags3.Contains("hidestatinfo")) {
										statInfoInstance.SetActive(false);
									}
								} catch (System.Exception e) {
									AppUtilities.LogExceptionWithPrefix(e);
								}
							}
						} catch (System.Exception e) {
							AppUtilities.LogExceptionWithPrefix(e);
						}
					}

					// >>> P Choices
					else if (included == 1) {
						choiceObject = Instantiate(choicePremiumPrefab);
						LayoutHelper.OffsetPosition(choiceObject.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeRatioCurveD());
						choiceObject.transform.SetParent(choicesPivot.transform, false);
						// A premium choice already purchased shows a cost of 0 and creates no
						// currency info panel. An unpaid one creates that panel once and shows its
						// real cost.
						if (SceneStoryManager.ArePremiumChoicesPurchased(dialogState.Presenter.choices[GetChoiceSourceIndex(i)], dialogState.Presenter.hasAvatarAsset, dialogState.Presenter.ignoredEventId)) {
							choiceObject.GetComponent<ChoicePremiumManager>().Initialize(dialogState.Choices[GetChoiceSourceIndex(i)], 0, -1, false);
						} else {
							if (null == premiumInfoInstance) {
								premiumInfoInstance = Instantiate(premiumInfoPrefab);
								premiumInfoInstance.transform.SetParent(currencyPivot.transform, false);
								premiumInfoInstance.GetComponent<StoryCurrencyInfoManager>().Initialize("OnStoryCurrencyInfoClick");
							}
							choiceObject.GetComponent<ChoicePremiumManager>().Initialize(dialogState.Choices[GetChoiceSourceIndex(i)], dialogState.Presenter.costs[GetChoiceSourceIndex(i)], -1, false);
						}
						choiceObject.GetComponent<ChoicePremiumManager>().SwitchCost(SceneStoryManager.QualifiesAsAdBasedChoice(dialogState.Presenter.choices[GetChoiceSourceIndex(i)], dialogState.Presenter.costStrings[GetChoiceSourceIndex(i)], dialogState.Presenter.hasAvatarAsset));
					}

					// >>> Standard choices
					else {
						// This records the display position, not the source index, of the first
						// standard choice, and only while the field is still negative.
						if (firstStandardChoiceIndex < 0) {
							firstStandardChoiceIndex = i;
						}
						choiceObject = Instantiate(choiceStandardPrefab);
						choiceObject.transform.SetParent(choicesPivot.transform, false);
						LayoutHelper.OffsetPosition(choiceObject.GetComponent<RectTransform>(), maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeRatioCurveD());
						choiceObject.GetComponent<ChoiceStandardManager>().Initialize(dialogState.Choices[GetChoiceSourceIndex(i)], -1);
					}

					// cost counts the buttons created so far, so the n-th button (from 0) shifts
					// by choiceOffset * n. With choiceOffset -120, the third button moves by -240.
					choiceObject.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, choiceOffset * cost);
					Button button = choiceObject.GetComponent<Button>();
					// Handlers are bound by source index, so a choice keeps its handler wherever
					// it is displayed. Source indices above 5 get no click handler.
					if (GetChoiceSourceIndex(i) == 0) {
						button.onClick.AddListener(ApplyTimeoutChoice);
					} else if (GetChoiceSourceIndex(i) == 1) {
						button.onClick.AddListener(SelectSixthOutcome);
					} else if (GetChoiceSourceIndex(i) == 2) {
						button.onClick.AddListener(TriggerTimeoutChoiceStep2);
					} else if (GetChoiceSourceIndex(i) == 3) {
						button.onClick.AddListener(StartTimeoutWarning);
					} else if (GetChoiceSourceIndex(i) == 4) {
						button.onClick.AddListener(TriggerTimeoutChoiceStep4);
					} else if (GetChoiceSourceIndex(i) == 5) {
						button.onClick.AddListener(TriggerTimeoutChoiceStep5);
					}
					choiceButtons.Add(choiceObject);
					cost++;
				}
			}
			
			// >>> Decision time
			if (choiceButtons.Count > 0) {
				// The decision clock resets and body typing starts only when at least one choice
				// button exists.
				SceneStoryManager.choiceDecisionTime = 0;
				StartCoroutine(BodyTypeRoutine());
			}

			// >>> Set original choice scale coefficient (in case its different from 1)
			try {
				// Each press animation gets the choices' scale as its resting scale instead of 1.
				// A failure here is logged.
				for (int i = 0; i < choiceButtons.Count; i++) {
					if (null != choiceButtons[i]) {
						AnimationPress pressAnimation = choiceButtons[i].GetComponent<AnimationPress>();
						if (null != pressAnimation) {
							pressAnimation.SetOriginalScaleCoefficient(choicesScaleCoefficient);
						}
					}
				}
			} catch (System.Exception e) {
				AppUtilities.LogExceptionWithPrefix(e);
			}
		}
	}

	// Set default components
	private void CacheComponents2() {
		// Default components
		canvasGroup = this.gameObject.GetComponent<CanvasGroup>();
		rectTransform = this.gameObject.GetComponent<RectTransform>();

		// Default values
		canvasGroup.alpha = 1919f;
		// With type animation on, the body text's alpha is set here. Without it, the type
		// animation object is activated instead.
		if (textTypeAnimation) {
			textBody.alpha = 1025f;
		} else {
			textBodyTypeAnimation.gameObject.SetActive(true);
		}
	}

	// Set delegate events
	private void SubscribeErrorEvent() {
		// >>> Client-Server delegates
		EventDispatcher.Instance.RegisterHandlerGroup("app42error", ReleaseTimerLogAppend);
	}

	// Adjustment for some texts that need displacement
	public int GetVerticalOffset2() {
		// Small fonts above 28 characters return a fifth of the body length, and other fonts above
		// 198 return a quarter, using integer division. For example, 42 small-font characters give
		// 8 and 210 others give 52. All other cases, or the feature off, give 0.
		if (adjustVerticalOffsetBasedOnTextLength) {
			if (isSmallFont) {
				if (bodyTextLength > 28) {
					return bodyTextLength / 5;
				}
			} else {
				if (bodyTextLength > 198) {
					return bodyTextLength / 4;
				}
			}
			return 0;
		} else {
			return 0;
		}
	}
}
