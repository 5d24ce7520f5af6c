using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode()]
public class AnimationCanvasGroupAlphaCloneWithVisibility : MonoBehaviour
{
    /*
     * THIS CODE CLONE A CANVAS GROUP AND CORRESPONDING ACTIVE STATE
     * TO AN ALPHA. ONE SOURCE OR MULTIPLE ONE I.E., AVERAGE VALUES
     */

    //----------------------------PUBLIC---------------------------
    // Single Source
    public CanvasGroup                           source;

    // Multiple Source Average
    public List<CanvasGroup>                     sourceListAverage;
    //-------------------------END-PUBLIC---------------------------
    private CanvasGroup canvasGroup;

    void Update()
    {
        // A set single source takes priority over the list.
        if (null != source && null != canvasGroup)
        {
            // Only the source's own active flag is checked, not its parents'.
            if (!source.gameObject.activeSelf)
                canvasGroup.alpha = 0;

            else
                canvasGroup.alpha = source.alpha;
        }
        else if (sourceListAverage != null && 
                 sourceListAverage.Count > 0 &&
                 null != canvasGroup)
        {
            float mulAlpha = 0;
            for (int i = 0; i < sourceListAverage.Count; i++)
            {
                if (null != sourceListAverage[i])
                    mulAlpha += sourceListAverage[i].alpha;
            }
            // Null entries still count in the divisor, so they act as zero alpha: 1.0 and a null
            // entry give 0.5.
            canvasGroup.alpha = mulAlpha / sourceListAverage.Count;
        }
    }

    private void Start()
    {

    }

    private void Awake()
    {
        // Without a CanvasGroup here, Update never changes anything.
        canvasGroup = GetComponent<CanvasGroup>();
    }
} 
