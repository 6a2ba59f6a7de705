using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The play scene's roots: the board's bubbles (under the rotation root, which turns in wheel
    /// mode), falling bubbles, effects, particles, other objects and the game target.
    /// </summary>
    public class GameEnv : MonoBehaviour
    {
        public Transform m_rotationObjectTr;
        public Transform bubblesObjectTr;
        public Transform m_hangRootTr;
        public Transform m_effectRootTr;
        public Transform m_particleRootTr;
        public Transform m_objectRootTr;
        public Transform m_targetObjectTr;
        /// <summary>The body that turns the rotation root in wheel mode.</summary>
        public Rigidbody2D m_rotationRigidBody;

        /// <summary>Whether shots meet the board's bubbles; off while the level comes in.</summary>
        public bool EnableCollision { get; set; }
    }
}
