using UnityEngine;

namespace SolneDex.Bubble.LevelSceneNS.Map
{
    /// <summary>The scrolled map that holds the level items and the character; m_mapHeight is its height in its own units.</summary>
    public class MapContent : MonoBehaviour
    {
        public Transform m_cacheTr;

        void Awake()
        {
            m_cacheTr = transform;
        }

        public float m_mapHeight
        {
            get { return ((RectTransform)m_cacheTr).rect.height; }
            set { RectTransform rt = (RectTransform)m_cacheTr; rt.sizeDelta = new Vector2(rt.sizeDelta.x, value); }
        }
    }
}
