/*
 * Fills a profile header UI from a LobbyData record and keeps it in step with the viewer's account
 * in Account.Current. UpdateHeaderContent is the entry point. It stores the record in profile,
 * sets the nickname and picks a layout from the page type. It then fills likes, rank, level and
 * top percentage, and runs the report and mode-button checks last so they can override what the
 * layout enabled. UpdateNickNameText and UpdateFriendsCount read the stored profile, so
 * UpdateHeaderContent must run before them. The do-not-disturb methods call SetSoundMuted and
 * refresh the button sprite from IsProfileLoaded, showing popups along the way.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ContentHeader : MonoBehaviour {
    public TextMeshProUGUI headerTitle;
    public TextMeshProUGUI nickNameText;
    public Image avatarHeaderImage;
    /// <summary>
    /// Shown in the avatar header for random, hall-of-fame and friend profiles; headerSprite is
    /// used for the own profile and the friends page.
    /// </summary>
    public Sprite headerRandomSprite;
    public Sprite headerSprite;
    public Button likeButton;
    public Button alreadyLikedButton;
    public TextMeshProUGUI levelText;
    public TextMeshProUGUI friendsCountText;
    public TextMeshProUGUI topText;
    public TextMeshProUGUI likesText;
    public GameObject offlineModeButton;
    public GameObject suspendedModeButton;
    public GameObject reportButton;
    public GameObject reportedIcon;
    public Image avatarImageThumb;
    public Button addFriendButton;
    public Image isFriendImage;
    public Image hallOfFameImage;
    public Image topImage;
    /// <summary>
    /// hallOfFameImage shows hallOfFameSprite when the record has a social badge and this sprite
    /// otherwise.
    /// </summary>
    public Sprite defaultLevelSprite;
    public Sprite hallOfFameSprite;
    public GameObject editAvatarNameButton;
    public GameObject avatarButton;
    public GameObject editAvatarImageButton;
    /// <summary>
    /// The container below is hidden by the my-profile and random layouts and shown only by
    /// SetFriendsPageMode, which hides headerTitle in its place.
    /// </summary>
    [Header("FriendsPageHeader")]
    public GameObject friendsPageHeaderContainer;
    public TextMeshProUGUI headerFriendsPageTitle;
    public GameObject friendsPlusIcon;
    public Image doNotDisturbButton;
    public Sprite doNotDisturbOnSprite;
    public Sprite doNotDisturbOffSprite;
    
    /// <summary>
    /// Set only by UpdateHeaderContent; it stays null until that call, so the public update methods
    /// that read it fail if called earlier.
    /// </summary>
    private LobbyData profile;
    
    /// <summary>
    /// Both report controls are cleared first because the header is reused across profiles. For
    /// example, a loaded, incomplete record from another AcceptTitle who is not a friend shows the
    /// button, unless it has a social badge. A record with an empty AcceptTitle never shows it.
    /// </summary>
    private void UpdateReportButton (LobbyData target) {
        
        reportButton.SetActive(false);
        reportedIcon.SetActive(false);
        
        //target is thirdparty
        if (target.AcceptTitle.Length > 0) {
            
            if (Account.Current.CurrentSession == null || !target.AcceptTitle.Equals(Account.Current.CurrentSession.AcceptTitle)) {
                
                if (target.IsLoaded && !target.IsAvatarComplete) {
                    
                    if (Account.Current.CurrentSession == null || !Account.Current.CurrentSession.DropChanceTable.HasFriend(target)) {
                        reportButton.SetActive(true);
                    }
                    
                    if (target.HasSocialBadge()) {
                        
                        reportButton.SetActive(false);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// The 0.25 second wait lets SetDoNotDisturbButton finish its toggle first, so the message
    /// chosen here reflects the state after the tap.
    /// </summary>
    private IEnumerator ShowDoNotDisturbStatus() {
        
        yield return new WaitForSeconds(0.25f);
        
        if (Account.Current.IsProfileLoaded()) {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdonotdisturb1"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupTools, 0f, 28);
        }
        
        else {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdonotdisturb2"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupTools, 0f, 28);
        }
    }
    
    /// <summary>
    /// Starts from the own-profile layout and then overrides the parts that differ, so
    /// SetMyProfileMode must run first or its later calls would re-enable the edit controls.
    /// </summary>
    private void SetFriendsPageMode() {
        
        SetMyProfileMode();
        
        headerTitle.gameObject.SetActive(false);
        friendsPageHeaderContainer.SetActive(true);
        
        headerFriendsPageTitle.SetText (LocalizedTextProvider.Default.GetDecodedTextByKeySelected("myfriendspagetitle"));
        // Forces TextMeshPro to rebuild the mesh now, not at the next render, so the new title's
        // geometry is current straight away.
        headerFriendsPageTitle.ForceMeshUpdate();
        
        // friendsPlusIcon follows HasPendingPurchase, and the do-not-disturb sprite follows
        // IsProfileLoaded.
        friendsPlusIcon.SetActive(Account.Current.HasPendingPurchase());
        
        doNotDisturbButton.sprite = Account.Current.IsProfileLoaded() ? doNotDisturbOnSprite : doNotDisturbOffSprite;
        
        editAvatarNameButton.SetActive(false);
        
        avatarButton.GetComponent<Button>().enabled = false;
        avatarButton.GetComponent<AnimationPress>().enabled = false;
        
        editAvatarImageButton.SetActive(false);
    }
    
    /// <summary>
    /// An empty nickname shows the localized short name title in angle brackets at 0.75 alpha as a
    /// placeholder. colorMark only acts when a real nickname is present: it sets profile.IsDirty
    /// and logs an edit-name analytics event. UpdateHeaderContent passes false so that loading a
    /// profile does not count as an edit.
    /// </summary>
    public void UpdateNickNameText (bool colorMark) {
        
        if (profile.Nickname.Length == 0) {
            nickNameText.SetText("<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">");
            nickNameText.text = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">";
            
            // Needs a CanvasGroup on the nickname object; the dim alpha is reset to 1 in the other
            // branch.
            nickNameText.GetComponent<CanvasGroup>().alpha = 0.75f;
        }
        
        else {
            nickNameText.SetText(profile.Nickname);
            nickNameText.text = profile.Nickname;
            
            nickNameText.GetComponent<CanvasGroup>().alpha = 1.0f;
            
            if (colorMark) {
                
                AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = true, UpdateNickNameText()");
                
                profile.IsDirty = true;

                FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socActiv.ToString(), DiagnosticEvent.socEdit.ToString(), AnalyticsEvent.socEditName.ToString(), false, false);
            }
        }
    }
    
    /// <summary>
    /// Yes mutes sound and No unmutes it, and each then refreshes the sprite. The close action is
    /// empty, so closing the popup leaves the state as it was.
    /// </summary>
    private void ShowDoNotDisturbPopup () {
        
        CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdonotdisturb0"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"), () => {
            
            Account.Current.SetSoundMuted(true);
            doNotDisturbButton.sprite = Account.Current.IsProfileLoaded() ? doNotDisturbOnSprite : doNotDisturbOffSprite;
            
        }, () => {
            
            Account.Current.SetSoundMuted(false);
            doNotDisturbButton.sprite = Account.Current.IsProfileLoaded() ? doNotDisturbOnSprite : doNotDisturbOffSprite;
        }, () => {}, ViewId.popupQuitConfirm, 0.25f, 28);
    }
    
    /// <summary>
    /// Shows GetRank of the stored profile, the same value UpdateHeaderContent writes to this
    /// label.
    /// </summary>
    public void UpdateFriendsCount () {
        
        friendsCountText.text = profile.GetRank().ToString();
    }
    
    public void UpdateHeaderContent (LobbyData lobbyData, ProfileItem2 profileItem2) {
        
        profile = lobbyData;
        UpdateNickNameText(false);
        
        // The hall-of-fame and friend pages share the random-profile layout. A page type not
        // listed here leaves the layout from the previous call in place.
        switch (profileItem2.activePageType) {
            case ProfileItem2.PageType.MyProfile:
                SetMyProfileMode();
                break;
            case ProfileItem2.PageType.RandomProfile:
                SetRandomProfileMode(lobbyData, profileItem2);
                break;
            case ProfileItem2.PageType.HallOfFameProfile:
                SetRandomProfileMode(lobbyData, profileItem2);
                break;
            case ProfileItem2.PageType.FriendProfile:
                SetRandomProfileMode(lobbyData, profileItem2);
                break;
            case ProfileItem2.PageType.FriendsPage:
                SetFriendsPageMode();
                break;
        }
        
        if (lobbyData.HasSocialBadge()) {
            hallOfFameImage.sprite = hallOfFameSprite;
        }
        
        else {
            hallOfFameImage.sprite = defaultLevelSprite;
        }
        
        likesText.text = lobbyData.PlayingCount.ToString();
        avatarImageThumb.sprite = AssetsManager.Instance.profileDataAsset.FindThemeSpriteByAnthologyIndex(lobbyData.GetDecodedAvatarIcon());
        friendsCountText.text = lobbyData.GetRank().ToString();
        
        // Level is shown one higher than stored, so Level 0 shows as level 1. BaseLevel is shown
        // as a percentage, so 5 becomes the localized top label followed by "5%".
        int level = profile.Level + 1;
        int top = profile.BaseLevel;
        
        levelText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenamelevel") + " " + level.ToString());
        topText.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialtop") + " " + top.ToString() + "%");
        levelText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenamelevel") + " " + level.ToString();
        topText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialtop") + " " + top.ToString() + "%";
        
        topImage.sprite = AssetsManager.Instance.lobbyDataAsset.GetSocialStatsRankSprite5(profile.BaseLevel);
        
        // These run after the layout methods on purpose, because UpdateModeButtons can hide the
        // like and edit controls that the layout just enabled.
        UpdateReportButton(lobbyData);
        UpdateModeButtons(lobbyData);
    }
    
    private void SetMyProfileMode() {
        
        headerTitle.gameObject.SetActive(true);
        friendsPageHeaderContainer.SetActive(false);

        headerTitle.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profileoption"));
        avatarHeaderImage.sprite = headerSprite;

        alreadyLikedButton.gameObject.SetActive(false);
        likeButton.gameObject.SetActive(false);
        isFriendImage.gameObject.SetActive(false);
        addFriendButton.gameObject.SetActive(false);
        editAvatarNameButton.SetActive(true);
        
        avatarButton.GetComponent<Button>().enabled = true;
        avatarButton.GetComponent<AnimationPress>().enabled = true;
        
        editAvatarImageButton.SetActive(true);
    }
    
    /// <summary>
    /// Both buttons are reset first so a previous profile's state is not kept. The offline button
    /// needs an unloaded record while the account's sync is idle. For an avatar-complete record the
    /// suspended button is shown. If the record is not loaded, the edit controls and the offline
    /// button are also hidden; if it is loaded, the like button is hidden.
    /// </summary>
    private void UpdateModeButtons(LobbyData target) {
        
        offlineModeButton.SetActive(false);
        suspendedModeButton.SetActive(false);
        
        if (!target.IsLoaded && Account.Current.IsSyncIdle()) {
            
            offlineModeButton.SetActive(true);
        }
        
        if (target.IsAvatarComplete) {
            
            suspendedModeButton.SetActive(true);
            
            suspendedModeButton.GetComponent<Button>().enabled = true;
            suspendedModeButton.GetComponent<AnimationPress>().enabled = true;

            //hide all buttons
            if (!target.IsLoaded) {

                editAvatarImageButton.SetActive(false);

                avatarButton.GetComponent<Button>().enabled = false;
                avatarButton.GetComponent<AnimationPress>().enabled = false;

                editAvatarNameButton.SetActive(false);

                offlineModeButton.SetActive(false);
            }

            else {

                likeButton.gameObject.SetActive(false);

                suspendedModeButton.GetComponent<Button>().enabled = true;
                suspendedModeButton.GetComponent<AnimationPress>().enabled = true;
            }
        }
    }

    public void SetDoNotDisturbButton() {
        
        // The first tap, while flag bit 40 is unset, sets the bit and shows a tutorial popup whose
        // continue action opens ShowDoNotDisturbPopup. The bit is set before the popup is shown,
        // so the tutorial appears only once. Later taps toggle directly.
        if (!Account.Current.IsCompletedFlagSet(40)) {

            Account.Current.SetFlagBit(40);
            
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialdonotdisturbtut0"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), ShowDoNotDisturbPopup, ViewId.popupTools, 0f, 28);
        }
        
        else {
            
            // The coroutine is started before the toggle but reads the state only after its delay,
            // by which time the lines below have run.
            StartCoroutine(ShowDoNotDisturbStatus());
            
            bool doNotDisturb = Account.Current.IsProfileLoaded();
            // Sound mute is set to the opposite of the value read here. The sprite and the
            // analytics event then read IsProfileLoaded again after SetSoundMuted, so they follow
            // whatever state that call leaves.
            Account.Current.SetSoundMuted(!doNotDisturb);
            
            doNotDisturbButton.sprite = Account.Current.IsProfileLoaded() ? doNotDisturbOnSprite : doNotDisturbOffSprite;
        
            if (Account.Current.IsProfileLoaded()) {
                FirebaseAnalyticsManager.Instance.LogEvent (false, FeatureEvent.socFeatrs.ToString(), DiagnosticEvent.profNoDistOn.ToString(), "", false, false);
            }
            
            else {
                FirebaseAnalyticsManager.Instance.LogEvent (false, FeatureEvent.socFeatrs.ToString(), DiagnosticEvent.profNoDistOff.ToString(), "", false, false);
            }
        }
    }
    
    /// <summary>
    /// Like buttons are hidden for a record with an empty AcceptTitle or one matching the current
    /// session. Otherwise AlreadyLiked chooses between the like and already-liked buttons. With no
    /// current session, the add-friend button is shown.
    /// </summary>
    private void SetRandomProfileMode(LobbyData target, ProfileItem2 profileItem2) {
        
        headerTitle.gameObject.SetActive(true);
        friendsPageHeaderContainer.SetActive(false);
        
        headerTitle.SetText(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("randomprofileoption2"));
        avatarHeaderImage.sprite = headerRandomSprite;

        if (target.AcceptTitle.Length == 0 || (Account.Current.CurrentSession != null && target.AcceptTitle.Equals(Account.Current.CurrentSession.AcceptTitle))) {
            
            alreadyLikedButton.gameObject.SetActive(false);
            likeButton.gameObject.SetActive(false);
        }
        
        //check if already liked then show it as already liked
        else if (profileItem2.AlreadyLiked()) {
            
            likeButton.gameObject.SetActive(false);
            alreadyLikedButton.gameObject.SetActive(true);
        }

        else {
            alreadyLikedButton.gameObject.SetActive(false);
            likeButton.gameObject.SetActive(true);
        }
        
        if (Account.Current.CurrentSession != null && Account.Current.CurrentSession.DropChanceTable.HasFriend(target)) {
            addFriendButton.gameObject.SetActive(false);
            isFriendImage.gameObject.SetActive(true);
        }
        
        else {
            addFriendButton.gameObject.SetActive(true);
            isFriendImage.gameObject.SetActive(false);
        }
        
        // This check runs after the friend check, so a record whose Footer equals the session's
        // Footer hides the add-friend button even when it is not a friend.
        if (Account.Current.CurrentSession != null && Account.Current.CurrentSession.Footer.Equals(target.Footer)) {
            
            addFriendButton.gameObject.SetActive(false);
        }
        
        // Other people's profiles cannot be edited, so the name and image edit controls are hidden
        // and the avatar button is disabled.
        editAvatarNameButton.SetActive(false);
        avatarButton.GetComponent<Button>().enabled = false;
        avatarButton.GetComponent<AnimationPress>().enabled = false;
        
        editAvatarImageButton.SetActive(false);
    }
}
