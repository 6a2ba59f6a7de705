// Stand-in for UnityEngine.UI's LayoutElement, AspectRatioFitter and LayoutRebuilder: sizes computed when a layout is rebuilt.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class LayoutElement : MonoBehaviour
    {
        [field: SerializeField]
        public virtual float minWidth { get; set; } = -1f;

        [field: SerializeField]
        public virtual float preferredWidth { get; set; } = -1f;

        [field: SerializeField]
        public virtual float minHeight { get; set; } = -1f;

        [field: SerializeField]
        public virtual float preferredHeight { get; set; } = -1f;

        // A plain LayoutElement holds values set from outside, so it has nothing to calculate.
        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }
    }

    public class AspectRatioFitter : MonoBehaviour
    {
        /// <summary>
        /// Has three of Unity's five modes; FitInParent and EnvelopeParent are missing.
        /// </summary>
        public enum AspectMode
        {
            None,
            WidthControlsHeight,
            HeightControlsWidth
        }

        [SerializeField]
        private AspectMode m_aspectMode;

        [SerializeField]
        private float m_aspectRatio = 1f;

        public AspectMode aspectMode
        {
            get { return m_aspectMode; }
            set { m_aspectMode = value; Apply(); }
        }

        public float aspectRatio
        {
            get { return m_aspectRatio; }
            set { m_aspectRatio = value; Apply(); }
        }

        internal void Apply()
        {
            var rt = transform as RectTransform;
            if (rt == null)
            {
                return;
            }
            // Changing sizeDelta by the missing amount resizes the rect whatever its anchors are.
            Vector2 size = rt.rect.size;
            Vector2 delta = rt.sizeDelta;
            if (m_aspectMode == AspectMode.WidthControlsHeight)
            {
                delta.y += size.x / m_aspectRatio - size.y;
            }
            else if (m_aspectMode == AspectMode.HeightControlsWidth)
            {
                delta.x += size.y * m_aspectRatio - size.x;
            }
            rt.sizeDelta = delta;
        }
    }

    public static class LayoutRebuilder
    {
        private static readonly HashSet<RectTransform> s_marked = new HashSet<RectTransform>();

        static LayoutRebuilder()
        {
            EngineHost.Updating += RebuildMarked;
            EngineHost.Clearing += s_marked.Clear;
        }

        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            // The given rect itself is rebuilt on the next EngineHost update; Unity first climbs
            // to the outermost parent with a layout group.
            s_marked.Add(rect);
        }

        /// <summary>
        /// Runs only LayoutElement inputs and AspectRatioFitter; Unity also sets sizes through
        /// layout groups and other layout controllers.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            // Children are calculated before their parents, as Unity does.
            var elements = layoutRoot.GetComponentsInChildren<LayoutElement>();
            for (int i = elements.Length - 1; i >= 0; --i)
            {
                elements[i].CalculateLayoutInputHorizontal();
            }
            for (int i = elements.Length - 1; i >= 0; --i)
            {
                elements[i].CalculateLayoutInputVertical();
            }
            foreach (var fitter in layoutRoot.GetComponentsInChildren<AspectRatioFitter>())
            {
                fitter.Apply();
            }
        }

        private static void RebuildMarked()
        {
            var marked = new List<RectTransform>(s_marked);
            s_marked.Clear();
            foreach (var rect in marked)
            {
                if (rect != null)
                {
                    ForceRebuildLayoutImmediate(rect);
                }
            }
        }
    }
}
