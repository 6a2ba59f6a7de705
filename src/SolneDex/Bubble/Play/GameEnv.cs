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
    }
}
