/*
 * Runs the level map scene's UI. Awake moves the scene's UI root under the shared UI container,
 * and Start wires map level clicks so a click starts the level at once. SetupCoroutine must finish
 * before ShowUICoroutine, because map focusing and screen opening use the top bar it stores.
 * ShowUICoroutine works out from the last result which level to unlock or focus, builds the map,
 * then unlocks the next level, walks the character there and shows one popup per newly unlocked
 * item. Escape goes to the popup stack first, then an open slider, otherwise the main menu.
 */
using SolneDex.Bubble.GameUI;
using UnityEngine;
using System.Collections;
using SolneDex.Advertisement;
using SolneDex.Analytics;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Level;
using SolneDex.Bubble.LevelSceneNS.Map;
using SolneDex.UI;
using UnityEngine.UI;

namespace SolneDex.Bubble.LevelSceneNS
{
	public class LevelSceneUIManager : MonoBehaviour
	{
	    public RectTransform m_uiRootTransform;
	    [SerializeField]
	    private SpriteRenderer m_backgroundSpriteRenderer;
	    
	    private UITopBar m_topBar;
	    [SerializeField]
	    private GameObject m_canvasLockGameobject;
	    [SerializeField]
	    private GameObjectEnabler m_inputEnabler;
	    private LevelGame m_levelGame;
	    [SerializeField]
	    private UISliderBarCtrl m_sliderBarCtrl;
	    private MapEpisodeManager m_mapEpisodeManager;
	    private MapCharacter m_mapCharacter;
	    private MapScroller m_mapScroller;
	    void Awake()
	    {
	        // Done in Awake so the root is already under the shared container before any Start in
	        // the scene runs.
	        MoveCanvasUnderUI();
	        m_levelGame = this.FindObjectOfTypeInCache<LevelGame>();
	    }

	    void Start()
	    {
	        // The lock canvas draws on the "UI" sorting layer; the input enabler is pointed at it
	        // here and switched on and off by ShowUICoroutine.
	        m_canvasLockGameobject.GetComponent<Canvas>().sortingLayerName = "UI";
	        m_inputEnabler.m_targetGameObject = m_canvasLockGameobject;

	        m_mapEpisodeManager = this.FindObjectOfTypeInCache<MapEpisodeManager>();
	        // Map level clicks go straight to EasyWayToGame, without the start popup.
	        m_mapEpisodeManager.m_onLevelItemClickEvent += OnLevelItemClick;
	        m_mapCharacter = this.FindObjectOfTypeInCache<MapCharacter>();
	        m_mapScroller = this.FindObjectOfTypeInCache<MapScroller>();
	    }

	    void Update()
	    {
	        if (Input.GetKeyUp(KeyCode.Escape))
	        {
	            OnBackKeyPressed();
	        }
	    }

	    private void OnBackKeyPressed()
	    {
	        // Popups get the key first, then an open slider, and only then does the scene change.
	        bool handled = Singleton<UIManager>.Instance.BackKeyPressed();
	        if (handled)
	        {
	            return;
	        }

	        if (m_sliderBarCtrl != null && m_sliderBarCtrl.gameObject.activeInHierarchy && m_sliderBarCtrl.m_state == PanelState.Openned)
	        {
	            m_sliderBarCtrl.CloseSlider(true);
	            return;
	        }
	        GotoMenuScene();
	    }

	    void GotoMenuScene()
	    {
	        SceneManager sceneManager = SceneManager.Instance;
	        // Skips the request while a scene change is already running, so repeated presses load
	        // the menu once.
	        if (sceneManager.IsInSceneTransition)
	        {
	            return;
	        }

	        Debug.LogWarning("go to menu scene ======>call ");
	        StartCoroutine(ShowMenuScene(0.5f));
	    }

	    IEnumerator ShowMenuScene(float delay)
	    {
	        // The 0.5 s delay is handed to LoadScene; the coroutine itself ends at once.
	        SceneManager.Instance.LoadScene(SceneInfo.Type.MainMenu, null, delay);
	        yield break;
	    }

	    public bool IsBackgroundLoaded()
	    {
	        // False until LoadBackground has created a sprite.
	        return m_backgroundSpriteRenderer.sprite != null;
	    }

