/*
 * Countdown popup with a free button. Each enable restarts a countdown of m_delayTime seconds
 * shown on the progress bar, and reaching zero hides the FreeVideoSupplement popup. Clicking the
 * button stops the countdown and raises m_onButtonFreeClickEvent. Every disable clears that
 * event's subscribers, so they must subscribe again each time the popup is shown.
 */
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Widget;
using SolneDex.UI;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    public class UIFreeVideoPopup : MonoBehaviour
    {
        [SerializeField]
        private Button m_buttonFree;
        public UINormalProgressBar m_processBar;

        [SerializeField]
        private int m_delayTime = 10;

        private float m_totalTime;
        private bool m_isCountingDown;

        // Use this for initialization
        private void Start()
        {
            m_buttonFree.onClick.AddListener(OnButtonFreeClick);
            m_processBar.setupMax(m_delayTime);
            Init();
        }

        public event Action m_onButtonFreeClickEvent;

        private void OnEnable()
        {
            Init();
        }

        private void Init()
        {
            m_totalTime = m_delayTime;
            m_isCountingDown = true;
        }

        private void OnButtonFreeClick()
        {
            m_isCountingDown = false;
            m_totalTime = m_delayTime;
            Singleton<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);
            if (m_onButtonFreeClickEvent != null)
            {
                m_onButtonFreeClickEvent();
            }
        }

        private void Update()
        {
            if (!m_isCountingDown)
                return;

            // Unscaled time lets the countdown run while Time.timeScale is zero.
            m_totalTime -= Time.unscaledDeltaTime;
            // The bar shows whole seconds left, floored at zero. With 10 seconds, 7.5 seconds
            // remaining displays as 7.
            m_processBar.ProgressValue = Mathf.Max((int)m_totalTime, 0);
            if (m_totalTime <= 0)
            {
                m_isCountingDown = false;
                m_totalTime = m_delayTime;
                UIManager.Instance.HidePopup(UIPopupNameType.FreeVideoSupplement);
            }
        }

        private void OnDisable()
        {
            m_onButtonFreeClickEvent = null;
        }
    }
}
