/*
 * Shows the gift box with DOTween and forwards taps on its button to m_onGiftboxClickedEvent.
 * PlayInitAnim activates the box and scales it up from zero. PlayOpenAnim shuts the button off,
 * shrinks the box to nothing and then runs its callback.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.GameUI
{
    /// <summary>The gift box: a tap on it is reported until it has been opened; an empty box cannot be tapped.</summary>
    public class UIGiftboxAnimControler : MonoBehaviour
    {
        [SerializeField]
        private Button m_giftButton;
        [SerializeField]
        private GameObject m_firstTimeHint;
        [SerializeField]
        private float m_openDuration = 0.5f;

        public event Action m_onGiftboxClickedEvent;

        private void Awake()
        {
            m_giftButton.onClick.AddListener(OnGiftClick);
        }

        public void PlayInitAnim(bool isEmpty, bool isFirstTime)
        {
            gameObject.SetActive(true);
            // The button's interactable flag doubles as the "can still be opened" state, which
            // OnGiftClick checks again.
            m_giftButton.interactable = !isEmpty;
            m_firstTimeHint.SetActive(isFirstTime);
            transform.localScale = Vector3.zero;
            transform.DOScale(1f, 0.3f);
        }

        public void PlayOpenAnim(Action onOpened)
        {
            m_giftButton.interactable = false;
            m_firstTimeHint.SetActive(false);
            // Kills the pop-in tween, which may still be running, so it cannot keep scaling up
            // against the shrink.
            transform.DOKill();
            transform.DOScale(0f, m_openDuration).OnComplete(() =>
            {
                if (onOpened != null)
                {
                    onOpened();
                }
            });
        }

        private void OnGiftClick()
        {
            // After PlayOpenAnim has cleared interactable, a tap raises nothing; with no
            // subscriber it is dropped too.
            if (m_giftButton.interactable && m_onGiftboxClickedEvent != null)
            {
                m_onGiftboxClickedEvent();
            }
        }
    }
}
