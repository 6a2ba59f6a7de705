/*
 * StartFountain runs one coroutine, which loops while the shooter's queue count is above zero.
 * Each pass takes a bubble from the queue or an ammo slot, puts it at the turret, starts its fall
 * with OnBubbleHang, gives it a random velocity, updates the count label and waits m_interval.
 * IsRunning is cleared when the count reaches zero.
 */
using System.Collections;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>At a win, fires the shooter's leftover bubbles up from the turret, one by one, to fall into the buckets for points.</summary>
    public class BubbleFountain : MonoBehaviour
    {
        public float m_interval = 0.1f;
        /// <summary>
        /// x and y are the minimum and maximum given to Random.Range: by default the speed is -1.5
        /// to 1.5 sideways and 6 to 8 upward.
        /// </summary>
        public Vector2 m_speedX = new Vector2(-1.5f, 1.5f);
        public Vector2 m_speedY = new Vector2(6f, 8f);

        public bool IsRunning { get; private set; }

        public void StartFountain()
        {
            // A call made while the fountain runs is ignored, so two loops never draw from one
            // shooter.
            if (!IsRunning)
            {
                IsRunning = true;
                StartCoroutine(Fountain());
            }
        }

        private IEnumerator Fountain()
        {
            var shooter = this.FindObjectOfTypeInCache<BubbleShooterManager>();
            while (shooter.GetBubbleQueueCount() > 0)
            {
                var bubble = shooter.InstanceTopAmmoInQueue();
                if (bubble == null)
                {
                    // When the queue gives no instance, the bubble is taken from the Second slot
                    // if that slot holds one, and otherwise from the First slot.
                    var slot = shooter.GetBubbleAmmoSlot(shooter.GetBubbleAmmoSlot(BubbleSlotName.Second).m_bubble != null ? BubbleSlotName.Second : BubbleSlotName.First);
                    bubble = slot.ConsumeAmmo();
                }
                bubble.m_bubbleGraphic.m_cachedTr.position = shooter.m_bubbleTurret.transform.position;
                bubble.OnBubbleHang();
                bubble.m_bubbleGraphic.m_rigidbody2D.velocity = new Vector2(Random.Range(m_speedX.x, m_speedX.y), Random.Range(m_speedY.x, m_speedY.y));
                shooter.UpdateQueueCountLabel();
                yield return new WaitForSeconds(m_interval);
            }
            IsRunning = false;
        }
    }
}
