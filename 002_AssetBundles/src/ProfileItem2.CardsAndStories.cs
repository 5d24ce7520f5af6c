using DG.Tweening;
using DG.Tweening.Core;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using TMPro;

public partial class ProfileItem2 : MonoBehaviour
{
    private void OnSendGiftClick()
    {
        selectedProfile = EntryNavigator.Instance.ResolveEntryClamped().Icon;
        if (selectedProfile != null && selectedProfile.Footer.Length > 0 || EntryNavigator.Instance.ResolveEntryClamped().Caption.Length > 0)
        {

            string msg = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialsendgiftprembody");

            if (selectedProfile != null)
            {
                string name = "";
                if (selectedProfile.Nickname.Length == 0)
                    name = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">";
                else
                    name = selectedProfile.Nickname;

                msg = msg.Replace("YYY", "<i>" + name + "</i>");
            }
            else if (EntryNavigator.Instance.ResolveEntryClamped().Caption.Length > 0)
            {
                msg = msg.Replace("YYY", "<i>" + EntryNavigator.Instance.ResolveEntryClamped().Caption + "</i>");
            }
            else
                msg = msg.Replace("YYY", "<i>" + Account.Current.MaskIdentifier(EntryNavigator.Instance.ResolveEntryClamped().Caption) + "</i>");




            msg = msg.Replace("XXX", "<i>" + ConfigTable.Shared.GetLocalizedCardsTitle(EntryNavigator.Instance.ResolveEntryClamped().Index) + "</i>");

            CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousure"), msg, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"), new UnityAction(OnContinueToSendPremGiftPositive), new UnityAction(OnContinueToSendPremGiftNegative), ViewId.popupQuitConfirm, 0.25f, 28);
            return;
        }
        ShowNewUserAddRequestPopup();
    }

    public void OnShuffleClick()
    {
        if (Account.Current.IsSyncIdle())
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprivatenorandom"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
            return;
        }

        if (Account.Current.CurrentSession != null && Account.Current.CurrentSession.IsAvatarComplete)
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprofilesuspcantuse"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
            return;
        }

        if (!Account.Current.IsCompletedFlagSet(18))
        {
            Account.Current.SetFlagBit(18);
            CommonUserInterface.Instance.ShowGenericPopupOneOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("randomprofilewhatis"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("continue"), new UnityAction(OnShuffleClick), ViewId.popupTools);
            return;
        }
        isCardDownloadPending = true;
        CommonUserInterface.Instance.ShowConnectingAnimation(96);

        if (Account.Current.CurrentSession != null && (Account.Current.CurrentSession.IsDirty || Account.Current.GetSecondsSinceLastSync() > GameBalanceConfig.Instance.GetSppiValue()))   //If SocialStatsUserPublicProfile modified OR our stats modified
        {
            BackendOperationsManager.Instance.RequestGetUserPublicProfile(true, Account.Current.CurrentSession.ToJsonObject(), null, onBackendGetPublicProfileProfileItemSuccess, onBackendGetPublicProfileProfileItemException);
            AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = false, OnShuffleClick()");
            Account.Current.CurrentSession.IsDirty = false;
            Account.Current.MarkUpdated();
        }
        else
            BackendOperationsManager.Instance.RequestGetUserPublicProfile(true, null, null, onBackendGetPublicProfileProfileItemSuccess, onBackendGetPublicProfileProfileItemException);
        
        
    }

    public void OnAddFirstFriend()
    {
        if (Account.Current.IsSyncIdle())
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprivatenofriendsadd"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
            return;
        }
        if (Account.Current.CurrentSession.IsAvatarComplete)
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialprofilesuspcantuse"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
            return;
        }

        OnAddFriendByUID();
    }

    private void NoOp()
    {

    }

    private void ReopenCardOptions()
    {
        PopupCardOptions.reopenCardOptionsFlag = true;
        OnPopupCardOptionsReopen();
    }

    private void ReopenCardOptionsIfUidInputClosed()
    {       

        if (CommonUserInterface.Instance.GetPopupProfileUIDInput().GetFlag() != (int)PopupProfileUIDInputFlag.ViewForeignProfileByModalityFriends && CommonUserInterface.Instance.GetPopupProfileUIDInput().GetFlag() != (int)PopupProfileUIDInputFlag.ViewForeignProfileByModalityAddFriends)
        {
            ReopenCardOptions();
        }
    }

    private void ShowAnthologyCutPopup(string cutName)
    {
        try
        {
            if (cutName.Contains("+"))
            {
                int anthologyIndex = int.Parse(AppUtilities.ExtractDigits(cutName.Substring(0, cutName.IndexOf("+"))));
                string msg = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("randomprofclickcut").Replace("XXX", "<i>" + AssetQueries.GetString("anthology" + anthologyIndex.ToString(), "anthologiestitle", LanguageManager.SharedInstance.GetSelectedLanguage()) + "</i>");
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("energyhinttitle"), msg, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
            }
        }
        catch (System.Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }

    public void OnBreakCardClick()
    {
        if (selectedCardIndex >= 0 && EntryNavigator.Instance.LookupEntryById(selectedCardIndex) != null && EntryNavigator.Instance.LookupEntryById(selectedCardIndex).Width > 0)
        {
            string msg = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("cardbreakconfirmationbody").Replace("XXX", "<b>" + GameBalanceConfig.Instance.GetCbToSp(EntryNavigator.Instance.LookupEntryById(selectedCardIndex).Height).ToString() + "</b>");

            CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousure"), msg, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcollectedcardbreakv2"), new UnityAction(OnCardBreakPositive), new UnityAction(OnGenericDoNothing), ViewId.popupEnergyHint, 0.15f);
        }
    }

    public void PreCloseFocus()
    {
        transform.parent.GetComponent<CanvasGroup>().alpha = 0;
        transform.parent.gameObject.SetActive(false);
        GetComponent<RectTransform>().localScale = cachedPosition;
    }

