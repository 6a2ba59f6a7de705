/*
 * Exposes static C# events that play-scene code can subscribe to, each raised by the On... method
 * that shares its name. Every raiser checks for subscribers first, because invoking an event with
 * no handlers throws NullReferenceException. Being static, these events outlive any one scene: a
 * handler stays attached until it is removed with -=.
 */
using System;

namespace SolneDex.Bubble.Play
{
    /// <summary>The play scene's static events; the On... methods raise them.</summary>
    public static class GameEvent
    {
        /// <summary>
        /// Passes the player's bubble to handlers, raised through OnPlayerBubbleAttached.
        /// </summary>
        public static event Action<BubbleEntity> m_onPlayerBubbleAttachedEvent;
        /// <summary>
        /// Passes the item, a bubble type and whether the click came from the tutorial, in that
        /// order.
        /// </summary>
        public static event Action<GameItem.Type, BubbleType.Type, bool> m_onPlayerClickBoosterItem;
        /// <summary>
        /// Passes whether super mode is on, whether it was on before, and a count, in the order
        /// OnSuperMode receives them.
        /// </summary>
        public static event Action<bool, bool, int> m_onSuperModeEvent;
        public static event Action<int> m_onTurretQueueCountChangeEvent;
        public static event Action<BaseGameTarget> m_onGameTargetSetupEvent;
        public static event Action<BubbleEntity, PlayerBubbleMatchResult> m_onPlayerBubbleMatchWithResultEvent;

        public static void OnPlayerBubbleAttached(BubbleEntity bubble)
        {
            // Without this check, raising the event with no subscribers would throw.
            if (m_onPlayerBubbleAttachedEvent != null)
            {
                m_onPlayerBubbleAttachedEvent(bubble);
            }
        }

        public static void OnPlayerClickBoosterItem(GameItem.Type item, BubbleType.Type bubbleType, bool fromTutorial)
        {
            if (m_onPlayerClickBoosterItem != null)
            {
                m_onPlayerClickBoosterItem(item, bubbleType, fromTutorial);
            }
        }

        public static void OnPlayerBubbleMatchResult(BubbleEntity bubble, PlayerBubbleMatchResult result)
        {
            if (m_onPlayerBubbleMatchWithResultEvent != null)
            {
                m_onPlayerBubbleMatchWithResultEvent(bubble, result);
            }
        }

        public static void OnSuperMode(bool isSuperMode, bool lastIsSuperMode, int count)
        {
            if (m_onSuperModeEvent != null)
            {
                m_onSuperModeEvent(isSuperMode, lastIsSuperMode, count);
            }
        }

        public static void OnTurretQueueCountChange(int count)
        {
            if (m_onTurretQueueCountChangeEvent != null)
            {
                m_onTurretQueueCountChangeEvent(count);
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
