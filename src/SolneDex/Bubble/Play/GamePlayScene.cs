using System.Collections;
using SolneDex.Bubble.Play.Event;
using SolneDex.UI;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The play scene: the parts the scene's scripts reach through it, and its start, which takes
    /// the level from the scene settings, adds the game mode its target calls for, lays out the UI
    /// and starts the game. A scene built without a level (no game mode) holds only the board.
    /// </summary>
    public class GamePlayScene : MonoBehaviour
    {
        public static GamePlayScene Instance { get { return CachedMonoBehavior<GamePlayScene>.Instance; } }

        public GameEnv m_gameEnv { get; private set; }
        public GameLevel m_gameLevel { get; private set; }
        public BubbleManager m_bubbleMananger { get; private set; }
        public BubbleTracker bubbleTracker { get; private set; }
        public BubbleFinder m_bubbleFinder { get; private set; }
        public LevelScroll m_levelScroll { get; private set; }
        public GameMode m_gameMode { get; private set; }
        public BubbleShooterManager bubbleShooter { get; private set; }
        public ComboTracker comboTracker { get; private set; }
        public EnvColliderManager envCollider { get; private set; }
        public BubbleFactory m_prefabFactory { get; private set; }
        public BubbleFountain bubbleFountain { get; private set; }
        public GamePlayUIManager m_guiManager { get; private set; }
        public Camera mainCamera { get; private set; }

        private void Awake()
        {
            // The level the scene is handed calls for its game mode.
            var settings = SceneManager.Instance.m_sceneSettings as GamPlaySettings;
            if (settings != null)
            {
                var target = settings.m_levelDefinition.m_targetType;
                new GameObject("GameMode", target == TargetType.Hit ? typeof(HitGameMode) : target == TargetType.SaveGhost ? typeof(WheelGameMode) : typeof(ClassicGameMode));
            }
            m_gameEnv = this.FindObjectOfTypeInCache<GameEnv>();
            m_gameLevel = this.FindObjectOfTypeInCache<GameLevel>();
            m_bubbleMananger = this.FindObjectOfTypeInCache<BubbleManager>();
            bubbleTracker = this.FindObjectOfTypeInCache<BubbleTracker>();
            m_bubbleFinder = this.FindObjectOfTypeInCache<BubbleFinder>();
            m_levelScroll = this.FindObjectOfTypeInCache<LevelScroll>();
            m_gameMode = this.FindObjectOfTypeInCache<GameMode>();
            bubbleShooter = this.FindObjectOfTypeInCache<BubbleShooterManager>();
            comboTracker = this.FindObjectOfTypeInCache<ComboTracker>();
            envCollider = this.FindObjectOfTypeInCache<EnvColliderManager>();
            m_prefabFactory = this.FindObjectOfTypeInCache<BubbleFactory>();
            bubbleFountain = this.FindObjectOfTypeInCache<BubbleFountain>();
            m_guiManager = this.FindObjectOfTypeInCache<GamePlayUIManager>();
            mainCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
            PlaySceneSettings.Instance.UpdateFromSceneSettings(settings);
        }

        // The game starts once every other part of the scene has started.
        private IEnumerator Start()
        {
            if (m_gameMode == null)
            {
                yield break;
            }
            yield return null;
            m_guiManager.Init(UIManager.Instance.m_UICamera, mainCamera);
            Publish(new OnGameLoadedEvent());
            m_gameMode.StartGame();
        }

        public void Publish<T>(T e)
        {
            CurrentEventManager.Publish(e);
        }
    }
}
