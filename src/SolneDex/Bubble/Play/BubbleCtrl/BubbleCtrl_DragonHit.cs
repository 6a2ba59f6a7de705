/*
 * Handles hits on a dragon-shield bubble. A shot of another color recolors the shield at random,
 * and a same-color shot breaks it and frees its dragon. Only living bubbles whose graphic still
 * holds a dragon react.
 */
using System;
using UnityEngine;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    public class BubbleCtrl_DragonHit : MonoBehaviour
    {
        private BubbleController m_bubbleCtrl;

        void Start()
        {
            m_bubbleCtrl = GetComponent<BubbleController>();
            m_bubbleCtrl.m_onHitByPlayerBubbleEvent += OnHitByPlayerBubble;
        }
        void OnHitByPlayerBubble(BubbleEntity bubble, BubbleEntity targetBubble)
        {
            if(!bubble.m_isAlive)
            {
                return;
            }

            if(bubble.m_bubbleGraphic == null)
            {
                return;
            }

            var dragonShield = bubble.m_bubbleGraphic as BubbleGraphic_DragonShield;
            if(dragonShield.m_dragon == null)
            {
                return;
            }
			//和魔力泡一样，已经毁掉的龙盾不扣血
			
			
            // 非同色射击，颜色变化
            if(bubble.m_bubbleColor != targetBubble.m_bubbleColor)
            {
                // Borrows a pooled list for the shooter's possible colors and returns it once a
                // color is picked.
                var outColors = ListPool<BubbleColor.Color>.Get();
                // 获取随机颜色
                this.FindObjectOfTypeInCache<BubbleShooterManager>().GetPossibleColor(outColors);
                // Random.Range with int bounds excludes the upper bound, so the index runs from 0
                // to Count - 1; for example, three colors give 0, 1 or 2.
                bubble.ChangeColor(outColors[UnityEngine.Random.Range(0 , outColors.Count)] , true);
                ListPool<BubbleColor.Color>.Release(outColors);
               
            }else{
        		
                // 同色射击，炸碎
                bubble.m_hitCount = 0;
                // Dropping hitCount straight to zero breaks the shield in one shot, however many
                // hits remained.
                bubble.m_isMarkToDestroy = true;

                bubble.m_effectTriggerSourceType = BubbleEffectTriggerSourceType.HitByShootingBubble;
                m_bubbleCtrl.m_gameLevel.m_gameContext.m_bubbleEffectQueue.Enqueue(bubble);
  
                // Detaches the dragon while keeping its UI, then tells the dragon's controller
                // that the shield was destroyed by force.
                var dragon = dragonShield.RemoveDragonAndKeepUI();
                dragon.m_dragonController.OnShieldForceDestroy(bubble);
            }
        }
    }
}
