using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>The play scene: the parts of the board the scene's scripts reach through it.</summary>
    public class GamePlayScene : MonoBehaviour
    {
        public static GamePlayScene Instance { get { return CachedMonoBehavior<GamePlayScene>.Instance; } }

        public GameEnv m_gameEnv { get; private set; }
        public GameLevel m_gameLevel { get; private set; }
        public BubbleManager m_bubbleMananger { get; private set; }
        public BubbleTracker bubbleTracker { get; private set; }
        public BubbleFinder m_bubbleFinder { get; private set; }
        public LevelScroll m_levelScroll { get; private set; }

        private void Awake()
        {
            m_gameEnv = this.FindObjectOfTypeInCache<GameEnv>();
            m_gameLevel = this.FindObjectOfTypeInCache<GameLevel>();
            m_bubbleMananger = this.FindObjectOfTypeInCache<BubbleManager>();
            bubbleTracker = this.FindObjectOfTypeInCache<BubbleTracker>();
            m_bubbleFinder = this.FindObjectOfTypeInCache<BubbleFinder>();
            m_levelScroll = this.FindObjectOfTypeInCache<LevelScroll>();
        }
    }
}
