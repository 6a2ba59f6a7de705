/*
 * Recolours regular bubbles to m_targetColor in the lowest rows of the level grid, then asks for a
 * level scroll after half a second.
 */
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class LMAssimilateAction : LevelModifyAction
    {
        public BubbleColor.Color m_targetColor;
        /// <summary>
        /// Number of rows still to process. DoAction decrements this field itself, so running the
        /// same instance again continues with whatever count is left rather than starting over.
        /// </summary>
        public int maxRowCount;
        private bool doFindHang = false;

        public override string ActionName
        {
            get
            {
                return GetType().Name;
            }
        }
        #region Operations

        /// <summary>
        /// Walks rows from the last one towards the first. Example: with maxRowCount 2, only the
        /// two last rows are examined and the field ends at 0. Within each row only the buffered
        /// range is read. A bubble is collected once if it is alive, a regular bubble, the head of
        /// its group and not already the target colour. Recolouring happens after the scan so that
        /// changes do not affect which bubbles are picked.
        /// </summary>
        public override void DoAction()
        {
            LevelData levelData = bubbleGame.m_gameLevel.m_levelData;
            if (levelData.gridList.RowCount == 0)
            {
                return;
            }

            var tmpList = ListPool<BubbleEntity>.Get();
            // Stops early when the grid has no rows, before any pooled list is taken.
            var rowNode = levelData.gridList.LastRow.rowNode;
            while (rowNode != null)
            {
                if (maxRowCount <= 0)
                {
                    break;
                }
                --maxRowCount;

                var currNode = rowNode;
                // The previous row is fetched before this row is processed, so the walk moves
                // upward from the bottom.
                rowNode = rowNode.Previous;
                var currRow = currNode.Value;
                for(int i = currRow.BufferStart; i < currRow.BufferEnd; ++i)
                {
                     var bubbleEntity = currRow.RowData[i].GetBubbleEntity();
                     if(bubbleEntity == null)
                     {
                         continue;
                     }
                     if(!bubbleEntity.m_gridSpace.IsGroupHead)
                     {
                         continue;
                     }
                     if (!bubbleEntity.m_isAlive)
                     {
                         continue;
                     }
                     switch (bubbleEntity.m_bubbleType)
                     {
                         case BubbleType.Type.RegularBubble:
                             break;
                         default:
                             continue;
                     }
                     if(bubbleEntity.m_bubbleColor == m_targetColor)
                     {
                         continue;
                     }
                     // Contains keeps the list free of duplicates, so each bubble is recoloured
                     // only once.
                     if (!tmpList.Contains(bubbleEntity))
                     {
                         tmpList.Add(bubbleEntity);
                     }
                }
            }

            for (int i = 0; i < tmpList.Count; ++i)
            {
                var currBubbleEntity = tmpList[i];
                switch (currBubbleEntity.m_bubbleType)
                {
                    case BubbleType.Type.RegularBubble:
                        break;
                    default:
                        continue;
                }
                currBubbleEntity.ChangeColor(m_targetColor, false);
            }

            // Clear temp list
            tmpList.Clear();
            // The pooled list is cleared and returned here, so it must not be kept after DoAction.
            ListPool<BubbleEntity>.Release(tmpList);
            levelModifyManager.RequestUpdateLevelScroll(0.5f);
        }

        public static LMAssimilateAction Create()
        {
            return new LMAssimilateAction();
        }
        #endregion

    }
}
