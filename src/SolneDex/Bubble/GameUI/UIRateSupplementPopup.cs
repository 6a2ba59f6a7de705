using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>The offer to rate the game for more bubbles: Rate raises m_onButtonRateClickEvent (No thanks closes the popup).</summary>
    public class UIRateSupplementPopup : MonoBehaviour
    {
        [SerializeField]
        private Button m_buttonRate;

        public event Action m_onButtonRateClickEvent;

        private void Awake()
        {
            m_buttonRate.onClick.AddListener(OnButtonRateClick);
        }

        private void OnButtonRateClick()
        {
            if (m_onButtonRateClickEvent != null)
            {
                m_onButtonRateClickEvent();
            }
        }

        private void OnDisable()
        {
            m_onButtonRateClickEvent = null;
        }
    }
}
