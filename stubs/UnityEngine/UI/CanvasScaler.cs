// Stand-in for UnityEngine.UI.CanvasScaler in "scale with screen size" mode, matching the width.
namespace UnityEngine.UI
{
    public class CanvasScaler : MonoBehaviour
    {
        [SerializeField]
        private Vector2 m_referenceResolution = new Vector2(800f, 600f);

        public Vector2 referenceResolution
        {
            get { return m_referenceResolution; }
            set { m_referenceResolution = value; Apply(); }
        }

        private void Update()
        {
            Apply();
        }

        private void Apply()
        {
            var rt = transform as RectTransform;
            if (rt != null && Screen.width > 0)
            {
                float scale = Screen.width / m_referenceResolution.x;
                // Sizes the rect, e.g. 800x1422.2 for 720x1280; Unity sets a scale factor instead.
                rt.sizeDelta = new Vector2(Screen.width / scale, Screen.height / scale);
            }
        }
    }
}
