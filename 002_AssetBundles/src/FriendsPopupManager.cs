/*
 * Drives a friend-profile popup. Show turns the popup on, hides every action button, then
 * re-enables only the ones the caller flags, and fills in the avatar, name, favourite heart,
 * compatibility number and level from LobbyData. Each button handler dispatches its own named
 * event through EventDispatcher with a 0 argument and then closes the popup through
 * animatedPopupManager. While enabled, the popup listens for the system back-button event, which
 * also closes it. Disabling releases that listener, the avatar sprite and the player container
 * unless the app is quitting.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FriendsPopupManager : MonoBehaviour
{
	public AnimatedPopupManager animatedPopupManager;
	/// <summary>
	/// Event name registered in OnEnable and unregistered in OnDisable.
	/// </summary>
	public const string onSystemBackButton = "OnSystemBackButton";
	public Button buttonAccept;
	public Button buttonReject;
	public Button buttonSendPrem;
	public Button buttonSendSimple;
	public Button buttonSendMessage;
	public Button buttonAddToFav;
	public Button buttonRemoveFromFav;
	public Button buttonFriendMatch;
	public Button buttonDeleteFriend;
	public Image friendImage;
	public TextMeshProUGUI friendTitleText;
	public GameObject heartImage;
	public TextMeshProUGUI matchNumberText;
	public TextMeshProUGUI matchNumberText2;
	
	public GameObject levelIcon;
	public GameObject levelHallOfFameIcon;
	public TextMeshProUGUI levelText;
	
	public TextMeshProUGUI simpleGiftButtonText;
	public GameObject playerContainer;
	
	/// <summary>
	/// Event names dispatched by the click handlers; listeners elsewhere must use these exact
	/// strings to receive the clicks.
	/// </summary>
	public const string onFriendsPopupManagerAcceptClick = "OnFriendsPopupManagerAcceptClick";
	public const string onFriendsPopupManagerRejectClick = "OnFriendsPopupManagerRejectClick";
	public const string onFriendsPopupSendPremClick = "OnFriendsPopupSendPremClick";
	public const string onFriendsPopupSendSimpleClick = "OnFriendsPopupSendSimpleClick";
	public const string onFriendsPopupSendMessageClick = "OnFriendsPopupSendMessageClick";
	public const string onFriendsPopupAddToFavClick = "OnFriendsPopupAddToFavClick";
	public const string onFriendsPopupRemovFromFavClick = "OnFriendsPopupRemovFromFavClick";
	public const string onFriendsPopupFriendMatchClick = "OnFriendsPopupFriendMatchClick";
	public const string onFriendsPopupDeleteClick = "OnFriendsPopupDeleteClick";
	
	/// <summary>
	/// Each click handler dispatches its event before calling Hide, so listeners receive it before
	/// the close begins.
	/// </summary>
	public void OnSendPrem(){ EventDispatcher.Instance.Dispatch(onFriendsPopupSendPremClick, 0f);  Hide();}
	
	public void OnRemoveFromFav(){ EventDispatcher.Instance.Dispatch(onFriendsPopupRemovFromFavClick, 0f);  Hide();}
	
	public void OnShowMatch(){ EventDispatcher.Instance.Dispatch(onFriendsPopupFriendMatchClick, 0f);  Hide();}
	
	// Show all [ NO Animation ]
	public void Show(LobbyData myData, LobbyData friendData, bool showAccept, bool showReject, bool showSendPrem, bool showSendSimple, bool showAddToFav, bool showRemoveFromFav, bool showFriendMatch, bool showDeleteFriend, bool showSendMessage)
	{
		// If the object was inactive, this runs OnEnable first, which hides the buttons and
		// registers the back-button listener before any content is set.
		gameObject.SetActive(true);
		// Clears the buttons left on by a previous Show; the flags below can only switch buttons
		// on, so without this, stale buttons would remain visible.
		HideAllButtons();
		
		if(showAccept)			buttonAccept.gameObject.SetActive(true);
		if(showReject)			buttonReject.gameObject.SetActive(true);
		if(showSendPrem)			buttonSendPrem.gameObject.SetActive(true);
		if(showSendMessage)			buttonSendMessage.gameObject.SetActive(true);
		
		if(showSendSimple)
		{
			buttonSendSimple.gameObject.SetActive(true);
		
			// Replaces the XXX placeholder in the localized text with the GetShamtValue result
			// followed by an emoji icon. For example, a value of 5 gives "5" plus the icon. The
			// next line writes the same string through SetText.
			simpleGiftButtonText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("x1ht").Replace("XXX", GameBalanceConfig.Instance.GetShamtValue().ToString()+GameConfig2.EmojiIconIndex108);
			simpleGiftButtonText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("x1ht").Replace("XXX", GameBalanceConfig.Instance.GetShamtValue().ToString()+GameConfig2.EmojiIconIndex108), true);
			
		}
			
		if(showAddToFav)		buttonAddToFav.gameObject.SetActive(true);
		if(showRemoveFromFav)		buttonRemoveFromFav.gameObject.SetActive(true);
		if(showFriendMatch)		buttonFriendMatch.gameObject.SetActive(true);
		if(showDeleteFriend)		buttonDeleteFriend.gameObject.SetActive(true);
		
		// With null friendData only the buttons change; the image, name, heart, numbers and level
		// keep their current content.
		if (friendData != null)
		{
			friendImage.sprite = AssetsManager.Instance.profileDataAsset.FindThemeSpriteByAnthologyIndex(friendData.GetDecodedAvatarIcon());

			string finalTitle = "";
				// An empty nickname falls back to the localized short name title wrapped in angle
				// brackets.
				if (friendData.Nickname.Length == 0) {
					finalTitle = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">"; 
				} else {
					finalTitle = friendData.Nickname;
				}
			friendTitleText.SetText(finalTitle, true);
			friendTitleText.text = finalTitle;
			

			//
			// HEART
			//
			if (myData != null) {
				if (myData.DropChanceTable.IsFavorite(friendData)) {
					    heartImage.SetActive(true);
				} else {
					heartImage.SetActive(false);
				}
			} else {
				heartImage.SetActive(false);
			}

			// The same compatibility value is written to both match texts, each through SetText
			// and text.
			matchNumberText.SetText(friendData.Compatibility.ToString() ?? "", true);
			matchNumberText.text = friendData.Compatibility.ToString() ?? "";
			matchNumberText2.SetText(friendData.Compatibility.ToString() ?? "", true);
			matchNumberText2.text = friendData.Compatibility.ToString() ?? "";
			
			// Exactly one of the two level icons is active: the hall-of-fame icon for a social
			// badge, the plain icon otherwise.
			if (friendData.HasSocialBadge()) {
				
				levelIcon.SetActive (false);
				levelHallOfFameIcon.SetActive (true);
				
			} else {
				
				levelIcon.SetActive (true);
				levelHallOfFameIcon.SetActive (false);
				
			}
			
			// Level is displayed one-based, so a stored Level of 0 appears as the level label
			// followed by " 1".
			int friendLevel = friendData.Level + 1;
			levelText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenamelevellong") + " " + (friendLevel);
			levelText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenamelevellong")+" "+(friendLevel), true);
			
		}
		
	}
	
	public void OnSendMessage(){ EventDispatcher.Instance.Dispatch(onFriendsPopupSendMessageClick, 0f);  Hide();}
	
	public void OnDeleteFriend(){ EventDispatcher.Instance.Dispatch(onFriendsPopupDeleteClick, 0f);  Hide();}

	
	/// <summary>
	/// Turns off all nine action buttons; called from both OnEnable and Show.
	/// </summary>
	private void HideAllButtons()
	{
		buttonAccept.gameObject.SetActive(false);
		buttonReject.gameObject.SetActive(false);
		
		buttonSendPrem.gameObject.SetActive(false);
		buttonSendSimple.gameObject.SetActive(false);
		buttonSendMessage.gameObject.SetActive(false);
		
		buttonAddToFav.gameObject.SetActive(false);
		buttonRemoveFromFav.gameObject.SetActive(false);
		
		buttonFriendMatch.gameObject.SetActive(false);
		
		buttonDeleteFriend.gameObject.SetActive(false);
	}
	
	
	public void OnAcceptFriend(){ EventDispatcher.Instance.Dispatch(onFriendsPopupManagerAcceptClick, 0f);  Hide();}
	
	public void OnRejectFriend(){ EventDispatcher.Instance.Dispatch(onFriendsPopupManagerRejectClick, 0f);  Hide();}
	
	public void OnSendSimple(){ EventDispatcher.Instance.Dispatch(onFriendsPopupSendSimpleClick, 0f);  Hide();}
	
	/// <summary>
	/// Every close path, including the back button, goes through animatedPopupManager instead of
	/// deactivating this object directly.
	/// </summary>
	public void Hide(){ animatedPopupManager.Hide();}
	
	public void OnSystemBackButton(){ Hide();}
	
	private void Awake()
	{
	}
	
	/// <summary>
	/// Sets the shared quit flag so OnDisable skips its cleanup during shutdown.
	/// </summary>
	private void OnApplicationQuit(){ AppManager.isQuitting = true;}
	
	public void OnDestroy()
	{
		friendImage.sprite = null;
	}
	
	public void OnAddToFav(){ EventDispatcher.Instance.Dispatch(onFriendsPopupAddToFavClick, 0f);  Hide();}
	
	void OnEnable ()
	{
		HideAllButtons();
		EventDispatcher.Instance.RegisterListener(onSystemBackButton, OnSystemBackButton);
		playerContainer.SetActive(true);
	}
	
	void OnDisable ()
	{
		
		// While quitting, other objects and the dispatcher are left untouched.
		if(AppManager.isQuitting)
			return;
		
		playerContainer.SetActive(false);
		friendImage.sprite = null;
		// Pairs with the registration in OnEnable, so the back button stops closing this popup
		// once it is disabled.
		EventDispatcher.Instance.UnregisterHandler(onSystemBackButton, OnSystemBackButton);
	}
}
