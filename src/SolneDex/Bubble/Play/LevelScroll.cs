using DG.Tweening;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>Moves the board up and down the play area.</summary>
    public class LevelScroll : MonoBehaviour
    {
        /// <summary>Where the bottom row goes: 0 the bottom of the play area, 1 its top.</summary>
        public float m_bottomRowLine = 0.5f;
        public float m_speed = 2f;

        public bool m_isScrolling { get; private set; }

        /// <summary>
        /// Moves the board so that its bottom row sits at m_bottomRowLine of the play area, but
        /// never so far down that the roof comes below the top of the play area.
        /// </summary>
        public void StartScroll()
        {
            var level = this.FindObjectOfTypeInCache<GameLevel>();
            var board = this.FindObjectOfTypeInCache<GameEnv>().bubblesObjectTr;
            if (level.m_levelData.gridList.RowCount == 0)
            {
                return;
            }
            var area = level.m_playArea;
            float bottomY = board.TransformPoint(level.HexPointToLocal(new HexPoint(0, level.m_levelData.m_bottomRowHeight))).y;
            float shift = area.yMin + area.height * m_bottomRowLine - bottomY;
            shift = Mathf.Max(shift, area.yMax - level.m_bubbleCellRadius - level.RoofBubbleHeightWorld);
            if (Mathf.Abs(shift) < 0.001f)
            {
                return;
            }
            m_isScrolling = true;
            board.DOMove(board.position + new Vector3(0f, shift, 0f), Mathf.Abs(shift) / m_speed).OnComplete(() => m_isScrolling = false);
        }
    }
}
