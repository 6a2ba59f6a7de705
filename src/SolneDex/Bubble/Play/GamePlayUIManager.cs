/*
 * Lays out the bubble game's play screen and runs its in-game HUD. Init must run first: it stores
 * the UI and game cameras and looks up the score, shooter, level and tracker objects that the
 * other methods read. StartLayout runs _startLayout as a coroutine. That coroutine sizes the game
 * camera and frame, the bars and the canvas scaler, waits one frame, then places the bucket,
 * shooter, play area, gadget region and score target, and finally publishes
 * OnSceneLayoutFinishEvent. Game-start, score and turret-queue events update the score label and
 * the star progress bar. The pause button or Escape opens the pause popup with its ads, quit and
 * replay paths.
 */
using System.Collections;
using DG.Tweening;
using SolneDex;
using SolneDex.Advertisement;
using SolneDex.Analytics;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Play.Event;
using SolneDex.Bubble.GameUI;
using SolneDex.Bubble.Play.Logic;
using SolneDex.Bubble.CardGame;
using SolneDex.Bubble.Data;
using SolneDex.UI;
using SolneDex.Bubble.Widget;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.UI;
using UnityEngine.UI.Extensions.Examples;

namespace SolneDex.Bubble.Play
{
    public sealed class GamePlayUIManager : MonoBehaviour
    {
        public UIInGameTopBar m_topBar { get { return _topBar; } }
        public UIScore m_uiScore { get { return m_topBar.m_labelScore; } }
        public UIProgressBar m_uiProgressBar { get { return m_topBar.m_progressBar; } }
        public UIGameTarget m_uiTarget { get { return m_topBar.m_UItarget; } }
        /// <summary>
        /// World-unit height kept for the top bar; InitGameCamera subtracts it from the 10-unit
        /// frame height and LayoutTopBottomBar converts it to canvas units.
        /// </summary>
        public float topBarHeight = 0.2f;
        /// <summary>
        /// World-unit height of the bottom bar, used only by LayoutTopBottomBar to size barDown.
        /// </summary>
        public float bottomBarHeight = 0.3f;

        /// <summary>
        /// Design frame in world units set by InitGameCamera; with topBarHeight 0.2 it starts at x
        /// -2.8125, y -5, with width 5.625 and height 9.6.
        /// </summary>
        public Rect m_gameFrame { get; private set; }
        /// <summary>
        /// True from StartLayout until _startLayout finishes, so a second layout cannot start
        /// meanwhile.
        /// </summary>
        public bool m_isLayouting { get; private set; }
        
        /// <summary>
        /// Stock bubble count read from the tracker at each game start.
        /// </summary>
        public int m_bubbleCountDefault { get; private set; }
        /// <summary>
        /// Score target icon position as seen by the game camera, with z set to 0; refreshed at the
        /// end of each layout.
        /// </summary>
        public Vector3 m_targetPosition { get; private set; }

        public Camera m_uiCamera { get; private set; }
        public Canvas m_uiCanvas { get { return _canvas; } }
        public Camera m_gameCamera { get; private set; }
        /// <summary>
        /// World rect the game camera sees, centered on the camera position; sent to the background
        /// on layout.
        /// </summary>
        public Rect m_gameCameraRect { get; private set; }
        public BubbleScoreManager m_scoreManager { get; private set; }
        public GameLevel m_gameLevel { get; private set; }
        public BubbleTracker m_bubbleTracker { get; private set; }
        public BubbleShooterManager m_shooterManager { get; private set; }

        public BubbleFactory m_bubbleFactory { get; private set; }
        public GameEnv m_gameEnv { get; private set; }
        /// <summary>
        /// Number of finished layouts; OnDrawGizmos draws nothing until it is above zero.
        /// </summary>
        public int m_layoutCount { get; private set; }
        /// <summary>
        /// Min and max are equal, so the clamp in InitGameCamera always yields a design aspect of
        /// 9/16 (0.5625).
        /// </summary>
        private readonly float m_maxAspect = 9 / 16f;
        private readonly float m_minAspect = 9 / 16f;
        private float m_designAspect;
        private int m_pauseAdsCount = 0;
        /// <summary>
        /// Pending coroutine that shows the second pause ad; kept so a new pause can stop the old
        /// one first.
        /// </summary>
        private Coroutine m_coroutine = null;

