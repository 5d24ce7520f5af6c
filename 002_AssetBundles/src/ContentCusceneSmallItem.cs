/*
 * Shows one record as a row in a scroll list: a thumbnail, a quoted title, an options panel and a
 * favorite toggle. SetContent must run first, because every other member reads the record, the
 * LobbyData and the main anthology object it stores. The favorite handlers update the buttons, the
 * star alpha and LobbyData together, then ask the ContentCutsceneItem on the main object to
 * recount favorites. ResetSmallItemOpenState works across all items in the scene so that at most
 * one panel stays open, and Update hides the row's button while it lies outside the stored range.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ContentCusceneSmallItem : MonoBehaviour
{
    [SerializeField] private Image thumbImage;

    [SerializeField] private TextMeshProUGUI anthologyTitleText;

    [SerializeField] private RectTransform itemButton;

    [SerializeField] private Button renameButton;

    [SerializeField] private Button deleteButton;

    [SerializeField] private Button viewButton;

    [SerializeField] private Button addToFavButton;

    [SerializeField] private Button removeFromFavButton;

    [SerializeField] private Image favImage;

    [SerializeField] private GameObject[] buttonsParent;

    /// <summary>
    /// Alpha for a favorite (fully opaque), while HIGH_ALPHA (0.2) marks a record that is not a
    /// favorite.
    /// </summary>
    readonly float SMALL_ALPHA = 1f;
    readonly float HIGH_ALPHA = 0.2f;
    private string _thumbnailName;
    private GameObject _mainCutsceneAnthology;
    private LobbyData _cutsceneAnthologyManager;
    private RecordParser _cutscene;
    private bool _isOpened;
    private Color _favColor;
    /// <summary>
    /// Static, so it is measured once by the first item to run GetCellHeight and then shared by
    /// every instance; zero means not yet measured.
    /// </summary>
    private static float CELL_HEIGHT;
    /// <summary>
    /// Compared against world y positions in IsVisibleInScrollView, with x as the bound to stay
    /// below and y as the bound to stay above.
    /// </summary>
    private Vector2 _visibleRange;
    /// <summary>
    /// Time.frameCount of this item's first Update; zero means it has not been recorded yet.
    /// </summary>
    private int _stableFrameCount;

    /// <summary>
    /// Re-reads Body from the stored record, so the title picks up a rename made on that object.
    /// </summary>
    public void RenameCutscene()
    {
        anthologyTitleText.SetText("\"" + _cutscene.Body + "\"");
        anthologyTitleText.text = "\"" + _cutscene.Body + "\"";
    }

    private bool IsVisibleInScrollView()
    {
        float viewportYMin = _visibleRange.x;
        float viewportYMax = _visibleRange.y;
        // With range (900, 100) and CELL_HEIGHT 100, both tests pass only for y strictly between 0
        // and 1000, so a row partly past either bound still counts as visible.
        bool isGreaterThanMin = transform.position.y - CELL_HEIGHT < viewportYMin;
        bool isLessThanMax = transform.position.y + CELL_HEIGHT > viewportYMax;
        return isGreaterThanMin && isLessThanMax;
    }

    public RecordParser Cutscene
    {
        get { return _cutscene; }
    }

    public void OpenOptions()
    {
        ResetSmallItemOpenState(_cutscene);
    }

    private void RemoveFromFav()
    {
        addToFavButton.gameObject.SetActive(true);
        removeFromFavButton.gameObject.SetActive(false);
        _favColor.a = HIGH_ALPHA;
        favImage.color = _favColor;
        _cutsceneAnthologyManager.RemoveFavoriteCutscene(_cutscene.RecordId);
        _mainCutsceneAnthology.GetComponent<ContentCutsceneItem>().UpdateFavCutsceneCount();
    }

    private void GetCellHeight()
    {
        if (CELL_HEIGHT != 0f)
        {
            return;
        }

        // corners[0] is bottom-left and corners[1] is top-left, so their y difference is the
        // rect's world-space height.
        var corners = new Vector3[4];
        var rectTransform = (RectTransform)transform;
        rectTransform.GetWorldCorners(corners);
        var screenPoint = corners[0];
        CELL_HEIGHT = corners[1].y - screenPoint.y;
    }

    private void AddToFav()
    {
        addToFavButton.gameObject.SetActive(false);
        removeFromFavButton.gameObject.SetActive(true);
        _favColor.a = SMALL_ALPHA;
        favImage.color = _favColor;
        _cutsceneAnthologyManager.AddFavoriteCutscene(_cutscene.RecordId);
        _mainCutsceneAnthology.GetComponent<ContentCutsceneItem>().UpdateFavCutsceneCount();
    }

    public static void ResetSmallItemOpenState(
        RecordParser cutscene)
    {
        // Reads _cutscene on every item found, so each of them must have had SetContent called.
        ContentCusceneSmallItem[] allItems = FindObjectsOfType<ContentCusceneSmallItem>();
        for (int i = 0; i < allItems.Length; i++)
        {
            var cutsceneSmallItem = allItems[i];
            if (cutscene.RecordId == cutsceneSmallItem._cutscene.RecordId)
            {
                if (!cutsceneSmallItem._isOpened)
                {
                    cutsceneSmallItem._isOpened = true;
                    // Opening slides the button 365 units left to uncover the option buttons, and
                    // closing puts it back at zero.
                    cutsceneSmallItem.itemButton.anchoredPosition = new Vector3(
                        cutsceneSmallItem.itemButton.anchoredPosition.x - 365f,
                        cutsceneSmallItem.itemButton.anchoredPosition.y);

                    foreach (var kk in cutsceneSmallItem.buttonsParent)
                    {
                        kk.SetActive(true);
                    }
                }
                else
                {
                    cutsceneSmallItem._isOpened = false;
                    cutsceneSmallItem.itemButton.anchoredPosition = Vector3.zero;
                    foreach (var kk in cutsceneSmallItem.buttonsParent)
                    {
                        kk.SetActive(false);
                    }
                }
            }
            else
            {
                cutsceneSmallItem._isOpened = false;

                cutsceneSmallItem.itemButton.anchoredPosition = Vector3.zero;
                foreach (var kk in cutsceneSmallItem.buttonsParent)
                {
                    kk.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Shows the item as not a favorite without calling LobbyData, so the stored favorites stay as
    /// they were.
    /// </summary>
    public void ResetItem()
    {
        addToFavButton.gameObject.SetActive(true);
        removeFromFavButton.gameObject.SetActive(false);
        _favColor.a = HIGH_ALPHA;
        favImage.color = _favColor;
        _mainCutsceneAnthology.GetComponent<ContentCutsceneItem>().UpdateFavCutsceneCount();
    }

    private void Update()
    {
        if (_stableFrameCount == 0)
        {
            _stableFrameCount = Time.frameCount;
        }

        // Skips the visibility test for four frames so that layout can settle. For example, a
        // first Update at frame 10 starts the test at frame 14.
        if (Time.frameCount - _stableFrameCount < 4)
        {
            return;
        }

        var isInView = IsVisibleInScrollView();
        itemButton.gameObject.SetActive(isInView);
    }

    public void SetContent(RecordParser cutscene, GameObject mainCutsceneAnthology,
        LobbyData cutsceneAnthologyManager,
        UnityAction<GameObject> renameCutscene,
        UnityAction<RecordParser, GameObject, GameObject> deleteCutscene,
        UnityAction<RecordParser> viewCutscene, Vector2 range)
    {
        _visibleRange = range;
        _thumbnailName = cutscene.Subtitle;
        _mainCutsceneAnthology = mainCutsceneAnthology;
        _cutsceneAnthologyManager = cutsceneAnthologyManager;
        _cutscene = cutscene;
        thumbImage.sprite =
            AssetsManager.Instance.profileDataAsset.FindCutsceneSpriteByEnv(_thumbnailName);
        anthologyTitleText.SetText("\"" + cutscene.Body + "\"");
        anthologyTitleText.text = "\"" + cutscene.Body + "\"";
        // The lambdas capture this item's record and GameObject. Listeners are only added, so each
        // call to SetContent adds another set.
        renameButton.onClick.AddListener(() => { renameCutscene(gameObject); });
        deleteButton.onClick.AddListener(() => { deleteCutscene(cutscene, gameObject, mainCutsceneAnthology); });
        viewButton.onClick.AddListener(() => { viewCutscene(cutscene); });
        addToFavButton.onClick.AddListener(AddToFav);
        removeFromFavButton.onClick.AddListener(RemoveFromFav);

        // Keeps the image's RGB so that the favorite handlers change only its alpha.
        _favColor = favImage.color;
        if (_cutsceneAnthologyManager.GetCutsceneLabels().Contains(cutscene.RecordId))
        {
            addToFavButton.gameObject.SetActive(false);
            removeFromFavButton.gameObject.SetActive(true);
            _favColor.a = SMALL_ALPHA;
            favImage.color = _favColor;
        }

        // Rebuilds the layout first so that GetCellHeight measures the final size.
        LayoutRebuilder.ForceRebuildLayoutImmediate(transform.GetComponent<RectTransform>());
        GetCellHeight();
    }
}