	    public IEnumerator LoadBackground()
	    {
	        string path = GameUtil.GetStreamAssetFullPath("LevelScene", "Bg.jpg");
	        WWW www = new WWW(path);
	        // Waits until the streaming-assets file has finished loading.
	        yield return www;

	        Texture2D tex = www.texture;
	        // Without a texture the sprite stays unset, so IsBackgroundLoaded keeps returning
	        // false.
	        if (tex == null)
	        {
	            Debug.LogError("Load background fail");
	            yield break;
	        }
	        
	        // Uses the whole texture with a centre pivot, so SetupBackground can centre it at the
	        // origin.
	        Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
	        m_backgroundSpriteRenderer.sprite = sprite;
	        SetupBackground();
	    }
	    private void SetupBackground()
	    {
	        Sprite sprite = m_backgroundSpriteRenderer.sprite;
	        Bounds bounds = sprite.bounds;
	        float zPos = m_backgroundSpriteRenderer.gameObject.transform.localPosition.z;
	        Vector3 pos = new Vector3(0, 0, zPos);

	        Camera cam = Singleton<UIManager>.Instance.m_UICamera;
            // View size in world units: width is orthographicSize times aspect times 2, height is
            // orthographicSize times 2.
            float camWidth = cam.orthographicSize*cam.aspect * 2;
	        float scaleWidth = camWidth / bounds.size.x;
            float scaleHeight = cam.orthographicSize * 2 / bounds.size.y;
	        // The larger scale makes the sprite cover the whole view and crops the other axis: a
	        // 5.625 by 10 view and a 12 by 16 sprite give 0.47 and 0.625, so 0.625 is used and the
	        // sprite becomes 7.5 wide, wider than the view.
	        float scaleToFit = Mathf.Max(scaleWidth,scaleHeight);
	        
	        // Centres the background on x and y while keeping its own z depth.
	        m_backgroundSpriteRenderer.gameObject.transform.localPosition = pos;
	        m_backgroundSpriteRenderer.gameObject.transform.localScale = new Vector3(scaleToFit, scaleToFit, 1);

	    }
	    private void MoveCanvasUnderUI()
	    {
	        //remove the canvas scale to avoid conflict with other uis
	        CanvasScaler canvasScaler = m_uiRootTransform.GetComponent<CanvasScaler>();
	        Destroy(canvasScaler);
	        // Passing false keeps the local values, which the following lines reset so the root
	        // stretches over the whole container at unit scale.
	        m_uiRootTransform.SetParent(Singleton<UIManager>.Instance.m_UIContainerTr, false);
	        m_uiRootTransform.anchorMin = Vector2.zero;
	        m_uiRootTransform.anchorMax = Vector2.one;
	        m_uiRootTransform.anchoredPosition = Vector2.zero;
	        m_uiRootTransform.sizeDelta = Vector2.zero;
	        m_uiRootTransform.localScale = Vector3.one;
	        // As first sibling it is drawn before, and so behind, the other UI under the
	        // container.
	        m_uiRootTransform.SetAsFirstSibling();
	    }

	    public IEnumerator SetupCoroutine()
	    {
	        m_topBar = this.FindObjectOfTypeInCache<UITopBar>();
	        // Stores the top bar that OnEpisodeSelectionChanged, OpenScreenCoroutine and CloseUI
	        // use, and hides it.
	        m_topBar.Hide(true);
	        yield break;
	    }

	    public void OnLevelSceneQuit()
	    {
	        // Destroys the root that Awake moved under the shared container.
	        Destroy(m_uiRootTransform.gameObject);
	    }

	    void OnLevelItemClick(int levelName)
	    {
	        EasyWayToGame(levelName);
	    }

	    void EasyWayToGame(int levelName)
	    {
	        // A fresh settings object with only the level name set.
	        GamPlaySettings gamePlaySettings = new GamPlaySettings();
	        gamePlaySettings.m_levelName = levelName;
	        m_levelGame.OnPlayerWantPlayLevelWithSettings(gamePlaySettings);
	    }

	    void FromPopupToGame(int levelName)
	    {
	        // Pushes the start popup for the level; its play button starts the game with the
	        // popup's own settings.
	        UIStartGamePopup popup = Singleton<UIManager>.Instance.PushPopup(UIPopupNameType.StartGame, false, false).GetComponent<UIStartGamePopup>();
	        popup.Init(levelName);
	        popup.m_onPlayButtonClickEvent += OnStartGamePlayButtonClick;
	        Singleton<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1, null);
	    }

	    void OnStartGamePlayButtonClick(UIStartGamePopup popup)
	    {
	        GamPlaySettings gamePlaySettings = popup.m_gamePlaySettings;
	        // Boosters are collected from the popup before the game is started.
	        popup.CollectPreGameBooster();
	        m_levelGame.OnPlayerWantPlayLevelWithSettings(gamePlaySettings);
	    }

	    void OnEpisodeSelectionChanged(int episodeName)
	    {
	        m_topBar.SetWorldName(episodeName);
	    }

