/*
 * Drives a popup offering the remove-ads product: Show fills in the title and activates the
 * object, and each button handler logs an analytics event and hides the popup through
 * animatedPopupManager. Closing dispatches the dismissal event at once. Choosing to buy waits for
 * the fader's FadeIn to finish, then dispatches the continue event and opens the purchasing view
 * for the same product id.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using TMPro;
using DG.Tweening;

public class PopupRemoveAdsManager : MonoBehaviour
{

	public const string onPopupRemoveAdsManagerDismissed = "OnPopupRemoveAdsManagerDismissed";
	public const string onPopupRemoveAdsManagerContinueToPurchasingScreen = "OnPopupRemoveAdsManagerContinueToPurchasingScreen";

	public TextMeshProUGUI titleText;

	public AnimatedPopupManager animatedPopupManager;

    /// <summary>
    /// The same id is used for the lookups in Show and for the purchase request, so changing it
    /// affects both.
    /// </summary>
    public static string removeAdsProductId = "sails_remove_ads";

    void Start()
    {
    }

    public void Show()
    {
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.mntActiv.ToString(), DiagnosticEvent.mntRemAds.ToString(), AnalyticsEvent.mntRemAdsShow.ToString(), false, false);

        Product productData = PurchaseManagerBridge.Instance.GetPurchaseManager().GetProductData(removeAdsProductId);

        ProductRecord productObtainable  = ItemCatalog.Instance.FindFirstByName(removeAdsProductId);
        // The title is rewritten only when both the store product and the catalog record exist.
        // Otherwise the earlier title text stays, yet the popup is still activated below.
        if(productData != null && productObtainable != null)
        {
            titleText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("paytitle") + " " + productObtainable.Hint + " US$");
        }
        else
        {
            AppUtilities.DiscardNoticeJ("PopupRemoveAdsManager.Show() - productData is null.");
        }

        gameObject.SetActive(true);
    }

    public void OnCloseClick()
    {
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.mntActiv.ToString(), DiagnosticEvent.mntRemAds.ToString(), AnalyticsEvent.mntRemAdsClose.ToString(), false, false);
        EventDispatcher.Instance.Dispatch(onPopupRemoveAdsManagerDismissed, 0f);

        animatedPopupManager.Hide();
    }

    public void OnRemoveAdsClick()
    {
        FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.mntActiv.ToString(), DiagnosticEvent.mntRemAds.ToString(), AnalyticsEvent.mntRemAdsCont.ToString(), false, false);
        animatedPopupManager.Hide();

        CommonUserInterface.Instance.GetFader().FadeIn(ContinueToPurchasingScreen);
    }

    void ContinueToPurchasingScreen()
    {
        EventDispatcher.Instance.Dispatch(onPopupRemoveAdsManagerContinueToPurchasingScreen, 0f);

        CommonUserInterface.Instance.GetPurchasingViewManager().ShowAndPurchaseProduct(removeAdsProductId, true);
    }
}
