// Stand-in for UnityEngine.UI.ScrollRect: the normalized scroll position moves the content inside the view.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour
    {
        [field: SerializeField]
        public RectTransform content { get; set; }

        // As in Unity: 0 puts the content's bottom edge on the view's, 1 its top edge on the view's.
        public float verticalNormalizedPosition
        {
            get
            {
                float viewMin, contentMin, hidden;
                Measure(out viewMin, out contentMin, out hidden);
                if (hidden <= 0f)
                {
                    return viewMin > contentMin ? 1f : 0f;
                }
                return (viewMin - contentMin) / hidden;
            }
            set
            {
                float viewMin, contentMin, hidden;
                Measure(out viewMin, out contentMin, out hidden);
                float offset = viewMin - value * hidden - contentMin;
                content.position = content.position + transform.TransformVector(new Vector3(0f, offset, 0f));
            }
        }

        private void Measure(out float viewMin, out float contentMin, out float hidden)
        {
            Rect view = ((RectTransform)transform).rect;
            Rect rect = content.rect;
            contentMin = transform.InverseTransformPoint(content.TransformPoint(rect.min)).y;
            float contentMax = transform.InverseTransformPoint(content.TransformPoint(rect.max)).y;
            viewMin = view.yMin;
            hidden = contentMax - contentMin - view.height;
        }
    }
}
