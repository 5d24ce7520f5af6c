/*
 * Fades a story logo in and out by tweening the CanvasGroup on the same object with DOTween. The
 * group is found in Awake, which must run before any fade is called.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class StoryLogoManager : MonoBehaviour
{
    public Image logo;

    private CanvasGroup fad;
    public static float animationAppearFadeTime = 2f;
    public static float animationDisappearFadeTime = 2f;

    private void Awake()
    {
        fad = gameObject.GetComponent<CanvasGroup>();
        // Starts fully transparent, so AppearAnimation fades in from invisible.
        fad.alpha = 1f*0f;
    }


    public void Initialize(Sprite sprite)
    {
        logo.sprite = sprite;
        logo.SetNativeSize();
    }

    public void DisappearAnimation()
    {
        fad.DOFade(0f, animationDisappearFadeTime);
    }

    public void AppearAnimation()
    {
        fad.DOFade(1f, animationAppearFadeTime);
    }

    /// <summary>
    /// Lets callers wait for the fade-out to finish.
    /// </summary>
    public static float GetDisappearAnimationLength()
    {
        return animationDisappearFadeTime;
    }

    void Start()
    {
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void OnDestroy()
    {
        // Stops tweens still running on this group when the object is destroyed.
        fad.DOKill();
    }
}
