using UnityEngine;

public static class GameUtil
{
    /// <summary>
    /// The outermost Canvas above tr (tr's own included); null when there is none.
    /// </summary>
    public static Canvas GetRootCanvas(Transform tr)
    {
        Canvas root = null;
        for (; tr != null; tr = tr.parent)
        {
            Canvas canvas = tr.GetComponent<Canvas>();
            if (canvas != null)
            {
                root = canvas;
            }
        }
        return root;
    }

    /// <summary>
    /// A world rect in screen pixels; without a camera (an overlay canvas) world units are pixels.
    /// </summary>
    public static Rect GetScreenRect(Rect worldRect, Camera camera)
    {
        if (camera == null)
        {
            return worldRect;
        }
        Vector2 min = camera.WorldToScreenPoint(worldRect.min);
        Vector2 max = camera.WorldToScreenPoint(worldRect.max);
        return new Rect(min, max - min);
    }
}