        /// <summary>
        /// True when the screen was last seen as portrait, meaning width not above height.
        /// </summary>
        private bool m_lastOrientationPort;

        [SerializeField]
        private UIInGameTopBar _topBar;

        [SerializeField]
        private Canvas _canvas;
        [SerializeField]
        private RectTransform barUpObjectRt;
        [SerializeField]
        private RectTransform barDownObjectRt;

        [SerializeField]
        private VfxGetStar m_getStarEffectPrefab;

        /// <summary>
        /// Set in Start: true only if landscape autorotation was enabled and the device has an
        /// accelerometer; decides whether _startLayout turns landscape autorotation back on.
        /// </summary>
        private bool hasLandOrientation;

        private void Start()
        {
            if(Screen.autorotateToLandscapeLeft || Screen.autorotateToLandscapeRight)
            {
                if(SystemInfo.supportsAccelerometer)
                {
                    hasLandOrientation = true;
                }
                else
                {
                    hasLandOrientation = false;
                }
            }
            else
            {
                hasLandOrientation = false;
            }
            if (Screen.width > Screen.height)
            {
                m_lastOrientationPort = false;
            }
            else
            {
                m_lastOrientationPort = true;
            }
            // The tagged scene objects replace whatever was assigned to these fields in the
            // inspector.
            barUpObjectRt = GameObject.FindGameObjectWithTag ("barUp").GetComponent<RectTransform> ();
            barDownObjectRt = GameObject.FindGameObjectWithTag ("barDown").GetComponent<RectTransform> ();
            // Both subscriptions are removed again in OnDestroy.
            CurrentEventManager.Subscribe<OnGameStartEvent>(OnGameStart);
            GameEvent.m_onTurretQueueCountChangeEvent += OnTurretQueueCountChange;
        }

        private void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<OnGameStartEvent>(OnGameStart);
            GameEvent.m_onTurretQueueCountChangeEvent -= OnTurretQueueCountChange;
        }

        /// <summary>
        /// Resets progress and score to zero and records the stock bubble count; it reads
        /// m_bubbleTracker, so Init must have run before the first game start.
        /// </summary>
        private void OnGameStart(OnGameStartEvent e)
        {
            m_uiProgressBar.ResetProgress();
            m_uiScore.SetScore(0, true);
            m_bubbleCountDefault = m_bubbleTracker.m_stockBubbleCount;
            //set star and target
            SetScoreTarget();
        }
        /// <summary>
        /// Sets the bar maximum to the level's queue count and the three star thresholds from
        /// starLevel, and shows every star as on and reached. It then hooks star state changes, so
        /// the star images follow the bar as it updates.
        /// </summary>
        private void SetScoreTarget()
        {
            var gameSettings = this.FindObjectOfTypeInCache<PlaySceneSettings>();
            m_uiProgressBar.m_maxValue = gameSettings.levelDefinition.queue;
            m_uiProgressBar.SetStarValue(2, gameSettings.levelDefinition.starLevel[2]);
            m_uiProgressBar.SetStarValue(1, gameSettings.levelDefinition.starLevel[1]);
            m_uiProgressBar.SetStarValue(0, gameSettings.levelDefinition.starLevel[0]);
            m_uiProgressBar.starsList[0].SetStarImageOn(true);
            m_uiProgressBar.starsList[0].SetReached(true);
            m_uiProgressBar.starsList[1].SetStarImageOn(true);
            m_uiProgressBar.starsList[1].SetReached(true);
            m_uiProgressBar.starsList[2].SetStarImageOn(true);
            m_uiProgressBar.starsList[2].SetReached(true);
            m_uiProgressBar.OnStarStateChangedEvent += OnProgressStarChange;
            m_uiProgressBar.RequestUpdate();
        }

        private void OnProgressStarChange(StarProgressBarStar star, bool state)
        {
            star.SetStarImageOn(state);
        }

        /// <summary>
        /// Checks orientation once per frame, forever, starting one frame after it begins.
        /// </summary>
        IEnumerator _CheckScreenRotation()
        {
            while (true)
            {
                yield return null;
                DetectScreenOrientation();
            }
        }

