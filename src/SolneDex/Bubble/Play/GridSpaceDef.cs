/*
 * Holds per-cell grid data: a hex coordinate with its derived offset coordinate, search markers,
 * the linked UI container and a head/body grouping that joins several cells into one group. Each
 * cell starts as its own group head. A head gathers body cells with AddGroupBody, which points
 * each body back at the head. Init must run before the body list is used and resets a reused
 * instance to the single, ungrouped state.
 */
using System.Collections.Generic;
using UnityEngine;
using Framework.Util;

namespace SolneDex.Bubble.Play
{
    public sealed class GridSpaceDef
    {
        public Vector2Int m_offsetPoint { get; private set; }
        HexPoint _hexPoint;
        /// <summary>
        /// Setting the hex point also recomputes m_offsetPoint through GameUtil, keeping the two
        /// coordinates in step; assign through this property, not the backing field.
        /// </summary>
        internal HexPoint m_hexPoint
        {
            get
            {
                return _hexPoint;
            }
            set
            {
                _hexPoint = value;
                int iX, iY;
                GameUtil.HexPointToOffsetPoint(_hexPoint.X, _hexPoint.Y, out iX, out iY);
                m_offsetPoint = new Vector2Int(iX, iY);
            }
        }
        public BubbleGroupType m_groupType = BubbleGroupType.Single;
        public BubbleGroupPatternType m_groupPatternType = BubbleGroupPatternType.None;
        public int m_lastSearchId = 0;
        public int m_neighborSearchId = 0;
        public GridSpaceContainer m_gridSpaceUI;

        GridSpaceDef _groupHead = null;
        public bool IsGroupHead
        {
            get
            {
                return m_groupHead == null || m_groupHead == this;
            }
        }
        /// <summary>
        /// A null stored head reads back as this cell, so an ungrouped cell is its own head and the
        /// getter never returns null.
        /// </summary>
        public GridSpaceDef m_groupHead
        {
            get
            {
                if (_groupHead == null)
                {
                    return this;
                }
                return _groupHead;
            }
            set
            {
                _groupHead = value;
            }
        }
        public List<GridSpaceDef> m_groupBody { get; private set; }
        public int m_groupBodyCount { get { return m_groupBody.Count; } }
        /// <summary>
        /// Accepts only a cell that is still its own head. A cell already under another head is
        /// logged and rejected, so a body never belongs to two groups.
        /// </summary>
        public void AddGroupBody(GridSpaceDef body)
        {
            if (!body.IsGroupHead)
            {
                Debug.LogError("body has been a group?");
                return;
            }
            body.m_groupHead = this;
            m_groupBody.Add(body);
        }
        /// <summary>
        /// Only drops the cell from this head's list; the removed cell's m_groupHead still points
        /// at this head.
        /// </summary>
        public void RemoveGroupBody(GridSpaceDef body)
        {
            m_groupBody.Remove(body);
        }
        /// <summary>
        /// Clears the head link and reuses the body list if one exists, so pooled instances keep
        /// their list allocation.
        /// </summary>
        public void Init()
        {
            m_groupHead = null;
            if (m_groupBody == null)
            {
                m_groupBody = new List<GridSpaceDef>();
            }
            else
            {
                m_groupBody.Clear();
            }
            m_lastSearchId = 0;
            m_neighborSearchId = 0;
            m_gridSpaceUI = null;
            m_groupType = BubbleGroupType.Single;
            m_groupPatternType = BubbleGroupPatternType.None;
        }
    }
}
