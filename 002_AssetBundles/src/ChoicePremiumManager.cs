/*
 * Fills one choice button from a localized text table and a price. Initialize resolves percent
 * tokens in the choice text and shows the premium price only when it is positive. It resizes the
 * rect when a margin is given and lights at most one hint image, picked by the table's LastIndex.
 * It ends by calling SwitchCost(false), so the hard-currency cost is shown until a caller switches
 * to the ad cost.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChoicePremiumManager : MonoBehaviour
{
    public TextMeshProUGUI choiceText;
    public TextMeshProUGUI premiumCostText;

    public GameObject tipObject;

    public GameObject costHard;
    public GameObject costAd;

    public List<Image> hints;

    public void HideTip()
    {
        if (null != tipObject)
        {
            if (tipObject.activeSelf)
            {
            }
        }
    }

    /// <summary>
    /// Keeps exactly one of costHard and costAd active, so both must be assigned.
    /// </summary>
    public void SwitchCost(bool isAd)
    {
        
        if (isAd)
        {
            costHard.SetActive(false);
            costAd.SetActive(true);
        }
        else
        {
            costHard.SetActive(true);
            costAd.SetActive(false);
            
        }
    }

    public void Initialize(LocalizedTextTable choice, int premiumCost, int marginPointsAmount, bool isTipInteractionAvailable)
    {
        
        string temp = choice.GetLocalizedStringQuinary();
        temp = StoryVariables.ResolvePercentTokens(temp);
        choiceText.SetText(temp);

        // A cost of zero or less hides the text, but the number is still written into it.
        if (premiumCost > 0)
        {
            premiumCostText.gameObject.SetActive(true); //определяем, отображать или не отображать стоимость
            premiumCostText.SetText(premiumCost.ToString());
        }
        else
        {
            premiumCostText.gameObject.SetActive(false); //определяем, отображать или не отображать стоимость
            premiumCostText.SetText(premiumCost.ToString());
        }

        // Only positive margins resize the rect; with 0 the layout keeps its size.
        if (marginPointsAmount > 0)
        {
            LayoutHelper.RectSizeSetter(GetComponent<RectTransform>(), marginPointsAmount);
        }

        if (isTipInteractionAvailable)
        {
            if (null != tipObject)
            {
            }
        }

        // Any exception here, such as from a null entry in hints, is only logged, so SwitchCost
        // below still runs.
        try
        {
            if (null != hints && hints.Count > 0)
            {
                // Every hint is hidden first, so an out-of-range LastIndex such as -1 or
                // hints.Count leaves none shown.
                for (int i = 0; i < hints.Count; i++)
                {
                    hints[i].gameObject.SetActive(false);
                }

                if (choice.LastIndex >= 0 && choice.LastIndex < hints.Count)
                {

                    hints[choice.LastIndex].gameObject.SetActive(true);


                }
            }
        }
        catch (Exception e)
        {
            AppUtilities.LogExceptionWithPrefix(e); //просто запись в лог

        }





        SwitchCost(false);

    }

    void Start()
    {
    }
}
