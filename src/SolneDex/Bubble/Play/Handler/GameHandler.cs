using UnityEngine;

namespace SolneDex.Bubble.Play.Handler
{
    /// <summary>
    /// One step of the game's handling: GameMode runs every handler under the object tagged
    /// "Handlers" each frame, in their order there, while nothing blocks the game.
    /// </summary>
    public abstract class GameHandler : MonoBehaviour
    {
        protected GameContext m_gameContext;
        protected BubbleFactory m_bubbleFactory;

        protected virtual void Start()
        {
            m_gameContext = this.FindObjectOfTypeInCache<GameLevel>().m_gameContext;
            m_bubbleFactory = this.FindObjectOfTypeInCache<BubbleFactory>();
        }

        public abstract void Handle();
    }
}
