/*
 * Fills and shows a Unity popup for something a friend sent: currency, a gift or a message. Each
 * public Show method first calls SetupPopup, which activates the object, stores the proceed event
 * name and fills in the friend's details, then switches containers and spacers for its own
 * variant. OnProceedClick dispatches the stored event through EventDispatcher, clears it and hides
 * the popup through animatedPopupManager. OnEnable registers OnSystemBackButton for the
 * back-button event and OnDisable unregisters it, so the back button hides the popup only while it
 * is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class FriendsMessagePopupManager : MonoBehaviour
{
	public AnimatedPopupManager animatedPopupManager;
    public const string onSystemBackButton = "OnSystemBackButton";

	public Image friendImage;
	public TextMeshProUGUI friendTitleText;
	public GameObject heartImage;
	public TextMeshProUGUI matchNumberText;
	public GameObject levelIcon;
	public GameObject levelHallOfFameIcon;
	public TextMeshProUGUI levelText;
	public TextMeshProUGUI buttonText;
	public GameObject playerContainer;
	public GameObject giftContainer;
	public Image giftAnimation;
	public List<GameObject> giftSpacing;
	public List<GameObject> nonGiftSpacing;
	public TextMeshProUGUI messageText;
	public TextMeshProUGUI titleText;
	public TextMeshProUGUI rewardAmount;
	public GameObject hardIcon;
	public GameObject energyIcon;
	public GameObject rewardObject;

	/// <summary>
	/// Event name set by SetupPopup and dispatched by OnProceedClick; it stays empty until a Show
	/// method runs.
	/// </summary>
	private string proceedEvent = "";

    public void ShowCurrencyReceived(string title, string buttonLabel, LobbyData player, LobbyData friend, string proceedEventName)
	{
		SetupPopup(title, buttonLabel, player, friend, proceedEventName);
		messageText.gameObject.SetActive(false);
		playerContainer.SetActive(true);
		giftContainer.gameObject.SetActive(false);
		SetGiftSpacing(false);
	}

	private void SetupPopup(string title, string buttonLabel, LobbyData player, LobbyData friend, string proceedEventName)
	{
		// Activating the object first runs OnEnable if it was inactive, which registers the
		// back-button listener before any content is filled in.
		this.gameObject.SetActive(true);

		proceedEvent = proceedEventName;

		SetupFriendInfo(player, friend);

		titleText.text = title;
		titleText.SetText(title, true);

		buttonText.text = buttonLabel;
		buttonText.SetText(buttonLabel, true);
	}

	private void SetupFriendInfo(LobbyData player, LobbyData friend)
	{
		// With a null friend nothing here changes, so the friend fields keep whatever the previous
		// popup showed.
		if (null != friend)
		{
			friendImage.sprite = AssetsManager.Instance.profileDataAsset.FindThemeSpriteByAnthologyIndex(friend.GetDecodedAvatarIcon());

			string friendName = "";
			// An empty nickname is replaced by a localized placeholder wrapped in angle brackets.
			if (0 == friend.Nickname.Length)
			{
				friendName = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">";
			}
			else
			{
				friendName = friend.Nickname;
			}

			friendTitleText.SetText(friendName, true);
			friendTitleText.text = friendName;

			// The heart shows only when a player is given and that player's favorite check accepts
			// this friend.
			if (null != player)
			{
				if (player.DropChanceTable.IsFavorite(friend))
				{
					heartImage.SetActive(true);
				}
				else
				{
					heartImage.SetActive(false);
				}
			}
			else
			{
				heartImage.SetActive(false);
			}

			string compatibilityText = friend.Compatibility.ToString();
			matchNumberText.SetText(compatibilityText, true);
			matchNumberText.text = compatibilityText;

			if (friend.HasSocialBadge())
			{
				levelIcon.SetActive(false);
				levelHallOfFameIcon.SetActive(true);
			}
			else
			{
				levelIcon.SetActive(true);
				levelHallOfFameIcon.SetActive(false);
			}

			// Level is shown one higher than stored, so a stored 4 displays as level 5.
			int displayLevel = friend.Level + 1;
			levelText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenamelevellong") + " " + displayLevel.ToString();
			levelText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenamelevellong") + " " + displayLevel.ToString(), true);
		}
	}

	public void Hide()
	{
		animatedPopupManager.Hide();
	}

	public void OnSystemBackButton()
	{
		Hide();
	}

	public void ShowGiftReceived(string title, string buttonLabel, LobbyData player, LobbyData friend, string proceedEventName)
	{
		SetupPopup(title, buttonLabel, player, friend, proceedEventName);
		messageText.gameObject.SetActive(false);
		playerContainer.SetActive(false);
		giftContainer.gameObject.SetActive(true);
		SetGiftSpacing(true);

		// The frame animation component is added only once and reused on later calls; its frames
		// and first sprite come from largeGiftSprites, which needs at least one entry for index 0.
		if (giftAnimation.gameObject.GetComponent<ImageFrameAnimation>() == null)
		{
			giftAnimation.gameObject.AddComponent<ImageFrameAnimation>();
		}
		giftAnimation.gameObject.GetComponent<ImageFrameAnimation>().framesSD = AssetsManager.Instance.profileDataAsset3.largeGiftSprites.ToArray();
		giftAnimation.sprite = AssetsManager.Instance.profileDataAsset3.largeGiftSprites[0];
		giftAnimation.SetNativeSize();

		// Unlike SetupFriendInfo, this path reads friend.Gift, so friend must not be null here.
		if (null != friend.Gift)
		{
			// Version is checked before Priority: Version 3 shows the hard icon with "+3", while
			// Version 0 and Priority 5 shows the energy icon with "+5"; if neither is positive the
			// reward is hidden.
			if (friend.Gift.Version > 0)
			{
				rewardObject.gameObject.SetActive(true);
				rewardObject.gameObject.SetActive(true);
				energyIcon.gameObject.SetActive(false);
				hardIcon.gameObject.SetActive(true);
				rewardAmount.SetText("+" + friend.Gift.Version.ToString(), true);
				rewardAmount.text = "+" + friend.Gift.Version.ToString();
			}
			else if (friend.Gift.Priority > 0)
			{
				rewardObject.gameObject.SetActive(true);
				rewardObject.gameObject.SetActive(true);
				energyIcon.gameObject.SetActive(true);
				hardIcon.gameObject.SetActive(false);
				rewardAmount.SetText("+" + friend.Gift.Priority.ToString(), true);
				rewardAmount.text = "+" + friend.Gift.Priority.ToString();
			}
			else
			{
				rewardObject.gameObject.SetActive(false);
			}
		}
		else
		{
			rewardObject.gameObject.SetActive(false);
		}
	}

    public void OnProceedClick()
	{
		// The name is cleared after dispatch so it does not carry over into the next popup.
		EventDispatcher.Instance.Dispatch(proceedEvent, 0f);
		proceedEvent = "";
        Hide();
	}

	/// <summary>
	/// Sets the shared flag that OnDisable checks, so shutdown skips the disable cleanup.
	/// </summary>
	private void OnApplicationQuit() {
            AppManager.isQuitting = true;
	}

	public void OnDestroy()
	{
		// Sprite and frame references are dropped on destroy; any exception is logged rather than
		// rethrown.
		try
		{
			if (null != friendImage)
			{
				friendImage.sprite = null;
			}
			if (null != giftAnimation)
			{
				giftAnimation.sprite = null;
				if (null != giftAnimation.GetComponent<ImageFrameAnimation>())
				{
					giftAnimation.GetComponent<ImageFrameAnimation>().framesSD = null;
				}
			}
		}
		catch (Exception exception)
		{
			AppUtilities.LogExceptionWithPrefix(exception);
		}
	}

	private void OnDisable() {
            if (AppManager.isQuitting) {
                return;
            }
            // The player container is hidden on every disable; each Show method sets it again.
            playerContainer.SetActive(false);
            EventDispatcher.Instance.UnregisterHandler(onSystemBackButton, new UnityAction(OnSystemBackButton));
	}

	private void OnEnable() {
	EventDispatcher.Instance.RegisterListener(onSystemBackButton, new UnityAction(OnSystemBackButton));
	}

	/// <summary>
	/// Gift and non-gift spacers are always set to opposite states.
	/// </summary>
	private void SetGiftSpacing(bool isGift) {
			for (int i = 0; i < giftSpacing.Count; i++) {
                giftSpacing[i].gameObject.SetActive(isGift);
			}
			for (int i = 0; i < nonGiftSpacing.Count; i++) {
                nonGiftSpacing[i].gameObject.SetActive(!isGift);
			}
	}

	public void ShowMessageReceived(string title, string buttonLabel, string proceedLabel, LobbyData player, LobbyData friend, string proceedEventName)
	{
		SetupPopup(title, buttonLabel, player, friend, proceedEventName);
		messageText.gameObject.SetActive(true);
		playerContainer.SetActive(true);
		giftContainer.gameObject.SetActive(false);
		SetGiftSpacing(false);
		// This overrides the label SetupPopup just applied, so in the message variant buttonLabel
		// is never visible.
		buttonText.text = proceedLabel;
		buttonText.SetText(proceedLabel, true);
	}
}
