/*
 * Fills a dialog for a used story item: Initialize resolves the item id, through an alias when the
 * active story's material version is 2 or higher, then sets the title text and image, while the
 * button dispatches "OnCollectableDialogUsed".
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DialogItemUsedManager : MonoBehaviour {

	void Start(){}

	public void OnButtonClick() {
        EventDispatcher.Instance.Dispatch("OnCollectableDialogUsed", 0f);
    }

    void OnDestroy() {
        // Clears the sprite reference when the dialog is destroyed.
        imageItem.sprite = null;
    }

    public TextMeshProUGUI textTitle;
    public TextMeshProUGUI textAction;
    public TextMeshProUGUI textItem;
    public Image imageItem;

    public void Initialize(ItemUseAction2 cVarStoryAssetData, int cVarOffset) {
        string id = cVarStoryAssetData.Id10;
        if (Account.Current.GetActiveStory2(-1).Data.GetMaterialVersion() >= 2)
        {
            // Get alias of supplied item:
            id = Account.Current.GetActiveStory2(-1).Data.ResolveAlias(cVarStoryAssetData.Id10);
        }

        AssetStoryItem assetStoryItem = AssetQueries.LoadStoryItem(id);

        // When no item loads, a notice is sent and the text and image keep their earlier content.
        if (null == assetStoryItem) {
            AppUtilities.DiscardNoticeJ("DialogItemUsedManager.Initialize() - storyItem is null.");
            return;
        }
        // The offset picks the string key, so an offset of 3 reads "itemstitle3".
        textItem.SetText(AssetQueries.GetString(assetStoryItem.id, "itemstitle" + (cVarOffset.ToString()), LanguageManager.SharedInstance.GetSelectedLanguage()), true);
        imageItem.sprite = assetStoryItem.sprite;
        imageItem.SetNativeSize();
    }
}
