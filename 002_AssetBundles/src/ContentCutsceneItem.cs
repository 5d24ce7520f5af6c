/*
 * Builds and manages a UI row for one game mode's favourite cutscenes. SetContent stores a tuple
 * of counts, the lobby data object and click callbacks, then fills the thumbnail, title and
 * counts. It builds the child small items right away when the stored dropdown state is not folded.
 * FoldToogleCutscenes flips the fold state, swaps the arrow sprite, shows or hides the child
 * container, and adds or removes this game mode in the lobby data's excluded ids. SetContent must
 * run first, because every other method reads the stored content.
 */
using DG.Tweening;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


public class ContentCutsceneItem : MonoBehaviour
{
    [SerializeField]
    private Image thumbImage;
    [SerializeField]
    private TextMeshProUGUI cutsceneCountText;
    [SerializeField]
    private TextMeshProUGUI anthologyTitleText;
    [SerializeField]
    private TextMeshProUGUI favCutsceneCountText;
    [SerializeField]
    private TextMeshProUGUI favCutsceneText;
    [SerializeField]
    private Transform cutsceneSmallItems;
    [SerializeField]
    private ContentCusceneSmallItem cutsceneSmallItemPrefab;
    [SerializeField]
    private Image dropButtonImage;
    [SerializeField]
    private Sprite[] dropSprites;

    /// <summary>
    /// True means the row is folded and the small items are hidden; false means it is expanded.
    /// </summary>
    bool isToggled;
    /// <summary>
    /// Recomputed from zero on each recount, so it never carries over earlier totals.
    /// </summary>
    int favouriteCutsceneCount;

    (int GameMode, int CutsceneCount, LobbyData FavouriteCutsceneManager, UnityAction<GameObject> OnListeningToCutsceneClick, UnityAction<RecordParser, GameObject, GameObject> OnStoryCutsceneClick, UnityAction<RecordParser> OnRemoveFromFavourites, UnityAction OnFavoriteToggled, (RectTransform FavoriteCutsceneContainer, bool DropdownState)) content;

    public void FoldToogleCutscenes()
    {
        if (isToggled)
        {
            isToggled = false;

            // Should be active

            if (cutsceneSmallItems.childCount == 0)
            {
                // Children are built only when the container is empty, so expanding again reuses
                // the small items already created instead of duplicating them.
                dropButtonImage.sprite = dropSprites[0];
                cutsceneSmallItems.gameObject.SetActive(true);

                OnExpandAndShowSmallCutscene(content.FavouriteCutsceneManager, content.OnListeningToCutsceneClick, content.OnStoryCutsceneClick, content.OnRemoveFromFavourites, content.Item8.FavoriteCutsceneContainer);

                content.FavouriteCutsceneManager.RemoveExcludedId(content.GameMode);
            }
            else
            {
                dropButtonImage.sprite = dropSprites[0];
                cutsceneSmallItems.gameObject.SetActive(true);
                // Both expand branches clear this game mode from the excluded ids, mirroring
                // AddExcludedId in the fold branch.
                content.FavouriteCutsceneManager.RemoveExcludedId(content.GameMode);
            }
        }
        else
        {
            isToggled = true;
            dropButtonImage.sprite = dropSprites[1];
            cutsceneSmallItems.gameObject.SetActive(false);

            content.FavouriteCutsceneManager.AddExcludedId(content.GameMode);
        }

        // The child container is rebuilt before this row's own rect, so the row's size picks up
        // the container's new active state.
        LayoutRebuilder.ForceRebuildLayoutImmediate(cutsceneSmallItems.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.GetComponent<RectTransform>());
    }

