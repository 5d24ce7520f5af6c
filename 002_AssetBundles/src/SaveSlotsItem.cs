/*
 * A save-slot panel for one anthology: it marks each slot as unlocked, default or new, lets the
 * player switch the default slot after a confirmation popup, rename a slot, and read an info
 * popup. InitializeSlots must run first, because it stores the anthology state that every later
 * handler reads. The listeners subscribed in OnEnable drive selection, deletion, renaming and
 * refreshing. Every close goes through CloseFocus, which restores focus, hides and deactivates the
 * parent and dispatches the close event. The static flags are cleared on each enable and then
 * record what happened while the panel was open.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using System.Collections;

public class SaveSlotsItem : MonoBehaviour
{
    /// <summary>
    /// Captured in Start and written back in PreCloseFocus, so the item reopens at its original
    /// scale.
    /// </summary>
    private Vector3 initialImageItemSize;

    public List<SaveSlotObject> saveSlots = new List<SaveSlotObject>();

    /// <summary>
    /// Set by InitializeSlots and used by the selection, confirmation, rename and refresh handlers.
    /// </summary>
    private SaveSlotData currentAnthology;

    /// <summary>
    /// Static so that other code can read the outcome after the panel closes. OnEnable resets
    /// these, and confirming a switch or renaming a slot sets the matching one to true.
    /// </summary>
    public static bool slotChanged = false;
    public static bool slotDeleted = false;
    public static bool slotEdited = false;


    public const string onSaveSlotsItemClose = "OnSaveSlotsItemClose";
    public const string onSaveSlotsItemSlotChanged = "OnSaveSlotsItemSlotChanged";
    public const string onSaveSlotsItemSlotDeleted = "OnSaveSlotsItemSlotDeleted";

    /// <summary>
    /// Fills three placeholders in the localized body with the free slot count, the paid slot count
    /// and the cost text. The English and other-language calls differ only in their final argument.
    /// </summary>
    public void OnInfoButtonClick()
    {
        string popupBody = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("saveslotsinfo");
        popupBody = popupBody.Replace("XXX", GameBalanceConfig.Instance.GetSsfreeValue().ToString());
        popupBody = popupBody.Replace("YYY", GameBalanceConfig.Instance.GetSspaidValue().ToString());
        popupBody = popupBody.Replace("ZZZ", GetLocalizedCostData());

        if (LanguageManager.SharedInstance.GetSelectedLanguage() == Language.en)
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
                            popupBody,
                            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
                            ViewId.popupEnergyHint,
                            0f,
                            24);
        }
        else
        {
            CommonUserInterface.Instance.ShowGenericPopup(LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
                                            popupBody,
                                            LocalizedTextProvider.Default.GetDecodedTextByKeySelected("ok"),
                                            ViewId.popupEnergyHint,
                                            0f,
                                            22);
        }
    }

    /// <summary>
    /// Returns the catalog record's Hint plus " US$" only when both the store product and the
    /// catalog record exist for the configured SKU. Otherwise it logs a notice and returns an empty
    /// string, so the cost placeholder is removed.
    /// </summary>
    public static string GetLocalizedCostData()
    {
        Product productData = PurchaseManagerBridge.Instance.GetPurchaseManager().GetProductData(GameBalanceConfig.Instance.GetSsskuString());
        ProductRecord productRecord = ItemCatalog.Instance.FindFirstByName(GameBalanceConfig.Instance.GetSsskuString());
        if (productData != null && productRecord != null)
        {
            return productRecord.Hint + " US$";
        }
        AppUtilities.DiscardNoticeJ("SaveSlotsItem.GetLocalizedCostData() - productData is null.");
        return "";
    }

    void Start()
    {
        initialImageItemSize = transform.localScale;
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Flags are cleared before subscribing so each opening starts fresh, and OnDisable removes the
    /// same six listeners.
    /// </summary>
    private void OnEnable()
    {
        slotChanged = false;
        slotDeleted = false;
        slotEdited = false;
        EventDispatcher.Instance.RegisterListener("OnSaveSlotSelect", OnSaveSlotSelect);
        EventDispatcher.Instance.RegisterListener("OnSaveSlotDelete", OnSaveSlotDelete);
        EventDispatcher.Instance.RegisterListener("OnPurchasingViewLeave", HandlePurchasingViewLeave);
        EventDispatcher.Instance.RegisterListener("OnApplicationFocusBasicSyncSuccess", OnApplicationFocusBasicSyncSuccess);
        EventDispatcher.Instance.RegisterListener("OnPopupSaveSlotInputEndEdit", OnPopupSaveSlotInputEndEdit);
        EventDispatcher.Instance.RegisterListener("OnPopupSaveSlotInputCancel", OnPopupSaveSlotInputCancel);
    }

    private void OnDisable()
    {
        EventDispatcher.Instance.UnregisterHandler("OnSaveSlotSelect", OnSaveSlotSelect);
        EventDispatcher.Instance.UnregisterHandler("OnSaveSlotDelete", OnSaveSlotDelete);
        EventDispatcher.Instance.UnregisterHandler("OnPurchasingViewLeave", HandlePurchasingViewLeave);
        EventDispatcher.Instance.UnregisterHandler("OnApplicationFocusBasicSyncSuccess", OnApplicationFocusBasicSyncSuccess);
        EventDispatcher.Instance.UnregisterHandler("OnPopupSaveSlotInputEndEdit", OnPopupSaveSlotInputEndEdit);
        EventDispatcher.Instance.UnregisterHandler("OnPopupSaveSlotInputCancel", OnPopupSaveSlotInputCancel);
    }

    /// <summary>
    /// index is the asset index passed to FindAnthologyState. When no state is found, the slots are
    /// left as they were.
    /// </summary>
    public void InitializeSlots(int index)
    {
        currentAnthology = Account.Current.FindAnthologyState(index);

        if (currentAnthology != null)
        {
            for (int i = 0; i < saveSlots.Count; i++)
            {
                SaveStateSync mainAnthologySaveSlot = null;
                // Saves are looked up in the anthology's first story. A negative index means there
                // is no story, so the slot stays marked new.
                int anthologyIndex = AssetQueries.GetFirstAnthologyStoryIndex(currentAnthology.AssetIndex);
                if (anthologyIndex >= 0)
                {
                    mainAnthologySaveSlot = Account.Current.GetStorySave(anthologyIndex, i);
                }

                // A slot counts as new unless its save exists and does not have both of its slots
                // unset.
                bool isItNew = true;
                if (mainAnthologySaveSlot != null)
                {
                    if (!mainAnthologySaveSlot.State.AreBothSlotsUnset())
                    {
                        isItNew = false;
                    }
                }

                // A slot is unlocked when the SKU purchase entry is present or its index is below
                // the free count. With a free count of 2 and no purchase, slots 0 and 1 are
                // unlocked and the rest are locked. A slot is the default when i equals
                // DefaultSlot.
                saveSlots[i].Initialize(currentAnthology, Account.Current.HasMatchingEntry(GameBalanceConfig.Instance.GetSsskuString(), true) || i < GameBalanceConfig.Instance.GetSsfreeValue(), i == currentAnthology.DefaultSlot, currentAnthology.GetSlotText(i), i, isItNew);
            }
        }
        else
        {
            AppUtilities.DiscardNoticeJ("SaveSlotsItem.InitializeSlots(): anthologySave is null");
        }

        // ShowInfoAfterTime sets this bit after showing the popup, so the automatic info popup
        // appears only until the bit is set.
        if (!Account.Current.IsCompletedFlagSet(25))
        {
            StartCoroutine(ShowInfoAfterTime());
        }
    }

    private IEnumerator ShowInfoAfterTime()
    {
        yield return new WaitForSeconds(0.5f);
        OnInfoButtonClick();
        Account.Current.SetFlagBit(25);
    }

    /// <summary>
    /// Deactivating the parent also disables this object, which runs OnDisable and drops its
    /// listeners.
    /// </summary>
    public void PreCloseFocus()
    {
        transform.parent.GetComponent<CanvasGroup>().alpha = 0f;
        GetComponent<RectTransform>().localScale = initialImageItemSize;

        EventDispatcher.Instance.Dispatch(onSaveSlotsItemClose, 0.01f);

        transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// The deletion event is dispatched before closing.
    /// </summary>
    private void OnSaveSlotDelete()
    {
        EventDispatcher.Instance.Dispatch(onSaveSlotsItemSlotDeleted, 0f);
        CloseFocus();
    }

    private void OnSaveSlotSelect()
    {
        // Only payload indices 0 to 9 open the confirmation popup. Any other value does nothing.
        int selectedSlot = EventDispatcher.Instance.GetIntPayload();
        if (selectedSlot >= 0 && selectedSlot < 10)
        {
            string userNameInputPopupBody = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("saveslotsswitch");

            string slotCaption = currentAnthology.GetSlotText(selectedSlot);
            // An empty caption falls back to the one-based slot number, so slot 2 is shown as "3".
            if (slotCaption.Length == 0)
            {
                slotCaption = (selectedSlot + 1).ToString();
            }
            userNameInputPopupBody = userNameInputPopupBody.Replace("XXX", slotCaption);

            // Both "no" and the close override call the empty negative handler, so dismissing the
            // popup leaves everything unchanged.
            CommonUserInterface.Instance.ShowGenericPopupWithTwoButtonsAndCloseOverride(
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("importanttitle"),
                userNameInputPopupBody,
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("yes"),
                LocalizedTextProvider.Default.GetDecodedTextByKeySelected("no"),
                OnSaveSlotSwitchConfirmPositive,
                OnSaveSlotSwitchConfirmNegative,
                OnSaveSlotSwitchConfirmNegative,
                ViewId.popupTools,
                0f,
                28);
        }

    }

    private void OnSaveSlotSwitchConfirmNegative()
    {

    }

    private void OnSaveSlotSwitchConfirmPositive()
    {
        // Reads the dispatcher's current int payload at confirmation time and does not use a
        // stored index.
        int newSlotIndex = EventDispatcher.Instance.GetIntPayload();

        if (currentAnthology != null)
        {
            Account.Current.ActiveSlot = -1;
            // Two events are logged: a generic one and one whose last name has the slot index
            // appended. For slot 3 the suffix is "3".
            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.saveSlts.ToString(), DiagnosticEvent.sltChng.ToString(), AnalyticsEvent.slt.ToString(), false, false);
            FirebaseAnalyticsManager.Instance.LogEvent(false, FeatureEvent.saveSlts.ToString(), DiagnosticEvent.sltChng.ToString(), AnalyticsEvent.slt.ToString() + newSlotIndex.ToString(), false, false);
            // The new default is written to the anthology state before the change event carries
            // the same index to listeners.
            currentAnthology.DefaultSlot = newSlotIndex;
            slotChanged = true;
            EventDispatcher.Instance.DispatchIntValue(onSaveSlotsItemSlotChanged, newSlotIndex);
            CloseFocus();
        }
        else
        {
            AppUtilities.DiscardNoticeJ("SaveSlotsItem.OnSaveSlotSwitchConfirmPositive(): anthologySave is null");
        }
    }

    /// <summary>
    /// Focus is restored before the panel is hidden and the close event fires.
    /// </summary>
    public void CloseFocus()
    {
        ApplicationFocusManager.Restore();
        PreCloseFocus();
    }

    public void OnSaveSlotsItemClose()
    {
        CloseFocus();
    }

    /// <summary>
    /// Rebuilds every slot when the purchasing view is left, so a completed purchase unlocks the
    /// paid slots.
    /// </summary>
    private void HandlePurchasingViewLeave()
    {
        InitializeSlots(currentAnthology.AssetIndex);
    }

    /// <summary>
    /// Rebuilds the slots after a sync succeeds, so synced save data and purchases are shown.
    /// </summary>
    private void OnApplicationFocusBasicSyncSuccess()
    {
        InitializeSlots(currentAnthology.AssetIndex);
    }

    private void OnPopupSaveSlotInputEndEdit()
    {
        // The name is accepted only when it is non-empty after glyph filtering and
        // PopupSaveSlotInput.extraData holds a non-negative slot index.
        string userNameInputFieldText = AppUtilities.FilterAllowedGlyphs(EventDispatcher.Instance.GetStringPayload());

        if (userNameInputFieldText != null && userNameInputFieldText.Length > 0 && PopupSaveSlotInput.extraData >= 0)
        {
            // Names longer than 16 characters are cut to 16 and given "...", so a 20-character
            // name is stored as 19 characters.
            if (userNameInputFieldText.Length > 16)
            {
                userNameInputFieldText = userNameInputFieldText.Substring(0, 16);
                userNameInputFieldText += "...";
            }

            // The name is written to the anthology state and to the visible slot title.
            currentAnthology.SetSlotString(PopupSaveSlotInput.extraData, userNameInputFieldText);
            saveSlots[PopupSaveSlotInput.extraData].UpdateTitle(userNameInputFieldText);
            slotEdited = true;
        }
    }

    private void OnPopupSaveSlotInputCancel()
    {

    }
}
