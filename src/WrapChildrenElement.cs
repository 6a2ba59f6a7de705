/*
 * Layout element that reports its minimum and preferred size as the span covered by its
 * RectTransform children. Each child's extent comes from its anchoredPosition, size and pivot, so
 * parent layout groups size this object to wrap its children. Children that are not RectTransforms
 * are skipped.
 */
using UnityEngine.UI;
using UnityEngine;

public class WrapChildrenElement : LayoutElement
{
    public override void CalculateLayoutInputHorizontal()
    {
        float min_x = float.MaxValue;
        float max_x = float.MinValue;

        foreach (Transform child in transform)
        {
            RectTransform rectTransform = child as RectTransform;
            if (rectTransform == null)
                continue;
                        
            // For example, anchoredPosition.x 10, width 100 and pivot 0.5 give edges at -40 and
            // 60. A second child covering 50 to 150 widens the span to -40..150, a width of 190.
            float cur_min_x = rectTransform.anchoredPosition.x - rectTransform.rect.size.x * rectTransform.pivot.x;
            float cur_max_x = cur_min_x + rectTransform.rect.size.x;
            
            if (min_x > cur_min_x)
                min_x = cur_min_x;
            
            if (max_x < cur_max_x)
                max_x = cur_max_x;
        }

        minWidth = preferredWidth = max_x - min_x;
    }

    public override void CalculateLayoutInputVertical()
    {
        // Same bounding computation on the y axis, using pivot.y and height.
        float min_y = float.MaxValue;
        float max_y = float.MinValue;

        foreach (Transform child in transform)
        {
            RectTransform rectTransform = child as RectTransform;
            if (rectTransform == null)
                continue;
                        
            float cur_min_y = rectTransform.anchoredPosition.y - rectTransform.rect.size.y * rectTransform.pivot.y;
            float cur_max_y = cur_min_y + rectTransform.rect.size.y;
            
            if (min_y > cur_min_y)
                min_y = cur_min_y;
            
            if (max_y < cur_max_y)
                max_y = cur_max_y;
        }

        this.minHeight = this.preferredHeight = max_y - min_y;
    }
}
