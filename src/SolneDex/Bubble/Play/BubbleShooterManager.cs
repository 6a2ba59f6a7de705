using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>The shooter.</summary>
    public class BubbleShooterManager : MonoBehaviour
    {
        /// <summary>The colours a new bubble may take: those of the regular bubbles still on the board.</summary>
        public void GetPossibleColor(List<BubbleColor.Color> outColors)
        {
            var tracker = this.FindObjectOfTypeInCache<BubbleTracker>();
            foreach (BubbleColor.Color color in Enum.GetValues(typeof(BubbleColor.Color)))
            {
                if (tracker.GetStockCount(color) > 0)
                {
                    outColors.Add(color);
                }
            }
        }
    }
}
