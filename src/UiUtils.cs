/*
 * Sets a scroll view's content height to fit its active children in rows of the given column
 * count.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiUtils
{
    /// <summary>
    /// Sets the content's height to hold its active children laid out in that many columns.
    /// </summary>
    public static void ResizeContentOfScrollView(Transform content, int columns)
    {
        GridLayoutGroup grid = content.GetComponent<GridLayoutGroup>();
        RectTransform rect = (RectTransform)content;
        float height = 0f;
        float row = 0f;
        int count = 0;
        for (int i = 0; i < content.childCount; i++)
        {
            RectTransform child = content.GetChild(i) as RectTransform;
            if (child == null || !child.gameObject.activeSelf) continue;
            // Each row is as tall as its tallest child, or a grid cell plus spacing when there is
            // a grid; a partial last row is added after the loop, e.g. 5 children in 2 columns of
            // height 100 give 300.
            row = Mathf.Max(row, grid != null ? grid.cellSize.y + grid.spacing.y : child.sizeDelta.y);
            if (++count % columns == 0)
            {
                height += row;
                row = 0f;
            }
        }
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, height + row);
    }
}
