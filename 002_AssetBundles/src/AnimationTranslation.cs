/*
 * Moves a UI element's anchored position by a set X/Y amount with a DOTween tween, after an
 * optional start delay and optionally repeating, looping or reversing. Awake records the start
 * position once, and OnEnable resets the flags and start delay. Update counts that delay down and
 * then calls StartTween, which builds the tween from the current flip, direction and random-start
 * settings. When the tween finishes, OnTweenComplete can arm a repeat timer that Update also
 * watches. The static version and lastPoint fields are shared by every instance.
 */
using DG.Tweening;
using UnityEngine;

public class AnimationTranslation : MonoBehaviour
{
    /// <summary>
    /// Set through SetTranslationSystemVersion and shared by all instances; at 2 or more, Update
    /// makes one extra LayoutHelper.DORestart call with the start position after each enable.
    /// </summary>
    public static int animationTranslationVersion;

    public float translationAmountX = 0;

    public float translationAmountY = 0;

    public float offsetAtStartX = 0;

    public float offsetAtStartY = 0;

    public bool looped = false;

    public Ease animationEase = Ease.OutQuad;

    public DG.Tweening.LoopType cycleType;

    public float animationTime = 1;

    public bool repeatOnComplete = false;

    public bool flipAnimationOnComplete = false;

    public float repeatOnCompleteDelay = 1f;

    public bool playOnEnable = true;

    public bool killTweenOnPlay = true;

    public float delayAtStart = 0;

    public bool randomSeed = false;

    public bool disableOnComplete = false;

    /// <summary>
    /// Negative means unused; a value in use is clamped to 0..1 as a fixed start fraction, read
    /// only when the tween is not looped, cycleType is Restart and randomSeed is false.
    /// </summary>
    public float randomSeedValue = -1f;

    /// <summary>
    /// Repeat-delay timer, armed by OnTweenComplete and counted down by Update while
    /// animationEntered is true.
    /// </summary>
    float time = -1;

    Vector2 startPos;

    private RectTransform rectTransform;

    /// <summary>
    /// Start-delay timer; 10000000 seconds (about 115 days) works as "never fires".
    /// </summary>
    float countDown;

    bool animationEntered;
    bool flipped;
    bool flip;
    bool useRealTime;
    float useRealTimeValue = -1f;

    Tweener tween;

    /// <summary>
    /// Static, so consecutive random start points are kept apart across all instances.
    /// </summary>
    static float lastPoint;

    /// <summary>
    /// Multiplies both translation components; SetDirection(true) makes it -1 and reverses the
    /// movement.
    /// </summary>
    int direction = 1;
    bool soded;

    public static void SetTranslationSystemVersion(int versionNumber)
    {
        animationTranslationVersion = versionNumber;
    }

    void Awake()
    {
        useRealTime = randomSeed;
        this.useRealTimeValue = randomSeedValue;
        countDown = delayAtStart;
        rectTransform = this.gameObject.GetComponent<RectTransform>();
        // Taken only once here, so re-enabling reuses this position rather than re-reading the
        // current one.
        startPos = rectTransform.anchoredPosition + new Vector2(offsetAtStartX, offsetAtStartY);
    }

    public float GetLerp()
    {
        if (tween != null)
        {
            // Passing true counts all loops, so a two-loop tween reports 0.5 halfway through its
            // first pass.
            return tween.ElapsedPercentage(true);
        }

        return 0;
    }

    void Restart()
    {
        animationEntered = false;
        time = -1f;
    }

    public void SetDirection(bool invert = false)
    {
        if (invert)
        {
            direction = -1;
        }
        else
        {
            direction = 1;
        }
    }

    public void PlayAnimation()
    {
        // StartTween clears these one-shot random-start settings after using them, so they are
        // reloaded before starting at once without the delay.
        this.useRealTime = randomSeed;

        this.useRealTimeValue = randomSeedValue;

        StartTween();
    }

    void OnEnable()
    {
        flipped = false;
        flip = false;
        LayoutHelper.DORestart(this.rectTransform);
        if (playOnEnable)
        {
            countDown = delayAtStart;
        }
        else
        {
            // With playOnEnable off, the countdown effectively never ends and PlayAnimation must
            // start the tween.
            countDown = 10000000f;
        }
        Restart();
        soded = true;
        // Running Update now means a zero delayAtStart starts the tween in the same frame as
        // enabling.
        Update();
    }

    void Update()
    {
        if (animationEntered)
        {
            time -= Time.deltaTime;
            if (time < 0)
            {
                Restart();
                StartTween();
                return;
            }
            if (animationTranslationVersion >= 2)
            {
                if (this.soded == true)
                {
                    this.soded = false;
                    LayoutHelper.DORestart(this.rectTransform, (int)this.startPos.x, (int)this.startPos.y);
                    return;
                }
            }
        }
        else
        {
            countDown -= Time.deltaTime;
            if (countDown <= 0)
            {
                // Pushed out of reach so the start delay fires only once; later runs come from the
                // repeat timer.
                countDown = 10000000;
                Restart();
                StartTween();
                return;
            }
            if (animationTranslationVersion >= 2)
            {
                if (this.soded == true)
                {
                    this.soded = false;
                    LayoutHelper.DORestart(this.rectTransform, (int)this.startPos.x, (int)this.startPos.y);
                }
            }
        }
    }

