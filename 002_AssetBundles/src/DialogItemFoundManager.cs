/*
 * Shows a found-item dialog: Initialize maps the step id to an item id, loads that story item,
 * then sets the localized item title and the sprite; the button dispatches a collect event, and
 * OnDestroy clears the sprite.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogItemFoundManager : MonoBehaviour
{
    public TextMeshProUGUI  textTitle;
    public TextMeshProUGUI  textAction;
    public TextMeshProUGUI  textItem;
    public Image            imageItem;

    public void Initialize(TutorialStep itemData, int assetNumber)
    {
        string gameItemID = itemData.stepId;

        // With material version 2 or later, the step id is resolved through an alias before the
        // lookup.
        if (Account.Current.GetActiveStory2(-1).Data.GetMaterialVersion() >= 2)
        {
            gameItemID = Account.Current.GetActiveStory2(-1).Data.ResolveAlias(itemData.stepId);
        }
        
        AssetStoryItem assetStoryItem = AssetQueries.LoadStoryItem(gameItemID);

        if (null == assetStoryItem)
        {
            AppUtilities.DiscardNoticeB("DialogItemFoundManager.Initialize() - storyItem is null.");
            return;
        }
        
        // The title key appends assetNumber, so 3 gives itemstitle3.
        textItem.SetText(AssetQueries.GetString(assetStoryItem.id,
                                                  "itemstitle" + assetNumber.ToString(),
                                                  LanguageManager.SharedInstance.GetSelectedLanguage()), true);

        imageItem.sprite = assetStoryItem.sprite;

        // Sizes the image to the sprite.
        imageItem.SetNativeSize();
    }

    public void OnButtonClick()
    {
        EventDispatcher.Instance.Dispatch("OnCollectableDialogCollect", 0f);
    }

    private void OnDestroy()
    {
        imageItem.sprite = null;
    }
}
