using System;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>The character beside the turret: it throws each shot and holds the next bubble's colour.</summary>
    public abstract class MainCharacter : MonoBehaviour
    {
        /// <summary>Raised when the throw's animation has ended.</summary>
        public Action m_onShootCompleteEvent;

        public abstract void PlayShooterAnim();

        public abstract void SetBubbleSkine(BubbleColor.Color color);
    }
}
