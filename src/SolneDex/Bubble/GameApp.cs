using SolneDex.Bubble.Level;

namespace SolneDex.Bubble
{
    /// <summary>The game's kernel: the saved player and the levels; the bubble controllers wait until it has loaded.</summary>
    public class GameApp : Singleton<GameApp>
    {
        public bool m_isKernelLoaded { get; private set; }

        private void Start()
        {
            m_isKernelLoaded = Singleton<Player>.Instance != null && Singleton<LevelManager>.Instance != null;
        }

        public static T FindObjectOfTypeInCache<T>() where T : UnityEngine.Object
        {
            return CachedMonoBehavior<T>.Instance;
        }
    }
}
