/*
 * Gives the content's active PageViewItem children indexes and side-by-side positions, then moves
 * between them. The page list and current page are shared by UpdatePageList, SetCurrentPage and
 * the button handlers. SetCurrentPage sets the buttons' interactable state, raises the change
 * event, and hides the other pages when the slide ends.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.UI
{
    /// <summary>
    /// A scroll view of pages laid side by side, one view wide each; the previous and next buttons
    /// slide the content to the page before or after the current one. Pages out of the view are
    /// switched off, as the view's mask hides them.
    /// </summary>
    public class PageScrollRect : ScrollRect
    {
        [SerializeField]
        private Button m_buttonPrev;
        [SerializeField]
        private Button m_buttonNext;
        [SerializeField]
        private float m_slideDuration = 0.3f;

        public readonly List<PageViewItem> m_pageViewItemList = new List<PageViewItem>();
        public PageViewItem m_currentPageViewItem { get; private set; }
        public event Action<PageViewItem> m_onCurrentPageViewItemChangedEvent;

        void Awake()
        {
            // The page index is read at click time; an index past either end is ignored by
            // SetCurrentPage.
            m_buttonPrev.onClick.AddListener(() => SetCurrentPage(m_currentPageViewItem.m_pageIndex - 1, false));
            m_buttonNext.onClick.AddListener(() => SetCurrentPage(m_currentPageViewItem.m_pageIndex + 1, false));
        }

        private float PageWidth
        {
            get { return ((RectTransform)transform).rect.width; }
        }

        public void ResetPageList()
        {
            m_pageViewItemList.Clear();
            // With no current page, the next UpdatePageList jumps to page 0 again.
            m_currentPageViewItem = null;
        }

        /// <summary>Takes the content's active pages in order, places them and shows the first when none is current.</summary>
        public void UpdatePageList()
        {
            m_pageViewItemList.Clear();
            foreach (Transform child in content)
            {
                PageViewItem page = child.GetComponent<PageViewItem>();
                // Children inactive at this call are skipped and get no index.
                if (page != null && child.gameObject.activeSelf)
                {
                    page.m_pageIndex = m_pageViewItemList.Count;
                    // With a width of 600, the third active page gets index 2 and sits at x =
                    // 1200.
                    child.localPosition = new Vector3(page.m_pageIndex * PageWidth, 0f, 0f);
                    m_pageViewItemList.Add(page);
                }
            }
            // A page that is already current is kept, so rebuilding the list does not jump back to
            // the first page.
            if (m_currentPageViewItem == null && m_pageViewItemList.Count > 0)
            {
                SetCurrentPage(0, true);
            }
        }

        public void SetCurrentPage(int index, bool instant)
        {
            if (index < 0 || index >= m_pageViewItemList.Count)
            {
                return;
            }
            m_currentPageViewItem = m_pageViewItemList[index];
            // The target page is switched on before the slide so it shows while moving in.
            m_currentPageViewItem.gameObject.SetActive(true);
            // The content moves left by index times the width: index 2 at width 600 gives x =
            // -1200.
            Vector3 pos = new Vector3(-index * PageWidth, content.localPosition.y, content.localPosition.z);
            // Stops a slide still running without completing it, so its OnComplete does not hide
            // pages for an old target.
            content.DOKill();
            if (instant)
            {
                content.localPosition = pos;
                HideOtherPages();
            }
            else
            {
                content.DOLocalMove(pos, m_slideDuration).OnComplete(HideOtherPages);
            }
            m_buttonPrev.interactable = index > 0;
            m_buttonNext.interactable = index < m_pageViewItemList.Count - 1;
            if (m_onCurrentPageViewItemChangedEvent != null)
            {
                m_onCurrentPageViewItemChangedEvent(m_currentPageViewItem);
            }
        }

        private void HideOtherPages()
        {
            foreach (PageViewItem page in m_pageViewItemList)
            {
                page.gameObject.SetActive(page == m_currentPageViewItem);
            }
        }
    }
}
