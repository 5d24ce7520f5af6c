/*
 * Fades the CanvasGroup on the same object with DOTween. Awake hides it, Start fades it in,
 * FadeOut fades it to zero, and OnDestroy kills leftover tweens. Every step is skipped when no
 * CanvasGroup exists.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class StoryChatDelayManager : MonoBehaviour
{
    CanvasGroup m_group = null;
    public const float fadeInTime = 0.75f;
    public const float fadeOutTime = 0.35f;

    private void Start()
    {
        if (null != m_group)
        {
            m_group.DOFade(1, fadeInTime);
        }
    }

    private void OnDestroy()
    {
        if (null != m_group)
        {
            // Passing true completes the tweens before killing them.
            m_group.DOKill(true);

        }
    }

    private void Awake()
    {
        m_group = gameObject.GetComponent<CanvasGroup>();
        if (null != m_group)
        {
            m_group.alpha = 0;
        }
    }

    public void FadeOut()
    {
        if (null != m_group)
        {
            // Passing false stops a running fade-in where it is, so the fade-out starts from the
            // current alpha.
            m_group.DOKill(false);
            m_group.DOFade(0, fadeOutTime);

        }
        
    }

    public void SetScaleX( int x )
    {
        
        // This multiplies the current x scale, so -1 mirrors it horizontally and repeated calls
        // compound.
        transform.GetComponent<RectTransform>().localScale = new Vector3( transform.GetComponent<RectTransform>().localScale.x * x, transform.GetComponent<RectTransform>().localScale.y, transform.GetComponent<RectTransform>().localScale.z );
    }
}
