using UnityEngine;

namespace SolneDex.UI
{
    /// <summary>One page of a PageScrollRect; m_pageIndex is its place among the pages.</summary>
    public class PageViewItem : MonoBehaviour
    {
        public int m_pageIndex;
    }
}
