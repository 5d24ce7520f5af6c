using System;
using System.Collections;
using UnityEngine;
using TMPro;

/// <summary>
/// Animation from current value to the new value which was passed as argument in Set method or Increment
/// In Set & Increment methods animationTime and delay used
/// </summary>
public class AnimationTextIncrement : MonoBehaviour
{
    // ========================
    // PUBLIC AND PRIVATE FIELDS
    // ========================

    // So for example we want to add $ before amount: $9500, but still use animation for amount only: $8500 -> $9500
    public string prefix;
    // So for example we want to add to amount "k" suffix: 9500 -> 9500k
    public string suffix;
    // flag if we want to shows sing of added amount like "+9500"
    public bool showSign = false;

    // for animations. Value animate from to
    float _startAmount;
    float _endAmount;
    bool  _canAnimate = false;

    // Text field where we will update amount
    TextMeshProUGUI _amountText;

    // current amount what was on the screen when we started to increment or started some animation
    string _currentAmount = "0";

    CooldownTimer _timer;

    Coroutine _incrementRoutine;

    // =========================
    // PUBLIC AND PRIVATE METHODS
    // =========================

    /// <summary>
    /// Here we try to get TextMeshProUGUI component first
    /// </summary>
    private void Awake()
    {
        InitTimer();
        InitTextMeshProUGUI();
    }

    // Use this for initialization
    void Start()
    {
        // InitTimer is null-guarded, so this does nothing when Awake already created the timer.
        InitTimer();
    }

    /// <summary>
    /// Here we update amount on each frame if _canAnimate is true
    /// </summary>
    private void Update()
    {
        if (!_canAnimate)
            return;

        if (!IsCachedTextMeshProUGUIObject())
            return;

        if (_timer == null)
            return;

        // The cast truncates toward zero, so 8500 to 9500 at t 0.5 shows 9000, and at t 0.0015 it
        // shows 8501, not 8502.
        int currentValue = (int)Mathf.Lerp(_startAmount, _endAmount, _timer.ComputeClampedC());

        // Only the bare number is stored, without prefix, sign or suffix, because Increment and
        // Set parse it back with Convert.ToInt32.
        _currentAmount = currentValue.ToString();

        string text = "";
        if (prefix != null && prefix.Length > 0)
        {
            text += prefix;
        }

        // Do not show sign by default +5000, to show it explicitly you need to use ShowSign = true
        if (showSign && currentValue > 0)
        {
            text += "+" + _currentAmount;
        }
        else
        {
            text += _currentAmount;
        }

        if (suffix != null && suffix.Length > 0)
        {
            text += suffix;
        }

        _amountText.SetText(text);

        // Cleared only after this frame's text is written, so the last value computed stays on
        // screen.
        if (_timer.IsFinished())
        {
            _canAnimate = false;
        }
    }

    /// <summary>
    /// Smooth animation from current amount to the new amount (which specified in Set or Increment)
    /// </summary>
    private IEnumerator CoroutineIncrement(int startAmount, int endAmount, float animationTime, float delay)
    {
        // WaitForSeconds counts scaled time, so the delay follows Time.timeScale.
        yield return new WaitForSeconds(delay);

        InitTimer();
        _timer.ResetTimerTo(animationTime);

        // We start new smooth animation here (CoroutineIncrement called only once per Animation and CoroutineIncrement and animation is started only after delay
        _canAnimate = true;

        // These are assigned in the same frame that sets _canAnimate, before Update can read them.
        _startAmount = startAmount;
        _endAmount = endAmount;

        yield return null;
    }

    /// <summary>
    /// Stops current increment routine
    /// </summary>
    private void StopIncrementRoutine()
    {
        if (_incrementRoutine != null)
        {
            StopCoroutine(_incrementRoutine);
            _incrementRoutine = null;
        }
        _canAnimate = false;
    }

    private void InitTextMeshProUGUI()
    {
        if (_amountText == null)
        {
            _amountText = gameObject.GetComponent<TextMeshProUGUI>();
        }
    }

    private void InitTimer()
    {
        if (_timer == null)
        {
            _timer = CooldownTimer.CreateTracked(true);
        }
    }

    private bool IsCachedTextMeshProUGUIObject()
    {
        return _amountText != null;
    }

    /// <summary>
    /// Simple Increment animated or not, depends on AnimationTime > 0 or AnimationTime <= 0 
    /// if we want to increase amount by 10 we can call like Increment(10) or Increment(10,0)
    /// and if we want to smoothly increese AnimationTime = 1 sec and delay = 0.5sec: Increment(10,1,0.5f)
    /// </summary>
    /// <param name="amount">Amount.</param>
    /// <param name="animationTime">Animation time, and if + imation has to be.</param>
    /// <param name="delay">Delay.</param>
    public void Increment(int amount, float animationTime = 1f, float delay = 0f)
    {
        InitTextMeshProUGUI();

        if (!IsCachedTextMeshProUGUIObject())
            return;

        // Cancelling a routine still in its delay drops that target, so the next animation starts
        // from the value last shown.
        StopIncrementRoutine();

        if (animationTime <= 0f)
        {
            // Addition is unchecked by default, so passing int.MaxValue wraps to a negative value.
            int newAmount = Convert.ToInt32(_currentAmount) + amount;

            _currentAmount = newAmount.ToString();

            _amountText.SetText(prefix + (showSign && newAmount > 0 ? "+" : "") + _currentAmount + suffix);
        }
        else
        {
            // Start and end are read now, at call time, not after the delay.
            _incrementRoutine = StartCoroutine(CoroutineIncrement(Convert.ToInt32(_currentAmount),
                Convert.ToInt32(_currentAmount) + amount, animationTime, delay));
        }
    }

    /// <summary>
    /// Same as Increment but just set value not increment from curretn amount 
    /// </summary>
    /// <param name="amount">Amount.</param>
    /// <param name="animationTime">Animation time, and if + imation has to be.</param>
    /// <param name="delay">Delay.</param>
    public void Set(int amount, float animationTime = 1f, float delay = 0f)
    {
        InitTextMeshProUGUI();

        if (!IsCachedTextMeshProUGUIObject())
            return;

        StopIncrementRoutine();

        if (animationTime <= 0f)
        {
            _currentAmount = amount.ToString();

            _amountText.SetText(prefix + (showSign && amount > 0 ? "+" : "") + _currentAmount + suffix);
        }
        else
        {
            _incrementRoutine = StartCoroutine(CoroutineIncrement(Convert.ToInt32(_currentAmount), amount, animationTime, delay));
        }
    }

    public void SetPrefix(string text)
    {
        prefix = text;
    }

    public void SetSuffix(string text)
    {
        suffix = text;
    }

    private void OnDestroy()
    {
        CooldownTimer.ReleaseTimer(_timer);
        // Nulling the field makes Update return early instead of using the returned timer.
        _timer = null;
    }
}
