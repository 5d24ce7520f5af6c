/*
 * Shows one collectable card in a list. SetContent fills the thumbnail, the rarity gem and the
 * optional volume and gift badges from shared config and asset singletons, then passes the margin
 * to itemHider to recheck its height. For a selectable card, SetContent seeds isSelected and wires
 * the press button to OnItemSelectPress, which flips the selection and adds the card to, or
 * removes it from, the current account's wished cards. ResetItem and SelectItem set the selection
 * state directly and leave the account unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;

public class ContentCardItem : MonoBehaviour
{
    [SerializeField]
    private ItemHider itemHider;

    [SerializeField]
    private Image cardThumb;

    [SerializeField]
    private Image rarityGemImage;

    [HideInInspector]
    public bool isSelected;

    [SerializeField]
    private TextMeshProUGUI volumeText;

    [SerializeField]
    private TextMeshProUGUI giftText;

    [SerializeField]
    private GameObject volumeContainer;

    [SerializeField]
    private GameObject giftContainer;

    public Button onCardPressButton;

    [SerializeField]
    private GameObject selectedBorder;

    public ImageFrameAnimation tradingFrameAnimation;

    public CanvasGroup canvasGroup;

    /// <summary>
    /// Drops the sprite and framesSD references held by the frame animation when the card is
    /// destroyed; an exception is logged rather than rethrown.
    /// </summary>
    private void OnDestroy()
    {
        try
        {
            if (tradingFrameAnimation != null)
            {
                if (tradingFrameAnimation.GetComponent<Image>() != null)
                {
                    tradingFrameAnimation.GetComponent<Image>().sprite = null;
                }
                tradingFrameAnimation.framesSD = null;
            }
        }
        catch (Exception ex)
        {
            AppUtilities.LogExceptionWithPrefix(ex);
        }
    }
    /// <summary>
    /// Clears the selection locally only; the account's wished cards are not changed.
    /// </summary>
    public void ResetItem()
    {
        isSelected = false;
        selectedBorder.SetActive(isSelected);
        // The border's parent is shown or hidden together with the border, so both follow
        // isSelected.
        selectedBorder.transform.parent.gameObject.SetActive(isSelected);
    }

    public void SelectItem()
    {
        isSelected = true;
        selectedBorder.SetActive(isSelected);
        selectedBorder.transform.parent.gameObject.SetActive(isSelected);
    }
    /// <summary>
    /// A card that was unselected is added through AddWishedCard2, and a selected one is removed.
    /// </summary>
    public void OnItemSelectPress(int card)
    {
        isSelected = !isSelected;
        if (isSelected)
        {
            Account.Current.AddWishedCard2(card);
        }
        else
        {
            Account.Current.RemoveWishedCard(card);
        }
        // Set on every press, whether the card was added or removed.
        Account.Current.IsSwitchingUser = true;
        selectedBorder.SetActive(isSelected);
        selectedBorder.transform.parent.gameObject.SetActive(isSelected);
    }

    public void SetContent(int id, bool showItemInfo, Vector2 upDownMargin, bool isSelectableItem = false, bool sIsSelected = false)
    {
        cardThumb.sprite = AssetsManager.Instance.profileDataAsset2.GetUserPublicProfileCardSprite(id);

        if (!isSelectableItem)
        {
            volumeText.text = ConfigTable.Shared.GetBdhPlusOneText(id);
            if (showItemInfo)
            {
                volumeContainer.SetActive(false);
                giftContainer.SetActive(false);
            }
            else
            {
                // A positive OffsetX for the entry, such as 3, shows the gift badge with the text
                // "3"; zero or less hides it.
                if (EntryNavigator.Instance.LookupEntryById(id).OffsetX > 0)
                {
                    giftText.text = EntryNavigator.Instance.LookupEntryById(id).OffsetX.ToString() ?? "";
                    giftContainer.SetActive(true);
                }
                else
                {
                    giftContainer.SetActive(false);
                }
            }
        }
        else
        {
            volumeContainer.SetActive(false);
            giftContainer.SetActive(false);
        }
        // rar indexes collectableCardRaritiesSprites directly, so it must lie within that array's
        // bounds.
        var rar = ConfigTable.Shared.GetRarValue(id);
        rarityGemImage.sprite = AssetsManager.Instance.lobbyDataAsset.collectableCardRaritiesSprites[rar];
        if (isSelectableItem)
        {
            isSelected = sIsSelected;
            selectedBorder.SetActive(sIsSelected);
            selectedBorder.transform.parent.gameObject.SetActive(sIsSelected);
            // The lambda captures id, so each press toggles the wish state of this card.
            onCardPressButton.onClick.AddListener(() => OnItemSelectPress(id));
        }

        // Runs last, so itemHider checks its height with the margin just set.
        itemHider.upDownMargin = upDownMargin;
        itemHider.CheckElementHeight();

    }
}
