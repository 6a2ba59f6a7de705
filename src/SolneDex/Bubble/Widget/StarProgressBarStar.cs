using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.Widget
{
    /// <summary>A star on the progress bar: reached while the bar's value is at its value or above; its image lit or out.</summary>
    public class StarProgressBarStar : MonoBehaviour
    {
        public Image m_starImage;
        public float m_value;

        public bool m_isReached { get; private set; }

        public void SetReached(bool reached)
        {
            m_isReached = reached;
        }

        public void SetStarImageOn(bool on)
        {
            m_starImage.enabled = on;
        }
    }
}
