/*
 * Fills one choice row: it reads the block's localized text, resolves its percent tokens and shows
 * it with the stat cost. It can also widen the row's RectTransform, and it shows at most one hint
 * image, picked by the block's LastIndex.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChoiceStatManager : MonoBehaviour
{
    //-------------------------------------------------
    //  UI Dependencies
    //-------------------------------------------------
    public TextMeshProUGUI choiceText;
    public TextMeshProUGUI statCostText;
    public List<Image> hints;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    //-------------------------------------------------
    // Public Function
    //-------------------------------------------------
    public void Initialize(
        LocalizedTextTable blockData,
        int cost,
        int playerScore, int addedSize = -1)
    {
        string okText = blockData.GetLocalizedStringQuinary();
        okText = StoryVariables.ResolvePercentTokens(okText);

        choiceText.SetText(okText, true);
        statCostText.SetText(cost.ToString(), true);

        // The default addedSize of -1, and also 0, leaves the row at its current size.
        if (addedSize > 0)
        {
            LayoutHelper.RectSizeSetter(gameObject.GetComponent<RectTransform>(), addedSize);
        }

        // Any exception while toggling the hints is logged here, so it does not reach the caller;
        // the texts set above are already applied by then.
        try
        {
            if (null != hints && hints.Count > 0)
            {
                for (int d = 0; d < hints.Count; d++)
                {
                    hints[d].gameObject.SetActive(false);
                }

                // Every hint is hidden first; one is shown again only when LastIndex falls in
                // 0..Count-1, so a negative or too-large index leaves all hints hidden.
                if ((blockData.LastIndex >= 0) && (blockData.LastIndex < hints.Count))
                {
                    hints[blockData.LastIndex].gameObject.SetActive(true);
                }
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e);
        }
    }
}
