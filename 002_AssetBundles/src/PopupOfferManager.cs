/*
 * Shows a single-product offer popup and routes the player either away from it or on to the
 * purchasing screen. Show fills the offer image, price line and reward counts from the purchase
 * manager's product and the item catalog record found for the given product id. The close handler
 * dispatches a dismissed event, logs analytics and hides the popup. The get-offer handler logs
 * analytics, hides the popup and passes ContinueToPurchasingScreen to the fader's FadeIn as its
 * callback.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using DG.Tweening;

public class PopupOfferManager : MonoBehaviour
{
    public AnimatedPopupManager animatedPopupManager;
    public const string onPopupOfferManagerDismissed = "OnPopupOfferManagerDismissed";
    public const string onPopupOfferManagerContinueToPurchasingScreen = "OnPopupOfferManagerContinueToPurchasingScreen";

    public Image imageOffer;

    public TextMeshProUGUI diamondsText;
    public GameObject diamondsImage;
    public TextMeshProUGUI teaText;
    public GameObject teaImage;
    public TextMeshProUGUI pricingText;

    /// <summary>
    /// Holds the product id from the latest Show call.
    /// </summary>
    private string _productId;

    public void Show(string productId, ProducThumbnailGraphics producThumbnailGraphics)
    {
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.mntActiv.ToString(), DiagnosticEvent.mntOffer.ToString(), AnalyticsEvent.mntOfferShow.ToString(), false, false);
        gameObject.SetActive(true);
        _productId = productId;
        imageOffer.sprite = producThumbnailGraphics.spriteOffer;

        Product productData = PurchaseManagerBridge.Instance.GetPurchaseManager().GetProductData(_productId);
        ProductRecord productBalanceData = ItemCatalog.Instance.FindFirstByName(_productId);

        // All four reward widgets are hidden first, so a reward left over from an earlier Show
        // stays hidden when the new product lacks it. Each one is re-enabled only when its count
        // is above zero.
        diamondsText.gameObject.SetActive(false);
        diamondsImage.SetActive(false);
        teaText.gameObject.SetActive(false);
        teaImage.SetActive(false);

        if (productBalanceData != null && productData != null)
        {
            // The record's Hint gets " US$" appended and follows the localized "offertitle2" text.
            // A Hint of "4.99" gives the title, then " - 4.99 US$!".
            string pricingString = productBalanceData.Hint + " US$";
            pricingText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("offertitle2") + " - " + pricingString + "!", true);

            if (productBalanceData.SecondId.GetValue() > 0)
            {
                teaText.gameObject.SetActive(true);
                teaText.SetText("+" + productBalanceData.SecondId.ToString(), true);
                teaImage.SetActive(true);
            }

            if (productBalanceData.FirstId.GetValue() > 0)
            {
                diamondsText.gameObject.SetActive(true);
                diamondsText.SetText("+" + productBalanceData.FirstId.ToString(), true);
                diamondsImage.SetActive(true);
                return;
            }
        }
        else
        {
            // If either lookup fails, the popup stays active with no rewards shown and the price
            // text left from before.
            AppUtilities.DiscardNoticeJ("PopupOfferManager.Show() - productBalanceData or productData is null.");
        }
    }

    /// <summary>
    /// Runs as the fade-in callback, so listeners get the continue event before the purchasing view
    /// opens.
    /// </summary>
    private void ContinueToPurchasingScreen()
    {
        EventDispatcher.Instance.Dispatch(onPopupOfferManagerContinueToPurchasingScreen, 0f);
        CommonUserInterface.Instance.GetPurchasingViewManager().Show(false);
    }

    public void OnCloseClick()
    {
        EventDispatcher.Instance.Dispatch(onPopupOfferManagerDismissed, 0f);
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.mntActiv.ToString(), DiagnosticEvent.mntOffer.ToString(), AnalyticsEvent.mntOfferClose.ToString(), false, false);

        animatedPopupManager.Hide();
    }

    public void OnGetOfferClick()
    {
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.mntActiv.ToString(), DiagnosticEvent.mntOffer.ToString(), AnalyticsEvent.mntOfferCont.ToString(), false, false);
        animatedPopupManager.Hide();
        CommonUserInterface.Instance.GetFader().FadeIn(new TweenCallback(ContinueToPurchasingScreen));
    }
}
