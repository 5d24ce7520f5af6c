/*
 * Flashes a UI Button between its normal and highlighted sprites after it sits idle. Update adds
 * frame time to an idle timer while focused, and once the timer passes idleTime on an interactable
 * button, it starts the flash coroutine. Disabling the component stops a running flash and
 * restores the normal sprite.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class AnimationButtonFlash : MonoBehaviour
{
    public float idleTime = 3f;
    public float flashTime = 0.15f;
    public int flashCount = 3;
    public bool playAnimationOnEnable;
    private float timestampIdle;
    private Button _button;
    private Sprite originSprite;
    private Sprite highlightSprite;
    private bool _isFocus = true;
    private Coroutine flashAnimationAsync;

    // Start is called before the first frame update
    void Start()
    {
        _button = gameObject.GetComponent<Button>();
        originSprite = _button.image.sprite;
        // Both sprites are read once here, so later changes to the button's sprites are not picked
        // up.
        highlightSprite = _button.spriteState.highlightedSprite;
    }

    IEnumerator DoFlashAnimationAsync()
    {
        // Each pass shows the highlight for flashTime, then the original for flashTime; the
        // defaults give 3 × 2 × 0.15 = 0.9 s.
        for (var i = 0; i < flashCount; ++i)
        {
            _button.image.sprite = highlightSprite;
            yield return new WaitForSeconds(flashTime);
            _button.image.sprite = originSprite;
            yield return new WaitForSeconds(flashTime);
        }

        // Update keeps counting during the flash, so this makes the next wait start when the flash
        // ends.
        timestampIdle = 0;
    }

    // Update is called once per frame
    void Update()
    {
        if (_button != null && _isFocus)
        {
            timestampIdle += Time.deltaTime;
            if (timestampIdle > idleTime && _button.interactable)
            {
                timestampIdle = 0;
                flashAnimationAsync = StartCoroutine(DoFlashAnimationAsync());
            }
        }
    }

    void OnEnable()
    {
        if (playAnimationOnEnable)
            timestampIdle = idleTime + 1;
    }

    void OnDisable()
    {
        if (flashAnimationAsync != null)
        {
            StopCoroutine(flashAnimationAsync);
            if (_button != null)
                _button.image.sprite = originSprite;
            flashAnimationAsync = null;
        }
    }

    void OnDestroy()
    {
        if (flashAnimationAsync != null)
        {
            StopCoroutine(flashAnimationAsync);
            flashAnimationAsync = null;
        }
    }

    /// <summary>
    /// Make sure the flash animation stop and button back to origin sprite
    /// </summary>
    public void StopFlashAnimation()
    {
        timestampIdle = 0;
        // With focus cleared, Update stops counting, so no new flash starts until
        // RestartFlashAnimation.
        _isFocus = false;
        if (_button != null)
            _button.image.sprite = originSprite;
    }

    /// <summary>
    /// Make sure the flash animation can play
    /// </summary>
    public void RestartFlashAnimation()
    {
        timestampIdle = 0;
        _isFocus = true;
        if (_button != null)
            _button.image.sprite = originSprite;
    }
}