        /// <summary>
        /// Portrait means height not below width. On a change it starts a new layout and turns off
        /// all autorotation; _startLayout turns it back on when done, so the screen cannot turn
        /// again mid-layout.
        /// </summary>
        private void DetectScreenOrientation()
        {
            bool currentOrientationPort;
            if (Screen.width > Screen.height)
            {
                currentOrientationPort = false;
            }
            else
            {
                currentOrientationPort = true;
            }
            if (currentOrientationPort != m_lastOrientationPort)
            {
                m_lastOrientationPort = currentOrientationPort;
                StartLayout();
                Screen.autorotateToPortrait = false;
                Screen.autorotateToPortraitUpsideDown = false;
                Screen.autorotateToLandscapeLeft = false;
                Screen.autorotateToLandscapeRight = false;
            }
        }

        /// <summary>
        /// Only one layout runs at a time; a call made while one runs is logged and dropped, not
        /// queued.
        /// </summary>
        public void StartLayout()
        {
            if (m_isLayouting)
            {
                Debug.LogError("layout is running");
                return;
            }

            DebugUtils.Log("start layout");

            m_isLayouting = true;

            StartCoroutine(_startLayout());
        }

        private void LayoutBackground()
        {
            CurrentEventManager.Publish(new OnSetupGamePlayBackgroundEvent()
            {
                region = m_gameCameraRect
            });
        }

        /// <summary>
        /// Builds the region between the wall and the turret top and publishes it. The wall is the
        /// camera's bottom edge, or the top of the bucket bounds when the collector is a
        /// BucketCollectorManager. Example: wall -5 and turret top -3 give bottom -4.5, top -2.8,
        /// height 1.7 and center y -3.65. It reads the play-area width, so UpdatePlayArea must run
        /// first.
        /// </summary>
        private void LayoutGadgetRegion()
        {
            float wallY = -m_gameCamera.orthographicSize;

            // The as cast gives null for other collector types, which leaves the wall at the
            // camera bottom.
            var bucketCollectorManager = this.FindObjectOfTypeInCache<BaseBubbleCollectorManager>() as BucketCollectorManager;

            if (bucketCollectorManager != null)
            {
                wallY = bucketCollectorManager.GetBoundsWorld().max.y;
            }

            var shooter = m_shooterManager;

            var turretTopY = shooter.m_bubbleTurret.GetWorldBounds().max.y;

            var r = new Rect();

            const float PADDING = 0.2f;

            var gadgetTopY = turretTopY + PADDING;

            float gadgetBottomY = wallY + 0.5f;

            r.height = gadgetTopY - gadgetBottomY;

            r.width = m_gameLevel.m_playArea.width;

            r.center = new Vector2(m_gameFrame.center.x, gadgetBottomY + r.height / 2f);

            CurrentEventManager.Publish(new OnSetupGadageRegionEvent()
            {
                region = r
            });
        }

        /// <summary>
        /// Landscape hides the bars in UpdateBarVisibility, so nothing is sized here. In portrait
        /// the camera shows 10 world units against a 960-unit canvas height, so 0.2 and 0.3 units
        /// become bar heights of 19.2 and 28.8.
        /// </summary>
        private void LayoutTopBottomBar()
        {
            if (Screen.width > Screen.height)
            {
                return;
            }

            float totalHeight = m_gameCamera.orthographicSize * 2;
            float barUpHeight = 960 * (topBarHeight / totalHeight);
            barUpObjectRt.sizeDelta = new Vector2(barUpObjectRt.sizeDelta.x, barUpHeight);

            float barDownHeight = 960 * (bottomBarHeight / totalHeight);
            barDownObjectRt.sizeDelta = new Vector2(barDownObjectRt.sizeDelta.x, barDownHeight);
        }

        private void RebuildUiCanvas()
        {
            LayoutRebuilder.MarkLayoutForRebuild(m_uiCanvas.GetComponent<RectTransform>());
        }

        /// <summary>
        /// Puts 960 on the screen's longer axis and scales the other axis by the camera aspect.
        /// Aspect 16/9 gives a reference of 960 by 540; aspect 9/16 gives 540 by 960.
        /// </summary>
        private void UpdateUICanvasScaler()
        {
            var camera = m_gameCamera;

            var scaler = m_uiCanvas.GetComponent<CanvasScaler>();

            var portraitReferenceResolutionW = 960f;

            var portraitReferenceResolutionH = camera.aspect > 1 ? portraitReferenceResolutionW / camera.aspect : portraitReferenceResolutionW * camera.aspect;

            if (camera.aspect > 1)
            {
                scaler.referenceResolution = new Vector2(portraitReferenceResolutionW, portraitReferenceResolutionH);
            }
            else
            {
                scaler.referenceResolution = new Vector2(portraitReferenceResolutionH, portraitReferenceResolutionW);
            }
        }

