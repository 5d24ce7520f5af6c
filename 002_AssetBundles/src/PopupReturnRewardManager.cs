/*
 * Shows and closes a reward popup. Show activates the popup and, for tea and diamonds separately,
 * shows the label and icon with a plus-prefixed amount only when that amount is nonzero.
 * OnCloseClick dispatches the hide event with 0f before asking the animated popup manager to hide.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PopupReturnRewardManager : MonoBehaviour
{
    /// <summary>
    /// Event name sent on close, before the hide is requested.
    /// </summary>
    public const string onReturnRewardPopupHide = "OnReturnRewardPopupHide";
    public AnimatedPopupManager animatedPopupManager;

    public TextMeshProUGUI diamondsText;
    public GameObject diamondsImage;
    public TextMeshProUGUI teaText;
    public GameObject teaImage;
    
    public void OnCloseClick()
    {
        EventDispatcher.Instance.Dispatch(onReturnRewardPopupHide, 0f);
        animatedPopupManager.Hide();
    }

    public void Show(int teaAmount, int diamondsAmount)
    {
        gameObject.SetActive(true);
        // A zero amount hides both label and icon, so Show(0, 5) shows only "+5" diamonds.
        if (teaAmount == 0)
        {
            teaText.gameObject.SetActive(false);
            teaImage.SetActive(false);
        }
        else
        {
            teaText.gameObject.SetActive(true);
            teaImage.SetActive(true);
            teaText.SetText("+" + teaAmount.ToString());
        }

        if (diamondsAmount == 0)
        {
            diamondsText.gameObject.SetActive(false);
            diamondsImage.SetActive(false);
        }
        else
        {
            diamondsText.gameObject.SetActive(true);
            diamondsImage.SetActive(true);
            diamondsText.SetText("+" + diamondsAmount.ToString());
        }
    }

    void Start()
    {
    }
}
