/*
 * Keeps counters by bubble type and by colour, which AddBubble and RemoveBubble adjust alongside a
 * list of every tracked bubble. Only regular bubbles touch the colour counts and
 * m_stockBubbleCount. The ice and animal lists change only through their own add and remove calls,
 * which AddBubble and RemoveBubble do not make. Each list links a node the bubble itself holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Counts the board's bubbles by type, and its regular bubbles (the stock) by colour; keeps the
    /// bubbles in ice and those carrying an animal in lists of their own.
    /// </summary>
    public class BubbleTracker : MonoBehaviour
    {
        private readonly LinkedList<BubbleEntity> m_bubbleList = new LinkedList<BubbleEntity>();
        /// <summary>
        /// Both arrays are indexed by the enum cast to int, so each value must lie between zero and
        /// the number of values minus one.
        /// </summary>
        private readonly int[] m_typeCounts = new int[Enum.GetValues(typeof(BubbleType.Type)).Length];
        private readonly int[] m_stockCounts = new int[Enum.GetValues(typeof(BubbleColor.Color)).Length];

        private readonly LinkedList<BubbleEntity> m_iceBubbleList = new LinkedList<BubbleEntity>();

        public int m_stockBubbleCount { get; private set; }
        /// <summary>
        /// Created in Awake, so it exists only once Awake has run.
        /// </summary>
        public LinkedList<BubbleEntity> m_animalBubbleList { get; private set; }

        private void Awake()
        {
            m_animalBubbleList = new LinkedList<BubbleEntity>();
        }

        public void AddBubble(BubbleEntity bubble)
        {
            // The bubble's own node is linked, so RemoveBubble unlinks it without searching the
            // list.
            m_bubbleList.AddLast(bubble.m_trackerNode);
            ++m_typeCounts[(int)bubble.m_bubbleType];
            if (bubble.m_bubbleType == BubbleType.Type.RegularBubble)
            {
                AddBubbleToStockmap(bubble);
            }
        }

        public void RemoveBubble(BubbleEntity bubble)
        {
            m_bubbleList.Remove(bubble.m_trackerNode);
            // The type and colour are read at call time, so removal must see the ones the bubble
            // had when added, or another type's or colour's count drops.
            --m_typeCounts[(int)bubble.m_bubbleType];
            if (bubble.m_bubbleType == BubbleType.Type.RegularBubble)
            {
                RemoveBubbleFromStockmap(bubble);
            }
        }

        public int GetCount(BubbleType.Type type)
        {
            return m_typeCounts[(int)type];
        }

        /// <summary>
        /// GetPossibleColor in the shooter treats a count above zero as that colour still being on
        /// the board.
        /// </summary>
        public int GetStockCount(BubbleColor.Color color)
        {
            return m_stockCounts[(int)color];
        }

        public void AddBubbleToStockmap(BubbleEntity bubble)
        {
            ++m_stockCounts[(int)bubble.m_bubbleColor];
            ++m_stockBubbleCount;
        }

        /// <summary>
        /// A regular bubble whose colour changes on the board must leave the stock under its old
        /// colour and rejoin under its new one for the counts to stay right.
        /// </summary>
        public void RemoveBubbleFromStockmap(BubbleEntity bubble)
        {
            --m_stockCounts[(int)bubble.m_bubbleColor];
            --m_stockBubbleCount;
        }

        public void AddIceBubble(BubbleEntity bubble)
        {
            m_iceBubbleList.AddLast(bubble.m_iceListNode);
        }

        public void RemoveIceBubble(BubbleEntity bubble)
        {
            m_iceBubbleList.Remove(bubble.m_iceListNode);
        }

        public void AddAnimalBubble(BubbleEntity bubble)
        {
            m_animalBubbleList.AddLast(bubble.m_animalListNode);
        }

        public void RemoveAnimalBubble(BubbleEntity bubble)
        {
            m_animalBubbleList.Remove(bubble.m_animalListNode);
        }
    }
}
