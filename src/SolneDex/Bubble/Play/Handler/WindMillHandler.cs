/*
 * Notifies the game context once for each visible windmill bubble after a player move, so each
 * windmill can react to the shot. The windmill controller is fetched in Start and read on every
 * Handle call.
 */
using System;
using SolneDex.Bubble.Play;
using UnityEngine;

namespace SolneDex.Bubble.Play.Handler
{
    public class WindMillHandler : GameHandler
    {
        private BubbleController m_windMillController;

        public WindMillHandler()
        {
        }

        protected override void Start()
        {
            base.Start();
            m_windMillController = m_bubbleFactory.GetBubbleControllerByBubbleType(BubbleType.Type.WindMillBubble);
        }

        public override void Handle()
        {
            // 玩家移动结束
            if (!m_gameContext.m_isPlayerMove)
            {
                return;
            }
            // 游戏必须有风车
            if (m_windMillController.m_visibleBubbleList.Count == 0) {
                return;
            }
            // 必须是玩家
            var playerBubble = m_gameContext.m_curProcessingEffectBubble;
            // A null processing bubble skips both type checks and still notifies the windmills; a
            // non-null one must be a regular bubble whose effect came from shooting.
            if (playerBubble != null)
            {
                if (playerBubble.m_bubbleType != BubbleType.Type.RegularBubble) {
                    return;
                }
                if (playerBubble.m_effectTriggerSourceType != BubbleEffectTriggerSourceType.Shooting) {
                    return;
                }
            }
            // 2. 通知所有泡泡
            foreach (var item in m_windMillController.m_visibleBubbleList)
            {
                m_gameContext.TriggerOnWindmillMoveEvent(item);
            }
        }
    }
}
