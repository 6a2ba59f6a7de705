/*
 * Shows a value from zero to a maximum as an x-scaled fill and as text.
 */
using TMPro;
using UnityEngine;

namespace SolneDex.Bubble.Widget
{
    /// <summary>A bar filled to ProgressValue out of its maximum, with the value written beside it.</summary>
    public class UINormalProgressBar : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_fill;
        [SerializeField]
        private TextMeshProUGUI m_valueText;

        private float m_max = 1f;
        private float m_value;

        public void setupMax(float max)
        {
            // A floor of 1 keeps the fill's divisor above zero.
            m_max = Mathf.Max(max, 1f);
            // Sets the bar to max itself, clamped: setupMax(0.5) leaves the maximum 1 and the bar
            // half full.
            ProgressValue = max;
        }

        public float ProgressValue
        {
            get { return m_value; }
            set
            {
                m_value = Mathf.Clamp(value, 0f, m_max);
                m_fill.localScale = new Vector3(m_value / m_max, 1f, 1f);
                m_valueText.text = m_value.ToString();
            }
        }
    }
}
