using SolneDex.Bubble.Play.Event;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The play area's walls: the sides, and the top that stands for the roof. Placed on the play
    /// area's edges when the scene's layout finishes, then OnEnvColliderSetupEvent is published.
    /// </summary>
    public class EnvColliderManager : CachedMonoBehavior<EnvColliderManager>
    {
        public WallEntity leftWall;
        public WallEntity rightWall;
        public WallEntity topWall;

        /// <summary>Whether falling bubbles meet the walls.</summary>
        public bool enableCollision
        {
            get { return leftWall.m_edgeCollider2D.enabled; }
            set
            {
                foreach (var wall in new[] { leftWall, rightWall, topWall })
                {
                    wall.m_edgeCollider2D.enabled = value;
                }
            }
        }

        private void Start()
        {
            CurrentEventManager.Subscribe<OnSceneLayoutFinishEvent>(OnSceneLayoutFinish);
        }

        private void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<OnSceneLayoutFinishEvent>(OnSceneLayoutFinish);
        }

        private void OnSceneLayoutFinish(OnSceneLayoutFinishEvent e)
        {
            var area = this.FindObjectOfTypeInCache<GameLevel>().m_playArea;
            leftWall.transform.position = new Vector3(area.xMin, area.center.y, 0f);
            rightWall.transform.position = new Vector3(area.xMax, area.center.y, 0f);
            topWall.transform.position = new Vector3(area.center.x, area.yMax, 0f);
            CurrentEventManager.Publish(new OnEnvColliderSetupEvent());
        }
    }
}
