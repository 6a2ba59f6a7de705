/*
 * When a neighbouring regular, coloured bubble is removed, a bubble with the Tint attribute takes
 * that neighbour's colour once, drops the attribute and refreshes its UI.
 */
using UnityEngine;
using System;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    public class BubbleCtrl_TintColor : MonoBehaviour
    {
        private BubbleController m_bubbleCtl;

        void Start()
        {
            m_bubbleCtl = GetComponent<BubbleController>();
            m_bubbleCtl.m_onNeighborBubbleRemovedEvent += OnRemoveNeighborBubble;
        }

        void OnRemoveNeighborBubble(BubbleEntity bubble, BubbleEntity nbBubble)
        {
            // Neighbours that are not regular bubbles, or that have no colour, give no colour to
            // copy.
            if (nbBubble.m_bubbleType != BubbleType.Type.RegularBubble ||
                nbBubble.m_bubbleColor == BubbleColor.Color.None)
            {
                return;
            }

            if (bubble.HasAttr(BubbleAttrFlagType.Tint))
            {
                // Removing the attribute first means later neighbour removals no longer change
                // this bubble's colour.
                bubble.RemoveAttr(BubbleAttrFlagType.Tint);

                bubble.ChangeColor(nbBubble.m_bubbleColor, true);
                bubble.UpdateBubbleUIByAttr();
            }
        }
    }
}
