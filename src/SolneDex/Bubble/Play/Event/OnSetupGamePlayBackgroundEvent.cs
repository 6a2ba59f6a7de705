using UnityEngine;

namespace SolneDex.Bubble.Play.Event
{
    /// <summary>The area the background covers, in world units.</summary>
    public struct OnSetupGamePlayBackgroundEvent
    {
        public Rect region;
    }
}
