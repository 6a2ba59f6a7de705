using UnityEngine;

namespace SolneDex.Bubble.Play.Movement
{
    /// <summary>
    /// How a shot bubble flies; when the flight ends it tells the bubble (OnShootFinish), which
    /// reads here what the shot hit and the free cell it attaches at.
    /// </summary>
    public abstract class BubbleAmmoMovement : MonoBehaviour
    {
        public Vector2 m_velocity;
        public bool m_isCancel;
        public BubbleEntity m_hitBubble;
        public WallEntity m_hitWall;
        public bool m_isInOffscreenPosition;
        public HexPoint m_perfectPoint;

        public virtual void Shoot(Vector2 dir, float magnitude)
        {
            m_velocity = dir.normalized * magnitude;
        }

        /// <summary>The flight stops and the shot ends without attaching.</summary>
        public void CancelShoot()
        {
            m_isCancel = true;
            enabled = false;
            GetComponent<BubbleGraphic>().m_bubbleEntity.OnShootFinish();
        }
    }
}
