/*
 * Shows the hint animation that invites the player to click to swap bubbles, until the player is
 * recorded as having used it.
 */
using DG.Tweening;
using UnityEngine;
using SolneDex.Bubble;

namespace SolneDex.Bubble.Play
{
    public class SwapHintAnim : MonoBehaviour
    {
        [SerializeField] private Animation m_animation = null;

        private void Start()
        {
            ShowHintClickSwapAnim(true);
        }

        /// <summary>
        /// 显示可点击交换气泡提示动画。
        /// </summary>
        public void ShowHintClickSwapAnim(bool isPlay = true)
        {
            var hasUsed = Player.Instance.IsHintClickSwapBubbleUser();
            // Stopping the hint before it was ever used still marks it as used, so it will not be
            // shown again.
            if (hasUsed || !isPlay)
            {
                if (m_animation.isPlaying)
                    m_animation.Stop();
                gameObject.SetActive(false);
                if (!hasUsed)
                    Player.Instance.MarkHintClickSwapBubbleUser();
            }
            else
                m_animation.Play();
        }
    }
}
