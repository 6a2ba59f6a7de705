using System;

namespace SolneDex.Bubble.Play
{
    /// <summary>The play scene's static events; the On... methods raise them.</summary>
    public static class GameEvent
    {
        public static event Action<BubbleEntity> m_onPlayerBubbleAttachedEvent;
        public static event Action<GameItem.Type, BubbleType.Type, bool> m_onPlayerClickBoosterItem;
        public static event Action<bool, bool, int> m_onSuperModeEvent;
        public static event Action<int> m_onTurretQueueCountChangeEvent;
        public static event Action<BaseGameTarget> m_onGameTargetSetupEvent;

        public static void OnPlayerBubbleAttached(BubbleEntity bubble)
        {
            if (m_onPlayerBubbleAttachedEvent != null)
            {
                m_onPlayerBubbleAttachedEvent(bubble);
            }
        }

        public static void OnGameTargetSetup(BaseGameTarget target)
        {
            if (m_onGameTargetSetupEvent != null)
            {
                m_onGameTargetSetupEvent(target);
            }
        }
    }
}
