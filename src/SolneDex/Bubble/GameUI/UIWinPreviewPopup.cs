/*
 * Relays the UIPopup's In-animation completion to the subscribers of m_onInAnimCompleted. All
 * subscribers are dropped when the object is disabled, so callers must subscribe again each time
 * the popup is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using System;


namespace SolneDex.Bubble.GameUI
{
    public class UIWinPreviewPopup : MonoBehaviour
    {
        public event Action m_onInAnimCompleted = null;

        void Awake()
        {
            var uiPopup = GetComponent<UI.UIPopup>();
            uiPopup.m_mainAnimation.GetAnimationSet(SolneDex.UI.InOut.UIAnimationType.In).m_onAnimtionCompleteEvent.AddListener(OnInAnimationComplete);
        }

        void OnInAnimationComplete(SolneDex.UI.InOut.UIInOutAnimation.InOutAnimationSetInfo animSet, bool instant)
        {
            if (m_onInAnimCompleted!=null)
                m_onInAnimCompleted.Invoke();
        }

        void OnDisable()
        {
            m_onInAnimCompleted = null;
        }
    }
}
