/*
 * Lays out the thumbnail items under a panel, basing the column count and cell size on the main
 * camera's aspect ratio. UpdateGrid reads the aspect first. ApplyGridLayout then configures the
 * panel's GridLayoutGroup, rescales item icons on narrow screens and stores the grid height that
 * GetGridHeight returns.
 */
using UnityEngine;
using UnityEngine.UI;

public class GridController : MonoBehaviour
{
    [HideInInspector] public StoryFilter filter = default; // filter
    public RectTransform filteredItemsPanel = default; // filteredItemsPanel
    public int sideGridSpaceX = default; // sideGridSpaceX
    public float spacingGridX = default;
    public float spacingGridY = default;
    private float aspectRatio = default;
    /// <summary>
    /// Only reassigned when the aspect is at least minAspect, so narrower screens keep the previous
    /// value, which starts at 2.
    /// </summary>
    private int columnCount = 2;
    private readonly float minAspect = 0.74f;
    private readonly float maxAspect = 1.5f;
    private float gridHeight = default;

public
        void UpdateGrid()
        { aspectRatio= Camera.main.aspect;ApplyGridLayout();}

        void ApplyGridLayout()
        { var gridLayout = filteredItemsPanel.GetComponent<GridLayoutGroup>(); 
            gridLayout.spacing = new Vector2(spacingGridX, spacingGridY);

            // 计算列数…
            if (aspectRatio >= minAspect)
            {
                float clampedAspect = Mathf.Clamp(aspectRatio, minAspect, maxAspect);
                // For example, aspect 1.12 gives a fraction of 0.5, so 4.5 columns, truncated to
                // 4; six columns need an aspect of 1.5 or more.
                float fractionalColumns = Mathf.Lerp(3f, 6f, (clampedAspect - minAspect) / (maxAspect - minAspect));
                columnCount = (int)fractionalColumns;
            }

            // 宽度计算…
            float totalW = filteredItemsPanel.rect.width - 2 * sideGridSpaceX;
            float totalSpacing = (columnCount - 1) * spacingGridX;
            float cellW = (totalW - totalSpacing) / columnCount;
            float imageW = 100.48667f;
            float imageH = 0.7177261f;
            // Cell height follows cell width; both are truncated to whole units when assigned.
            float cellH = cellW / imageH + imageW;
            gridLayout.cellSize = new Vector2((int)cellW, (int)cellH);

            // 如果要缩放 Image/TagIcon/RatingIcon：只在短边时做一次缩放即可
            float cutoff = 0.5625f; // 当想要缩放图标时
            // Below 0.5625 the aspect is also below minAspect, so the column count was not
            // recomputed above.
            if (aspectRatio < cutoff)
            {
                for (int i = 0; i < filteredItemsPanel.childCount; i++)
                {
                    var item = filteredItemsPanel.GetChild(i).GetComponent<ThumbnailItem>();
                    ScaleItemIcons(item, cellW);
                }
            }

            // 最后算高度
            int rows = Mathf.CeilToInt((float)filteredItemsPanel.childCount / columnCount);
            gridHeight = rows * cellH + gridLayout.padding.bottom
                                 + gridLayout.spacing.y * (rows - 1);}
        void ScaleItemIcons(ThumbnailItem item, float cellW)
        {
            float baseItemWidth = 373f; // 预制件实际的基准宽度
            // For example, cellW 186.5 gives a ratio of 0.5.
            float scaleRatio = cellW / baseItemWidth;  // 如果想比 base 大一点，就大于 1
            item.logo.rectTransform.localScale *= scaleRatio;
            item.itemTagIcon.rectTransform.localScale *= scaleRatio;
            item.itemRatingIcon.rectTransform.localScale *= scaleRatio;
        }
public
        float GetGridHeight() => gridHeight;
}