    void OnDisable()
    {
        // Kills every tween that targets this transform as well as the stored one.
        DOTween.Kill(base.gameObject.transform);

        if (tween != null)
        {
            tween.Kill();
        }
        tween = null;
    }

    void StartTween()
    {
        float pathSign = 1f;

        animationEntered = false;

        // With this off, an earlier tween keeps running and only the reference is replaced.
        if (killTweenOnPlay)
        {
            DOTween.Kill(base.gameObject.transform, false);
            if (tween != null)
            {
                tween.Kill();
            }
            tween = null;
        }

        if (flipped)
        {
            LayoutHelper.DORestoreInitialValues(this.rectTransform);
        }

        if (!flip)
        {
            LayoutHelper.DORestart(this.rectTransform, (int)this.startPos.x, (int)this.startPos.y);
        }
        else
        {
            LayoutHelper.DORestart(this.rectTransform, (int)this.startPos.x, (int)this.startPos.y);
            LayoutHelper.DOAnimate(this.rectTransform, this.translationAmountX * this.direction, this.translationAmountY * this.direction);
            // After the jump by the full amount, pathSign = -1 sends the tween back toward the start,
            // reversing the path.
            pathSign = -1f;
        }
        soded = false;
        if (!looped)
        {
            if (cycleType != DG.Tweening.LoopType.Restart)
            {
                // Non-Restart loop types run two loops (Yoyo goes out and back) before
                // OnTweenComplete fires.
                tween = this.rectTransform.DOAnchorPos(this.rectTransform.anchoredPosition + new Vector2(translationAmountX * this.direction, translationAmountY * this.direction) * pathSign, animationTime, false).SetEase(animationEase).OnComplete(OnTweenComplete).SetLoops(2, cycleType);
            }
            else
            {
                if (!useRealTime)
                {
                    if (useRealTimeValue < 0f)
                    {
                        tween = this.rectTransform.DOAnchorPos(this.rectTransform.anchoredPosition + new Vector2(translationAmountX * this.direction, translationAmountY * this.direction) * pathSign, animationTime, false).SetEase(animationEase).OnComplete(OnTweenComplete);
                    }
                    else
                    {
                        // Example: value 0.25, amount X 100, time 1 s, pathSign 1: DOAnimate gets
                        // 25 and the tween covers the remaining 75 units in 0.75 s.
                        useRealTimeValue = Mathf.Clamp01(useRealTimeValue);
                        LayoutHelper.DOAnimate(this.rectTransform, new Vector2(translationAmountX * this.direction, translationAmountY * this.direction) * useRealTimeValue);
                        tween = this.rectTransform.DOAnchorPos(this.rectTransform.anchoredPosition + new Vector2(translationAmountX * this.direction, translationAmountY * this.direction) * pathSign * (1f - useRealTimeValue), animationTime * (1f - useRealTimeValue), false).SetEase(animationEase).OnComplete(OnTweenComplete);
                    }
                }
                else
                {
                    float startPoint = 0;

                    // Up to ten draws, stopping at one more than 0.33 from lastPoint; if lastPoint
                    // is 0.5, draws from 0.17 to 0.83 are retried, and the tenth draw is kept
                    // regardless.
                    for (int x = 0; x < 10; x++)
                    {
                        startPoint = AppUtilities.RandomFloatRangeB(0f, 1f);
                        if (Mathf.Abs(startPoint - lastPoint) > 0.33f) break;
                    }

                    lastPoint = startPoint;

                    LayoutHelper.DOAnimate(this.rectTransform, new Vector2(translationAmountX * this.direction, translationAmountY * this.direction) * startPoint);
                    tween = this.rectTransform.DOAnchorPos(this.rectTransform.anchoredPosition + new Vector2(translationAmountX * this.direction, translationAmountY * this.direction) * pathSign * (1f - startPoint), animationTime * (1f - startPoint), false).SetEase(animationEase).OnComplete(OnTweenComplete);
                }
                // These settings apply to one start only, so repeats run the full path from the
                // start.
                useRealTime = false;
                useRealTimeValue = -1;
            }
        }
        else
        {
            // 100000 loops makes the motion practically endless; OnTweenComplete runs only after
            // all of them.
            tween = this.rectTransform.DOAnchorPos(this.rectTransform.anchoredPosition + new Vector2(translationAmountX * this.direction, translationAmountY * this.direction) * pathSign, animationTime, false).SetEase(animationEase).OnComplete(OnTweenComplete).SetLoops(100000, cycleType);
        }
    }

    void OnTweenComplete()
    {
        if (repeatOnComplete)
        {
            // Update sees animationEntered and restarts the tween once repeatOnCompleteDelay has
            // passed.
            animationEntered = true;

            time = repeatOnCompleteDelay;

            if (flipAnimationOnComplete)
            {
                flipped = true;

                // Toggled on each completion, so successive runs alternate between forward and
                // reversed paths.
                flip = !flip;

            }
        }
        else
        {
            // Leaves animationEntered false, so Update goes back to the start-delay countdown,
            // which is out of reach after the first start.
            time = -1f;

            if (disableOnComplete)
            {
                this.gameObject.SetActive(false);

            }
        }
    }

    void OnDestroy()
    {
        // Same cleanup as OnDisable, so no tween outlives the component.
        DOTween.Kill(base.gameObject.transform);

        if (tween != null)
        {
            tween.Kill();
        }
        tween = null;
    }
}
