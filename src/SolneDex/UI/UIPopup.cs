using System.Collections;
using UnityEngine;

namespace SolneDex.UI
{
    /// <summary>
    /// A popup as UIManager shows and hides it. With m_autoHideDelay above zero it hides itself
    /// that long after its in-animation ends.
    /// </summary>
    public class UIPopup : MonoBehaviour
    {
        public UIPopupNameType m_type;
        public InOut.UIInOutAnimation m_mainAnimation;
        public bool m_hideOnBackKey = true;
        public float m_autoHideDelay;

        private void Awake()
        {
            m_mainAnimation.GetAnimationSet(InOut.UIAnimationType.In).m_onAnimtionCompleteEvent.AddListener(OnInAnimationComplete);
        }

        private void OnInAnimationComplete(InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            if (m_autoHideDelay > 0f)
            {
                StartCoroutine(HideLater());
            }
        }

        private IEnumerator HideLater()
        {
            yield return new WaitForSeconds(m_autoHideDelay);
            UIManager.Instance.HidePopup(this);
        }
    }
}
