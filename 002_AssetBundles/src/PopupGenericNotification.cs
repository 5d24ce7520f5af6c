/*
 * A popup that shows an optional logo with title, body and button text, and on proceed dispatches
 * the stored event name through EventDispatcher before hiding through animatedPopupManager.
 * ShowGenericNotification displays the given strings as they are and hides heartsObject.
 * ShowUpdateWelcomeNotification looks up localized title and body from the lobby data and shows
 * heartsObject. Both store their text argument in poptext, which OnProceedClick reads and then
 * clears.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PopupGenericNotification : MonoBehaviour 
{
	public AnimatedPopupManager animatedPopupManager;
	public TextMeshProUGUI titleText;
	public TextMeshProUGUI bodyText;
	public TextMeshProUGUI buttonText;
    public Image logoImage;

    /// <summary>
    /// Event name sent on proceed; empty means nothing is dispatched.
    /// </summary>
    private string poptext = "";

    public GameObject heartsObject;

	public void OnCloseClick()
	{
		this.animatedPopupManager.Hide();
	}

	public void OnProceedClick()
	{
		// OnCloseClick leaves poptext in place, so the next Show call overwrites it.
		if (poptext.Length > 0)
		{
			EventDispatcher.Instance.Dispatch(poptext, 0f);
		}
		this.animatedPopupManager.Hide();
		// Clearing after dispatch means a second proceed click sends nothing.
		poptext = "";
	}

	private void OnDisable()
	{
		this.logoImage.sprite = null;
	}

	public void ShowGenericNotification(Sprite sprite, string titleTranslationKey, string bodyTranslationKey, string buttonTranslationKey, string text)
	{
		base.gameObject.SetActive(true);
		this.poptext = text;
		
		if (null != sprite)
		{
			this.logoImage.gameObject.SetActive(true);
			this.logoImage.sprite = sprite;
			// SetNativeSize resizes the image to the sprite's own pixel dimensions.
			this.logoImage.SetNativeSize();
		}
		else
		{
			this.logoImage.sprite = null;
			this.logoImage.gameObject.SetActive(false);
		}

		this.titleText.SetText(titleTranslationKey , true);
		this.titleText.text = titleTranslationKey;

		this.bodyText.SetText(bodyTranslationKey, true);
		this.bodyText.text = bodyTranslationKey;

		this.buttonText.SetText(buttonTranslationKey , true);
		this.buttonText.text = buttonTranslationKey;

		this.heartsObject.SetActive(false);
	}

	public void ShowUpdateWelcomeNotification(AssetLobbyData lobbyData, string buttonTranslationKey, string text)
	{
		base.gameObject.SetActive(true);
		poptext = text;
		
		if (null != lobbyData && null != lobbyData.updateWelcomeSprite)
		{
			this.logoImage.gameObject.SetActive(true);
			this.logoImage.sprite = lobbyData.updateWelcomeSprite;
			this.logoImage.SetNativeSize();
		}
		else
		{
			this.logoImage.sprite = null;
			this.logoImage.gameObject.SetActive(false);
		}

		// The key is "update" + id + "title" in the "misc" table, so id 5 gives "update5title". A
		// null lobbyData yields "updatetitle", because a null joins a string as empty.
		this.titleText.SetText(AssetQueries.GetString("update" + lobbyData?.updateWelcomeId + "title", "misc", LanguageManager.SharedInstance.GetSelectedLanguage()), true);
		this.titleText.text = AssetQueries.GetString("update" + lobbyData?.updateWelcomeId + "title", "misc", LanguageManager.SharedInstance.GetSelectedLanguage());

		this.bodyText.SetText(AssetQueries.GetString("update" + lobbyData?.updateWelcomeId + "body", "misc", LanguageManager.SharedInstance.GetSelectedLanguage()), true);
		this.bodyText.text = AssetQueries.GetString("update" + lobbyData?.updateWelcomeId + "body", "misc", LanguageManager.SharedInstance.GetSelectedLanguage());
        
		this.buttonText.SetText(buttonTranslationKey, true);
		this.buttonText.text = buttonTranslationKey;
		this.heartsObject.SetActive(true);
	}
}
