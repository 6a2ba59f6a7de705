using System.IO;
using SolneDex.Bubble;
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

    /// <summary>
    /// Hex to the level file's cell: x from the left, y the row from the top (y = -hexY); odd rows
    /// sit half a cell to the right.
    /// </summary>
    public static void HexPointToOffsetPoint(int hexX, int hexY, out int x, out int y)
    {
        y = -hexY;
        x = hexX + (y - (y & 1)) / 2;
    }

    public static HexPoint OffsetPointToHexPoint(int x, int y)
    {
        return new HexPoint(x - (y - (y & 1)) / 2, -y);
    }

    /// <summary>Puts go and everything under it on the layer.</summary>
    public static void SetGameObjectLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
        {
            SetGameObjectLayer(child.gameObject, layer);
        }
    }

    public static void SetLocalZ(this Transform tr, float z)
    {
        var pos = tr.localPosition;
        pos.z = z;
        tr.localPosition = pos;
    }

    /// <summary>A file shipped under StreamingAssets/folder, as a URL WWW can read.</summary>
    public static string GetStreamAssetFullPath(string folder, string fileName)
    {
        return "file://" + Path.Combine(Application.streamingAssetsPath, folder, fileName);
    }

    /// <summary>Outlines the rect in the editor's scene view; nothing is drawn without the editor.</summary>
    public static void DrawGizmosRect(Rect rect)
    {
    }
}
