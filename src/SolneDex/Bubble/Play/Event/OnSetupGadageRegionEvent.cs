using UnityEngine;

namespace SolneDex.Bubble.Play.Event
{
    /// <summary>The area the gadgets fly in, in world units.</summary>
    public struct OnSetupGadageRegionEvent
    {
        public Rect region;
    }
}
