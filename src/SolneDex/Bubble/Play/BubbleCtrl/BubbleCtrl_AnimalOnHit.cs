/*
 * Raises the animal-rescued event when a bubble carrying an animal is hit. A fire bubble rescues
 * any animal-type bubble or any bubble with an attached animal. With other shots, only an empty
 * bubble with an attached animal counts.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    public class BubbleCtrl_AnimalOnHit : MonoBehaviour
    {
        private BubbleController m_bubbleCtrl;

        void Start()
        {
            m_bubbleCtrl = GetComponent<BubbleController>();
            m_bubbleCtrl.m_onHitByPlayerBubbleEvent += OnHitByPlayerBubble;
        }

        /// <summary>
        /// Unlike the other hit handlers, this one checks neither m_isAlive nor the hit count.
        /// </summary>
        void OnHitByPlayerBubble(BubbleEntity bubble, BubbleEntity targetBubble)
        {
            if(targetBubble.m_bubbleType == BubbleType.Type.FireBubble)
            {
                if(bubble.m_bubbleType.IsAnimalType() || bubble.HasAttr(BubbleAttrFlagType.AttachedAnimal))
                {
                    m_bubbleCtrl.TriggerAnimalRescuedEvent(bubble);
                }
            }else if(bubble.m_bubbleType == BubbleType.Type.EmptyBubble) {
                if(bubble.HasAttr(BubbleAttrFlagType.AttachedAnimal))
                {
                    m_bubbleCtrl.TriggerAnimalRescuedEvent(bubble);
                }
            }
        }
    }
}
