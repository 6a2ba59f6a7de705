using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.LevelSceneNS.Map
{
    /// <summary>Scrolls the map up and down; m_viewBounds is the visible part in the map's units.</summary>
    public class MapScroller : ScrollRect
    {
        public MapContent m_mapContent;

        public Bounds m_viewBounds
        {
            get
            {
                Rect view = ((RectTransform)transform).rect;
                return new Bounds(view.center, view.size);
            }
        }
    }
}
