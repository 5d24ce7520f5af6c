/*
 * Makes a CanvasGroup flicker like lightning by splitting the value of a tracked CooldownTimer
 * into whole and fractional parts each frame. Awake and Start both call StartTimer, which creates
 * the timer only once, and OnDestroy releases it. Update takes the whole part modulo
 * lightningInterval as a phase. Phases 0 and 1 each have a short window in which six weighted sine
 * and cosine terms set a jittery alpha capped at 1. Outside those windows, in phases 0 to 2, alpha
 * fades by deltaTime.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimationCanvasGroupAlphaLightning : MonoBehaviour
{
    public int lightningInterval = 5;
    public float lightningStartDelay;
    public float speedCoefficient = 1;
    public float disappearSpeedCoefficient = 1;
    public bool startWithLightning;
    public float timerScale = 1;

    CooldownTimer TimerTimer;
    CanvasGroup OwnCanvasGroup;
    float nextAlpha = 0;

    void Start()
    {
        StartTimer();
    }

    void Awake()
    {
        StartTimer();
        OwnCanvasGroup = gameObject.GetComponent<CanvasGroup>();

        if (startWithLightning)
        {
            // With the default interval of 5 this sets 4.9, a tenth below the multiple of the
            // interval that selects the main flash phase.
            TimerTimer.ResetTimerTo(lightningInterval - 0.1f);
            TimerTimer.SetTimeScale(timerScale);
        }
    }

    void Update()
    {
        if (OwnCanvasGroup != null && TimerTimer != null)
        {
            try
            {
                int TimePassedI = (int)TimerTimer.GetRemaining();
                float TimePassedF = TimerTimer.GetRemaining() - TimePassedI;

                // The main flash phase applies when the whole part is a multiple of the interval,
                // such as 10 with an interval of 5. Alpha is zeroed first, and both branches below
                // overwrite it.
                if (TimePassedI % lightningInterval == 0)
                {
                    OwnCanvasGroup.alpha = 0;
                    // With no delay, the flash window is a fractional part above 0.3 and up to
                    // 0.7.
                    if (0.3 + lightningStartDelay < TimePassedF && TimePassedF <= 0.7f + lightningStartDelay)
                    {
                        // Each term (trig + 1) / 2 lies in 0..1, so these weights add up to 0.7
                        // per frame. They are added to the previous nextAlpha, so it builds up
                        // across frames until the clamp.
                        nextAlpha += 0.1f * (Mathf.Sin(TimerTimer.GetRemaining() * 50 * speedCoefficient) + 1) / 2f;
                        nextAlpha += 0.15f * (Mathf.Sin(TimerTimer.GetRemaining() * 20 * speedCoefficient) + 1) / 2f;
                        nextAlpha += 0.15f * (Mathf.Sin(TimerTimer.GetRemaining() * 10 * speedCoefficient) + 1) / 2f;
                        nextAlpha += 0.05f * (Mathf.Sin(TimerTimer.GetRemaining() * 8 * speedCoefficient) + 1) / 2f;
                        nextAlpha += 0.1f * (Mathf.Cos(TimerTimer.GetRemaining() * 7 * speedCoefficient) + 1) / 2f;
                        nextAlpha += 0.15f * (Mathf.Cos(TimerTimer.GetRemaining() * 5 * speedCoefficient) + 1) / 2f;

                        if (1 < nextAlpha)
                            nextAlpha = 1;
                        OwnCanvasGroup.alpha = nextAlpha;
                    }
                    else
                    {
                        nextAlpha -= Time.deltaTime * disappearSpeedCoefficient;

                        if (0 > nextAlpha)
                            nextAlpha = 0;
                        OwnCanvasGroup.alpha = nextAlpha;
                    }
                }

                // This is the afterglow in the two phases after the flash. The inner check keeps
                // the flicker to phase 1, so phase 2 only fades.
                if (0 + TimePassedI % lightningInterval == 1 || 0 + TimePassedI % lightningInterval == 2)
                {
                    OwnCanvasGroup.alpha = 0;
                    if (0 + lightningStartDelay < TimePassedF && TimePassedF <= 0.5f + lightningStartDelay && 0 + TimePassedI % lightningInterval <= 1)
                    {
                        // The base is 0.35, and up to 0.7 more is added, reaching 1.05, so the
                        // clamp to 1 is needed.
                        nextAlpha = 0.35f;
                        nextAlpha += 0.1f * (Mathf.Sin(TimerTimer.GetRemaining() * 50 * speedCoefficient) + 1) / 2f;
                        nextAlpha += 0.15f * (Mathf.Sin(TimerTimer.GetRemaining() * 20 * speedCoefficient) + 1) / 2f;
                        nextAlpha += 0.15f * (Mathf.Sin(TimerTimer.GetRemaining() * 10 * speedCoefficient) + 1) / 2f;
                        nextAlpha += 0.05f * (Mathf.Sin(TimerTimer.GetRemaining() * 8 * speedCoefficient) + 1) / 2f;
                        nextAlpha += 0.1f * (Mathf.Cos(TimerTimer.GetRemaining() * 7 * speedCoefficient) + 1) / 2f;
                        nextAlpha += 0.15f * (Mathf.Cos(TimerTimer.GetRemaining() * 5 * speedCoefficient) + 1) / 2f;

                        if (1 < nextAlpha)
                            nextAlpha = 1;
                        OwnCanvasGroup.alpha = nextAlpha;
                    }
                    else
                    {
                        // The afterglow fades twice as fast as the main flash.
                        nextAlpha -= Time.deltaTime * 2 * disappearSpeedCoefficient;

                        if (0 > nextAlpha)
                            nextAlpha = 0;
                        OwnCanvasGroup.alpha = nextAlpha;
                    }
                }
            }
            catch (System.Exception e)
            {
                AppUtilities.LogExceptionWithPrefix(e);
            }
        }
    }

    void StartTimer()
    {
        // The null check stops the calls from Awake and Start from creating two timers.
        if (TimerTimer == null)
        {
            TimerTimer = CooldownTimer.CreateTracked(false);
            TimerTimer.SetTimeScale(timerScale);
        }
    }

    void OnDestroy()
    {
        CooldownTimer.ReleaseTimer(TimerTimer);
        TimerTimer = null;
    }
}
