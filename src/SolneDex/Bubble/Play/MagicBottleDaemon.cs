/*
 * Runs the magic bottle power-up. PlayEffect resets state and starts a coroutine that checks once
 * per second whether the level's bottom row height has risen by more than 5 since the last use,
 * and if so replaces random ordinary visible bubbles with special ones. Each replacement counts
 * toward _maxCount; when the limit is reached the game mode is told the bottle is finished and the
 * daemon's GameObject is destroyed. Candidate bubbles come from a pooled list that is returned to
 * the pool after each trigger.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dest.Math;
using ObviLia;
using SolneDex.Bubble.Audio;
using ObviLia.Storage;
using SolneDex.Bubble.Play;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class MagicBottleDaemon : MonoBehaviour
    {
        /// <summary>
        /// Counts replacements, not triggers, so one trigger in wheel mode can use up to three of
        /// them.
        /// </summary>
        [SerializeField] private readonly int _maxCount = 3;
        private List<BubbleType.Type> _possibleType = new List<BubbleType.Type>();

        private int _usedCount = 0;

        /// <summary>
        /// Starts at int.MinValue so the first check passes unless the height itself is within 5 of
        /// int.MinValue; CanTriggerMagic widens to long so the subtraction cannot overflow.
        /// </summary>
        private int _lastRowHeight = int.MinValue;

        private bool _isPlaying = false;

        public int m_usedCount
        {
            get { return _usedCount; }
        }

        private void Init()
        {
            _usedCount = 0;
            _isPlaying = false;
            _lastRowHeight = int.MinValue;
            _possibleType.Clear();
            _possibleType.Add(BubbleType.Type.SmallBombBubble);
            _possibleType.Add(BubbleType.Type.Award3Bubble);
            _possibleType.Add(BubbleType.Type.LightBubble);
        }

        private void OnMagicUsageEmpty()
        {
            GamePlayScene.Instance.m_gameMode.OnMagicBottleFinish();
            Destroy(gameObject);
        }

        /// <summary>
        /// 取得场景上所有可能被改变的泡泡
        /// </summary>
        /// <returns></returns>
        private List<BubbleEntity> GetAllPossibleTarget()
        {
            var gridSpaceVisibilityManager = GridSpaceVisibilityManager.Instance;
            var visibleUIList = gridSpaceVisibilityManager.m_visibleGridSpaceUIList;
            var possibleTargets = ListPool<BubbleEntity>.Get();

            // The next node is read before the body runs, so the loop still advances when an entry
            // is skipped with continue.
            for (LinkedListNode<GridSpaceContainer> node = visibleUIList.First; node != null;)
            {
                var current = node;
                node = node.Next;
                var bubbleEntity = current.Value.m_bubbleEntity;

                // 排除掉特殊泡泡
                switch (bubbleEntity.m_bubbleType)
                {
                    case BubbleType.Type.Grid1AnimalBubble:
                    case BubbleType.Type.Grid3AnimalBubble:
                    case BubbleType.Type.DragonShieldBubble:
                    case BubbleType.Type.Grid7AnimalBubble:
                    case BubbleType.Type.Award3Bubble:
                    case BubbleType.Type.WindMillBubble:
                    case BubbleType.Type.GhostBubble:
                    case BubbleType.Type.LightBubble:
                    case BubbleType.Type.SmallBombBubble:
                        continue;
                    default:
                        // 无效泡泡
                        if (!bubbleEntity.m_isAlive) {
                            continue;
                        }
                        possibleTargets.Add(bubbleEntity);
                        break;
                }
            }
            return possibleTargets;
        }

        private void PlayNextMagic()
        {
            var scene = GamePlayScene.Instance;
            var isLastGameModeWheel = scene.m_gameMode.m_modeType == GameModeType.WHEEL;
            // One replacement per trigger, or three in wheel mode.
            var targetMagicCnt = 1 + (isLastGameModeWheel ? 2 : 0);
            var random = Dest.Math.Rand.Instance;
            // 取得所有可能被改变的泡泡
            List<BubbleEntity> possibleTargets = GetAllPossibleTarget();
            try
            {
                while (possibleTargets.Count > 0 && targetMagicCnt > 0)
                {
                    --targetMagicCnt;
                    // Picking and then removing by index means no bubble is replaced twice in one
                    // trigger; if fewer candidates remain than the target count, the loop ends
                    // early.
                    var randomIdx = random.NextInt(0, possibleTargets.Count);
                    // In wheel mode the new type is drawn from every entry of _possibleType except
                    // the last, so LightBubble is never spawned there; in other modes all three
                    // types are possible.
                    var target = possibleTargets[randomIdx];
                    possibleTargets.RemoveAt(randomIdx);

                    // 目标占技的点
                    var emptySpace = target.m_gridSpace.m_hexPoint;
                    // 销毁目标泡泡
                    target.DestroyBubble();
                    // 生成新泡泡
                    var newBubble = scene.m_bubbleMananger.SpawnVisibleBubbleAtGrid(emptySpace,
                        this._possibleType[random.NextInt(0, isLastGameModeWheel ? this._possibleType.Count - 1 : this._possibleType.Count)]);
                    newBubble.SetSpawnReason(BubbleSpawnSourceType.MagicBottle);
                    ++_usedCount;

                    Debug.LogFormat("Replace bubble {0} with {1}", target.m_bubbleType, newBubble.m_bubbleType);
                }
                AudioManager.Instance.PlaySound(SfxSoundType.Sfx_Magic_Bottle, null);
            }
            finally
            {
                // The list is cleared and returned to the pool even if a replacement throws.
                possibleTargets.Clear();
                ListPool<BubbleEntity>.Release(possibleTargets);
            }

            // Daemon 的技能释放结束
            if (_usedCount >= _maxCount)
            {
                OnMagicUsageEmpty();
            }
            _isPlaying = false;
        }

        private bool CanTriggerMagic()
        {
            var scene = GamePlayScene.Instance;
            var currentRowHeight = scene.m_gameLevel.m_levelData.m_bottomRowHeight;
            if ((long)currentRowHeight - _lastRowHeight > 5)
            {
                _lastRowHeight = currentRowHeight;
                return true;
            }
            return false;
        }

        private IEnumerator _Timer()
        {
            yield return null;
            // The loop stops once the limit is reached; Destroy in OnMagicUsageEmpty also ends the
            // coroutine along with the object.
            while (_usedCount < _maxCount)
            {
                if (CanTriggerMagic())
                {
                    PlayNextMagic();
                }
                yield return new WaitForSeconds(1);
            }
            yield break;
        }

        public void PlayEffect()
        {
            Init();
            StartCoroutine(_Timer());
        }
    }
}
