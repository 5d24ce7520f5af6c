/*
 * Shows a popup with localized body text; Show sets the URL, and proceeding passes the current
 * account email to StorageFacade, opens that URL and hides the popup through the animated manager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class PopupOnlineResources : MonoBehaviour
{
    /// <summary>
    /// Key suffix used when Show receives a negative flag.
    /// </summary>
    public static int textFlagDefault;

    public AnimatedPopupManager animatedPopupManager;
    public TextMeshProUGUI bodyText;

    string url = "";


    void Start()
    {

    }

    public void OnCloseClick()
    {
        animatedPopupManager.Hide();
    }

    public void OnProceedClick()
    {
        StorageFacade.SetValue(Account.Current.Email);
        Application.OpenURL(url);
        animatedPopupManager.Hide();
    }

    public void Show(string p_url, int p_bodyTextFlag = -1)
    {
        url = p_url;
        gameObject.SetActive(true);
        // A flag of 2 reads key "onlineresourcesbody2"; -1 uses textFlagDefault instead.
        if (p_bodyTextFlag < 0)
            bodyText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("onlineresourcesbody" + textFlagDefault);
        else
            bodyText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("onlineresourcesbody" + p_bodyTextFlag);
    }

    public void OnCopyUIDClick()
    {
        // Runs the same steps as proceeding.
        OnProceedClick();
    }
}
