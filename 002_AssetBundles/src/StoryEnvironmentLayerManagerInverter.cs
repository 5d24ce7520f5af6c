/*
 * Each frame, sets this object's CanvasGroup alpha to the complement of the source manager's
 * CanvasGroup alpha, and plays its particles only while that source is inactive or almost fully
 * transparent.
 */
using UnityEngine;

/// <summary>
/// Mirrors a Immortals.StoryEnvironmentLayerManager; Alpha is (1-original.Alpha).
/// </summary>
[ExecuteInEditMode]
public class StoryEnvironmentLayerManagerInverter : MonoBehaviour
{
    public StoryEnvironmentLayerManager sourceLayerManager;

    CanvasGroup canvasGroup;
    ParticleSystem particleSystem;

    void Awake()
    {
        // Both components are looked up once, so any missing one makes its block in Update do
        // nothing.
        canvasGroup = GetComponent<CanvasGroup>();
        particleSystem = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        if (null != canvasGroup && null != sourceLayerManager && null != sourceLayerManager.GetCanvasGroup())
        {
            if (sourceLayerManager.gameObject.activeSelf)
            {
                canvasGroup.alpha = 1f - sourceLayerManager.GetCanvasGroup().alpha;
            }
            else
            {
                // An inactive source counts as alpha 0, so this layer shows fully.
                canvasGroup.alpha = 1f;
            }
        }

        if (null != particleSystem && null != sourceLayerManager && null != sourceLayerManager.GetCanvasGroup())
        {
            // The 0.01 threshold means source alpha 0.005 plays particles, while 0.5 stops them.
            if (!sourceLayerManager.gameObject.activeSelf || sourceLayerManager.GetCanvasGroup().alpha < 0.01f )
            {
                particleSystem.Play();
            }
            else
            {
                particleSystem.Stop();
            }
        }
    }
}
