using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The level on the board. LoadLevel builds it from PlaySceneSettings.levelDefinition: the
    /// level's top row (the roof, hex Y 0) at the top of the play area and its column 0 at the
    /// area's left, cells m_bubbleCellRadius round, rows sqrt(3) radii apart. With a wheel pivot
    /// the rotation root stands on the pivot's cell, so the board turns about it.
    /// </summary>
    public class GameLevel : MonoBehaviour
    {
        private const float Sqrt3 = 1.7320508f;

        public float m_bubbleCellRadius = 0.28125f;
        public bool m_roofCanBounce;
        /// <summary>The footprints of the multi-cell bubbles.</summary>
        [SerializeField]
        private List<BubbleEntityData> m_bubbleEntityDataList = new List<BubbleEntityData>();

        public GameContext m_gameContext { get; private set; }
        public LevelData m_levelData { get; private set; }
        public LinkedList<BubbleEntity> m_bubbleLists { get; private set; }
        public Rect m_playArea { get; private set; }
        public bool m_isLevelLoaded { get; private set; }
        public HexPoint? m_wheelPivot { get; private set; }

        private void Awake()
        {
            m_gameContext = new GameContext();
            m_gameContext.Init();
            m_levelData = new LevelData();
            m_bubbleLists = new LinkedList<BubbleEntity>();
        }

        public void UpdatePlayArea(ref Rect rect)
        {
            m_playArea = rect;
        }

        public void SetWheelPivot(HexPoint pivot)
        {
            m_wheelPivot = pivot;
        }

        /// <summary>A cell's centre on the board (GameEnv.bubblesObjectTr).</summary>
        public Vector3 HexPointToLocal(HexPoint point)
        {
            float r = m_bubbleCellRadius;
            return new Vector3(r * (2 * point.X - point.Y + 1), r * (Sqrt3 * point.Y - 1), 0f);
        }

        /// <summary>The cell whose centre is nearest to a point on the board (GameEnv.bubblesObjectTr).</summary>
        public HexPoint LocalToHexPoint(Vector3 local)
        {
            float r = m_bubbleCellRadius;
            int y = Mathf.RoundToInt((local.y / r + 1f) / Sqrt3);
            var guess = new HexPoint(Mathf.RoundToInt((local.x / r - 1f + y) / 2f), y);
            var best = guess;
            foreach (var offset in HexPoint.Neighbours)
            {
                if (Vector2.Distance(HexPointToLocal(guess + offset), local) < Vector2.Distance(HexPointToLocal(best), local))
                {
                    best = guess + offset;
                }
            }
            return best;
        }

        /// <summary>The world height of the roof row's centres.</summary>
        public float RoofBubbleHeightWorld
        {
            get { return this.FindObjectOfTypeInCache<GameEnv>().bubblesObjectTr.TransformPoint(HexPointToLocal(HexPoint.Zero)).y; }
        }

        /// <summary>Builds the board; m_isLevelLoaded turns true on the next frame.</summary>
        public void LoadLevel()
        {
            m_isLevelLoaded = false;
            StartCoroutine(LoadLevelCoroutine());
        }

        private IEnumerator LoadLevelCoroutine()
        {
            var definition = CachedMonoBehavior<PlaySceneSettings>.Instance.levelDefinition;
            var env = this.FindObjectOfTypeInCache<GameEnv>();
            var pivot = m_wheelPivot.HasValue ? HexPointToLocal(m_wheelPivot.Value) : Vector3.zero;
            env.m_rotationObjectTr.position = new Vector3(m_playArea.xMin, m_playArea.yMax, 0f) + pivot;
            env.bubblesObjectTr.localPosition = Vector3.zero - pivot;

            var factory = this.FindObjectOfTypeInCache<BubbleFactory>();
            var manager = this.FindObjectOfTypeInCache<BubbleManager>();
            for (int y = 0; y < definition.m_grid.Length; ++y)
            {
                for (int x = 0; x < definition.m_grid[y].Length; ++x)
                {
                    var cell = definition.m_grid[y][x];
                    if (cell.m_type == BubbleType.Type.None)
                    {
                        continue;
                    }
                    // A type without a controller is reported by the factory; its cell stays empty.
                    var bubble = factory.CreateBubbleEntity(cell.m_type, cell.m_color, cell.m_attr);
                    if (bubble == null)
                    {
                        continue;
                    }
                    if (cell.m_hitPoints > 0)
                    {
                        bubble.m_hitCount = cell.m_hitPoints;
                    }
                    var data = m_bubbleEntityDataList.Find(d => d.bubbleType == cell.m_type);
                    manager.AttachBubble(bubble, GameUtil.OffsetPointToHexPoint(x, y), data == null ? null : data.getFixedBodyPoint());
                }
            }
            foreach (var chain in definition.m_chains)
            {
                manager.ChainBubbles(System.Array.ConvertAll(chain, p => GameUtil.OffsetPointToHexPoint(p.x, p.y)));
            }
            yield return null;
            m_isLevelLoaded = true;
        }

        public void DestroyAllBubbles()
        {
            while (m_bubbleLists.First != null)
            {
                m_bubbleLists.First.Value.DestroyBubble();
            }
        }
    }
}