    private void SetFavouriteCutsceneCount(LobbyData favouriteCutsceneManager)
    {
        List<RecordParser> favouriteCutscenes = favouriteCutsceneManager.GetCutsceneEntries();
        List<string> postCutscenesList = favouriteCutsceneManager.GetCutsceneLabels();
        favouriteCutsceneCount = 0;
        // Each favourite entry of this game mode adds one for every matching label, so an entry
        // whose RecordId appears twice in the label list adds 2. Entries of other game modes add
        // nothing.
        for (int i = 0; i < favouriteCutscenes.Count; i++)
        {
            if (favouriteCutscenes[i].LastItemIndex == content.GameMode)
            {
                for (int j = 0; j < postCutscenesList.Count; j++)
                {
                    if (postCutscenesList[j] == favouriteCutscenes[i].RecordId)
                    {
                        favouriteCutsceneCount++;
                    }
                }
            }
        }
        favCutsceneCountText.text = favouriteCutsceneCount.ToString();
        // The callback runs after every recount, including the first one made inside SetContent.
        content.OnFavoriteToggled();
    }
    public void UpdateCutsceneCountOnRemove()
    {
        // Only the stored tuple copy and its label change, and nothing stops the count going below
        // zero.
        content.CutsceneCount--;
        cutsceneCountText.text = content.CutsceneCount.ToString();
        content.OnFavoriteToggled();
    }
    public void UpdateFavCutsceneCount()
    {
        SetFavouriteCutsceneCount(content.FavouriteCutsceneManager);
    }
    public void SetContent((int GameMode, int CutsceneCount, LobbyData FavouriteCutsceneManager, UnityAction<GameObject> OnListeningToCutsceneClick, UnityAction<RecordParser, GameObject, GameObject> OnStoryCutsceneClick, UnityAction<RecordParser> OnRemoveFromFavourites, UnityAction OnFavoriteToggled, (RectTransform FavoriteCutsceneContainer, bool DropdownState)) content)
    {
        this.content = content;

        // The thumbnail is looked up by game mode number.
        thumbImage.sprite = AssetsManager.Instance.profileDataLocalizedAsset.FindFsvSprite(this.content.GameMode);

        cutsceneCountText.text = this.content.CutsceneCount.ToString();
        // The localization key is "anthology" plus the game mode, so game mode 3 reads
        // "anthology3" from the "anthologiestitle" table in the selected language.
        anthologyTitleText.text = AssetQueries.GetString("anthology" + this.content.GameMode.ToString(), "anthologiestitle", LanguageManager.SharedInstance.GetSelectedLanguage());

        // Titles of 18 or more characters become the first 15 plus "...", which gives 18; a
        // 20-character title ends at 18, while a 17-character title is left as it is.
        if (anthologyTitleText.text.Length >= 18)
        {
            anthologyTitleText.text = anthologyTitleText.text.Substring(0, 15) + "...";
        }

        // The colon is appended to whatever text the label already holds.
        favCutsceneText.text += ":";
        // Set Favourite cutscene count
        SetFavouriteCutsceneCount(this.content.FavouriteCutsceneManager);

        // A true state starts the row folded, so no children are built here; FoldToogleCutscenes
        // builds them on the first expand.
        isToggled = this.content.Item8.DropdownState;

        if (!isToggled)
        {
            // Should be active
            dropButtonImage.sprite = dropSprites[0];
            cutsceneSmallItems.gameObject.SetActive(true);
            OnExpandAndShowSmallCutscene(this.content.FavouriteCutsceneManager, this.content.OnListeningToCutsceneClick, this.content.OnStoryCutsceneClick, this.content.OnRemoveFromFavourites, this.content.Item8.FavoriteCutsceneContainer);
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(cutsceneSmallItems.GetComponent<RectTransform>());
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.GetComponent<RectTransform>());
    }
    /// <summary>
    /// Returns the container's vertical extent in world space, with x holding the top-left corner's
    /// y and y holding the bottom-left corner's y.
    /// </summary>
    Vector2 GetCornerPosition(RectTransform rect)
    {
        Vector3[] anchor = new Vector3[4];
        // Pass the array to get each corner position.
        // 0 = Bottom left
        // 1 = Top Left
        // 2 = Top Right
        // 3 = Bottom Right
        rect.GetWorldCorners(anchor);
        Vector3 bottomLeft = anchor[0];
        return new Vector2(anchor[1].y, bottomLeft.y);
    }

    private void OnExpandAndShowSmallCutscene(LobbyData favouriteCutsceneManager, UnityAction<GameObject> onListeningToCutsceneClick, UnityAction<RecordParser, GameObject, GameObject> onStoryCutsceneClick, UnityAction<RecordParser> onRemoveFromFavourites, RectTransform rectTransform)
    {
        // The extent is computed once and handed to every small item.
        Vector2 cornerPosition = GetCornerPosition(rectTransform);
        List<RecordParser> favouriteCutscenes = favouriteCutsceneManager.GetCutsceneEntries();
        for (int i = 0; i < favouriteCutscenes.Count; i++)
        {
            if (favouriteCutscenes[i].LastItemIndex == content.GameMode)
            {
                // One small item is created for each favourite entry whose LastItemIndex equals
                // this game mode, parented under the container.
                ContentCusceneSmallItem contentCusceneSmallItem = Instantiate(cutsceneSmallItemPrefab, cutsceneSmallItems);
                contentCusceneSmallItem.SetContent(favouriteCutscenes[i], gameObject, favouriteCutsceneManager, onListeningToCutsceneClick, onStoryCutsceneClick, onRemoveFromFavourites, cornerPosition);
            }
        }
    }
}