	    int GetLastPlayAndWinLevelName()
	    {
	        int playWinLevelName = -1;
	        // Returning from gameplay yields the level only on a win, otherwise -1; in any other
	        // case the stored "PlayWinLevelName" value, default -1, is used.
	        if (m_levelGame.m_sceneSetting != null && m_levelGame.m_sceneSetting.m_isFromGamePlay)
	        {
	            if (m_levelGame.m_sceneSetting.m_resultType == GameResultType.Win)
	            {
	                playWinLevelName = m_levelGame.m_sceneSetting.m_levelName;
	            }
	        }
	        else
	        {
	            playWinLevelName = PlayerPrefs.GetInt("PlayWinLevelName", -1);
	        }
	        return playWinLevelName;
	    }

	    void OpenScreenWithDelay(float delay)
	    {
	        StartCoroutine(OpenScreenCoroutine(delay));
	    }

	    IEnumerator OpenScreenCoroutine(float delay)
	    {
	        yield return new WaitForSeconds(delay);

	        // Shows the top bar, removes the loading overlay with no delay and starts the level
	        // music.
	        m_topBar.Show(false);
	        Singleton<LoadingUIManager>.Instance.RemoveLoadingUI(0f);
	        Singleton<AudioManager>.Instance.PlayMusic(MusicType.Level);
	    }

	    public void FocusLevelNameInMap(int levelName)
	    {
	        // Clamped to 1 through the last level name before any lookup.
	        levelName = Mathf.Clamp(levelName, 1, Singleton<LevelManager>.Instance.GetLastLevelName());
	        OnEpisodeSelectionChanged(Singleton<LevelManager>.Instance.GetlevelInfo(levelName).m_definition.m_episodeName);
	        MapLevelItem levelItem = m_mapEpisodeManager.GetMapLevelItem(levelName);
	        Vector3 worldPos = levelItem.m_cacheTr.position;
	        Vector3 localPos = m_mapScroller.m_mapContent.m_cacheTr.InverseTransformPoint(worldPos);
	        // The item's height in map content space, less a third of the view height, as a
	        // fraction of the map height: y 1200, view 900 and map 6000 give (1200 - 300) / 6000 =
	        // 0.15.
	        float scrollPosition = (localPos.y - m_mapScroller.m_viewBounds.size.y/3) / m_mapScroller.m_mapContent.m_mapHeight;
	        scrollPosition = Mathf.Clamp01(scrollPosition);
	        m_mapScroller.verticalNormalizedPosition = scrollPosition;
	    }

