using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// A spring on a board cell: each tick it pulls m_targetTr back toward m_targetPosition (local),
    /// adds the force pushed in since the last tick, and damps the motion.
    /// </summary>
    public class BubbleAnchor : MonoBehaviour
    {
        public float m_stiffness = 150f;
        public float m_damping = 14f;
        public Transform m_targetTr;
        public Vector3 m_targetPosition;
        public Vector2 m_force;
        private Vector2 m_velocity;

        public void Tick(float dt)
        {
            Vector3 pos = m_targetTr.localPosition;
            Vector2 pull = (Vector2)(m_targetPosition - pos) * m_stiffness - m_velocity * m_damping + m_force;
            m_velocity += pull * dt;
            m_targetTr.localPosition = pos + (Vector3)(m_velocity * dt);
            m_force = Vector2.zero;
        }
    }
}
