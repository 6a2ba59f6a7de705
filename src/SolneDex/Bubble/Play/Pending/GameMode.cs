// Until GameMode.cs joins the build: the members the board calls, as GameMode.cs has them.
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public abstract class GameMode : MonoBehaviour
    {
        public BaseGameTarget m_gamePlayTarget { get; protected set; }

        protected GameLevel m_gameLevel = null;

        protected virtual void Start()
        {
            m_gameLevel = CachedMonoBehavior<GameLevel>.Instance;
        }

        public void OnShootBubble(BubbleEntity bubble, Vector2 dir, float magnitude)
        {
            m_gameLevel.m_gameContext.m_shootHistory.Add(bubble.m_typeColor);
            m_gameLevel.m_gameContext.m_shootingBubbleList.Add(bubble);
        }

        public void OnShootBubbleFinish(BubbleEntity bubble)
        {
            m_gameLevel.m_gameContext.m_shootingBubbleList.Remove(bubble);
        }
    }
}
