/*
 * Drives one save-slot row in a slot list. Initialize stores the slot's index and flags, builds
 * its title and picks which images and buttons are visible. UpdateTitle later refreshes the title.
 * Clicks either dispatch a selection event with the slot index, open a rename popup, ask to
 * confirm a delete, or offer a purchase to unlock the slot. A confirmed delete resets the slot's
 * story saves and clears its progress and name in the shared SaveSlotData. Initialize must run
 * before any handler, since they all read the index and flags it stores.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using UnityEngine.Purchasing;

public class SaveSlotObject : MonoBehaviour
{
    /// <summary>
    /// Zero-based slot index, -1 until Initialize runs; shown to the player as index + 1 and used
    /// as the event payload and the save key.
    /// </summary>
    private int slotIndex = -1;
    /// <summary>
    /// Event names for the dispatcher; of these, only onSaveSlotSelect and onSaveSlotDelete are
    /// dispatched in this class.
    /// </summary>
    public const string onSaveSlotsUnlockContinueToPurchasingScreen = "OnSaveSlotsUnlockContinueToPurchasingScreen";
    public const string onSaveSlotSelect = "OnSaveSlotSelect";
    public const string onSaveSlotDelete = "OnSaveSlotDelete";

    public GameObject activityImage;
    public GameObject inactivityImage;
    public TextMeshProUGUI inactivityImageText;

    public GameObject selectionButton;
    public GameObject selectionButtonActive;
    public GameObject selectionButtonInactive;
    public GameObject editButton;
    public GameObject deleteButton;
    public GameObject lockButton;

    public TextMeshProUGUI slotText;
    public TextMeshProUGUI slotTextActive;
    public TextMeshProUGUI slotTextInactive;

    bool _isUnlocked;
    /// <summary>
    /// Taken from Initialize's isActive argument. When true, selection clicks are ignored, title
    /// updates never make delete pressable, and a confirmed delete dispatches onSaveSlotDelete
    /// instead of showing a notice.
    /// </summary>
    bool isNPCMode;
    bool _allowEditAndDelete;
    SaveSlotData _saveSlotData;

    void Start()
    {

    }

    public void Initialize(SaveSlotData saveSlotData, bool isUnlocked, bool isActive, string title, int index, bool allowEditAndDelete)
    {
        isNPCMode = isActive;
        _saveSlotData = saveSlotData;
        _isUnlocked = isUnlocked;
        slotIndex = index;
        _allowEditAndDelete = allowEditAndDelete;

        // Display number, e.g. index 2 is shown as slot 3.
        int slotNumber = slotIndex + 1;

        // All three labels go back to full opacity first, so a row dimmed by an earlier empty
        // title is not left dimmed.
        slotText.alpha = 1f;
        slotTextActive.alpha = 1f;
        slotTextInactive.alpha = 1f;

        bool isEmpty = false;

        // With edit and delete allowed, an empty title means an unnamed slot and gets the "empty"
        // text, dimmed unless this is the active slot. Otherwise XXX in the default title becomes
        // the slot number, e.g. index 0 gives 1.
        if(title == null || title.Length == 0)
        {
            if(_allowEditAndDelete == true)
            {
                title = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("saveslotstitleempty");

                if(isActive == false)
                {
                    slotText.alpha = 0.5f;
                    slotTextActive.alpha = 0.5f;
                    slotTextInactive.alpha = 0.5f;
                }
                isEmpty = true;
            }
            else
            {
                title = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("saveslotstitle").Replace("XXX",slotNumber.ToString());
            }
        }

        slotText.text = title;
        slotText.SetText(title);

        slotTextActive.text = title;
        slotTextActive.SetText(title);

        slotTextInactive.text = title;
        slotTextInactive.SetText(title);

        inactivityImageText.text = slotNumber.ToString();
        inactivityImageText.SetText(slotNumber.ToString());

        // The inactive image is drawn at 75% opacity in every state, including unlocked rows.
        inactivityImage.GetComponent<CanvasGroup>().alpha = 0.75f;

        // Locked slot: only the inactive selection button and inactive image stay visible, and the
        // edit, delete and lock buttons are all hidden.
        if(isUnlocked == false)
        {
            selectionButton.SetActive(false);
            selectionButtonActive.SetActive(false);
            selectionButtonInactive.SetActive(true);
            activityImage.gameObject.SetActive(false);
            inactivityImage.gameObject.SetActive(true);
            editButton.gameObject.SetActive(false);
            deleteButton.gameObject.SetActive(false);
            lockButton.gameObject.SetActive(false);
        }
        else
        {
            selectionButtonInactive.SetActive(false);
            editButton.gameObject.SetActive(true);

            // The active slot shows a delete button that cannot be pressed, while other unlocked
            // slots get a pressable one.
            if(isActive == true)
            {
                selectionButtonActive.SetActive(true);
                selectionButton.SetActive(false);
                activityImage.gameObject.SetActive(true);
                inactivityImage.gameObject.SetActive(false);
                deleteButton.gameObject.SetActive(true);
                deleteButton.GetComponent<Button>().interactable = false;
            }
            else
            {
                selectionButtonActive.SetActive(false);
                selectionButton.SetActive(true);
                activityImage.gameObject.SetActive(false);
                inactivityImage.gameObject.SetActive(true);
                deleteButton.gameObject.SetActive(true);
                deleteButton.GetComponent<Button>().interactable = true;
            }
            lockButton.gameObject.SetActive(false);
        }

        // An unnamed slot has nothing to delete, so delete is disabled even if the branch above
        // enabled it.
        if(_allowEditAndDelete & isEmpty)
        {
            deleteButton.GetComponent<Button>().interactable = false;
        }

        // The lock button is turned on only when exactly one of edit and delete is visible.
        if(editButton.activeSelf || deleteButton.activeSelf)
        {
            if(!editButton.activeSelf || !deleteButton.activeSelf)
            {
                lockButton.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Applies the same placeholder and dimming rules as Initialize. It makes delete pressable for
    /// slots other than the active one, except when an editable slot gets an empty title, in which
    /// case delete is left as it was.
    /// </summary>
    public void UpdateTitle(string title)
    {
        slotText.alpha = 1f;
        slotTextActive.alpha = 1f;
        slotTextInactive.alpha = 1f;

        if(title == null || title.Length == 0)
        {
            int slotNumber = slotIndex + 1;

            if(_allowEditAndDelete == true)
            {
                title = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("saveslotstitleempty");

                if(isNPCMode == false)
                {
                    slotText.alpha = 0.5f;
                    slotTextActive.alpha = 0.5f;
                    slotTextInactive.alpha = 0.5f;
                }
            }
            else
            {
                title = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("saveslotstitle").Replace("XXX",slotNumber.ToString());

                if(isNPCMode == false)
                {
                    deleteButton.GetComponent<Button>().interactable = true;
                }
            }
        }
        else if(isNPCMode == false)
        {
            deleteButton.GetComponent<Button>().interactable = true;
        }

        slotText.text = title;
        slotText.SetText(title);

        slotTextActive.text = title;
        slotTextActive.SetText(title);

        slotTextInactive.text = title;
        slotTextInactive.SetText(title);
    }

    /// <summary>
    /// Active slot: nothing happens. Unlocked slot: onSaveSlotSelect is dispatched with the index.
    /// Locked slot: the unlock offer opens.
    /// </summary>
    public void OnSelectionButtonClick()
    {
        if(isNPCMode == true)
            return;

        if(_isUnlocked == true)
        {
            EventDispatcher.Instance.DispatchIntValue(onSaveSlotSelect,slotIndex);
        }
        else
        {
            OnLockButtonClickImpl();
        }
    }

    public void OnDeleteButtonClick()
    {
        // The message names the slot by its stored text, falling back to its number when that text
        // is empty, e.g. an unnamed slot at index 4 is called "5".
        String messageLocalizedString = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("saveslotsdelete");

        String slotIndexString = _saveSlotData.GetSlotText(slotIndex);

        if(slotIndexString.Length == 0)
            slotIndexString = (slotIndex + 1).ToString();

        messageLocalizedString = messageLocalizedString.Replace("XXX",slotIndexString);

        // Only the positive callback acts; the negative one does nothing, so dismissing leaves the
        // slot untouched.
        CommonUserInterface.Instance.ShowGenericPopupWithTwoButtons(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("areyousure"), messageLocalizedString, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"), OnDeleteButtonPositive, OnDeleteButtonNegative, ViewId.popupSignInQuestion);
    }

    /// <summary>
    /// Runs after the player confirms the delete.
    /// </summary>
    void OnDeleteButtonPositive()
    {
        AssetAnthology anthology = AssetQueries.GetAnthologyByIndex(_saveSlotData.AssetIndex);

        if(anthology != null)
        {
            // For every story listed in the anthology header that has a save in this slot, the
            // save is flagged and its level set to 0. Stories without a save are skipped.
            foreach(int storyId in anthology.header.availableStories)
            {
                SaveStateSync storySave = Account.Current.GetStorySave(storyId,slotIndex);

                if(storySave != null)
                {
                    storySave.SetFlagBoth(true);
                    storySave.State.SetSyncLevelA(0);
                }
            }
            // Progress and name are cleared in the shared slot data, then the labels show the
            // dimmed empty text to match.
            _saveSlotData.SetProgressAt(0,slotIndex);
            _saveSlotData.SetSlotString(slotIndex,"");

            String slotTitleEmpty = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("saveslotstitleempty");

            slotText.text = slotTitleEmpty;
            slotText.SetText(slotTitleEmpty);

            slotTextActive.text = slotTitleEmpty;
            slotTextActive.SetText(slotTitleEmpty);

            slotTextInactive.text = slotTitleEmpty;
            slotTextInactive.SetText(slotTitleEmpty);

            slotText.alpha = 0.5f;
            slotTextActive.alpha = 0.5f;
            slotTextInactive.alpha = 0.5f;
            // Static flag shared by all rows, marking that some slot was deleted.
            SaveSlotsItem.slotDeleted = true;

            if(isNPCMode == true)
            {
                EventDispatcher.Instance.DispatchIntValue(onSaveSlotDelete,slotIndex);
            }
            else
            {
                CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("saveslotsdeletepos"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"), ViewId.popupEnergyHint);
                // The emptied slot cannot be deleted again from this row.
                deleteButton.GetComponent<Button>().interactable = false;
            }
        }
        else
        {
            // Without an anthology nothing is reset; only a notice is logged.
            AppUtilities.DiscardNoticeJ("OnDeleteButtonPositive(): currentAnthology is null");
        }
        // Runs whether or not the anthology was found.
        Account.Current.SwapOutUserProfile();
    }

    void OnDeleteButtonNegative()
    {

    }

    public void OnEditButtonClick()
    {
        // The slot index reaches the popup through its static extraData field, so it has to be set
        // before the popup is shown.
        PopupSaveSlotInput.extraData = slotIndex;
        CommonUserInterface.Instance.ShowPopupSaveSlotInput();
    }

    public void OnLockButtonClick()
    {
        OnLockButtonClickImpl();
    }

    /// <summary>
    /// Fills YYY with the configured paid value and ZZZ with the localized cost text. Yes leads to
    /// PurchaseProductWeb, while no and close both go to the empty cancel handler.
    /// </summary>
    void OnLockButtonClickImpl()
    {
        String freeText = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("saveslotslocked");
        freeText = freeText.Replace("YYY",GameBalanceConfig.Instance.GetSspaidValue().ToString());
        freeText = freeText.Replace("ZZZ",SaveSlotsItem.GetLocalizedCostData());

        CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"), freeText, LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"), LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"), OnSaveSlotsUnlockConfirmation, OnSaveSlotsUnlockCancelation, OnSaveSlotsUnlockCancelation, ViewId.popupTools);
    }

    void OnSaveSlotsUnlockConfirmation()
    {
        PurchaseProductWeb();
    }

    void OnSaveSlotsUnlockCancelation()
    {

    }

    /// <summary>
    /// Looks up the configured slot SKU in both the store product data and the item catalog. Only
    /// if both are found does it open an online page made from the catalog item's localized label
    /// plus the account email as a uid query parameter; otherwise it logs a notice and opens
    /// nothing.
    /// </summary>
    public void PurchaseProductWeb()
    {
        Product productData = PurchaseManagerBridge.Instance.GetPurchaseManager().GetProductData(GameBalanceConfig.Instance.GetSsskuString());
        ProductRecord productBalanceData = ItemCatalog.Instance.FindFirstByName(GameBalanceConfig.Instance.GetSsskuString());

        if(productData != null && productBalanceData != null)
        {
            CommonUserInterface.Instance.ShowPopupOnlineResources(productBalanceData.GetLocalizedLabel() + "?uid=" + Account.Current.Email, 2);
            return;
        }

        AppUtilities.DiscardNoticeJ("SaveSlotObject.PurchaseProductWeb(): productData or productBalanceData is null");
    }
}
