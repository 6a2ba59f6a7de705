/*
 * Gives collectors a common parent they can find and forward collected objects to, with empty
 * default handlers.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public abstract class BaseBubbleCollectorManager : MonoBehaviour
    {
        public virtual void OnCollect(BubbleCollector collector, ICollectable collectable)
        {
        }

        public virtual void LayoutCollector()
        {
        }
    }
}
