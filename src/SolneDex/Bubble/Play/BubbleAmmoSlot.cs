using DG.Tweening;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>A place on the shooter for one ammo bubble; busy while a bubble moves into it.</summary>
    public class BubbleAmmoSlot : MonoBehaviour
    {
        public float m_loadTime = 0.15f;

        public BubbleEntity m_bubble { get; private set; }
        public bool IsBusy { get; private set; }

        public void Load(BubbleEntity bubble)
        {
            m_bubble = bubble;
            var tr = bubble.m_bubbleGraphic.m_cachedTr;
            tr.SetParent(transform, true);
            tr.DOKill();
            IsBusy = true;
            tr.DOLocalMove(Vector3.zero, m_loadTime).OnComplete(() => IsBusy = false);
        }

        /// <summary>Takes the bubble out of the slot (null when empty).</summary>
        public BubbleEntity ConsumeAmmo()
        {
            var bubble = m_bubble;
            m_bubble = null;
            IsBusy = false;
            if (bubble != null)
            {
                bubble.m_bubbleGraphic.m_cachedTr.DOKill();
            }
            return bubble;
        }
    }
}
