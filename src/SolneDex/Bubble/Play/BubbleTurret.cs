using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>The shooter's body at the bottom of the play area; the ammo slots sit on it.</summary>
    public class BubbleTurret : MonoBehaviour
    {
        public SpriteRenderer m_spriteRenderer;

        public Bounds GetWorldBounds()
        {
            return m_spriteRenderer.bounds;
        }
    }
}
