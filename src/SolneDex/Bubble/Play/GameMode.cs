/*
 * Runs one bubble-shooting session in a Unity scene. It resolves shared scene components,
 * subscribes to game and event-manager events, and drives a per-frame loop that calls every
 * GameHandler found under the object tagged Handlers. StartGame and RestartGame are coroutines
 * that load the level, publish lifecycle events in a fixed order, set the state to Running and run
 * GameLogicStart. Once no logic is running, they lift the GameIsStarting or GameIsRestarting
 * handler block and the matching shoot block. Running out of ammo, completing the target and
 * quitting from the menu lead to GameLogicLose or GameLogicWin through LogicManager.
 */
namespace SolneDex.Bubble.Play
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using DG.Tweening;
    using UnityEngine;
    using SolneDex.Advertisement;
    using SolneDex.Bubble.Audio;
    using SolneDex.Bubble.Dialog.Event;
    using SolneDex.Bubble.Level;
    using SolneDex.Bubble.Play.Event;
    using SolneDex.Bubble.Play.Handler;
    using SolneDex.Bubble.Play.Logic;

    /// <summary>
    /// Subclasses supply m_modeType and must set m_gamePlayTarget in CreateGameTarget, because
    /// Start subscribes to the target's completion event right after calling it.
    /// </summary>
    public abstract class GameMode : MonoBehaviour
    {
        public abstract GameModeType m_modeType { get; }

        public GamePlayUIManager m_guiManager { get; private set; }

        public LogicManager m_logicManager { get; private set; }

        public BaseGameTarget m_gamePlayTarget { get; protected set; }

        public LevelScroll m_levelScroll { get; private set; }

        public GameEnv m_gameEnv { get; private set; }

        /// <summary>
        /// 게임을 시작한 시간
        /// </summary>
        public float m_startTime { get; protected set; }

        /// <summary>
        /// Reset to zero by OnGameStart on both the first start and every restart.
        /// </summary>
        public int m_playerReviveCount { get; protected set; }

        /// <summary>
        /// 버블 공장
        /// </summary>
        public BubbleFactory m_bubbleFactory { get; protected set; }

        public GridSpaceVisibilityManager m_gridSpaceUIVisibilityManager { get; private set; }

        public ComboTracker m_comboTracker { get; private set; }

        /// <summary>
        /// 게임 핸들 차단 요소들 
        /// </summary>
        public BlockHandlerReasonType m_blockHandlerReasonType { get; private set; }

        /// <summary>
        /// Static, so it is shared by all GameMode instances and is not detached in OnDestroy.
        /// OnGameItemUnlocked raises it with the unlocked item type.
        /// </summary>
        public static event Action<GameItem.Type> m_onPlayerStartPlay;

        protected GameMode()
        {
        }

        /// <summary>
        /// These three are resolved in Awake, so they are already set before any Start in the scene
        /// runs.
        /// </summary>
        protected virtual void Awake()
        {
            m_bubbleFactory = CachedMonoBehavior<BubbleFactory>.Instance;
            m_gridSpaceUIVisibilityManager = CachedMonoBehavior<GridSpaceVisibilityManager>.Instance;
            m_comboTracker = CachedMonoBehavior<ComboTracker>.Instance;
        }

        /// <summary>
        /// Resolved in Start rather than Awake. The event handlers, Update and FixedUpdate below
        /// read them without null checks.
        /// </summary>
        protected GamePlayScene m_playScene = null;
        protected GameLevel m_gameLevel = null;
        protected GameState m_gameState = null;

        protected virtual void Start()
        {
            m_playScene = CachedMonoBehavior<GamePlayScene>.Instance;
            m_gameLevel = CachedMonoBehavior<GameLevel>.Instance;
            m_gameState = CachedMonoBehavior<GameState>.Instance;
            m_logicManager = CachedMonoBehavior<LogicManager>.Instance;
            m_guiManager = CachedMonoBehavior<GamePlayUIManager>.Instance;

            CurrentEventManager.SubscribePost<OnGameStartEvent>(OnGameStart);
            CurrentEventManager.Subscribe<OnMenuBtnAnimEvent>(OnMenuBtnAnim);

            

            GameEvent.m_onPlayerClickBoosterItem += OnPlayerClickInventoryItem;
            GameEvent.m_onPlayerBubbleMatchWithResultEvent += OnPlayerBubbleMatchResult;
            GameEvent.m_onPlayerBubbleAttachedEvent += OnPlayerBubbleAttached;

            CurrentEventManager.Subscribe<OnLevelLoadedEvent>(OnLevelLoaded);
            CurrentEventManager.Subscribe<OnBeforeLoadLevelDataEvent>(OnBeforeLoadLevelData);

            m_levelScroll = this.FindObjectOfTypeInCache<LevelScroll>();
            m_levelScroll.m_onScrollStateChangeOnWelcome += OnLevelScrollStateChangeOnWelcome;

            m_gameEnv = this.FindObjectOfTypeInCache<GameEnv>();

            // Needs an object tagged Handlers. The handlers are collected once, in the order
            // GetComponentsInChildren returns them, and inactive ones are skipped. HandleGame
            // calls them in this order, so handlers added later are never picked up.
            m_gameHandler = GameObject.FindGameObjectWithTag("Handlers").GetComponentsInChildren<GameHandler>();

            // Runs after m_playScene is resolved, which HitGameMode relies on. If an override
            // leaves m_gamePlayTarget null, the next line throws.
            CreateGameTarget();
            m_gamePlayTarget.m_onTargetCompleteEvent += OnTargetComplete;

            // Both the handler block and the shoot block stay on until StartCoroutine has finished
            // GameLogicStart and lifts them. Until then nothing is handled and nothing can be
            // shot.
            BlockHandler(BlockHandlerReasonType.GameIsStarting);

            // 초기 슈팅 차단한다
            m_logicManager.m_shootLogic.Block(ShootLogic.BlockReasonType.GameInit);
        }

        protected virtual void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<OnGameStartEvent>(OnGameStart);
            CurrentEventManager.Unsubscribe<OnMenuBtnAnimEvent>(OnMenuBtnAnim);

            GameEvent.m_onPlayerClickBoosterItem -= OnPlayerClickInventoryItem;
            GameEvent.m_onPlayerBubbleMatchWithResultEvent -= OnPlayerBubbleMatchResult;
            GameEvent.m_onPlayerBubbleAttachedEvent -= OnPlayerBubbleAttached;

            CurrentEventManager.Unsubscribe<OnLevelLoadedEvent>(OnLevelLoaded);
            CurrentEventManager.Unsubscribe<OnBeforeLoadLevelDataEvent>(OnBeforeLoadLevelData);
        }

        /// <summary>
        /// RestartCoroutine also publishes OnGameStartEvent, so this reset runs on every restart
        /// too. Shoot history and the replenishment count start again from zero each time.
        /// </summary>
        protected virtual void OnGameStart(OnGameStartEvent e)
        {
            m_startTime = Time.time;
            m_playerReviveCount = 0;
            m_gameState.ChangeResultType(GameResultType.None);
            m_comboTracker.Init();

            m_gameLevel.m_gameContext.m_shootHistory.Clear();
            m_gameLevel.m_gameContext.m_userReplenishmentCount = 0;
        }

        private void OnLevelScrollStateChangeOnWelcome(bool isStart)
        {
            // Each welcome scroll-state change copies the level's play area into the visibility
            // manager, whatever the value of isStart.
            m_gridSpaceUIVisibilityManager.m_visibleRect = m_gameLevel.m_playArea;
        }

        protected virtual void OnLevelLoaded(OnLevelLoadedEvent e)
        {
        }

        protected virtual void OnBeforeLoadLevelData(OnBeforeLoadLevelDataEvent e)
        {
        }

        /// <summary>
        /// Empty here. Subclasses create m_gamePlayTarget, which Start needs to be non-null.
        /// </summary>
        protected virtual void CreateGameTarget()
        {
        }

        /// <summary>
        /// 인벤토리에서 아이템을 선택하면 발생 
        /// </summary>
        private void OnPlayerClickInventoryItem(GameItem.Type gameItem, BubbleType.Type bubbleType, bool fromTutorial)
        {
            // Only MagicBottle is handled; other item types do nothing. While a bottle is active,
            // further clicks are ignored, because m_currentMagicBottle stays set until
            // OnMagicBottleFinish clears it.
            switch (gameItem)
            {
                case GameItem.Type.MagicBottle:
                    if (m_currentMagicBottle != null)
                    {
                        return;
                    }
                    AddMagicBottle();
                    break;
            }
        }

        private void AddMagicBottle()
        {
            var resource = Resources.Load<GameObject>("PrefabRoot/MagicBottle");

            var magicBottleObject = Instantiate<GameObject>(resource);

            // Passing false for worldPositionStays makes the zero localPosition below place the
            // bottle at the object root's origin.
            magicBottleObject.transform.SetParent(m_gameEnv.m_objectRootTr, false);

            magicBottleObject.transform.localPosition = Vector3.zero;

            m_currentMagicBottle = magicBottleObject.GetComponent<MagicBottleDaemon>();

            m_currentMagicBottle.PlayEffect();

            // NOTE 이벤트 보내서 인벤토리에 카운트 증가
            CurrentEventManager.Publish(new OnComsumeInventoryItemEvent { itemType = GameItem.Type.MagicBottle }, post: false);
        }

        /// <summary>
        /// Must be called when the bottle ends. Until then, any later MagicBottle click is ignored.
        /// </summary>
        public void OnMagicBottleFinish()
        {
            m_currentMagicBottle = null;
        }

        protected MagicBottleDaemon m_currentMagicBottle;

        /// <summary>
        /// Counts menu openings at their animation start. OnMenuBtnAnim resets it to 0 when an
        /// opening begins while it is above 2.
        /// </summary>
        int m_menuOpenCount = 0;

        bool m_showNativeAd = false;
        /// <summary>
        /// True while this class has shown a native ad for the open menu, so closing the menu hides
        /// that ad exactly once.
        /// </summary>
        bool m_isShowNativeAd = false;

        /// <summary>
        /// 메뉴 버튼 활성화 시 광고 처리
        /// </summary>
        /// <param name="e"></param>
        private void OnMenuBtnAnim(OnMenuBtnAnimEvent e)
        {
            var isOpened = e.isOpened;
            var isAnimStart = e.isAnimStart;

            // Wraps the counter before it is checked. On the fourth opening the count is 3, so it
            // drops to 0 and the cycle starts again.
            if (isAnimStart && isOpened && m_menuOpenCount > 2)
            {
                m_menuOpenCount = 0;
            }

            var player = Singleton<Player>.Instance;

            var unlockLevel = Singleton<LevelManager>.Instance.m_lastUnlockLevelName;

            var adManager = Singleton<AdvertisementManager>.Instance;

            var isNoneAd = 
                           player.m_isNoneAdsPlayer
                        || !(unlockLevel > player.m_noAdsLevel);

            if (!isNoneAd)
            {
                if (isOpened)
                {
                    var isShow = false;

                    // The count rises at each opening start, so openings 3, 6, 9 and so on hit
                    // this. Trace: openings 1, 2 and 3 start at counts 0, 1 and 2. At the start of
                    // opening 3 the count is 2, so ShowGameAd(0, PAUSE) runs; at that opening's
                    // animation end the count is 3, so ShowGameAd(1, PAUSE) runs. Opening 4 starts
                    // at 3, resets to 0 and leaves the count at 1.
                    var timing = 
                        (m_menuOpenCount == 2 && isAnimStart)
                        ||
                        (m_menuOpenCount == 3 && !isAnimStart);

                    if (timing)
                    {
                        if (isAnimStart)
                        {
                            adManager.ShowGameAd(0, AdvertisementManager.NgsType.PAUSE);
                        }
                        else
                        {
                            adManager.ShowGameAd(1, AdvertisementManager.NgsType.PAUSE);
                        }

                        adManager.HideBanner();

                        // After a timed ad, the native ad also needs GetNativeWithNgs to be true.
                        // Outside the timing, a loaded pause native ad is enough.
                        isShow = adManager.GetNativeWithNgs() && adManager.GetNativeLoaded(AdvertisementManager.NgsType.PAUSE);
                    }
                    else
                    {
                        isShow = adManager.GetNativeLoaded(AdvertisementManager.NgsType.PAUSE);
                    }

                    if (isShow)
                    {
                        SetupNativeUI();
                        
                        m_isShowNativeAd = true;
                    }
                }
                else
                {
                    if (m_isShowNativeAd)
                    {
                        adManager.NativeAdHide();

                        m_isShowNativeAd = false;
                    }
                }
            }
            
            // Incremented after the ad decision, so the timing check above sees the count from
            // before this opening.
            if (isAnimStart && isOpened)
            {
                m_menuOpenCount++;
            }
        }

        private void SetupNativeUI()
        {
        }

        /// <summary>
        /// 플레이어가 씬에서 나가려고 호출함
        /// </summary>
        public void OnPlayerWantQuit()
        {
            // Quitting counts as a loss: it runs GameLogicLose with from=menu. It does so only
            // when no logic is running and no result is set, so it cannot overlap a start, win or
            // loss sequence.
            if (m_logicManager.IsLogicRunning)
            {
                return;
            }

            if (m_gameState.m_resultType != GameResultType.None)
            {
                return;
            }

            m_logicManager.RunLogic<GameLogicLose>(new Hashtable { { "from", "menu" } });
        }

        /// <summary>
        /// Spawns a point force at the attached bubble's graphic position, aimed along the unit
        /// direction of the incoming velocity, with fixed radius and force arguments.
        /// </summary>
        protected virtual void OnApplyForce(BubbleEntity bubble, Vector2 velocity)
        {
            PointForceEntity entity = m_bubbleFactory.CreateEntity<PointForceEntity>(PrefabName.PointForce);
            entity.transform.SetParent(m_gameEnv.m_objectRootTr, false);
            entity.transform.position = bubble.m_bubbleGraphic.m_cachedTr.position;
            entity.SetAngleClamp(velocity.normalized, 0, 1);
            entity.SetRadius(1.5f);
            entity.ApplyForce(5.0f, 0.2f);
        }

        /// <summary>
        /// 게임 목표를 달성 했을때 호출
        /// </summary>
        protected virtual void OnTargetComplete()
        {
            // Setting Win before running GameLogicWin stops Loop and FixedUpdate from ticking the
            // game, and makes OnPlayerWantQuit refuse to run.
            m_gameState.ChangeResultType(GameResultType.Win);

            m_logicManager.RunLogic<GameLogicWin>(null);
        }

        /// <summary>
        /// 버블 잔여 갯수가 0이 되었다
        /// </summary>
        public virtual void OnOutOfBubbleAmmo()
        {
            // Does not end the game at once. It starts the guard coroutine, which decides the
            // outcome once the board has settled.
            StartCheckBubbleAmmoCount();
        }

        protected virtual void StartCheckBubbleAmmoCount()
        {
            // Keeps a second guard coroutine from starting while one is running. The flag is
            // cleared on both exit paths of that coroutine.
            if (m_isCheckingAmmoIsOut)
            {
                return;
            }

            StartCoroutine(CheckBubbleAmmoEmptyGuard());
        }

        /// <summary>
        /// Blocks shooting, then waits for one unbroken second in which no bubble is in flight and
        /// the effect root has no children; any activity resets the timer to 1. For example, at 60
        /// fps about 60 quiet frames in a row are needed. Once the second passes, it runs
        /// GameLogicLose unless the target has already been acquired.
        /// </summary>
        protected virtual IEnumerator CheckBubbleAmmoEmptyGuard()
        {
            m_isCheckingAmmoIsOut = true;

            m_logicManager.m_shootLogic.Block(ShootLogic.BlockReasonType.CheckingLose);

            float checkTime = 1.0f;

            while (checkTime > 0.0f)
            {
                if (m_gameLevel.m_gameContext.m_shootingBubbleList.Count == 0 &&
                    m_playScene.m_gameEnv.m_effectRootTr.childCount == 0)
                {
                    checkTime -= Time.deltaTime;

                    // If a bubble is queued, the coroutine exits early, lifting the CheckingLose
                    // block and clearing m_isCheckingAmmoIsOut so that it can be shot and checked.
                    if (m_playScene.bubbleShooter.GetBubbleQueueCount() > 0)
                    {
                        m_logicManager.m_shootLogic.UnBlock(ShootLogic.BlockReasonType.CheckingLose);
                        m_isCheckingAmmoIsOut = false;
                        yield break; // 아직 슈팅할 버블이 있다 슈팅 준비 시퀀스로 넘어간다
                    }
                }
                else
                {
                    checkTime = 1.0f;
                }

                yield return null;
            }

            //# 게임오버
            if (m_gamePlayTarget.m_isTargetAcquired)
            {
                // 혹시 발생하면 큰 버그
            }
            else
            {
                m_logicManager.RunLogic<GameLogicLose>(null);
            }

            // The shoot block is lifted only after RunLogic, so the lose logic starts while
            // shooting is still blocked.
            m_logicManager.m_shootLogic.UnBlock(ShootLogic.BlockReasonType.CheckingLose);

            m_isCheckingAmmoIsOut = false;

            yield break;
        }

        private bool IsTriggerEffectOnMatch(List<BubbleHitResult> results)
        {
            var effectTrigger = false;

            // The loop does not stop at the first match, so the result only says whether any
            // result's bubble is one of the four listed types. An empty list returns false.
            for (int i = 0; i < results.Count; ++i)
            {
                var result = results[i];

                switch (result.bubble.m_bubbleType)
                {
                    case BubbleType.Type.SmallBombBubble:
                    case BubbleType.Type.BombBubble:
                    case BubbleType.Type.Award3Bubble:
                    case BubbleType.Type.LightBubble:
                        //버블이 매치되어 게이지 충전이 안되야되는 예외인 버블들.
                        effectTrigger = true;
                        break;
                }
            }

            return effectTrigger;
        }

        /// <summary>
        /// 플레이어 버블 매칭 결과
        /// </summary>
        /// <param name="bubble"></param>
        /// <param name="result"></param>
        private void OnPlayerBubbleMatchResult(BubbleEntity bubble, PlayerBubbleMatchResult result)
        {
            //# 부스터 버블 때문에 나온 결과면 무시하고
            if (result == PlayerBubbleMatchResult.TriggerEffect)
            {
                return;
            }

            //# 방해 버블을 매치해서 나온 결과가 아닐 때만 체크
            var isMatch = result == PlayerBubbleMatchResult.Match;

            //# 매칭일 때는 콤보가 1이 계산되니 1, 아닐땐 2
            CurrentEventManager.Publish(new OnSpawnGadageEvent
            {
                isSpawn = isMatch,
                fromWorldPos = bubble.GetRootTransform().position,
                count = isMatch ? 1 : 2
            }, post: false);
        }

        protected virtual void FixedUpdate()
        {
            // Bubbles tick with the fixed step only while the state is Running and no result is
            // set, so a win or loss freezes bubble updates.
            if (m_gameState.m_state != GameState.State.Running)
                return;

            if (m_gameState.m_resultType != GameResultType.None)
                return;

            m_playScene.m_bubbleMananger.TickBubbleFixedUpdate(Time.fixedDeltaTime);
        }

        /// <summary>
        /// Every attached, visible bubble gets a force from its ammo's velocity. Bubbles not
        /// spawned as Punishment are then queued for handling. Punishment bubbles skip matching and
        /// only finish their attach state here.
        /// </summary>
        private void OnPlayerBubbleAttached(BubbleEntity bubble)
        {
            if (!bubble.IsAttachedAndVisible)
            {
                Debug.LogError("Error");
                return;
            }

            OnApplyForce(bubble, bubble.m_fromBubbleAmmo.m_bubbleGraphic.m_movement.m_velocity);

            //# 큰거 드랍버블이나 방해버블은 어차피 매칭 안됨
            if (bubble.m_fromBubbleAmmo.m_spawnSource != BubbleSpawnSourceType.Punishment)
            {
                TriggerPlayerBubbleAttached(bubble);
            }
            else
            {
                if (bubble.m_isAttachingPlayerBubble)
                    bubble.OnPlayerBubbleAttachFinish();
            }
        }

        /// <summary>
        /// 대부분의 게임 로직이 여기서 호출됨
        /// </summary>
        protected virtual void Update()
        {
            Loop();
        }

        private void Loop()
        {
            if (m_gameState.m_state != GameState.State.Running)
                return;

            // Visibility updates keep running while handling is blocked; only HandleGame waits for
            // the block mask to be 0.
            if (m_gameState.m_resultType == GameResultType.None)
            {
                m_gridSpaceUIVisibilityManager.UpdateVisibility();

                if (m_blockHandlerReasonType == 0)
                {
                    HandleGame();
                }
            }
        }

        private GameHandler[] m_gameHandler;

        /// <summary>
        /// 게임 프로세스를 수행하는 컴포넌트들을 모두 호출한다
        /// </summary>
        public void HandleGame()
        {
            // m_isProcessing guards against re-entry: a handler that calls HandleGame or
            // TriggerPlayerBubbleAttached during its Handle is rejected with an error. If a
            // handler throws, the flag is never reset, and every later call is refused.
            if (m_gameLevel.m_gameContext.m_isProcessing)
            {
                Debug.LogError("Cannot nest handle game");
                return;
            }

            m_gameLevel.m_gameContext.m_isProcessing = true;

            for (int i = 0; i < m_gameHandler.Length; ++i)
            {
                var handler = m_gameHandler[i];
                handler.Handle();
            }

            m_gameLevel.m_gameContext.m_isProcessing = false;
        }

        /// <summary>
        /// 게임부터 그리드까지 다 훑어서 체크하지 않고 부착이 끝난 버블 이벤트만 처리한다
        /// </summary>
        /// <param name="bubble"></param>
        public void TriggerPlayerBubbleAttached(BubbleEntity bubble)
        {
            if (m_gameLevel.m_gameContext.m_isProcessing)
            {
                Debug.LogError("Cannot add player bubble while processing");
                return;
            }

            // Only enqueues the bubble; nothing in this class dequeues it.
            m_gameLevel.m_gameContext.m_playerBubbleQueue.Enqueue(bubble);
        }

        /// <summary>
        /// 발사된 버블있음을 게임에 알린다
        /// </summary>
        public void OnShootBubble(BubbleEntity bubble, Vector2 dir, float magnitude)
        {
            // Each shot's color goes into the history, which OnGameStart clears. The bubble stays
            // in the in-flight list until OnShootBubbleFinish removes it, and the ammo guard waits
            // for that list to be empty.
            m_gameLevel.m_gameContext.m_shootHistory.Add(bubble.m_typeColor);
            m_gameLevel.m_gameContext.m_shootingBubbleList.Add(bubble);
        }

        public void OnShootBubbleFinish(BubbleEntity bubble)
        {
            m_gameLevel.m_gameContext.m_shootingBubbleList.Remove(bubble);
        }

        /// <summary>
        /// 게임 핸들 차단하고 싶을 때 호출(Add)
        /// </summary>
        public BlockHandlerReasonType BlockHandler(BlockHandlerReasonType type)
        {
            // Adding a reason that is already set changes nothing. Example: None | GameIsStarting
            // gives 2, and then | GameIsRestarting gives 6.
            m_blockHandlerReasonType |= type;

            return m_blockHandlerReasonType;
        }

        /// <summary>
        /// 게임 핸들 차단 해제하고 싶을 때 호출(Remove)
        /// </summary>
        public BlockHandlerReasonType UnBlockHandler(BlockHandlerReasonType type)
        {
            // Clears only the given bits. Removing GameIsStarting from 6 leaves 4, so HandleGame
            // stays blocked until every reason is gone.
            m_blockHandlerReasonType = m_blockHandlerReasonType & ~type;

            return m_blockHandlerReasonType;
        }

        private bool m_isCheckingAmmoIsOut = false;

        public void StartGame()
        {
            // The zero-argument call resolves to the private iterator below, which shares its name
            // with MonoBehaviour.StartCoroutine. Its result is then passed to the Unity overload.
            StartCoroutine(StartCoroutine());
        }

        /// <summary>
        /// Order of the sequence: layout, enter event, before-load event, level load, loaded event,
        /// pool creation, game start event, Running state, start logic, music, loading-screen
        /// release. It then lifts both blocks once no logic is running.
        /// </summary>
        IEnumerator StartCoroutine()
        {
            m_guiManager.StartLayout();

            yield return null;

            // NOTE 마스크가 레이아웃잡히고 한프레임 쉼 안쉬면 스프라이트가 툭 튀어나온다
            //      그리고 또 마스크 처리 후 게임을 시작하면 스프라이트가 커졌다 작아진다
            while (m_guiManager.m_isLayouting)
            {
                yield return null;
            }

            // # 게임 시작전 필수 이벤트
            CurrentEventManager.Publish(new OnGameEnterEvent(), post: false);

            // # 레벨 데이터 로드전 이벤트
            CurrentEventManager.Publish(new OnBeforeLoadLevelDataEvent { levelDefinition = CachedMonoBehavior<PlaySceneSettings>.Instance.levelDefinition }, post: false);

            // # 레벨 데이터 로드
            m_gameLevel.LoadLevel();

            while (m_gameLevel.m_isLevelLoaded == false)
            {
                yield return null;
            }

            // # 게임 시작전 데이터 셋 필수 이벤트
            CurrentEventManager.Publish(new OnLevelLoadedEvent(), post: false);

            // Builds the pool from the level only after loading has finished and
            // OnLevelLoadedEvent has been published.
            CachedMonoBehavior<BubbleFactory>.Instance.CreateDefaultPoolFromLevel();

            // # 게임 시작
            CurrentEventManager.Publish(new OnGameStartEvent(), post: false);

            // # 상태를 Running으로 교체
            m_gameState.ChangeState(GameState.State.Running);

            GC.Collect();

            yield return null;

            // # 레벨 시작 로직 실행
            m_logicManager.RunLogic<GameLogicStart>(null);

            yield return null;

            Singleton<AudioManager>.Instance.PlayMusic(MusicType.GamePlay);

            yield return new WaitForSeconds(0.1f);

            Singleton<LoadingUIManager>.Instance.StayWaitToGameScene();

            // Waits for GameLogicStart, and any logic it leads to, to end before handling and
            // shooting are unblocked.
            while (m_logicManager.IsLogicRunning)
            {
                yield return null;
            }

            UnBlockHandler(BlockHandlerReasonType.GameIsStarting);

            m_logicManager.m_shootLogic.UnBlock(ShootLogic.BlockReasonType.GameInit);
        }

        public void RestartGame()
        {
            StartCoroutine(RestartCoroutine());
        }

        IEnumerator RestartCoroutine()
        {
            // Refused unless the game is in its playing state. Unlike the first start, it destroys
            // all bubbles first and skips the layout wait, the enter and before-load events, pool
            // creation, music and the loading screen. It marks the loaded and start events as a
            // reload and restart.
            if (m_gameState.m_isPlayingState == false)
            {
                Debug.LogError("Cannot restart game from other state than playing");
                yield break;
            }

            BlockHandler(BlockHandlerReasonType.GameIsRestarting);

            // 슈팅을 막는다
            m_logicManager.m_shootLogic.Block(ShootLogic.BlockReasonType.GameRestart);

            // # 노드에 붙어있는 버블을 모두 제거 (웬만하면 이펙트 같은건 몽땅 즉시 종료시켜놓고 부르자)
            m_gameLevel.DestroyAllBubbles();

            // # 레벨 로드
            m_gameLevel.LoadLevel();

            while (m_gameLevel.m_isLevelLoaded == false)
            {
                yield return null;
            }

            // # 게임 시작전 데이터 셋 필수 이벤트
            CurrentEventManager.Publish(new OnLevelLoadedEvent
            {
                m_isReload = true,
            }, post: false);

            // # 게임 시작
            CurrentEventManager.Publish(new OnGameStartEvent
            {
                isRestart = true    
            }, post: false);

            // # 상태를 Running으로
            m_gameState.ChangeState(GameState.State.Running);

            // # 게임 시작 로직 실행
            m_logicManager.RunLogic<GameLogicStart>(new Hashtable { 
                { "isRestart", "true" } 
            });

            yield return null;

            while (m_logicManager.IsLogicRunning)
            {
                yield return null;
            }

            UnBlockHandler(BlockHandlerReasonType.GameIsRestarting);

            m_logicManager.m_shootLogic.UnBlock(ShootLogic.BlockReasonType.GameRestart);
        }

        public void FinishAllShootingBubble()
        {
            if (m_gameLevel.m_gameContext.m_shootingBubbleList.Count > 0)
            {
                // Iterates a pooled copy, so the loop is unaffected if CancelShoot changes
                // m_shootingBubbleList. The copy goes back to the pool afterwards.
                var shootingList = ListPool<BubbleEntity>.Get();

                shootingList.AddRange(m_gameLevel.m_gameContext.m_shootingBubbleList);

                foreach (var bubble in shootingList)
                {
                    bubble.CancelShoot();
                }

                ListPool<BubbleEntity>.Release(shootingList);
            }
        }

        public static void OnGameItemUnlocked(GameItem.Type itemType)
        {
            if (m_onPlayerStartPlay != null)
            {
                m_onPlayerStartPlay(itemType);
            }
        }

        /// <summary>
        /// Each reason is a single bit, so several can be held at once. HandleGame runs only when
        /// none is set.
        /// </summary>
        [Flags]
        public enum BlockHandlerReasonType
        {
            //# 차단 안함
            None = 0,
            //# 이건 아무 이유나 추가하면 되는 애들에만 사용해주세요
            Any = 1 << 0,
            //# 아래 부터는 막아야 할 부분이 명확한 것들 
            GameIsStarting = 1 << 1,
            GameIsRestarting = 1 << 2,
        }
    }
}