#if false
    void ShowUidInputPopup()
    {
        CommonUserInterface.Instance.ShowPopupProfileUIDInput((int)PopupProfileUIDInputFlag.ViewForeignProfileByModalityAddFriends);
    }
#endif

    public void OnTradingCardClickFromMyProfile(int cardId)
    {
        selectedCardIndex = cardId;

        string msg = "";

        msg = "<align=\"center\"><alpha=#88>" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialcardvolinfonotev2").Replace("XXX", ConfigTable.Shared.GetBdhPlusOneText(cardId) ?? "").Replace("YYY", "<i>" + AssetQueries.GetString(cardId, "cardschar", LanguageManager.SharedInstance.GetSelectedLanguage()) + "</i>").Replace("ZZZ", "<i>" + AssetQueries.GetString("anthology" + EntryNavigator.Instance.LookupEntryById(cardId).OffsetY.ToString(), "anthologiestitle", LanguageManager.SharedInstance.GetSelectedLanguage()) + "</i>") + "<alpha=#FF><align=\"left\">";

        if (profileData.IsLoaded && !profileData.Footer.Equals(Account.Current.CurrentSession.Footer))   //This profile belongs to someone else
        {
            string erroneousPopupMsg = ConfigTable.Shared.GetLocalizedCardsTitle(cardId);   
            string name = "";
            if (profileData.Nickname.Length == 0)
                name = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">";
            else
                name = profileData.Nickname;
            if (Account.Current.GetMatchingIds(profileData).Contains(cardId))
            {
                if (Account.Current.CurrentSession.DropChanceTable.HasFriend(profileData))
                    CommonUserInterface.Instance.ShowGenericPopupTwoOverride(erroneousPopupMsg, msg + "\n\n" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ontradingcardclickbodymatch").Replace("XXX", "<i>" + name + "</i>"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tradewishcardoption2"), new UnityAction(OnSendMessageRequested), new UnityAction(DoNothing), ViewId.popupEnergyHint);

                else
                    CommonUserInterface.Instance.ShowGenericPopupTwoOverride(erroneousPopupMsg, msg + "\n\n" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ontradingcardclickbodymatch").Replace("XXX", "<i>" + name + "</i>"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tradewishcardoption0"), new UnityAction(OnFriendRequestPopupOption), new UnityAction(DoNothing), ViewId.popupEnergyHint);

            }
            else
            {
                if (Account.Current.CurrentSession.DropChanceTable.HasFriend(profileData))
                    CommonUserInterface.Instance.ShowGenericPopupTwoOverride(erroneousPopupMsg, msg + "\n\n" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ontradingcardclickbody").Replace("XXX", "<i>" + name + "</i>"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tradewishcardoption2"), new UnityAction(OnSendMessageRequested), new UnityAction(DoNothing), ViewId.popupEnergyHint);

                else
                    CommonUserInterface.Instance.ShowGenericPopupTwoOverride(erroneousPopupMsg, msg + "\n\n" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ontradingcardclickbody").Replace("XXX", "<i>" + name + "</i>"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("tradewishcardoption0"), new UnityAction(OnFriendRequestPopupOption), new UnityAction(DoNothing), ViewId.popupEnergyHint);
            }
        }
        else   //This profile belongs to me
        {
            string popupMsg = ConfigTable.Shared.GetLocalizedCardsTitle(cardId);   

            if (!profileData.IsLoaded)
            {
                CommonUserInterface.Instance.ShowGenericPopupTwoOverride(popupMsg, msg + "\n\n" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ontradingcardclickbodyplayer"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("socialremovetradeable"), new UnityAction(ConfirmTradeCard), new UnityAction(OnGenericDoNothing), ViewId.popupEnergyHint);
            }
            else
                CommonUserInterface.Instance.ShowGenericPopup(popupMsg, msg + "\n\n" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ontradingcardclickbodyplayer"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
        }
    }   

    private void OnStoriesRefresh()
    {
        CollectFriendGift();
    }

    public void OnBackendRequestSendGiftCardException()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();
        LobbyUserInterface.Instance.ShowLetterDisappearAnimation("");
        CommonUserInterface.Instance.ShowGenericPopupTwoOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("errortitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("app42error"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), new UnityAction(ReopenCardOptions), new UnityAction(ReopenCardOptions), ViewId.popupBackendError);
        LobbyUserInterface.Instance.GetPopupCardOptions().ResetCustomMessageToFriend();
        customMessage = "";
        cardOptionsState = "";

        MarkAsModified();
    }

    public void UpdateCredoText(bool sendRequest)
    {
        credoTitle.SetActive(true);
        credoMsg.SetActive(true);

        if (profileData.Bio.Length == 0)
        {
            if (profileData.IsLoaded)
            {
                credoTitle.SetActive(false);
                credoMsg.SetActive(false);
                return;
            }

            credoText.SetText("<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilemycredolong") + ">", true);
            credoText.text = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilemycredolong") + ">";
            credoText.GetComponent<CanvasGroup>().alpha = 0.75f;
        }
        else
        {
            credoText.SetText(profileData.Bio, true);
            credoText.text = profileData.Bio;
            credoText.GetComponent<CanvasGroup>().alpha = 1;

            if (sendRequest)
            {
                AppUtilities.IgnoreMessageA("SocialStatsUserPublicProfile.modified = true, UpdateCredoText()");
                profileData.IsDirty = true;

                FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.socActiv.ToString(), DiagnosticEvent.socEdit.ToString(), AnalyticsEvent.socEditCredo.ToString());
            }
        }
    }

    public void ShowNickNameInput()
    {
        CommonUserInterface.Instance.ShowPopupProfileNickNameInput();
    }

    public void CloseFocus()
    {
        PreCloseFocus();
        SavePublicProfileIfModified(false);
    }

    void PopulateCards(LobbyData pp)
    {
        cardsHidden.SetActive(false);

        Transform killer = cards.transform;


        while (killer.childCount > 0)
        {
            DestroyImmediate(killer.GetChild(0).gameObject);
        }


        Vector2 viewportUpDownMargins = CalculateViewportUpDownMargins(mainScrollView);
        List<int> proCat = pp.CollectActiveIds();
        
        if (proCat.Count != 0)
        {
            titleCards.SetActive(true);
            cards.SetActive(true);

            for (int z = 0; z < proCat.Count; z++)
            {
                int k = z;
                if (k == maxShownItems && !expandCollectedCardsByDefault)
                {
                    cardsHidden.SetActive(true);
                    string msg = GetCollectedCardsNoteText();
                    cardsHiddenText.SetText(msg, true);
                    cardsHiddenText.text = msg;

                    cardsExpandButton.GetComponent<AnimationPress>().enabled = true;
                    cardsExpandButton.GetComponent<Button>().enabled = true;

                    cardsExpandButton.onClick.RemoveAllListeners();
                    cardsExpandButton.onClick.AddListener(() => { ExpandCollectedCards(profileData); });
                    break;
                }

                GameObject cardItemInstance = Instantiate(cardItem, killer);
                
                ContentCardItem tempCardItem = cardItemInstance.GetComponent<ContentCardItem>();


                tempCardItem.SetContent(proCat[k], pp.IsLoaded, viewportUpDownMargins);
                tempCardItem.onCardPressButton.onClick.AddListener(() => { OnTradingCardClickFromMyProfile(proCat[k]); });
            }

            if (proCat.Count >= maxShownItems && expandCollectedCardsByDefault)
            {
                cardsHidden.SetActive(true);
                string msg = GetCollectedCardsNoteText();
                cardsHiddenText.SetText(msg, true);
                cardsHiddenText.text = msg;
                cardsExpandButton.onClick.RemoveAllListeners();
                cardsExpandButton.GetComponent<AnimationPress>().enabled = false;
                cardsExpandButton.GetComponent<Button>().enabled = false;
            }
        }
        else
        {
            titleCards.SetActive(false);
            cards.SetActive(false);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(killer.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(contentMainTransform.GetComponent<RectTransform>());
    }


    void PopulateStories(LobbyData pp)
    {
        Vector2 heck = CalculateViewportUpDownMargins(storiesScrollView);

        foreach (Sprite s in AssetsManager.Instance.profileDataLocalizedAsset.publicProfileStories)
        {
            GameObject o = Instantiate(gridItem, contentStoriesTransform);
            o.GetComponent<ContentGridItem>().SetContent(pp, s, AssetCategory.Story, heck);
            o.GetComponent<ContentGridItem>().gridButton.onClick.AddListener(OpenStoryProfileTab);
        }
        
        UpdateSectionHeaderStatus(AssetCategory.Story);
    }

    public void ViewCutscene(RecordParser s)
    {
        if (s != null)
        {
            if (s.ReadLinkAspNumber() > 0 && !DeviceTierUtility.IsSafeAreaSupported())
            {
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected(""), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
                return;
            }
            pendingCutscene = s;

            AssetsManager.Instance.UnloadPersistentAssetBundles();
            DownloadAssetBundleFolder();
        }
    }

    public void ShowFriendOptions(LobbyData pp, GameObject b)
    {
        selectedProfile = pp;
        friendOptionsAnchor = b;
        
        if (Account.Current.CurrentSession.DropChanceTable.HasFriend(pp) && !Account.Current.CurrentSession.DropChanceTable.HasRequest(pp))
        {
            if (Account.Current.CurrentSession.DropChanceTable.IsFavorite(pp))
                LobbyUserInterface.Instance.ShowFriendsPopup(pp, false, false, true, true, false, true, true, true, true);
            else
                LobbyUserInterface.Instance.ShowFriendsPopup(pp, false, false, true, true, true, false, true, true, true);
        }
        else
            LobbyUserInterface.Instance.ShowFriendsPopup(pp, true, true, false, false, false, false, false, false, false);
    }

    private void OnProfileReloaded()
    {
        CommonUserInterface.Instance.HideConnectingAnimation();

        try
        {   

            if (Account.Current.CurrentSession != null && Account.Current.PendingSession != null)
                Account.Current.PendingSession.ComputeMatchPercent(Account.Current.CurrentSession);
            
        }
        catch (System.Exception ft)
        {
            AppUtilities.LogExceptionWithPrefix(ft);
        }


        if (currentProfileKind == 0)
        {
            UpdateContent(Account.Current.PendingSession, PageType.HallOfFameProfile);
            FadeOut(contentHallOfFamePage);
        }
        else if (currentProfileKind == 1)
        {
            UpdateContent(Account.Current.PendingSession, PageType.FriendProfile);
            FadeOut(contentFriendsPage.gameObject);
        }
    }

    IEnumerator ReopenCardOptionsRoutine()
    {
        yield return new WaitForSeconds(0.5f);
        OnPopupCardOptionsReopen();

        Account.Current.IsSwitchingUser = true;
    }
}
