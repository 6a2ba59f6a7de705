/*
 * Popup with cancel and login buttons. Cancel hides the popup, and login only makes both buttons
 * non-interactive.
 */
using SolneDex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    public class UIFacebookLoginPopup : MonoBehaviour
    {
        [SerializeField]
        private Button m_buttonCancel;
        [SerializeField]
        private Button m_buttonLogin;

        // Use this for initialization
        private void Start()
        {
            m_buttonCancel.onClick.AddListener(OnButtonCancelClick);
            m_buttonLogin.onClick.AddListener(OnButtonLoginClick);
        }
       
        private void OnEnable()
        {
            // Enabling both buttons here on each activation undoes the lock set by a login click,
            // so every reopened popup starts with usable buttons.
            m_buttonLogin.interactable = true;
            m_buttonCancel.interactable = true;
        }

        private void OnButtonCancelClick()
        {
            UIManager.Instance.HidePopup(GetComponent<UIPopup>());
        }

        private void OnButtonLoginClick()
        {
            // Both buttons stay locked until the object is disabled and enabled again.
            m_buttonCancel.interactable = false;
            m_buttonLogin.interactable = false;
        }

        public void ResetEvent()
        {
           
        }
    }
}
