/*
 * Fills a fullscreen dialog with a story item's title and sprite, and announces the button press
 * through the event dispatcher. Initialize resolves the key through an alias when the material
 * version is 2 or more, then stops early if no item loads.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogItemShownFullscreenManager : MonoBehaviour
{
    [SerializeField] public Image imageItem;
    [SerializeField] public TMPro.TextMeshProUGUI textAction;
    [SerializeField] public TMPro.TextMeshProUGUI textTitle;

    public void OnButtonClick()
    {
        EventDispatcher.Instance.Dispatch("OnCollectableDialogShown", 0f);
    }

    private void OnDestroy()
    {
        imageItem.sprite = null;
    }

    public void Initialize(PopupCommand item, int randomAddition)
    {
        string key = item.Id6;
        if (Account.Current.GetActiveStory2(-1).Data.GetMaterialVersion() >= 2)
        {
            key = Account.Current.GetActiveStory2(-1).Data.ResolveAlias(item.Id6);
        }

        AssetStoryItem storyItem = AssetQueries.LoadStoryItem(key);

        if (null == storyItem)
        {
            AppUtilities.DiscardNoticeJ("DialogItemShownFullscreenManager.Initialize() - storyItem is null.");
            return;
        }

        // The title key appends randomAddition, so 3 gives "itemstitle3".
        textTitle.SetText(AssetQueries.GetString(storyItem.id, "itemstitle" + randomAddition,
            LanguageManager.SharedInstance.GetSelectedLanguage()), true);
        imageItem.sprite = storyItem.sprite;
        // Runs after the sprite is assigned, so the image takes that sprite's native size.
        imageItem.SetNativeSize();
    }
}
