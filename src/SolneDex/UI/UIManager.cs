using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.UI
{
    /// <summary>
    /// The UI root kept across scenes: the UI camera, the container the scenes' UI goes under,
    /// and the popups. Each popup is made once from its prefab (found by its m_type) and reused;
    /// the open ones are kept in the order they were shown, the last on top.
    /// </summary>
    public class UIManager : Singleton<UIManager>
    {
        public Camera m_UICamera;
        public RectTransform m_UIContainerTr;
        public List<UIPopup> m_popupPrefabs = new List<UIPopup>();

        private readonly Dictionary<UIPopupNameType, UIPopup> m_popups = new Dictionary<UIPopupNameType, UIPopup>();
        private readonly List<UIPopup> m_openPopups = new List<UIPopup>();

        public UIPopup ShowPopup(UIPopupNameType type)
        {
            return PushPopup(type, false, false);
        }

        /// <summary>
        /// Shows the popup on top of the open ones (hiding the top one first when hideCurrent).
        /// A popup shown again starts afresh: it is disabled and enabled, so the handlers its last
        /// opening set are dropped by its OnDisable.
        /// </summary>
        public UIPopup PushPopup(UIPopupNameType type, bool hideCurrent, bool instant)
        {
            if (hideCurrent && m_openPopups.Count > 0)
            {
                HidePopup(m_openPopups[m_openPopups.Count - 1], instant);
            }
            UIPopup popup = GetPopup(type);
            m_openPopups.Remove(popup);
            m_openPopups.Add(popup);
            popup.gameObject.SetActive(false);
            popup.gameObject.SetActive(true);
            popup.transform.SetAsLastSibling();
            popup.m_mainAnimation.Play(InOut.UIAnimationType.In, instant, null);
            return popup;
        }

        public void HidePopup(UIPopupNameType type)
        {
            UIPopup popup;
            if (m_popups.TryGetValue(type, out popup))
            {
                HidePopup(popup);
            }
        }

        /// <summary>Plays the out-animation, then disables the popup; a popup not open is left as it is.</summary>
        public void HidePopup(UIPopup popup, bool instant = false)
        {
            if (popup == null || !m_openPopups.Remove(popup))
            {
                return;
            }
            popup.m_mainAnimation.Play(InOut.UIAnimationType.Out, instant, () => popup.gameObject.SetActive(false));
        }

        /// <summary>
        /// The back key goes to the top popup first: it closes unless it must be answered by its
        /// buttons. Returns whether a popup took the key.
        /// </summary>
        public bool BackKeyPressed()
        {
            if (m_openPopups.Count == 0)
            {
                return false;
            }
            UIPopup top = m_openPopups[m_openPopups.Count - 1];
            if (top.m_hideOnBackKey)
            {
                HidePopup(top);
            }
            return true;
        }

        private UIPopup GetPopup(UIPopupNameType type)
        {
            UIPopup popup;
            if (!m_popups.TryGetValue(type, out popup) || popup == null)
            {
                UIPopup prefab = m_popupPrefabs.Find(p => p.m_type == type);
                if (prefab == null)
                {
                    throw new System.ArgumentException("No popup prefab registered for " + type);
                }
                popup = Instantiate(prefab, m_UIContainerTr);
                popup.name = type.ToString();
                m_popups[type] = popup;
            }
            return popup;
        }
    }
}