	    public IEnumerator ShowUICoroutine()
	    {
	        m_inputEnabler.EnableWithDelay(0f);
	        //hide topbar
	        UITopBar topbar = this.FindObjectOfTypeInCache<UITopBar>();
	        topbar.Hide(true);
	        // Waits one frame before the rest of the setup.
	        yield return null;
	        bool noAd = Singleton<Player>.Instance.IsNoAdMode();
	        if (noAd)
	        {
	            Singleton<AdvertisementManager>.Instance.HideBanner();
	        }
	        int lastPlayAndWinLevelName = GetLastPlayAndWinLevelName();
	        // The stored win is removed once read, so it affects only one showing of the map.
	        PlayerPrefs.DeleteKey("PlayWinLevelName");

	        LevelManager lm = Singleton<LevelManager>.Instance;
	        // Character and map start at the last unlocked level; an unlock further down moves
	        // them on.
	        m_mapCharacter.SpawnCharacterAt(lm.m_lastUnlockLevelName);

	        FocusLevelNameInMap(lm.m_lastUnlockLevelName);
	        
	        int focusedLevelName = -1;
	        int levelToUnlock = -1;
	        int episodeToUnlock = -1;
	        if (lastPlayAndWinLevelName != -1)
	        {
	            // A win on level 12 makes 13 the candidate; a win on the last level clamps to
	            // itself, which is already unlocked and so is only focused.
	            int nextLevel = lastPlayAndWinLevelName + 1; // display next level
	            nextLevel = Mathf.Clamp(nextLevel,0, lm.GetLastLevelName());
	            LevelItemInfo nextLevelInfo = lm.GetlevelInfo(nextLevel);
	            if (nextLevelInfo != null && !nextLevelInfo.m_status.m_isUnlocked)
	            {
	                levelToUnlock = nextLevel;
	                if (!lm.GetEpisodeInfo(nextLevelInfo.m_definition.m_episodeName).m_episodeStatus.m_isUnlock)
	                {
	                    episodeToUnlock = nextLevelInfo.m_definition.m_episodeName;
	                }
	            }
	            else //next level already unlocked
	            {
	                focusedLevelName = nextLevel;
	            }
	        }
	        else if (m_levelGame.m_sceneSetting != null && m_levelGame.m_sceneSetting.m_isFromGamePlay)
	        {
	            // A level left without a win is focused again.
	            focusedLevelName = m_levelGame.m_sceneSetting.m_levelName;
	        }
	        else
	        {
	            // Entering the map any other way focuses the last unlocked level.
	            focusedLevelName = lm.m_lastUnlockLevelName;
	        }

	        bool showFbLogin = false;
	        m_mapEpisodeManager.CreateUIForAllLevel();
            
	        OpenScreenWithDelay(0);
	        // Setup waits half a second, matching the input enabler's delay, before any unlock
	        // animation.
	        m_inputEnabler.DisableWithDelay(0.5f);
	        yield return new WaitForSeconds(0.5f);

	        if (levelToUnlock != -1)
	        {
	            //if need to unlock episode
	            if (episodeToUnlock != -1)
	            {
	                EpisodeInfo episodeInfo = lm.GetEpisodeInfo(episodeToUnlock);
	                // Only an episode costing no coins and no time is unlocked here; otherwise an
	                // error is logged, the episode stays locked and the level unlock below is
	                // skipped.
	                if (episodeInfo.m_episodeDefinition.m_coinToUnlock != 0 || episodeInfo.m_episodeDefinition.m_timeToUnlock != 0)
	                {
	                    Debug.LogError("Not Support");
	                }
	                else
	                {
	                    lm.UnLockEpisode(episodeToUnlock, 0f, 0);
	                }
	            }
	            LevelItemInfo levelInfo = lm.GetlevelInfo(levelToUnlock);
	            EpisodeInfo levelEpisodeInfo = lm.GetEpisodeInfo(levelInfo.m_definition.m_episodeName);
	            if (levelEpisodeInfo.m_episodeStatus.m_isUnlock)
	            {
	                // Once unlocked, the level is sent to the leaderboard and to analytics as the
	                // player's maximum level.
	                lm.UnLockLevel(levelToUnlock, 0);
                    SolneDex.Leaderboard.LeaderboardsProxy.pushTotalLevel(levelToUnlock);

					GameAnalyticsManager analytics = Singleton<GameAnalyticsManager>.Instance;
					analytics.SetPlayerMaxLevel(levelToUnlock);

	                m_mapCharacter.MoveCharacterToLevel(levelToUnlock, false);

	                // Waits frame by frame until the character's walk tween completes, then
	                // refreshes that map item.
	                while (m_mapCharacter.m_isMoving)
	                {
	                    yield return null;
	                }
	                m_mapEpisodeManager.UpdateUIForLevel(levelToUnlock);
	            }
	            // Focus moves to whatever is now the last unlocked level.
	            focusedLevelName = lm.m_lastUnlockLevelName;
	        }
	  
	        bool playFocusLevel= false;
	        if (focusedLevelName != -1)
	        {
	            LevelItemInfo focusedLevel = lm.GetlevelInfo(focusedLevelName);
	            // Focus is cleared and restored only if the level and its episode are both
	            // unlocked.
	            focusedLevelName = -1;
	            if (focusedLevel != null && focusedLevel.m_status.m_isUnlocked)
	            {
	                int episodeName = focusedLevel.m_definition.m_episodeName;
	                EpisodeInfo episodeInfo = lm.GetEpisodeInfo(episodeName);
	                if (episodeInfo.m_episodeStatus.m_isUnlock)
	                {
	                    focusedLevelName = focusedLevel.m_levelName;
	                    if (focusedLevel.m_status.m_winCount == 0 &&
	                        m_levelGame.m_sceneSetting != null && m_levelGame.m_sceneSetting.m_isFromGamePlay
	                        && !m_levelGame.m_sceneSetting.m_isQuitFromMenu)
	                    {
	                        playFocusLevel = true;
	                    }
	                }
	            }
	        }

	        if (showFbLogin)
	        {
	            UIPopup popup = Singleton<UIManager>.Instance.PushPopup(UIPopupNameType.FacebookLogin, false, false);
	            while (popup.gameObject.activeSelf)
	            {
	                yield return null;
	            }
	        }
	        {
	            // Each item locked up to the last unlocked level is granted and shown in a popup;
	            // the loop waits until that popup is inactive before showing the next.
	            var allLockedItems = GameItemUtil.GetLockedItemListByLevel(Singleton<LevelManager>.Instance.m_lastUnlockLevelName);
	            foreach (var item in allLockedItems)
	            {
	                Singleton<Player>.Instance.UnlockItem(item.m_name);
	                UIUnlockItemPopup popup = Singleton<UIManager>.Instance.PushPopup(UIPopupNameType.UnlockItem, false, false).GetComponent<UIUnlockItemPopup>();
	                popup.SetItemType(item.m_name);
	                while (popup.gameObject.activeSelf) 
	                {
	                    yield return null;
	                }
	            }
	        }
	        
	        if (playFocusLevel && focusedLevelName != -1)
	        {
	        }

	    }

	    public void CloseUI()
	    {
	        m_topBar.Hide(true);
	    }
	}
}
