/*
 * Drives one dialog bubble in a story scene: it shows the title and body text, builds one button
 * per pending choice, animates them in and out, and runs an optional countdown that picks a choice
 * automatically when it expires. PreInitialize must run before Initialize, because Initialize
 * displays the text that PreInitialize resolves. Initialize first works out the display order of
 * the choices in choicesDynamicSequence, then picks a standard, premium or stat prefab for each
 * choice and wires its click handler to the original choice index. Update advances the shared
 * decision time and the timer display. Clicks, timeout and the backend success event all report
 * back through storyStep and EventDispatcher.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DialogPlayerCharacterManager : MonoBehaviour
{
    // MAX CRITICAL ASPECT RATIO OFFSET
    public bool enableMaxCriticalAspectRatioOffsetOverride;
    /// <summary>
    /// Used only when enableMaxCriticalAspectRatioOffsetOverride is set; Initialize reads only the
    /// static offset below.
    /// </summary>
    public Vector2 maxCriticalAspectRatioOffsetOverride = new Vector2(-60, 0);
    /// <summary>
    /// Static, so every instance shares it; Initialize scales it by
    /// DisplayQualityManager.ComputeRatioCurveD() before adding it to each choice's anchored
    /// position.
    /// </summary>
    public static Vector2 maxCriticalAspectRatioOffset = new Vector2(-40, 0);

    /// <summary>
    /// Final scale each choice tweens to in ShowChoicesRoutine; it is also handed to AnimationPress
    /// so press animations return to the same size.
    /// </summary>
    public float choicesScaleCoefficient = 1f;

    /// <summary>
    /// Vertical step between stacked choices; the button at display slot z moves by choiceOffset *
    /// z, so with -130 the third shown button sits 260 units below the first.
    /// </summary>
    public int choiceOffset = -130;

    /// <summary>
    /// Timing constants; they are multiplied by a GameBalanceConfig speed factor wherever they are
    /// used, so the actual durations scale with that factor.
    /// </summary>
    public const float buttonFadeInTime = 0.35f;
    public const float buttonWaitInLine = 0.25f;
    public const float firstButtonWaitInLine = 0.30f;

    public int additionalDialogOffsetY;

    public bool isSmallFont;

    public bool textTypeAnimation = true;

    public int maxTitleCharactersCount = 128;

    public bool choicesAreCompact;

    public bool choicesAreMidSized;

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
    public GameObject statPivot;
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

    public Sprite bubbleSprite;

    private GameObject premiumInfoInstance;
    private GameObject statInfoInstance;

    private CanvasGroup canvasGroup;
    private RectTransform rectTransform;

    private CooldownTimer timer;

    /// <summary>
    /// Every instantiated choice in display order; OnDestroy destroys these objects, and
    /// AutoChoiceRoutine and ShowChoicesRoutine index into this list.
    /// </summary>
    private List<GameObject> choices = new List<GameObject>();
    /// <summary>
    /// Subset of choices using the premium prefab, kept so their tips can be hidden and they can be
    /// moved to the end of the sibling order.
    /// </summary>
    private List<GameObject> premiumObjects = new List<GameObject>();
    /// <summary>
    /// Loop position of the first choice given the standard prefab; -1 until Initialize finds one,
    /// and it is the index AutoChoiceRoutine passes to storyStep.OnUpdate.
    /// </summary>
    private int fastestChoiceIndex = -1;
    private int totalTextLength;

    /// <summary>
    /// Set by any accepted click; once true, Update stops adding to
    /// SceneStoryManager.choiceDecisionTime.
    /// </summary>
    private bool timeOut;

    private DialogStep storyStep;

    /// <summary>
    /// Maps display position to index in storyStep.Choices; button listeners use the mapped value,
    /// so a click reports the original choice index whatever order the buttons appear in.
    /// </summary>
    private List<int> choicesDynamicSequence = new List<int>();

    private SaveStateSync saveState;

    /// <summary>
    /// Click debounce counted in frames: -1 means idle, a click sets it to 20, and Update lowers it
    /// by one per frame, so further clicks are refused until it has fallen back to 0.
    /// </summary>
    private int SpecialStepShowCooldown = -1;

    private string titleText = "";
    private string bodyText = "";

    /// <summary>
    /// Starts the bubble hidden (alpha 0) and waiting for AppearAnimation. With textTypeAnimation
    /// the static body text is made invisible so the typing copy shows instead; without it the
    /// typing copy is turned off.
    /// </summary>
    private void Awake()
    {
        timerParent.SetActive(false);
        rectTransform = gameObject.GetComponent<RectTransform>();
        canvasGroup = gameObject.GetComponent<CanvasGroup>();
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

    private void OnEnable()
    {
        // Event names must match the strings used by UnregisterHandler and by the dispatchers
        // exactly, including the "Confimed" spelling; OnDisable removes the same pair.
        EventDispatcher.Instance.RegisterListener("OnStoryChoiceClickConfimed", OnStoryChoiceClickConfirmed);
        EventDispatcher.Instance.RegisterListener("OnBackendPremiumChoiceSuccess", HandleBackendPremiumChoiceSuccess);
    }

    private void OnDisable()
    {
        EventDispatcher.Instance.UnregisterHandler("OnStoryChoiceClickConfimed", OnStoryChoiceClickConfirmed);
        EventDispatcher.Instance.UnregisterHandler("OnBackendPremiumChoiceSuccess", HandleBackendPremiumChoiceSuccess);
    }

    /// <summary>
    /// Releases the countdown so it cannot fire after a choice has been confirmed. When the step
    /// has a non-empty chmtPrefix, it stores a save entry made from the prefix, "+" and the step
    /// index; for example, prefix "abc" at step 7 gives "abc+7". Initialize reads these entries
    /// back through GetCmeEntries when choice counts disagree. Any exception is only logged.
    /// </summary>
    private void OnStoryChoiceClickConfirmed()
    {
        if (timer != null)
        {
            CooldownTimer.ReleaseTimer(timer);
        }

        timer = null;

        try
        {
            if (saveState != null && storyStep.LineSettings != null && storyStep.LineSettings.chmtPrefix != null && storyStep.LineSettings.chmtPrefix.Length > 0)
            {
                saveState.Data.AddCmeEntry(storyStep.LineSettings.chmtPrefix + "+" + storyStep.GetStepIndex().ToString());
            }
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
        }
    }

    /// <summary>
    /// Runs its body only while account flag bit 0 is clear. It sets the bit and hides the tip on
    /// every premium choice. The same flag gates the last argument passed to
    /// ChoicePremiumManager.Initialize, so later bubbles no longer request the tip.
    /// </summary>
    private void HandleBackendPremiumChoiceSuccess()
    {
        if (!Account.Current.IsCompletedFlagSet(0))
        {
            Account.Current.SetFlagBit(0);

            for (int i = 0; i < premiumObjects.Count; i++)
            {
                premiumObjects[i].GetComponent<ChoicePremiumManager>().HideTip();
            }
        }
    }

    /// <summary>
    /// Resolves percent tokens in the title and body, capitalizes the first letter of the body and
    /// caches the body length. A null step leaves the previous text, possibly the empty defaults,
    /// in place.
    /// </summary>
    public void PreInitialize(DialogStep aC)
    {
        if(aC!=null)
        {
            storyStep = aC;

            titleText = StoryVariables.ResolvePercentTokens(storyStep.GetSecondaryTextHumanized());
            bodyText = StoryVariables.ResolvePercentTokens(storyStep.GetPrimaryTextLanguage());

            bodyText = AppUtilities.CapitalizeFirst(bodyText);

            totalTextLength = bodyText.Length;
        }
    }

    /// <summary>
    /// Body length after token resolution and capitalization; 0 until PreInitialize has received a
    /// non-null step.
    /// </summary>
    public int GetLocalizedTextLength()
    {
        return totalTextLength;
    }

    /// <summary>
    /// Same duration DisappearAnimation uses for its tweens; with a base speed of 1 this is 0.25
    /// seconds.
    /// </summary>
    public static float GetDisappearAnimationLength()
    {
        return buttonWaitInLine * GameBalanceConfig.Instance.GetBaseSpeed();
    }

    private bool InputDataIsValid()
    {
        if (storyStep == null)
        {
            AppUtilities.DiscardNoticeJ("DialogPlayerCharacterManager.InputDataIsValid() - step is null.");
            return false;
        }

        return true;
    }

    /// <summary>
    /// Builds the bubble's content for aStoryStep. aStatsByAnthologyArray is indexed by the integer
    /// value of a StatKind. The method returns before touching any text or choices when the step is
    /// null.
    /// </summary>
    public void Initialize(DialogStep aStoryStep, SaveStateSync aState, KeyedInt[] aStatsByAnthologyArray)
    {
        storyStep = aStoryStep;
        saveState = aState;

        if (!InputDataIsValid())
        {
            return;
        }

        // if specialStep, and story step has specific sprite, replace it
        if (aStoryStep.BubbleStyle && null != bubbleSprite)
        {
            // The bubble sprite replaces the Image only when the step asks for bubble style and a
            // sprite is assigned; without an Image component nothing changes.
            Image tempImage = gameObject.GetComponent<Image>();
            if (null != tempImage)
            {
                tempImage.sprite = bubbleSprite;
            }
        }

        if (storyStep.Choices != null && storyStep.Choices.Count > 0)
        {
            if (storyStep.LineSettings != null)
            {
                // Dynamic lines drop cost entries from the end until the cost count equals the
                // choice count. Other lines remove "+" entries using the stored save entries when
                // the counts disagree, and any exception there is logged without stopping
                // initialization.
                if (storyStep.LineSettings.flags3.Contains("dynamic"))
                {
                    if (storyStep.LineSettings.costs.Count > storyStep.Choices.Count)
                    {
                        storyStep.LineSettings.TrimChoicesFromEndLogged(storyStep.LineSettings.costs.Count - storyStep.Choices.Count);
                    }
                }
                else
                {
                    try
                    {
                        if (storyStep.LineSettings.HasCountMismatch(storyStep.Choices.Count))
                        {
                            storyStep.LineSettings.RemovePlusEntries(aState.Data.GetCmeEntries());
                        }
                    }
                    catch (System.Exception exception)
                    {
                        AppUtilities.LogExceptionWithPrefix(exception);
                    }
                }
            }



            if (storyStep.LineSettings != null)
            {
                // If any configured choice is classified as bulk tier, the display order stays the
                // identity order 0..n-1 and the premium-first ordering below is skipped.
                for (int i = 0; i < storyStep.LineSettings.choices.Count; i++)
                {
                    if (storyStep.LineSettings.choices[i].ClassifyAccess() == ProductTier.bulk)
                    {
                        for (int j = 0; j < storyStep.Choices.Count; j++)
                        {
                            choicesDynamicSequence.Add(j);
                        }
                        break;
                    }
                }
            }

            if (choicesDynamicSequence.Count == 0)
            {
                // Two passes put every choice with a positive cost first and all other choices
                // after, keeping their relative order. Example: three choices with costs [0,5,0]
                // and stats [0,0,2]: pass 0 adds 1, pass 1 adds 0 and 2, giving [1,0,2].
                for (int i = 0; i < 2; i++)
                {
                    for (int j = 0; j < storyStep.Choices.Count; j++)
                    {
                        int typeCoef = 0;

                        if (storyStep.LineSettings != null)
                        {
                            if (j < storyStep.LineSettings.costs.Count && storyStep.LineSettings.costs[j] > 0)
                            {
                                typeCoef = 1;
                            }
                            else if (j < storyStep.LineSettings.stats.Count && storyStep.LineSettings.stats[j] > 0)
                            {
                                typeCoef = 2;
                            }
                        }

                        // typeCoef 2 (stat) is only computed here; for ordering it counts the same
                        // as standard, since only the value 1 is tested.
                        if ((i == 0 && typeCoef == 1) || (i != 0 && typeCoef != 1))
                        {
                            choicesDynamicSequence.Add(j);
                        }

                    }
                }
            }
        }

        // The title is truncated rather than wrapped when it overflows, and it may shrink down to
        // size 12.
        textTitle.overflowMode = TextOverflowModes.Truncate;
        textTitle.fontSizeMin = 12;

        textTitle.SetText(titleText);
        textBody.SetText(bodyText, true);

        if (textTypeAnimation)
        {
            textBodyTypeAnimation.GetComponent<AnimationTextType>().Initialize(bodyText);
        }


        // A countdown is created only for a positive timerSeconds. It is released in
        // OnStoryChoiceClickConfirmed or OnDestroy, and Update drives its display.
        if (storyStep.LineSettings != null && storyStep.LineSettings.timerSeconds > 0)
        {
            timer = CooldownTimer.CreateTracked((float)storyStep.LineSettings.timerSeconds, true);
            timerParent.SetActive(true);
        }

        // Display slot counter; it advances only for choices that get a button, so skipped choices
        // leave no vertical gap.
        int z = 0;

        if (null != decorObject)
        {
            decorObject.SetActive(false);
        }


        // The decor object is shown only when the step has choices; it was hidden just above so
        // that choice-less steps never show it.
        if (storyStep.Choices != null && storyStep.Choices.Count > 0)
        {
            if (null != decorObject)
            {
                decorObject.SetActive(true);
            }

            for (int i = 0; i < storyStep.Choices.Count; i++)
            {
                // Choices whose IsReady is true get no button.
                if (storyStep.Choices[i].IsReady==false)
                {
                    GameObject choicePrefab = null;

                    int choiceType = 0;

                    // Costs and stats decide the prefab only when the line category is choice; any
                    // other category gets the standard prefab. Cost is checked before stats, so a
                    // choice with both is premium.
                    if (storyStep.LineSettings != null && (LineCategory)storyStep.LineSettings.category == LineCategory.choice)
                    {
                        if (choicesDynamicSequence[i] < storyStep.LineSettings.costs.Count && storyStep.LineSettings.costs[choicesDynamicSequence[i]] > 0)
                        {
                            choiceType = 1;
                        }
                        else if (choicesDynamicSequence[i] < storyStep.LineSettings.stats.Count && storyStep.LineSettings.stats[choicesDynamicSequence[i]] > 0)
                        {
                            choiceType = 2;
                        }
                    }

                    if (choiceType == 2)
                    {
                        // Picks the button prefab for the choice's stat kind; the matching info
                        // prefab is picked the same way further down.
                        switch (storyStep.LineSettings.statTypes[choicesDynamicSequence[i]])
                        {
                        case StatKind.stat0:
                            {
                                choicePrefab = Instantiate(choiceStat0Prefab);
                                break;
                            }

                        case StatKind.stat1:
                            {
                                choicePrefab = Instantiate(choiceStat1Prefab);
                                break;
                            }

                        case StatKind.stat2:
                            {
                                choicePrefab = Instantiate(choiceStat2Prefab);
                                break;
                            }

                        case StatKind.stat3:
                            {
                                choicePrefab = Instantiate(choiceStat3Prefab);
                                break;
                            }

                        case StatKind.stat4:
                            {
                                choicePrefab = Instantiate(choiceStat4Prefab);
                                break;
                            }

                        case StatKind.stat5:
                            {
                                choicePrefab = Instantiate(choiceStat5Prefab);
                                break;
                            }

                        case StatKind.stat6:
                            {
                                choicePrefab = Instantiate(choiceStat6Prefab);
                                break;
                            }
                        }

                        choicePrefab.transform.SetParent(choicesPivot.transform, false);

                        LayoutHelper.AddToAnchoredPosition(choicePrefab.GetComponent<RectTransform>(),
                            maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeRatioCurveD());

                        // The player's current value for this stat kind is passed next to the stat
                        // value the choice requires.
                        choicePrefab.GetComponent<ChoiceStatManager>().Initialize(storyStep.Choices[choicesDynamicSequence[i]],
                            storyStep.LineSettings.stats[choicesDynamicSequence[i]], aStatsByAnthologyArray[(int)storyStep.LineSettings.statTypes[choicesDynamicSequence[i]]].GetValue(), -1);

                        try
                        {
                            // Only the first stat choice creates the info panel under
                            // currencyPivot, so later stat choices of another kind do not add a
                            // second panel. The panel is hidden when flags3 contains
                            // "hidestatinfo".
                            if (null == statInfoInstance)
                            {
                                switch (storyStep.LineSettings.statTypes[choicesDynamicSequence[i]])
                                {
                                    case StatKind.stat0:
                                    {
                                        statInfoInstance = Instantiate(stat0InfoPrefab);
                                        break;
                                    }

                                    case StatKind.stat1:
                                    {
                                        statInfoInstance = Instantiate(stat1InfoPrefab);
                                        break;
                                    }

                                    case StatKind.stat2:
                                    {
                                        statInfoInstance = Instantiate(stat2InfoPrefab);
                                        break;
                                    }

                                    case StatKind.stat3:
                                    {
                                        statInfoInstance = Instantiate(stat3InfoPrefab);
                                        break;
                                    }

                                    case StatKind.stat4:
                                    {
                                        statInfoInstance = Instantiate(stat4InfoPrefab);
                                        break;
                                    }

                                    case StatKind.stat5:
                                    {
                                        statInfoInstance = Instantiate(stat5InfoPrefab);
                                        break;
                                    }

                                    case StatKind.stat6:
                                    {
                                        statInfoInstance = Instantiate(stat6InfoPrefab);
                                        break;
                                    }
                                }

                                statInfoInstance.transform.SetParent(currencyPivot.transform, false);

                                statInfoInstance.GetComponent<StatPointInfoManager>().Initialize(storyStep.LineSettings.statTypes[choicesDynamicSequence[i]],
                                    aStatsByAnthologyArray[(int)storyStep.LineSettings.statTypes[choicesDynamicSequence[i]]].GetValue());

                                try
                                {
                                    if (storyStep.LineSettings.flags3.Contains("hidestatinfo"))
                                    {
                                        statInfoInstance.SetActive(false);
                                    }
                                }
                                catch (System.Exception exception)
                                {
                                    AppUtilities.LogExceptionWithPrefix(exception);
                                }
                            }
                        }
                        catch (System.Exception exception)
                        {
                            AppUtilities.LogExceptionWithPrefix(exception);
                        }
                    }
                    else if (choiceType == 1)
                    {
                        choicePrefab = Instantiate(choicePremiumPrefab);

                        choicePrefab.transform.SetParent(choicesPivot.transform, false);

                        LayoutHelper.AddToAnchoredPosition(choicePrefab.GetComponent<RectTransform>(),
                            maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeRatioCurveD());

                        // Already purchased premium choices are initialized with cost 0 and need
                        // no currency panel. Otherwise a single shared currency panel is created
                        // and the real cost is passed, together with a flag that is true only
                        // while account flag bit 0 is clear and FirstTypeGained covers the cost.
                        if (SceneStoryManager.ArePremiumChoicesPurchased(storyStep.LineSettings.choices[choicesDynamicSequence[i]], storyStep.LineSettings.hasAvatarAsset, storyStep.LineSettings.ignoredEventId))
                        {
                            choicePrefab.GetComponent<ChoicePremiumManager>().Initialize(storyStep.Choices[choicesDynamicSequence[i]],
                                0, -1, false);
                        }
                        else
                        {
                            if (null == premiumInfoInstance)
                            {
                                premiumInfoInstance = Instantiate(premiumInfoPrefab);

                                premiumInfoInstance.transform.SetParent(currencyPivot.transform, false);

                                premiumInfoInstance.GetComponent<StoryCurrencyInfoManager>().Initialize("OnStoryCurrencyInfoClick");
                            }

                            choicePrefab.GetComponent<ChoicePremiumManager>().Initialize(storyStep.Choices[choicesDynamicSequence[i]],
                                storyStep.LineSettings.costs[choicesDynamicSequence[i]],
                                -1, !Account.Current.IsCompletedFlagSet(0) && Account.Current.FirstTypeGained.GetValue() >= storyStep.LineSettings.costs[choicesDynamicSequence[i]]);
                        }

                        // Runs for purchased and unpurchased premium choices alike, switching the
                        // cost display by the result of QualifiesAsAdBasedChoice.
                        choicePrefab.GetComponent<ChoicePremiumManager>().SwitchCost(SceneStoryManager.QualifiesAsAdBasedChoice(storyStep.LineSettings.choices[choicesDynamicSequence[i]],
                            storyStep.LineSettings.costStrings[choicesDynamicSequence[i]],
                            storyStep.LineSettings.hasAvatarAsset));

                        premiumObjects.Add(choicePrefab);
                    }
                    else
                    {
                        // Records the loop position i, not the mapped choice index, of the first
                        // standard choice.
                        if (fastestChoiceIndex < 0)
                        {
                            fastestChoiceIndex = i;
                        }

                        choicePrefab = Instantiate(choiceStandardPrefab);

                        choicePrefab.transform.SetParent(choicesPivot.transform, false);

                        LayoutHelper.AddToAnchoredPosition(choicePrefab.GetComponent<RectTransform>(),
                            maxCriticalAspectRatioOffset * DisplayQualityManager.ComputeRatioCurveD());

                        choicePrefab.GetComponent<ChoiceStandardManager>().Initialize(storyStep.Choices[choicesDynamicSequence[i]], -1);
                    }

                    // Applied after the aspect-ratio offset, so both shifts add up; slot 0 keeps
                    // its prefab position.
                    choicePrefab.GetComponent<RectTransform>().anchoredPosition += new Vector2(0, choiceOffset * z);


                    Button button = choicePrefab.GetComponent<Button>();

                    // Listeners are picked by original choice index, and only indices 0 to 5 have
                    // a handler.
                    if (choicesDynamicSequence[i] == 0)
                    {
                        button.onClick.AddListener(OnChoice0Click);
                    }
                    else if (choicesDynamicSequence[i] == 1)
                    {
                        button.onClick.AddListener(OnChoice1Click);
                    }
                    else if (choicesDynamicSequence[i] == 2)
                    {
                        button.onClick.AddListener(OnChoice2Click);
                    }
                    else if (choicesDynamicSequence[i] == 3)
                    {
                        button.onClick.AddListener(OnChoice3Click);
                    }
                    else if (choicesDynamicSequence[i] == 4)
                    {
                        button.onClick.AddListener(OnChoice4Click);
                    }
                    else if (choicesDynamicSequence[i] == 5)
                    {
                        button.onClick.AddListener(OnChoice5Click);
                    }

                    choices.Add(choicePrefab);

                    z++;
                }

            }
        }

        // The shared decision timer is reset only when at least one button was built; Update then
        // accumulates it until a click sets timeOut.
        if (choices.Count > 0)
        {
            SceneStoryManager.choiceDecisionTime = 0;

            StartCoroutine(ShowChoicesRoutine());
        }

        for (int i = 0; i < premiumObjects.Count; i++)
        {
            // Moves every premium button to the end of the sibling order in choicesPivot, so in
            // UGUI they draw after, and over, the other choices.
            premiumObjects[i].transform.SetAsLastSibling();
        }

        try
        {
            for (int i = 0; i < choices.Count; i++)
            {
                if (null != choices[i])
                {
                    AnimationPress animationPress = choices[i].GetComponent<AnimationPress>();

                    if (null != animationPress)
                    {
                        // Keeps the press animation's resting scale equal to the size
                        // ShowChoicesRoutine tweens the buttons to.
                        animationPress.SetOriginalScaleCoefficient(choicesScaleCoefficient);
                    }
                }
            }
        }
        catch (System.Exception exception)
        {
            AppUtilities.LogExceptionWithPrefix(exception);
        }
    }

    /// <summary>
    /// Starts the typing animation on the body after 0.5 seconds times GetCachedFloat1; started
    /// from AppearAnimation.
    /// </summary>
    IEnumerator ShowBodyRoutine()
    {
        yield return new WaitForSeconds(0.5f * GameBalanceConfig.Instance.GetCachedFloat1());
        textBodyTypeAnimation.GetComponent<AnimationTextType>().PlayAnimation();
    }

    /// <summary>
    /// Runs every frame whether or not choices or a timer exist. Decision time grows until a click,
    /// the click debounce counts down, and the timer visuals follow the remaining time.
    /// </summary>
    private void Update()
    {
        if (!timeOut)
        {
            SceneStoryManager.choiceDecisionTime += Time.deltaTime;
        }

        if (SpecialStepShowCooldown >= 0)
        {
            SpecialStepShowCooldown--;
        }
        
        if (timer != null)
        {
            // The cast truncates, so 4.9 seconds left shows "4" and already meets the below-5
            // warning test.
            int counter = (int)timer.GetRemaining();
            textTimer.SetText(counter.ToString(), true);
            // The arrow turns clockwise as ComputeClampedC grows; a value of 0.25 gives -90
            // degrees around z.
            timerArrowPivot.transform.localRotation = Quaternion.Euler(0, 0, timer.ComputeClampedC() * (-1) * 360);


            imageTimerFillDefault.fillAmount = timer.ComputeClampedC();
            imageTimerFillRed.fillAmount = timer.ComputeClampedC();

            // The warning fires once, because activating the red fill makes the activeSelf guard
            // fail on later frames, and only while the step index is negative. Sounds are tried in
            // order, the generic one, then the anthology-specific one, then "timeoutwarning",
            // stopping at the first PlaySfx that returns true.
            if (counter < 5 && !imageTimerFillRed.gameObject.activeSelf && storyStep.GetStepIndex() < 0)
            {
                if (!AudioManager.Instance.PlaySfx("sfxtimeoutwarning", false) && !AudioManager.Instance.PlaySfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), false))
                {
                    AudioManager.Instance.PlaySfx("timeoutwarning", false);
                }
                imageTimerFillRed.gameObject.SetActive(true);
            }


            // StartCoroutine runs AutoChoiceRoutine up to its first yield before FreezeUX is
            // called, and the routine's ResumeUX comes only after its wait, so the freeze is
            // always lifted after it is applied.
            if (timer.TryConsumeFlagE() && storyStep.GetStepIndex() < 0)
            {
                StartCoroutine(AutoChoiceRoutine());
                CommonUserInterface.Instance.FreezeUX();
            }
        }
    }

    /// <summary>
    /// Timeout path: it stops every warning sound, fades the timer out and plays the auto-choice
    /// animation on the first button. After the animation time it unfreezes the UI and submits
    /// fastestChoiceIndex the same way a click does. choices[0] must carry a ChoiceStandardManager
    /// for the animation call.
    /// </summary>
    IEnumerator AutoChoiceRoutine()
    {
        AudioManager.Instance.KillSfx("timeoutwarning", 1f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1f);
        AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1f);
        timerParent.GetComponent<AnimationCanvasGroupAlpha>().SetDirection(true);
        timerParent.GetComponent<AnimationCanvasGroupAlpha>().PlayAnimation(false);

        choices[0].GetComponent<ChoiceStandardManager>().ShowAutoChoiceAnimation();

        yield return new WaitForSeconds(ChoiceStandardManager.autoChoiceAnimationTime);

        CommonUserInterface.Instance.ResumeUX();

        storyStep.OnUpdate(fastestChoiceIndex);

        EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
    }

    /// <summary>
    /// Starts the typing animation if enabled, then runs one of two intro tweens; any other mode
    /// only starts the typing.
    /// </summary>
    public void AppearAnimation(PopupAnimation aMode)
    {
        if (textTypeAnimation)
        {
            StartCoroutine(ShowBodyRoutine());
        }

        if (aMode == PopupAnimation.animationAppear)
        {
            canvasGroup.DOFade(1f, buttonFadeInTime * GameBalanceConfig.Instance.GetBaseSpeed()).SetDelay(buttonWaitInLine * GameBalanceConfig.Instance.GetBaseSpeed());
            // The bubble starts at 0.7 scale and grows to ComputeLerpRatio. It fades, scales and
            // moves over the same delayed window, so all three end together.
            rectTransform.localScale = new Vector3(.7f, .7f, .7f);
            rectTransform.DOScale(DisplayQualityManager.ComputeLerpRatio(), buttonWaitInLine * GameBalanceConfig.Instance.GetBaseSpeed()).SetDelay(buttonWaitInLine * GameBalanceConfig.Instance.GetBaseSpeed());

            // INTRO ANIMATION START STATE
            LayoutHelper.AddToAnchoredPosition(rectTransform, -50, 25);

            rectTransform.DOAnchorPos(rectTransform.anchoredPosition + new Vector2(50, -25), buttonWaitInLine * GameBalanceConfig.Instance.GetBaseSpeed(), false)
                .SetEase(Ease.InSine).SetDelay(buttonWaitInLine * GameBalanceConfig.Instance.GetBaseSpeed());
        }
        else if (aMode == PopupAnimation.animationAppearCached)
        {
            canvasGroup.DOFade(1f, buttonFadeInTime * GameBalanceConfig.Instance.GetBaseSpeed()).SetEase(Ease.OutQuad).SetDelay(buttonWaitInLine * GameBalanceConfig.Instance.GetBaseSpeed());
            // In cached mode the scale is set instantly and only when the ratio is below 1;
            // otherwise the current scale is kept.
            if (DisplayQualityManager.ComputeLerpRatio() < 1)
            {
                rectTransform.DOScale(DisplayQualityManager.ComputeLerpRatio(), 0);
            }

            // INTRO ANIMATION START STATE
            LayoutHelper.AddToAnchoredPosition(rectTransform, -60, -20);

            rectTransform.DOAnchorPos(rectTransform.anchoredPosition + new Vector2(60, 20), buttonWaitInLine * GameBalanceConfig.Instance.GetBaseSpeed(), false)
                .SetEase(Ease.OutQuad).SetDelay(buttonWaitInLine * GameBalanceConfig.Instance.GetBaseSpeed());
        }
    }

    /// <summary>
    /// Hides every button first so none flash before its turn, then reveals them one by one. With
    /// both speed factors at 1 and typing enabled, the first button starts at 0.55 seconds and the
    /// second at 0.80 seconds. Each button pops from 0.65 scale to choicesScaleCoefficient with an
    /// overshooting ease.
    /// </summary>
    IEnumerator ShowChoicesRoutine()
    {
        for (int i = 0; i < choices.Count; i++)
        {
            choices[i].GetComponent<CanvasGroup>().alpha = 0;
        }

        if (textTypeAnimation)
        {
            yield return new WaitForSeconds(firstButtonWaitInLine * GameBalanceConfig.Instance.GetSpeedFactor2());
        }

        for (int i = 0; i < choices.Count; i++)
        {
            yield return new WaitForSeconds(buttonWaitInLine * GameBalanceConfig.Instance.GetSpeedFactor2());
            choices[i].GetComponent<CanvasGroup>().DOFade(1, buttonFadeInTime * GameBalanceConfig.Instance.GetCachedFloat1());

            RectTransform currentRectTransform = choices[i].GetComponent<RectTransform>();
            LayoutHelper.SetLocalScaleTo(currentRectTransform, 0.65f, 0.65f, 0.65f);

            currentRectTransform.DOScale(choicesScaleCoefficient, buttonFadeInTime * GameBalanceConfig.Instance.GetCachedFloat1()).SetEase(Ease.OutBack);
        }
    }

    /// <summary>
    /// Only the cached disappear mode animates: the bubble fades, halves in size and slides
    /// down-left over GetDisappearAnimationLength(); other modes leave it unchanged.
    /// </summary>
    public void DisappearAnimation(PopupAnimation aMode)
    {
        if (aMode == PopupAnimation.animationDisappearCached)
        {
            canvasGroup.DOFade(0, buttonWaitInLine * GameBalanceConfig.Instance.GetBaseSpeed());
            rectTransform.DOScale(0.5f, buttonWaitInLine * GameBalanceConfig.Instance.GetBaseSpeed());
            rectTransform.DOAnchorPos(rectTransform.anchoredPosition + new Vector2(-200, -40), buttonWaitInLine * GameBalanceConfig.Instance.GetBaseSpeed(), false)
                .SetEase(Ease.InQuad);
        }
    }

    /// <summary>
    /// A click counts only while the step waits for input and the debounce has run out. It then
    /// stops decision timing, arms the 20-frame debounce, stops every warning sound variant,
    /// submits choice index 0 to the step and dispatches OnStoryChoiceClick.
    /// </summary>
    void OnChoice0Click()
    {
        if(storyStep.WaitsForInput() && SpecialStepShowCooldown<=0)
        {
            timeOut = true;

            SpecialStepShowCooldown = 20;

            AudioManager.Instance.KillSfx("timeoutwarning", 1f);
            AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1f);
            AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1f);
            storyStep.OnUpdate(0);
            EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
        }
    }

    /// <summary>
    /// Same flow as OnChoice0Click but submits index 1.
    /// </summary>
    void OnChoice1Click()
    {
        if (storyStep.WaitsForInput() && SpecialStepShowCooldown <= 0)
        {
            timeOut = true;

            SpecialStepShowCooldown = 20;

            AudioManager.Instance.KillSfx("timeoutwarning", 1f);
            AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1f);
            AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1f);
            storyStep.OnUpdate(1);
            EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
        }
    }

    /// <summary>
    /// Same flow as OnChoice0Click but submits index 2.
    /// </summary>
    void OnChoice2Click()
    {
        if (storyStep.WaitsForInput() && SpecialStepShowCooldown <= 0)
        {
            timeOut = true;

            SpecialStepShowCooldown = 20;

            AudioManager.Instance.KillSfx("timeoutwarning", 1f);
            AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1f);
            AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1f);
            storyStep.OnUpdate(2);
            EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
        }
    }

    /// <summary>
    /// Same flow as OnChoice0Click but submits index 3.
    /// </summary>
    void OnChoice3Click()
    {
        if (storyStep.WaitsForInput() && SpecialStepShowCooldown <= 0)
        {
            timeOut = true;

            SpecialStepShowCooldown = 20;

            AudioManager.Instance.KillSfx("timeoutwarning", 1f);
            AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1f);
            AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1f);
            storyStep.OnUpdate(3);
            EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
        }
    }

    /// <summary>
    /// Same flow as OnChoice0Click but submits index 4.
    /// </summary>
    void OnChoice4Click()
    {
        if (storyStep.WaitsForInput() && SpecialStepShowCooldown <= 0)
        {
            timeOut = true;

            SpecialStepShowCooldown = 20;

            AudioManager.Instance.KillSfx("timeoutwarning", 1f);
            AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1f);
            AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1f);
            storyStep.OnUpdate(4);
            EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
        }
    }

    /// <summary>
    /// Same flow as OnChoice0Click but submits index 5.
    /// </summary>
    void OnChoice5Click()
    {
        if (storyStep.WaitsForInput() && SpecialStepShowCooldown <= 0)
        {
            timeOut = true;

            SpecialStepShowCooldown = 20;

            AudioManager.Instance.KillSfx("timeoutwarning", 1f);
            AudioManager.Instance.KillSfx("sfxtimeoutwarning", 1f);
            AudioManager.Instance.KillSfx("sfxtimeoutwarning" + Account.Current.GetPreferredAnthology().AssetIndex.ToString(), 1f);
            storyStep.OnUpdate(5);
            EventDispatcher.Instance.Dispatch("OnStoryChoiceClick", 0f);
        }
    }

    /// <summary>
    /// Releases the countdown and tears down everything Initialize created, because the choice
    /// buttons and info panels are separate instantiated objects that are not destroyed with this
    /// component on their own.
    /// </summary>
    void OnDestroy()
    {
        if (timer != null)
        {
            CooldownTimer.ReleaseTimer(timer);
        }

        timer = null;

        for (int i = 0; i < choices.Count; i++)
        {
            ((UnityEngine.Events.UnityEventBase)choices[i].GetComponent<UnityEngine.UI.Button>().onClick).RemoveAllListeners();
            // Tweens on the button are killed before it is destroyed, so DOTween does not keep
            // driving a CanvasGroup that no longer exists.
            choices[i].GetComponent<CanvasGroup>().DOKill();
            Destroy(choices[i]);
        }

        choices.Clear();

        premiumObjects.Clear();

        if(null!=premiumInfoInstance)
        {
            Destroy(premiumInfoInstance);
        }

        if(null!=statInfoInstance)
        {
            Destroy(statInfoInstance);
        }

        // The bubble's own fade, scale and move tweens from AppearAnimation or DisappearAnimation
        // are stopped for the same reason.
        canvasGroup.DOKill();
        rectTransform.DOKill();
    }
}
