using SolneDex.Bubble.Audio;
using UnityEngine;

namespace SolneDex.Bubble.Play.Movement
{
    /// <summary>
    /// The flight of a bubble from the shooter, in steps of half a cell: it bounces off a side wall
    /// that can bounce (and off the top when the roof can), and stops on touching a live bubble of
    /// the board (told it was hit), on reaching the roof row, on a wall that cannot bounce, or below
    /// the play area (lost). Where it stops it takes the nearest free cell of the board.
    /// </summary>
    public class StandardBubbleAmmoMovement : BubbleAmmoMovement
    {
        /// <summary>How near, in cell radii, a bubble's centre must come for the shot to touch it.</summary>
        public float m_touchRadii = 1.6f;

        private void Update()
        {
            var scene = GamePlayScene.Instance;
            var level = scene.m_gameLevel;
            var board = scene.m_gameEnv.bubblesObjectTr;
            var walls = scene.envCollider;
            float r = level.m_bubbleCellRadius;
            var tr = transform;
            int steps = Mathf.Max(1, Mathf.CeilToInt(m_velocity.magnitude * Time.deltaTime / (r * 0.5f)));
            for (int i = 0; i < steps; ++i)
            {
                Vector3 pos = tr.position + (Vector3)(m_velocity * (Time.deltaTime / steps));
                var wall = pos.x - r < walls.leftWall.transform.position.x && m_velocity.x < 0f ? walls.leftWall
                    : pos.x + r > walls.rightWall.transform.position.x && m_velocity.x > 0f ? walls.rightWall : null;
                if (wall != null)
                {
                    if (!wall.m_canBounce)
                    {
                        m_hitWall = wall;
                        Finish(board.InverseTransformPoint(tr.position));
                        return;
                    }
                    m_velocity.x = -m_velocity.x;
                    Singleton<AudioManager>.Instance.PlaySound(wall.bounceSoundType, gameObject);
                    continue;
                }
                if (level.m_roofCanBounce && pos.y + r > walls.topWall.transform.position.y && m_velocity.y > 0f)
                {
                    m_velocity.y = -m_velocity.y;
                    continue;
                }
                tr.position = pos;
                Vector3 local = board.InverseTransformPoint(pos);
                if (!level.m_roofCanBounce && local.y >= level.HexPointToLocal(HexPoint.Zero).y)
                {
                    m_hitWall = walls.topWall;
                    Finish(local);
                    return;
                }
                var touched = scene.m_gameEnv.EnableCollision ? Touched(level, local) : null;
                if (touched != null)
                {
                    m_hitBubble = touched;
                    var ammo = GetComponent<BubbleGraphic>().m_bubbleEntity;
                    touched.OnHitByPlayerBubble(ammo);
                    // A black hole takes the shot in: it flies no more and never lands.
                    if (ammo.m_isMarkToDestroy)
                    {
                        enabled = false;
                        this.FindObjectOfTypeInCache<GameMode>().OnShootBubbleFinish(ammo);
                        return;
                    }
                    Finish(local);
                    return;
                }
                if (pos.y < level.m_playArea.yMin - 2f * r)
                {
                    Finish(local);
                    return;
                }
            }
        }

        private BubbleEntity Touched(GameLevel level, Vector3 local)
        {
            var centre = level.LocalToHexPoint(local);
            BubbleEntity touched = null;
            float nearest = m_touchRadii * level.m_bubbleCellRadius;
            for (int i = -1; i < HexPoint.Neighbours.Length; ++i)
            {
                var point = i < 0 ? centre : centre + HexPoint.Neighbours[i];
                var bubble = level.m_levelData.GetItem(point).GetBubbleEntity();
                float distance = Vector2.Distance(level.HexPointToLocal(point), local);
                if (bubble != null && bubble.m_isAlive && distance < nearest)
                {
                    touched = bubble;
                    nearest = distance;
                }
            }
            return touched;
        }

        /// <summary>
        /// The shot stops at local: it takes the nearest free cell of the board's columns, not above
        /// the roof, and ends; with none free it lands nowhere.
        /// </summary>
        private void Finish(Vector3 local)
        {
            var level = GamePlayScene.Instance.m_gameLevel;
            int width = PlaySceneSettings.Instance.levelDefinition.m_grid[0].Length;
            var centre = level.LocalToHexPoint(local);
            float nearest = float.MaxValue;
            for (int i = -1; i < HexPoint.Neighbours.Length; ++i)
            {
                var point = i < 0 ? centre : centre + HexPoint.Neighbours[i];
                int x, y;
                GameUtil.HexPointToOffsetPoint(point.X, point.Y, out x, out y);
                float distance = Vector2.Distance(level.HexPointToLocal(point), local);
                if (point.Y <= 0 && x >= 0 && x < width - (y & 1) && level.m_levelData.GetItem(point) == null && distance < nearest)
                {
                    m_perfectPoint = point;
                    nearest = distance;
                }
            }
            bool found = nearest < float.MaxValue;
            if (!found)
            {
                m_hitBubble = null;
                m_hitWall = null;
            }
            m_isInOffscreenPosition = found && transform.position.y > GridSpaceVisibilityManager.Instance.m_visibleRect.yMax;
            enabled = false;
            GetComponent<BubbleGraphic>().m_bubbleEntity.OnShootFinish();
        }
    }
}
