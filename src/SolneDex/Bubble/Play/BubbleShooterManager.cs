using System;
using System.Collections.Generic;
using SolneDex.Bubble.Play.Event;
using SolneDex.Bubble.Play.Logic;
using TMPro;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// The shooter: the level's queue of bubbles, two of them in the slots on the turret. A tap
    /// above the turret shoots the first toward it while shooting is allowed; a tap on the second
    /// swaps them. New bubbles take the colours still on the board.
    /// </summary>
    public class BubbleShooterManager : MonoBehaviour
    {
        public BubbleTurret m_bubbleTurret;
        public BubbleAmmoSlot[] m_slots;
        /// <summary>Throws the player's shots and holds the next bubble (the second slot's).</summary>
        public MainCharacter m_character;
        public SwapHintAnim m_swapHint;
        public TMP_Text m_queueCountLabel;
        public float m_shootSpeed = 15f;
        /// <summary>The turret's height above the bottom of the game's frame.</summary>
        public float m_turretHeight = 2f;
        /// <summary>The least upward part of an aim's direction.</summary>
        public float m_minAimY = 0.1f;
        /// <summary>The bubbles the continue offer gives.</summary>
        public int m_replenishmentCount = 10;

        // The bubbles behind the slots.
        private int m_queueCount;
        private readonly List<BubbleColor.Color> m_usedColors = new List<BubbleColor.Color>();

        private void Start()
        {
            CurrentEventManager.SubscribePost<OnGameStartEvent>(OnGameStart);
            m_character.m_onShootCompleteEvent += WearNextColor;
        }

        private void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<OnGameStartEvent>(OnGameStart);
        }

        private void OnGameStart(OnGameStartEvent e)
        {
            foreach (var slot in m_slots)
            {
                var bubble = slot.ConsumeAmmo();
                if (bubble != null)
                {
                    bubble.DestroyBubble();
                }
            }
            m_queueCount = PlaySceneSettings.Instance.levelDefinition.queue;
            m_usedColors.Clear();
            m_bubbleTurret.gameObject.SetActive(false);
            UpdateQueueCountLabel();
        }

        /// <summary>The colours a new bubble may take: those of the regular bubbles still on the board, else those shot, else red.</summary>
        public void GetPossibleColor(List<BubbleColor.Color> outColors)
        {
            var tracker = this.FindObjectOfTypeInCache<BubbleTracker>();
            foreach (BubbleColor.Color color in Enum.GetValues(typeof(BubbleColor.Color)))
            {
                if (tracker.GetStockCount(color) > 0)
                {
                    outColors.Add(color);
                }
            }
            if (outColors.Count == 0)
            {
                outColors.AddRange(m_usedColors);
            }
            if (outColors.Count == 0)
            {
                outColors.Add(BubbleColor.Color.Red);
            }
        }

        /// <summary>New bubbles of an empty board take the colours the player has shot.</summary>
        public void ResetAmmoProbabilityFromUsedColor()
        {
            m_usedColors.Clear();
            foreach (var shot in this.FindObjectOfTypeInCache<GameLevel>().m_gameContext.m_shootHistory)
            {
                if (shot.m_bubbleType == BubbleType.Type.RegularBubble && !m_usedColors.Contains(shot.m_bubbleColor))
                {
                    m_usedColors.Add(shot.m_bubbleColor);
                }
            }
        }

        private BubbleColor.Color NextColor()
        {
            var colors = ListPool<BubbleColor.Color>.Get();
            GetPossibleColor(colors);
            var color = colors[UnityEngine.Random.Range(0, colors.Count)];
            ListPool<BubbleColor.Color>.Release(colors);
            return color;
        }

        /// <summary>The bubbles left to shoot, those in the slots among them.</summary>
        public int GetBubbleQueueCount()
        {
            int count = m_queueCount;
            foreach (var slot in m_slots)
            {
                count += slot.m_bubble != null ? 1 : 0;
            }
            return count;
        }

        public BubbleAmmoSlot GetBubbleAmmoSlot(BubbleSlotName name)
        {
            return m_slots[(int)name];
        }

        public Vector3 GetFirstSlotPosition()
        {
            return m_slots[0].transform.position;
        }

        /// <summary>A new bubble from behind the slots, at the turret (null when none is left there).</summary>
        public BubbleEntity InstanceTopAmmoInQueue()
        {
            if (m_queueCount <= 0)
            {
                return null;
            }
            --m_queueCount;
            var bubble = this.FindObjectOfTypeInCache<BubbleFactory>().CreateBubbleAmmo(BubbleType.Type.RegularBubble, NextColor(), 0);
            bubble.m_bubbleGraphic.m_cachedTr.position = m_bubbleTurret.transform.position;
            return bubble;
        }

        public void UpdateQueueCountLabel()
        {
            int count = GetBubbleQueueCount();
            m_queueCountLabel.text = count.ToString();
            GameEvent.OnTurretQueueCountChange(count);
        }

        /// <summary>Bubbles join the queue: the continue offer's m_replenishmentCount, or one.</summary>
        public void OnDropBubble(ReplenishmentReason reason)
        {
            m_queueCount += reason == ReplenishmentReason.Replenishment ? m_replenishmentCount : 1;
            if (m_bubbleTurret.gameObject.activeSelf)
            {
                LoadSlots();
                WearNextColor();
            }
            UpdateQueueCountLabel();
        }

        /// <summary>Stands the turret above the bottom of the game's frame, in its middle.</summary>
        public void DoLayout()
        {
            var frame = this.FindObjectOfTypeInCache<GamePlayUIManager>().m_gameFrame;
            m_bubbleTurret.transform.position = new Vector3(frame.center.x, frame.yMin + m_turretHeight, 0f);
        }

        public void ShowShooter()
        {
            m_bubbleTurret.gameObject.SetActive(true);
            LoadSlots();
            UpdateQueueCountLabel();
            WearNextColor();
        }

        private void WearNextColor()
        {
            var next = m_slots[1].m_bubble;
            m_character.SetBubbleSkine(next != null ? next.m_bubbleColor : BubbleColor.Color.None);
        }

        /// <summary>The second bubble moves up into an empty first slot and new ones fill the rest; a loaded colour gone from the board is changed.</summary>
        private void LoadSlots()
        {
            if (m_slots[0].m_bubble == null && m_slots[1].m_bubble != null)
            {
                m_slots[0].Load(m_slots[1].ConsumeAmmo());
            }
            var colors = ListPool<BubbleColor.Color>.Get();
            GetPossibleColor(colors);
            foreach (var slot in m_slots)
            {
                if (slot.m_bubble == null)
                {
                    var bubble = InstanceTopAmmoInQueue();
                    if (bubble == null)
                    {
                        break;
                    }
                    slot.Load(bubble);
                }
                else if (slot.m_bubble.m_bubbleType == BubbleType.Type.RegularBubble && !colors.Contains(slot.m_bubble.m_bubbleColor))
                {
                    slot.m_bubble.ChangeColor(NextColor(), false);
                }
            }
            ListPool<BubbleColor.Color>.Release(colors);
        }

        /// <summary>Shoots the bubble from position; byPlayer tells the player's own shot (the character throws it) from one the game fires. The slots fill again.</summary>
        public void ShootBubble(BubbleEntity bubble, Vector2 dir, float magnitude, Vector3 position, bool byPlayer)
        {
            var tr = bubble.m_bubbleGraphic.m_cachedTr;
            tr.SetParent(this.FindObjectOfTypeInCache<GameEnv>().m_objectRootTr, true);
            // A shot starts between the walls (the punishment's eleventh point lies past our ten columns).
            var level = this.FindObjectOfTypeInCache<GameLevel>();
            position.x = Mathf.Clamp(position.x, level.m_playArea.xMin + level.m_bubbleCellRadius, level.m_playArea.xMax - level.m_bubbleCellRadius);
            tr.position = position;
            bubble.Shoot(dir, magnitude);
            LoadSlots();
            UpdateQueueCountLabel();
            // The player's throw shows the next bubble when it ends.
            if (byPlayer)
            {
                m_character.PlayShooterAnim();
            }
            else
            {
                WearNextColor();
            }
            if (GetBubbleQueueCount() == 0)
            {
                GamePlayScene.Instance.m_gameMode.OnOutOfBubbleAmmo();
            }
        }

        public void SwapAmmo()
        {
            var first = m_slots[0];
            var second = m_slots[1];
            if (first.m_bubble == null || second.m_bubble == null || first.IsBusy || second.IsBusy)
            {
                return;
            }
            var bubble = first.ConsumeAmmo();
            first.Load(second.ConsumeAmmo());
            second.Load(bubble);
            WearNextColor();
            m_swapHint.ShowHintClickSwapAnim(false);
        }

        private bool CanShoot()
        {
            var state = this.FindObjectOfTypeInCache<GameState>();
            return m_bubbleTurret.gameObject.activeSelf && state.m_state == GameState.State.Running && state.m_resultType == GameResultType.None
                && this.FindObjectOfTypeInCache<LogicManager>().m_shootLogic.m_blockReason == ShootLogic.BlockReasonType.None
                && m_slots[0].m_bubble != null && !m_slots[0].IsBusy;
        }

        // The player's tap: on the second slot it swaps, above the turret it shoots.
        private void Update()
        {
            var scene = GamePlayScene.Instance;
            if (!Input.GetMouseButtonUp(0) || scene.m_gameMode == null)
            {
                return;
            }
            Vector2 point = scene.mainCamera.ScreenToWorldPoint(Input.mousePosition);
            if (Vector2.Distance(point, m_slots[1].transform.position) < 2f * scene.m_gameLevel.m_bubbleCellRadius)
            {
                SwapAmmo();
                return;
            }
            var from = m_slots[0].transform.position;
            var dir = (point - (Vector2)from).normalized;
            if (dir.y >= m_minAimY && CanShoot())
            {
                ShootBubble(m_slots[0].ConsumeAmmo(), dir, m_shootSpeed, from, true);
            }
        }
    }
}
