/*
 * Collects bubbles with one trigger on the manager itself instead of per-bucket collectors. A
 * layer 9 collider with an ICollectable in its parents plays a hit sound, is collected, adds a
 * flat 300 points and spawns a score popup at the collider's position under the hang root. Unlike
 * BubbleCollector, sounds here are not limited to one per frame.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    using Audio;
    public class SimpleBubbleCollectorManager : BaseBubbleCollectorManager
    {
        /// <summary>
        /// Ignores the collector argument, which is why the trigger below can pass null.
        /// </summary>
        public override void OnCollect(BubbleCollector collector, ICollectable collectable)
        {
            collectable.OnCollected();
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.layer != 9)
            {
                return;
            }
            var collectable = other.GetComponentInParent<ICollectable>();
            if (collectable == null)
            {
                Debug.LogError("Collision with hang layer, but it has no EntityBase");
                return;
            }

            Singleton<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Bubble_Hit, null);
            this.OnCollect(null, collectable);

            // The score is fixed at 300 and a new popup is made for every bubble; no popup is
            // reused.
            this.FindObjectOfTypeInCache<BubbleScoreManager>().AddScore(300);
            var gameEnv = this.FindObjectOfTypeInCache<GameEnv>();
            var bubbleFactory = this.FindObjectOfTypeInCache<BubbleFactory>();
            var bubbleScore = bubbleFactory.CreateEntity<BucketScoreEntity>(PrefabName.BucketScore);
            bubbleScore.transform.SetParent(gameEnv.m_hangRootTr, false);
            bubbleScore.Score = 300;
            bubbleScore.transform.position = other.transform.position;
            bubbleScore.PlayAnim();
        }
    }
}
