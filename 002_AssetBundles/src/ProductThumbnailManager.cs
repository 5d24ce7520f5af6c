/*
 * Fills one store thumbnail from a product record, a Unity IAP product and its graphics, then
 * opens an online page when that thumbnail is bought. Initialize must run first, because
 * PurchaseProduct reads the record it stores. Initialize sets the sprite, banner, discount badge,
 * currency and energy amounts and price text. PurchaseProduct builds a page address from the
 * record's localized label and the current account's email, keeps it in a static field and passes
 * it to a popup.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Purchasing;

public class ProductThumbnailManager : MonoBehaviour
{
    public ImageShape thumbnailType;
    public Image thumbnailImage;
    public TextMeshProUGUI productTitleText;
    public GameObject banner;
    public TextMeshProUGUI bannerText;
    public GameObject salesObject;
    public TextMeshProUGUI salesText;
    public GameObject energyIcon;
    public TextMeshProUGUI energyAmountText;
    public GameObject hardCurrencyIcon;
    public TextMeshProUGUI hardCurrencyAmountText;

    public TextMeshProUGUI pricingText;

    /// <summary>
    /// Static, so it holds the address from the latest PurchaseProduct call across all thumbnail
    /// instances.
    /// </summary>
    public static string lastAccessedProductWebLink = "https://storyclub.example/";
    private PurchasingViewManager purchasingViewManager;


    private ProductRecord productBalance;


    /// <summary>
    /// Logs and stops if any argument is null, leaving every widget as it was; the record and view
    /// manager are stored before these checks.
    /// </summary>
    public void Initialize(PurchasingViewManager viewManager, ProductRecord productRecord, Product unityIapProduct, ProducThumbnailGraphics productGraphics)
    {
        productBalance = productRecord;

        purchasingViewManager = viewManager;

        if (productRecord == null)
        {
            AppUtilities.DiscardNoticeJ("ProductThumbnailManager.Initialize() - _productBalance is null, aborting.");
            return;
        }

        if (unityIapProduct == null)
        {
            AppUtilities.DiscardNoticeJ("ProductThumbnailManager.Initialize() - unityIapProduct is null, aborting.");
            return;
        }

        if (productGraphics == null)
        {
            AppUtilities.DiscardNoticeJ("ProductThumbnailManager.Initialize() - _productGraphics is null, aborting.");
            return;
        }

        // Only wide thumbnails set the title and banner. The banner is shown in both branches,
        // with the "uniqueoffer2" text only when FifthId is exactly 1 and "bestvalue" otherwise.
        if (thumbnailType == ImageShape.wide)
        {
            productTitleText.SetText(unityIapProduct.metadata.localizedDescription, true);
            if (productRecord.FifthId.GetValue() == 1)
            {
                bannerText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("uniqueoffer2"));
                banner.SetActive(value: true);
            }
            else
            {
                banner.SetActive(value: true);
                bannerText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("bestvalue"));
            }

            thumbnailImage.sprite = productGraphics.spriteWide;
        }
        else
        {
            thumbnailImage.sprite = productGraphics.spriteSquare;
        }

        // A FourthId of 25 shows the sales badge as " -25%"; zero or below hides it.
        if (productRecord.FourthId.GetValue() > 0)
        {
            salesObject.SetActive(value: true);
            salesText.SetText(" -" + productRecord.FourthId + "%");
        }
        else
        {
            salesObject.SetActive(value: false);
        }

        // Each amount and its icon are shown together only when the value is positive, so zero
        // hides both.
        if (productRecord.FirstId.GetValue() > 0)
        {
            hardCurrencyIcon.SetActive(value: true);
            hardCurrencyAmountText.gameObject.SetActive(value: true);
            hardCurrencyAmountText.SetText(productRecord.FirstId.ToString());
        }
        else
        {
            hardCurrencyIcon.SetActive(value: false);
            hardCurrencyAmountText.gameObject.SetActive(value: false);
        }

        if (productRecord.SecondId.GetValue() > 0)
        {
            energyIcon.SetActive(value: true);
            energyAmountText.gameObject.SetActive(value: true);
            energyAmountText.SetText(productRecord.SecondId.ToString());
        }
        else
        {
            energyIcon.SetActive(value: false);
            energyAmountText.gameObject.SetActive(value: false);
        }

        // A Hint of "4.99" shows as "4.99 US$"; the suffix is fixed.
        pricingText.SetText(string.Concat(productBalance.Hint, " US$"));
    }

    public void PurchaseProduct()
    {
        // The uid query value is the current account's email, and the same address is built again
        // for the popup.
        lastAccessedProductWebLink = productBalance.GetLocalizedLabel() + "?uid=" + Account.Current.Email;
        CommonUserInterface.Instance.ShowPopupOnlineResources(productBalance.GetLocalizedLabel() + "?uid=" + Account.Current.Email, -1);
    }
}
