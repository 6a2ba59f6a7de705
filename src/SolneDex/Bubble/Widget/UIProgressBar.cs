using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Widget
{
    /// <summary>
    /// A bar filled to ProgressValue out of m_maxValue, with stars on it at their values: a star
    /// is reached while the value is at its value or above, and OnStarStateChangedEvent tells each
    /// change.
    /// </summary>
    public class UIProgressBar : MonoBehaviour
    {
        [SerializeField]
        private RectTransform m_fill;

        public List<StarProgressBarStar> starsList = new List<StarProgressBarStar>();
        public float m_maxValue = 1f;
        private float m_value;

        public event Action<StarProgressBarStar, bool> OnStarStateChangedEvent;

        public float ProgressValue
        {
            get { return m_value; }
            set
            {
                m_value = value;
                RequestUpdate();
            }
        }

        /// <summary>Empties the bar; no star is reached.</summary>
        public void ResetProgress()
        {
            m_value = 0f;
            foreach (var star in starsList)
            {
                star.SetReached(false);
            }
            RequestUpdate();
        }

        public void SetStarValue(int index, float value)
        {
            starsList[index].m_value = value;
        }

        public void RequestUpdate()
        {
            m_fill.localScale = new Vector3(m_maxValue > 0f ? Mathf.Clamp01(m_value / m_maxValue) : 0f, 1f, 1f);
            foreach (var star in starsList)
            {
                bool reached = m_value >= star.m_value;
                if (reached != star.m_isReached)
                {
                    star.SetReached(reached);
                    if (OnStarStateChangedEvent != null)
                    {
                        OnStarStateChangedEvent(star, reached);
                    }
                }
            }
        }

        public int GetNumStarReached()
        {
            return starsList.FindAll(star => star.m_isReached).Count;
        }
    }
}
