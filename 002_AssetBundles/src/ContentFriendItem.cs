/*
 * Fills one friend-list row from lobby data, then checks the row's world y position against a band
 * passed to SetContent on every frame after a short warm-up, and shows or hides its inner
 * container to match. SetContent stores that band and measures the shared cell height, so it must
 * run before the visibility checks mean anything.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class ContentFriendItem : MonoBehaviour
{
    public Button showFriendRequestOptionsButton;
    public Button openCustomProfileButton;

    [SerializeField] private Image profileImage;

    [SerializeField] private TextMeshProUGUI nameText;

    [SerializeField] private GameObject matchImage;
    [SerializeField] private TextMeshProUGUI matchText;

    [SerializeField] private GameObject isFavoriteFriendImage;

    [SerializeField] private TextMeshProUGUI levelText;

    [SerializeField] private Image hallOfFameImage;

    [SerializeField] private Sprite defaultSprite;
    [SerializeField] Sprite hallOfFameSprite;

    [HideInInspector] public bool isFavoriteFriend;
    [HideInInspector] public int friendMatch;

    [SerializeField] GameObject containerToHide;
    [HideInInspector] public bool isVisible;

    private Vector2 visibleWorldArea;
    /// <summary>
    /// Static, so the first row that runs InitCellHeight sets the height every row uses. Zero means
    /// it has not been measured yet.
    /// </summary>
    private static float cellHeight = default;

    private int cachedVisibilityFrame;

    public void SetContent(LobbyData storage, LobbyData data, Vector2 worldPosY)
    {
        isFavoriteFriend = storage.DropChanceTable.IsFavorite(data);
        // Only switches the favorite mark on. A row that is not a favorite keeps whatever state
        // the mark already had.
        if (isFavoriteFriend)
        {
            isFavoriteFriendImage.SetActive(true);
        }

        matchText.SetText(data.Compatibility + "%", true);

        profileImage.sprite = AssetsManager.Instance.profileDataAsset.FindThemeSpriteByAnthologyIndex(data.GetDecodedAvatarIcon());

        string playerName = "ERR_USER_NAME_0";

        // An empty nickname shows the localized short name title in angle brackets instead.
        if (data.Nickname.Length == 0)
        {
            playerName = $"<{LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort")}>";
        }
        else
        {
            playerName = data.Nickname;
        }

        nameText.GetComponent<ContentFlexibleText>().SetText(nameText, playerName, isFavoriteFriend, false);

        // The level is shown one higher than the stored value, so a stored 0 displays as 1.
        int level = data.Level + 1;
        levelText.text = $"{LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenamelevellong")} {level}";
        LayoutRebuilder.ForceRebuildLayoutImmediate(levelText.GetComponent<RectTransform>());

        if (data.HasSocialBadge())
        {
            hallOfFameImage.sprite = hallOfFameSprite;
        }
        else
        {
            hallOfFameImage.sprite = defaultSprite;
        }

        this.visibleWorldArea = worldPosY;
        InitCellHeight();
    }

    public void UpdateContent(bool stateMaybe)
    {
        isFavoriteFriendImage.SetActive(stateMaybe);
        nameText.GetComponent<ContentFlexibleText>().ResizeTextRect(stateMaybe);
    }

    private void InitCellHeight()
    {
        if (cellHeight != 0f)
        {
            return;
        }

        var bottomRight = new Vector3[4];
        // GetWorldCorners fills the corners in the order bottom-left, top-left, top-right,
        // bottom-right, so index 1 minus index 0 gives the row's world height.
        GetComponent<RectTransform>().GetWorldCorners(bottomRight);
        Vector3 topLeft = bottomRight[0];
        cellHeight = bottomRight[1].y - topLeft.y;
    }

    private void Update()
    {
        if (cachedVisibilityFrame == 0)
        {
            cachedVisibilityFrame = Time.frameCount;
        }

        // Skips checks until four frames after the first Update. If that ran on frame 100, checks
        // start on frame 104.
        if (Time.frameCount - cachedVisibilityFrame < 4)
        {
            return;
        }

        isVisible = IsInVisibleArea();
        containerToHide.SetActive(isVisible);
    }

    private bool IsInVisibleArea()
    {
        float borderMinY = visibleWorldArea.x;
        float borderMaxY = visibleWorldArea.y;

        // Both tests must pass. With a y position of 10 and a cellHeight of 2, x must exceed 8 and
        // y must be below 12.
        var isBottomBoundInRange = transform.position.y - cellHeight < borderMinY;
        var isTopBoundInRange = transform.position.y + cellHeight > borderMaxY;

        return isBottomBoundInRange && isTopBoundInRange;
    }
}
