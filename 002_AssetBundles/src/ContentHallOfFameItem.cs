/*
 * Fills one hall-of-fame row from a LobbyData profile, then shows or hides the row's content
 * container each frame based on its world Y position. SetContent must run first: it stores the
 * visibility range and triggers the row-height measurement, which all rows share through a static
 * field.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;


public class ContentHallOfFameItem : MonoBehaviour
{
    [SerializeField] Image profileImage = null;
    [SerializeField] GameObject isFriendProfileImage = null;
    [SerializeField] public Button profileButton = null;
    [SerializeField] TextMeshProUGUI ourProfileText = null;
    [SerializeField] TextMeshProUGUI orderIndexText = null;
    [SerializeField] TextMeshProUGUI nameText = null;
    [SerializeField] TextMeshProUGUI levelText = null;
    [SerializeField] TextMeshProUGUI credoText = null;
    [SerializeField] GameObject containerToHide = null;
    Vector2 visibilityYMinMax;
    static float size;

    public void SetContent(int orderIndex, LobbyData profileData, Vector2 visibilityYMinMax, bool isMyFriend)
    {
        // Rows 0 to 4 start shown; after a few frames Update replaces this with the range test.
        if (orderIndex < 5) //very top
        {
            containerToHide.SetActive(true);
        }
        // The player's own row gets the label and loses its profile button.
        if (Account.Current.CurrentSession.IsSameIdentifier(profileData))
        {
            ourProfileText.gameObject.SetActive(true);
            profileButton.gameObject.SetActive(false);
        }
        orderIndexText.text = orderIndex.ToString();
        profileImage.sprite = AssetsManager.Instance.profileDataAsset.FindThemeSpriteByAnthologyIndex(profileData.GetDecodedAvatarIcon());
        if (isMyFriend)
            isFriendProfileImage.SetActive(true);

        string nameToShow = "";
        // An empty nickname becomes a localized placeholder in angle brackets.
        if (profileData.Nickname.Length == 0)
            nameToShow = "<" + LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenametitleshort") + ">";
        else
            nameToShow = profileData.Nickname;

        nameText.GetComponent<ContentFlexibleText>().SetText(nameText, nameToShow, isMyFriend, true);
        LayoutRebuilder.ForceRebuildLayoutImmediate(nameText.GetComponent<RectTransform>());
        // The stored level is zero-based, so a stored 0 shows as level 1.
        int level = profileData.Level + 1;
        levelText.text = LocalizedTextProvider.Default.GetDecodedTextByKeySelected("profilenamelevellong") + " " + level;
        LayoutRebuilder.ForceRebuildLayoutImmediate(levelText.GetComponent<RectTransform>());

        // A bio of three or fewer characters is replaced by DecodedSetting.
        if (profileData.Bio.Length > 3)
            credoText.SetText(profileData.Bio, true);
        else
            credoText.SetText(profileData.DecodedSetting, true);

        this.visibilityYMinMax = visibilityYMinMax;
        CalculateSize();
    }

    void CalculateSize()
    {
        // Because size is static, the first row measured sets it for every row; a zero result is
        // measured again on the next call.
        if (size != 0f)
            return;

        Vector3[] corners = new Vector3[4];
        RectTransform rt = (RectTransform)transform;
        rt.GetWorldCorners(corners);

        Vector3 bottomLeft = corners[0];
        size = corners[1].y - bottomLeft.y;
    }

    int skipUpdateFrameIndex = 0;
    void Update()
    {
        // The first Update records its frame; that frame and the next three are skipped.
        if (skipUpdateFrameIndex == 0)
            skipUpdateFrameIndex = Time.frameCount;

        if (Time.frameCount - skipUpdateFrameIndex < 4)
            return;

        bool show = IsYInVisibleRange();
        containerToHide.SetActive(show);
    }

    bool IsYInVisibleRange()
    {
        float minY = visibilityYMinMax.x;
        float maxY = visibilityYMinMax.y;

        // The row's world Y is padded by size on each side, and the row counts as visible only
        // when both tests hold.
        bool isMinY = (transform.position.y - size) < minY;
        bool isMaxY = (transform.position.y + size) > maxY;
        return isMinY && isMaxY;
    }
}
