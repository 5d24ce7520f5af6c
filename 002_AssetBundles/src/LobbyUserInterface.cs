/*
 * Serves as the lobby's single entry point for friend and gift popups, forwarding each request to
 * one of four popup managers and supplying localized titles and Account.Current.CurrentSession
 * itself. Callers reach it through the static Instance property, which finds the scene object on
 * first use and caches it. Awake hides every popup. OnDestroy clears the cache so the next access
 * searches the scene again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

public class LobbyUserInterface : MonoBehaviour
{
    /// <summary>
    /// Cached scene object, set lazily by Instance and cleared by OnDestroy only when it points at
    /// this component.
    /// </summary>
    private static LobbyUserInterface instance;
    public FriendsPopupManager friendsPopup;
    public FriendsMessagePopupManager friendsMessagePopup;
    public FriendsLetterPopupManager friendsLetterPopup;
    public PopupCardOptions popupCardOptions;
    /// <summary>
    /// Uses activeSelf, so this reflects the popup's own flag even if a parent object is inactive.
    /// </summary>
    public bool FriendsLetterPopupActive() {
        return friendsLetterPopup.gameObject.activeSelf;
    }
    public void ShowLetterReceivedAnimation(bool animated, string sender, string message, LobbyData sessionData, LobbyData friendData, string callbackName) {
        this.friendsLetterPopup.ShowLetterReceivedAnimation(animated, sender, message, sessionData, friendData, callbackName);
    }
    public void ShowPopupCardOptions(ActionRecord record, LobbyData friendData, GiftCardAction action, string callbackName = "") {
        popupCardOptions.Show(record,Account.Current.CurrentSession, friendData, action, callbackName);
    }
    public PopupCardOptions GetPopupCardOptions() {
        return popupCardOptions;
    }
    /// <summary>
    /// Deactivates all four popup objects. This runs from Awake, so each popup starts hidden
    /// regardless of its state in the scene.
    /// </summary>
    public void Reset()
    {
        this.friendsPopup.gameObject.SetActive(false);
        this.friendsMessagePopup.gameObject.SetActive(false);
        this.friendsLetterPopup.gameObject.SetActive(false);
        this.popupCardOptions.gameObject.SetActive(false);
    }
    public void ShowFriendsGiftReceivedPopup(LobbyData friendData) {
        var contents = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialpremgiftcollect");
        this.friendsMessagePopup.ShowGiftReceived(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialpremgiftcollecttitle"),
            contents,
            Account.Current.CurrentSession,
            friendData,
            "OnFriendsGiftPopulCollectPart1");
    }
    public void ShowFriendsCurrencyReceivedPopup(LobbyData friendData) {
        var contents = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("collect");
        // With no friend data, the generic collect text is shown. Otherwise "XXX" is replaced by
        // the gift's version number followed by the emoji icon, so version 5 becomes "5" plus the
        // icon.
        if (friendData != null)
            contents = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialsimplegiftcollect").Replace("XXX", friendData.Gift.Version.ToString() + GameConfig2.EmojiIconIndex108);

        this.friendsMessagePopup.ShowCurrencyReceived(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialsimplegiftcollecttitle"),
            contents,
            Account.Current.CurrentSession,
            friendData,
            "OnFriendsCurrencyPopupCollect");
    }
    public void ShowLetterDisappearAnimation(string callbackName) {
        this.friendsLetterPopup.ShowLetterDisappearAnimation();
    }
    public static bool IsInitialized() {
        // Unity's bool conversion treats a destroyed object as false. Unlike Instance, this never
        // searches the scene.
        if (!(bool)instance) {
            return false;
        }

        return true;
    }
    /// <summary>
    /// The message popup also shows gift and message content, so this is true for any of those
    /// popups.
    /// </summary>
    public bool FriendsCurrencyPopupActive() {
        return friendsMessagePopup.gameObject.activeSelf;
    }
    public void ShowLetterAppearAnimation(bool animated, string callbackName) {
        this.friendsLetterPopup.ShowLetterAppearAnimation(animated, callbackName);
    }
    public void ShowFriendsMessageReceivedPopup(LobbyData friendData, string message, string sender, string callbackName) {
        this.friendsMessagePopup.ShowMessageReceived(
            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialsimplegiftmessagetitle"),
            message,
            sender,
            Account.Current.CurrentSession,
            friendData,
            callbackName);
    }
    public void ShowFriendsPopup(LobbyData friendData, bool option1, bool option2, bool option3, bool option4, bool option5, bool option6, bool option7, bool option8, bool option9) {
        this.friendsPopup.Show(
            Account.Current.CurrentSession,
            friendData,
            option1,
            option2,
            option3,
            option4,
            option5,
            option6,
            option7,
            option8,
            option9);
    }
    /// <summary>
    /// The identity check keeps a duplicate's destruction from dropping the cached live instance.
    /// </summary>
    private void OnDestroy() {
        if (instance == this)
            instance = null;
    }
    private void Start() {

    }
    public static LobbyUserInterface Instance {
        get {
            // Searches the scene only when the cache is empty or destroyed. If nothing is found, a
            // notice is raised and the empty reference is still returned.
            if (!(bool) instance) {
                instance = FindObjectOfType(typeof(LobbyUserInterface)) as LobbyUserInterface;
                if (!(bool) instance)
                    AppUtilities.DiscardNoticeJ("There needs to be one active LobbyUserInterface script on a GameObject in your scene.");
            }

            return instance;
        }
    }
    private void Awake() {
        Reset();
    }
}
