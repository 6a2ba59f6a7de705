/*
 * Fires punishment bubbles into the board. Each event adds to a pending count that a single
 * coroutine drains. The coroutine blocks player shooting and waits for the board to settle. It
 * then launches regular ammo upward from shuffled points along the play area's bottom edge, one
 * per unit of count, and unblocks shooting at the end.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SolneDex.Bubble.Play.Logic;


namespace SolneDex.Bubble.Play
{
    public class BubblePunishment : MonoBehaviour
    {
        /// <summary>
        /// Number of punishment bubbles still to fire; any value above zero means a run is in
        /// progress.
        /// </summary>
        public int m_curPunishmentCount { get; private set; }

        private List<Vector2> m_spawnPointList;

        void Start()
        {
            this.FindObjectOfTypeInCache<GameLevel>().m_gameContext.m_onBubblePunishmentEvent += OnBubblePunishment;
        }

        void OnBubblePunishment(int count)
        {
            // During a run the new count is simply added, so no second coroutine starts. For
            // example, 3 pending plus an event of 2 gives 5 shots in the same run.
            if(m_curPunishmentCount > 0)
            {
                m_curPunishmentCount += count;
                return;
            }

            m_curPunishmentCount = count;

            StartCoroutine(LogicCoroutine());
        }

        void InitSpawnPoints()
        {
            var env = this.FindObjectOfTypeInCache<GameEnv>();
            var level = this.FindObjectOfTypeInCache<GameLevel>();
            var y = level.m_playArea.min.y;
            m_spawnPointList = new List<Vector2>(11);
            for(int i = 0;i < 11;i++)
            {
                // These are the centers of 11 side-by-side cells. With min.x at 0 and a cell
                // radius of 0.5, i from 0 to 10 gives x values of 0.5, 1.5 and so on up to 10.5.
                var x = i * level.m_bubbleCellRadius * 2f + level.m_playArea.min.x + level.m_bubbleCellRadius;
                m_spawnPointList.Add(new Vector2(x, y));
            }
        }

        IEnumerator LogicCoroutine()
        {
            //temporarily hardcode the direction 90f;
            var direction = Vector2.up;
            var shootManager = this.FindObjectOfTypeInCache<BubbleShooterManager>();
            var gameState = this.FindObjectOfTypeInCache<GameState>();

            var  shootLogic = this.FindObjectOfTypeInCache<LogicManager>().m_shootLogic;
            //先阻止射击
            shootLogic.Block(ShootLogic.BlockReasonType.BubblePunishment);

            yield return new WaitForSeconds(0.5f); // 等泡泡下移结束后再继续惩罚

            if(m_spawnPointList == null)
            {
                InitSpawnPoints();
            }
            // Works on a pooled copy, so shuffling never reorders the cached m_spawnPointList.
            var curSpawnPoint = ListPool<Vector2>.Get();
            curSpawnPoint.AddRange(m_spawnPointList);
            Dest.Math.Util.Shuffle(curSpawnPoint);

            var maxShootCount = 2;
            var curShootCount = 0;


            var gameEnv = this.FindObjectOfTypeInCache<GameEnv>();
            while (m_curPunishmentCount > 0){
                //safetynet
                if(curShootCount >= maxShootCount)
                {
                    curShootCount = 0;
                    yield return new WaitForSeconds(0.5f);
                    //每两个等 0.5s，所有重新打乱发球点。
                    Dest.Math.Util.Shuffle(curSpawnPoint);
                }


                // Once the game has a result, the remaining count is discarded and the coroutine
                // ends.
                if(gameState.m_resultType != GameResultType.None)
                {
                    //攻略可能导致游戏结束
                    m_curPunishmentCount = 0;
                    yield break;
                }

                // While the game is not running, the loop waits one frame at a time without
                // firing.
                if(gameState.m_state != GameState.State.Running)
                {
                    yield return null;
                    continue;
                }

                //惩罚逻辑随机为每一列加上1个泡泡，可以播一个动画，然后从球队列顶生成一颗泡泡，piu~ 的发射到这一列里
                BubbleEntity ammoBubble = shootManager.InstanceTopAmmoInQueue();
                if(ammoBubble == null)
                {
                    var slot = shootManager.GetBubbleAmmoSlot(BubbleSlotName.First);
                    if (slot.IsBusy || slot.m_bubble == null) {
                        // 还在加载动画中
                        yield return null;
                        continue;
                    }

                    var bubble = slot.ConsumeAmmo();

                    // 如果是魔法弹， 则直接销毁不惩罚
                    if(bubble.m_bubbleType != BubbleType.Type.RegularBubble)
                    {
                        // A non-regular slot bubble is consumed and destroyed without spending the
                        // count, so the loop tries again next frame.
                        bubble.DestroyBubble();
                        yield return null;
                        continue;
                    }

                    ammoBubble = bubble;
                }
                curShootCount++;
                Vector3 position = curSpawnPoint[curShootCount];
                position.z = 3f;	//设置气泡渲染在最前面
                ammoBubble.SetSpawnReason(BubbleSpawnSourceType.Punishment);
                // Shoots straight up at speed 10 from the chosen spawn point. Each shot spends one
                // unit of count, and shots are 0.1 seconds apart.
                shootManager.ShootBubble(ammoBubble, direction, 10f, position, false);
                shootManager.UpdateQueueCountLabel();
                m_curPunishmentCount -= 1;
                yield return new WaitForSeconds(0.1f);
            }

            ListPool<Vector2>.Release(curSpawnPoint);
            // 惩罚完毕恢复发射
            shootLogic.UnBlock(ShootLogic.BlockReasonType.BubblePunishment);
        }
    }
}