        /// <summary>
        /// Bars are shown only when height is strictly above width, so a square screen hides them.
        /// </summary>
        private void UpdateBarVisibility()
        {
            bool isPortrait = Screen.height > Screen.width;

            if (barUpObjectRt == null || barDownObjectRt == null)
            {
                Debug.LogError("can not find barUp or barDown");
                return;
            }
            else if (!isPortrait)
            {
                barUpObjectRt.gameObject.SetActive(false);
                barDownObjectRt.gameObject.SetActive(false);
                return;
            }
            else
            {
                barUpObjectRt.gameObject.SetActive(true);
                barDownObjectRt.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Collector layout is skipped when the scene has no collector.
        /// </summary>
        private void LayoutBucket()
        {
            var bucket = this.FindObjectOfTypeInCache<BaseBubbleCollectorManager>();
            if (bucket != null)
            {
                bucket.LayoutCollector();
            }
        }

        private void LayoutShooter()
        {
            var shooter = m_shooterManager;
            shooter.DoLayout();
        }

        /// <summary>
        /// Runs only while the level has no play area yet, meaning width not above zero, so the
        /// first layout fixes the area. It spans the game frame's width and runs from the turret
        /// top up to the frame top, which is 4.6 with the default frame.
        /// </summary>
        private void UpdatePlayArea()
        {
            if (m_gameLevel.m_playArea.width > 0)
            {
                return;
            }

            var rect = new Rect();
            var shooter = m_shooterManager;
            rect.yMin = shooter.m_bubbleTurret.GetWorldBounds().max.y;
            rect.yMax = m_gameFrame.yMax;

            var width = m_gameFrame.width;
            rect.xMin = m_gameFrame.center.x - width / 2f;
            rect.xMax = m_gameFrame.center.x + width / 2f;
            m_gameLevel.UpdatePlayArea(ref rect);
        }

        /// <summary>
        /// Screens with width not above height get an orthographic size of 5, so 10 units tall;
        /// wider screens get half the frame height, 4.8 with topBarHeight 0.2. The camera moves to
        /// x and y zero and keeps its z, and the visible rect is computed after that move.
        /// </summary>
        private void InitGameCamera()
        {
            var cam = m_gameCamera;

            var cameraAspect = cam.aspect;

            m_designAspect = Mathf.Clamp(cameraAspect, m_minAspect, m_maxAspect);

            float pad = (float)Screen.width / (float)Screen.height;

            bool isPad = pad <= 1f;
            var gameHeight = 10f - topBarHeight - 0.2f; 

            var gameWidth = 10 * m_designAspect;

            var cameraZ = cam.transform.localPosition.z;

            cam.transform.localPosition = new Vector3(0, 0, cameraZ);

            if (isPad)
            {
                cam.orthographicSize = 5f;
            }
            else
            {
                cam.orthographicSize = gameHeight / 2f;
            }
           

            m_gameFrame = new Rect(-gameWidth / 2f, -5, gameWidth, gameHeight);

            float camHeight = cam.orthographicSize * 2f;
            float camWidth = camHeight * cam.aspect;

            Rect r = new Rect(new Vector2(-camWidth / 2f, -camHeight / 2f), new Vector2(camWidth, camHeight));

            r.position = r.position + new Vector2(cam.transform.position.x, cam.transform.position.y);

            m_gameCameraRect = r;

        }

        /// <summary>
        /// Maps the UI target icon into the game world: world to viewport through the UI camera,
        /// then viewport to world through the game camera, then z is set to 0.
        /// </summary>
        private void SetupTargetPosition()
        {
            Vector3 pos = m_uiTarget.GetTargetPosition();

            pos = m_uiCamera.WorldToViewportPoint(pos);

            m_targetPosition = m_gameCamera.ViewportToWorldPoint(pos);

            m_targetPosition = new Vector3(m_targetPosition.x, m_targetPosition.y, 0f);
        }

        /// <summary>
        /// Steps before the yield change the camera, the canvas scaler and the bars. The one-frame
        /// wait lets the canvas rebuild, so the target icon read later by SetupTargetPosition sits
        /// at its laid-out position. The shooter must be laid out before UpdatePlayArea and
        /// LayoutGadgetRegion, because both read the turret bounds.
        /// </summary>
        private IEnumerator _startLayout()
        {
            InitGameCamera();

            LayoutTopBottomBar();

            UpdateBarVisibility();

            UpdateUICanvasScaler();

            LayoutBackground();

            RebuildUiCanvas();

            yield return null;

            LayoutBucket();

            LayoutShooter();

            UpdatePlayArea();

            LayoutGadgetRegion();

            SetupTargetPosition();

            // Layout is done: the guard is cleared and autorotation returns, with landscape only
            // when hasLandOrientation allows it.
            m_isLayouting = false;
            Screen.autorotateToPortrait = true;
            Screen.autorotateToPortraitUpsideDown = true;
            if (hasLandOrientation)
            {
                Screen.autorotateToLandscapeLeft = true;
                Screen.autorotateToLandscapeRight = true;
            }
            Screen.orientation = ScreenOrientation.AutoRotation;

            m_layoutCount++;

            // Listeners learn here that every layout step, including the target position, is
            // finished.
            CurrentEventManager.Publish(default(OnSceneLayoutFinishEvent));

            DebugUtils.Log("layout Finish");

            //Set world title name
            this.FindObjectOfTypeInCache<UITopBar>().SetWorldName(this.FindObjectOfTypeInCache<PlaySceneSettings>().levelDefinition.m_episodeName);
        }

        private void OnDrawGizmos()
        {
            if (m_layoutCount <= 0)
            {
                return;
            }

            Gizmos.color = Color.black;
            GameUtil.DrawGizmosRect(m_gameFrame);
           
        }

        private void OnScoreChanged(int score)
        {
            m_uiScore.SetScore(score, true);
        }

        /// <summary>
        /// Progress shows the turret queue count directly; after a win, further changes are
        /// ignored, so the bar keeps its last value.
        /// </summary>
        private void OnTurretQueueCountChange(int queueCount)
        {
            GameState gameState = this.FindObjectOfTypeInCache<GameState>();
            if (gameState.m_resultType == GameResultType.Win)
            {
                return;
            }
            m_uiProgressBar.ProgressValue = queueCount;
        }

        /// <summary>
        /// Must be called before layout or game start: it stores both cameras, binds the canvas to
        /// the UI camera and caches the scene managers that the rest of this class reads. It also
        /// hooks score changes and the pause button, and hides the UITopBar.
        /// </summary>
        public void Init(Camera uiCamera, Camera gameCamera)
        {
            m_uiCamera = uiCamera;
            m_gameCamera = gameCamera;
            m_uiCanvas.worldCamera = m_uiCamera;

            m_scoreManager = this.FindObjectOfTypeInCache<BubbleScoreManager>();
            m_shooterManager = this.FindObjectOfTypeInCache<BubbleShooterManager>();
            m_bubbleFactory = this.FindObjectOfTypeInCache<BubbleFactory>();
            m_gameEnv = this.FindObjectOfTypeInCache<GameEnv>();
            m_gameLevel = this.FindObjectOfTypeInCache<GameLevel>();
            m_bubbleTracker = this.FindObjectOfTypeInCache<BubbleTracker>();

            m_scoreManager.m_onScoreChangedEvent += OnScoreChanged;

            m_topBar.m_pauseButton.onClick.AddListener(OnPauseButtonClick);
            this.FindObjectOfTypeInCache<UITopBar>().Hide(true);
        }

        /// <summary>
        /// Handler for the start popup's play button after a replay. It replaces the settings'
        /// booster list with the popup's choice, hides the banner, spends one life unless
        /// unlimited-life mode is on, and restarts the level.
        /// </summary>
        private void OnRestartGameClick(UIStartGamePopup popup)
        {
            popup.CollectPreGameBooster();

            var settings = this.FindObjectOfTypeInCache<PlaySceneSettings>();

            settings.m_preGameBoosterList.Clear();

            settings.m_preGameBoosterList.AddRange(popup.m_gamePlaySettings.m_preGameBooster);

            AdvertisementManager.Instance.HideBanner();

            if (!Player.Instance.m_playerUnlimitedLife.IsUnlimitedHealthMode)
            {
                Player.Instance.ConsumeHealth(1);
            }
            GamePlayScene.Instance.m_gameMode.RestartGame();
            AudioManager.Instance.PlayMusic(MusicType.GamePlay);
        }

        private void OnQuitButtonClick()
        {
            UIManager.Instance.HidePopup(UIPopupNameType.Paused);

            this.FindObjectOfTypeInCache<GameMode>().OnPlayerWantQuit();
        }

        /// <summary>
        /// Reports a failed level, then takes the quit path if at least one shot was fired.
        /// Otherwise, with lives left or unlimited lives, it opens the start popup, whose play
        /// button restarts through OnRestartGameClick. With no shots and no lives it only closes
        /// the pause popup.
        /// </summary>
        private void OnReplayButtonClick()
        {
            UIManager.Instance.HidePopup(UIPopupNameType.Paused);

            var analytics = GameAnalyticsManager.Instance;

            analytics.FailLevel(CachedMonoBehavior<PlaySceneSettings>.Instance.m_levelName);

            if (m_gameLevel.m_gameContext.m_shootHistory.Count > 0)
            {
                this.FindObjectOfTypeInCache<GameMode>().OnPlayerWantQuit();
            }
            else
            {
                if (Player.Instance.m_playerUnlimitedLife.IsUnlimitedHealthMode || Player.Instance.GetHealthCount() > 0)
                {
                    var settings = this.FindObjectOfTypeInCache<PlaySceneSettings>();
                    var popup = UIManager.Instance.ShowPopup(UIPopupNameType.StartGame).GetComponent<UIStartGamePopup>();
                    popup.Init(settings.m_levelName);
                    popup.m_onPlayButtonClickEvent += OnRestartGameClick;
                }
            }
        }

        /// <summary>
        /// In Unity, Escape is also the Android back key. BackKeyPressed reports whether another
        /// popup handled it, and the game pauses only when none did.
        /// </summary>
        private void Update()
        {

            if (Input.GetKeyUp(KeyCode.Escape))
            {
                bool isOtherPopupShow = UIManager.Instance.BackKeyPressed();
                if (isOtherPopupShow)
                {
                    return;
                }

                OnPauseButtonClick();
            }
        }

        /// <summary>
        /// Ignored while game logic runs. Outside no-ad mode it shows the first pause ad, opens the
        /// pause popup, decides whether the popup shows a native ad, and then schedules the second
        /// ad half a second later, stopping any earlier pending one.
        /// </summary>
        private void OnPauseButtonClick()
        {

            LogicManager logicManager = this.FindObjectOfTypeInCache<SolneDex.Bubble.Play.Logic.LogicManager>();
            if (logicManager.IsLogicRunning)
            {
                return;
            }

            AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Generic_Button_1);

            bool isNoAdMode = Player.Instance.IsNoAdMode();

            bool isAdOpen = false;
            bool after = false;
            if (!isNoAdMode)
            {
                AdvertisementManager.Instance.ShowGameAd(0, AdvertisementManager.NgsType.PAUSE);
                isAdOpen = true;
            }

            var popup = UIManager.Instance.ShowPopup(UIPopupNameType.Paused).GetComponent<UIPausedPopup>();

            bool show = !isNoAdMode && AdvertisementManager.Instance.NeedShowNativeAd(AdvertisementManager.NgsType.PAUSE, after);

            popup.m_onQuitClickEvent += OnQuitButtonClick;

            popup.m_onButtonRetryClickEvent += OnReplayButtonClick;

            popup.UpdateWith(show);

            if (isAdOpen)
            {
                if (m_coroutine != null)
                {
                    StopCoroutine(m_coroutine);
                    m_coroutine = null;
                }
                m_coroutine = StartCoroutine(DelayShowAfterAd());
            }
            
        }

        /// <summary>
        /// Second pause ad, shown 0.5 seconds after the first.
        /// </summary>
        IEnumerator DelayShowAfterAd()
        {
            yield return new WaitForSeconds(0.5f);
            AdvertisementManager.Instance.ShowGameAd(1, AdvertisementManager.NgsType.PAUSE);
        }
    }
}
