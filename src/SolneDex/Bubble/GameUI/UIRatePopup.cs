/*
 * Forwards the Rate button's click to m_onButtonFreeClickEvent. The event is cleared whenever the
 * popup is disabled, so a caller subscribes again each time it shows the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>"Having fun?": Rate raises m_onButtonFreeClickEvent (Later closes the popup).</summary>
    public class UIRatePopup : MonoBehaviour
    {
        [SerializeField]
        private Button m_buttonRate;

        public event Action m_onButtonFreeClickEvent;

        private void Awake()
        {
            m_buttonRate.onClick.AddListener(OnButtonRateClick);
        }

        private void OnButtonRateClick()
        {
            // The event is null when nothing has subscribed since the last disable, and then the
            // click does nothing.
            if (m_onButtonFreeClickEvent != null)
            {
                m_onButtonFreeClickEvent();
            }
        }

        private void OnDisable()
        {
            m_onButtonFreeClickEvent = null;
        }
    }
}
