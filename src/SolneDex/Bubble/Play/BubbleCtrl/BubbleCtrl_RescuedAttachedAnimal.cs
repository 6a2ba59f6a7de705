/*
 * When a bubble carrying the AttachedAnimal attribute is removed by another bubble, its animal is
 * taken off, the game target is credited once, and a new attached-animal entity is spawned under
 * the hang root at the bubble's world position.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    public class BubbleCtrl_RescuedAttachedAnimal : MonoBehaviour
    {
        private BubbleController m_bubbleCtrl;
        public float m_moveSpeed = 10.0f;

        void Start()
        {
            m_bubbleCtrl = GetComponent<BubbleController>();
            m_bubbleCtrl.m_onRemovedByOtherEvent += OnAnimalRescued;
        }

        bool OnAnimalRescued(BubbleEntity bubble, BubbleType.Type otherBubbleType, float uiDelay)
        {
            if (bubble.HasAttr(BubbleAttrFlagType.AttachedAnimal))
            {
                bubble.m_bubbleCtrl.RemoveAttachedAnimal(bubble);
                var gameTarget = this.FindObjectOfTypeInCache<BaseGameTarget>();
                gameTarget.OnCollectTarget();
                var newAnimal = m_bubbleCtrl.m_bubbleFactory.m_attachedAnimalEntityPrefab.SpawnEntity<AttachedAnimalEntity>();
                // Passing false keeps the local transform, so the world position is set explicitly
                // on the next line.
                newAnimal.m_cachedTr.SetParent(this.FindObjectOfTypeInCache<GameEnv>().m_hangRootTr, false);
                newAnimal.m_cachedTr.position = bubble.GetRootTransform().position; 
            }
            // Returns false in both cases, including after an animal was collected.
            return false;
        }
    }
}
