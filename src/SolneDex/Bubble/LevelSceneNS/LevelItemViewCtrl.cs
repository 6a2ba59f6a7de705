/*
 * Shows an episode's levels as swipeable pages of 20 items with a row of pagination dots, and
 * passes back-button and level-item clicks on through its own events. Init must run first: it
 * subscribes to page changes, makes sure there are at least five dots and sets the closed state.
 * ShowUI rebuilds the pages only when the episode differs from the last one shown, reusing pooled
 * page objects. It then either snaps the panel into place or slides and fades it in, moving the
 * state from Closed through Openning to Openned; HideUI takes it straight back to Closed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using SolneDex;
using SolneDex.Bubble;
using SolneDex.Bubble.Level;
using SolneDex.UI;

namespace SolneDex.Bubble.LevelSceneNS
{
	public class LevelItemViewCtrl : MonoBehaviour
	{
	    [SerializeField]
	    private PageScrollRect m_pageScroll;
	    [SerializeField]
	    private UILevelItemPage m_levelPagePrefab;
	    /// <summary>
	    /// Fetched in Start from the singleton, so SetupLevelItemPageForEpisode can only run after
	    /// Start.
	    /// </summary>
	    private LevelManager m_levelManager;
	    [SerializeField]
	    private CanvasGroup m_canvasGroup;
	    private RectTransform m_rectTransform;
	    /// <summary>
	    /// Anchored position captured in Init; the slide-in animation starts 1000 units above it
	    /// and returns to it.
	    /// </summary>
	    private Vector2 m_defaultPos;
	    void Awake()
	    {
	        m_rectTransform = GetComponent<RectTransform>();

	    }

	    void Start()
	    {
	        m_levelManager = Singleton<LevelManager>.Instance;
	    }
	    /// <summary>
	    /// Episode whose pages are currently built; Init sets it to -1 so the first ShowUI always
	    /// builds pages.
	    /// </summary>
	    public int m_lastEpisodeName{ get; private set;}
	    [SerializeField]
	    private RectTransform m_paginationRectTransform;
	    [SerializeField]
	    private Button m_buttonBack;
	    public event Action m_onButtonBackClickEvent;
	    public event Action<int> m_onLevelItemClickEvent;
	    public const int LevelItemPerPage = 20;
	    public float m_animDuration = 0.5f;
	    public PanelState m_panelState{ get; private set;}
	    public void Init()
	    {
	        gameObject.SetActive(false);
	        m_pageScroll.m_onCurrentPageViewItemChangedEvent += OnCurrentLevelItemPageChanged;
	        m_buttonBack.onClick.AddListener(() =>
	        {
	            if (m_onButtonBackClickEvent != null)
	            {
	                m_onButtonBackClickEvent();
	            }

	        });
	        // Spawns one page from the pool and returns it at once, without attaching it to the
	        // scroll content.
	        PoolExtensions.Despawn(PoolExtensions.SpawnFromPool(m_levelPagePrefab.gameObject, null, true));
	        m_panelState = PanelState.Closed;
	        m_defaultPos = m_rectTransform.anchoredPosition;
	        // Clones the first dot until there are five, so the container must already hold at
	        // least one dot.
	        while (m_paginationRectTransform.childCount < 5)
	        {
	            GameObject paginationItem = Instantiate<GameObject>(m_paginationRectTransform.GetChild(0).gameObject);
	            paginationItem.transform.SetParent(m_paginationRectTransform, false);
	        }
	        m_lastEpisodeName = -1;
	    }
	    private void SetupLevelItemPageForEpisode(int episodeName)
	    {
	        EpisodeDefinition episodeDefinition = m_levelManager.GetEpisodeInfo(episodeName).m_episodeDefinition;

	        // Level names run from m_levelNameStart up to but not including m_levelNameEnd: for
	        // example 1 to 46 gives 45 levels, 45 / 20 = 2.25, rounded up to 3 pages.
	        int levelCount = episodeDefinition.m_levelNameEnd - episodeDefinition.m_levelNameStart;
	        float page = 1f*levelCount / LevelItemPerPage;
	        int pageToSpawn = Mathf.CeilToInt(page);
	        // Pages are added from the pool, or removed from the end, until the content has
	        // exactly as many children as pages needed.
	        while (m_pageScroll.content.childCount < pageToSpawn)
	        {
	            PoolExtensions.SpawnFromPool(m_levelPagePrefab.gameObject, m_pageScroll.content, false);
	        }
	        while (m_pageScroll.content.childCount > pageToSpawn)
	        {
	            Transform trans = m_pageScroll.content.transform.GetChild(m_pageScroll.content.transform.childCount-1);
	            PoolExtensions.Despawn(trans.gameObject);
	        }
	        for (int i = 0; i < pageToSpawn; i++)
	        {
	            UILevelItemPage levelItemPage = m_pageScroll.content.transform.GetChild(i).GetComponent<UILevelItemPage>();
	            // Page i covers start + 20i up to start + 20i + 20, cut at the episode end; in the
	            // 1-to-46 example page 2 gets 41 to 46.
	            int levelNameStart = i* LevelItemPerPage + episodeDefinition.m_levelNameStart;

	            int levelNameEnd = levelNameStart + LevelItemPerPage;
	            levelNameEnd = Mathf.Clamp(levelNameEnd, 0, episodeDefinition.m_levelNameEnd);
	            FillPageWithData(levelItemPage, episodeName, levelNameStart, levelNameEnd);
	            levelItemPage.gameObject.SetActive(true);
	            // Removing before adding keeps one subscription per page, since the same page
	            // objects are reused across episodes.
	            levelItemPage.m_onLevelItemClickEvent -= OnLevelItemClick;
	            levelItemPage.m_onLevelItemClickEvent += OnLevelItemClick;
	        }

	        UpdatePagination();
	    }

	    void OnLevelItemClick(int levelName)
	    {
	        if (m_onLevelItemClickEvent != null)
	        {
	            m_onLevelItemClickEvent(levelName);
	        }
	        
	    }

	    private void FillPageWithData(UILevelItemPage page, int episodeName, int levelNameStart, int levelNameEnd)
	    {
	        page.Init(episodeName, levelNameStart,levelNameEnd);
	        page.UpdateLevelItemUI();
	    }

	    public void HideUI()
	    {
	        // Only an open panel can be hidden; calls while opening or already closed are ignored,
	        // and the close happens at once with no animation.
	        if (m_panelState != PanelState.Openned)
	        {
	            return;
	        }
	        m_panelState = PanelState.Closing;
	        m_canvasGroup.blocksRaycasts = false;
	        OnClosed();
	    }

	    void OnClosed()
	    {
	        gameObject.SetActive(false);
	        m_panelState = PanelState.Closed;
	    }

	    void OnOpened()
	    {
	        m_canvasGroup.blocksRaycasts = true;
	        m_panelState = PanelState.Openned;
	    }

	    UILevelItemPage GetPageFromLevelName(int levelName)
	    {
	        // Returns the first built page whose half-open level range holds the name, or null
	        // when none does.
	        foreach (PageViewItem pageViewItem in m_pageScroll.m_pageViewItemList)
	        {
	            UILevelItemPage levelItemPage = pageViewItem.GetComponent<UILevelItemPage>();
	            if (levelName >= levelItemPage.m_levelNameStart && levelName < levelItemPage.m_levelNameEnd)
	            {
	                return levelItemPage;
	            }
	        }
	        return null;
	    }

	    public void ShowUI(int episodeName, int focusLevelName, bool withAnim)
	    {
	        // Ignored unless fully closed, so repeated calls during the open animation do nothing.
	        if (m_panelState != PanelState.Closed)
	        {
	            return;
	        }
	        m_panelState = PanelState.Openning;
	        if (episodeName != m_lastEpisodeName)
	        {
	            SetupLevelItemPageForEpisode(episodeName);
	            m_lastEpisodeName = episodeName;
	            m_pageScroll.ResetPageList();
	            m_pageScroll.UpdatePageList();
	            // -1 means no focus level; otherwise the scroll jumps to the page holding that
	            // level.
	            if (focusLevelName !=-1)
	            {
	                UILevelItemPage page = GetPageFromLevelName(focusLevelName);
	                m_pageScroll.SetCurrentPage(page.m_pageItem.m_pageIndex,true);
	            }
	            // Highlights the dot for the page now current, since UpdatePagination cleared
	            // every toggle.
	            OnCurrentLevelItemPageChanged(m_pageScroll.m_currentPageViewItem);
	        }
	        gameObject.SetActive(true);
	        // The layout is rebuilt after the object is active, as the pages may have changed
	        // while it was hidden.
	        LayoutRebuilder.MarkLayoutForRebuild(m_pageScroll.GetComponent<RectTransform>());
	        if (withAnim)
	        {
	            //set anim start point
	            m_canvasGroup.alpha = 0.5f;
	            // Input stays blocked until the fade finishes and OnOpened sets the Openned
	            // state.
	            m_canvasGroup.blocksRaycasts = false;
	            // The fade lasts 0.25 s while the slide uses m_animDuration (0.5 s by default), so
	            // the panel can report Openned before the slide ends.
	            m_canvasGroup.DOFade(1,0.25f).OnComplete(()=>
	            {
	                OnOpened();
	            });
	            m_rectTransform.anchoredPosition = m_defaultPos + new Vector2(0,1000);
	            m_rectTransform.DOAnchorPosY(m_defaultPos.y, m_animDuration,false).SetEase(Ease.OutBack);
	            UILevelItemPage itemPage = m_pageScroll.m_currentPageViewItem.GetComponent<UILevelItemPage>();
	            itemPage.PlayAnim(null);
	        }
	        else
	        {
	            m_rectTransform.anchoredPosition = m_defaultPos;
	            OnOpened();
	        }
	    }

	    private void UpdatePagination()
	    {
	        // One dot per page: missing dots are cloned, surplus ones are hidden rather than
	        // destroyed, and every toggle is cleared.
	        int paginationCount = m_pageScroll.content.childCount;
	        while (m_paginationRectTransform.childCount < paginationCount)
	        {
	            GameObject paginationItem = Instantiate<GameObject>(m_paginationRectTransform.GetChild(0).gameObject);
	            paginationItem.transform.SetParent(m_paginationRectTransform, false);
	        }

	        for (int i = 0; i < m_paginationRectTransform.childCount; i++)
	        {
	            Transform child = m_paginationRectTransform.GetChild(i);
	            child.gameObject.SetActive(child.GetSiblingIndex() < paginationCount?true:false);
	            child.GetComponentInChildren<Toggle>(true).isOn = false;
	        }
	        
	    }

	    void OnCurrentLevelItemPageChanged(PageViewItem currentPage)
	    {
	        // Ignores a null page and any page index that has no dot to light.
	        if (currentPage == null || m_paginationRectTransform.childCount <= currentPage.m_pageIndex)
	        {
	            return;
	        }
	        for (int i = 0; i < m_paginationRectTransform.childCount; i++)
	        {
	            Transform child = m_paginationRectTransform.GetChild(i);
	            child.GetComponentInChildren<Toggle>(true).isOn = false;
	        }

	        // Unlike the clearing loop, this reads the Toggle on the dot itself, not on a child.
	        m_paginationRectTransform.GetChild(currentPage.m_pageIndex).GetComponent<Toggle>().isOn = true;
	    }
	}
}
