using System;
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

        /// <summary>The level's first scroll into view begins (true) and ends (false).</summary>
        public event Action<bool> m_onScrollStateChangeOnWelcome;

        /// <summary>The level comes into view as the game starts: the board scrolls to its place.</summary>
        public void ScrollLevelOnGameStart()
        {
            if (m_onScrollStateChangeOnWelcome != null)
            {
                m_onScrollStateChangeOnWelcome(true);
            }
            StartScroll(() =>
            {
                if (m_onScrollStateChangeOnWelcome != null)
                {
                    m_onScrollStateChangeOnWelcome(false);
                }
            });
        }

        /// <summary>
        /// Moves the board so that its bottom row sits at m_bottomRowLine of the play area, but
        /// never so far down that the roof comes below the top of the play area. A level that
        /// cannot scroll (the wheel) stays.
        /// </summary>
        public void StartScroll()
        {
            StartScroll(null);
        }

        private void StartScroll(Action onEnd)
        {
            var level = this.FindObjectOfTypeInCache<GameLevel>();
            var board = this.FindObjectOfTypeInCache<GameEnv>().bubblesObjectTr;
            float shift = 0f;
            if (level.m_levelData.gridList.RowCount > 0 && PlaySceneSettings.Instance.IsLevelCanScroll)
            {
                var area = level.m_playArea;
                float bottomY = board.TransformPoint(level.HexPointToLocal(new HexPoint(0, level.m_levelData.m_bottomRowHeight))).y;
                shift = area.yMin + area.height * m_bottomRowLine - bottomY;
                shift = Mathf.Max(shift, area.yMax - level.m_bubbleCellRadius - level.RoofBubbleHeightWorld);
            }
            board.DOKill();
            if (Mathf.Abs(shift) < 0.001f)
            {
                m_isScrolling = false;
                onEnd?.Invoke();
                return;
            }
            m_isScrolling = true;
            board.DOMove(board.position + new Vector3(0f, shift, 0f), Mathf.Abs(shift) / m_speed).OnComplete(() =>
            {
                m_isScrolling = false;
                onEnd?.Invoke();
            });
        }
    }
}
