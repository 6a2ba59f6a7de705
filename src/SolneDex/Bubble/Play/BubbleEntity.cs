/*
 * Holds the logic state of one bubble apart from its BubbleGraphic, while behaviour lives in the
 * BubbleController passed to InitWith. The extension classes give the entity method syntax by
 * forwarding calls to that controller with the entity itself, so they can't be used before
 * InitWith. Entities are reused: the linked list nodes are built on the first InitWith only, and
 * per-use fields are reset on every one. Attributes are a uint bit mask read and written by the
 * HasAttr and AttrFlag methods.
 */
using System.Collections.Generic;
using SolneDex.Bubble.Play.Movement;
using UnityEngine;
using System;
using DG.Tweening;

namespace SolneDex.Bubble.Play
{
    /*
     * BubbleEntity 是气泡对象的逻辑实体，唯一对应一个的 GameObject 为 BubbleGraphic
     * BubbleEntity 一旦实例化，对应的 Type 不会修改；泡泡的颜色可能会发生变化
     * BubbleEntity 有生命值的概念
     */
    [DisallowMultipleComponent]
    public class BubbleEntity
    {
        /// <summary>
        /// Busy while a player bubble is being attached to it, or once it is marked for
        /// destruction.
        /// </summary>
        public bool m_isBusy
        {
            get
            {
                return m_isAttachingPlayerBubble
                    || m_isMarkToDestroy;
            }
        }

        /// <summary>
        /// Each node wraps this entity and is made once in InitOnce; a LinkedListNode can sit in
        /// only one list at a time, so each list the bubble joins needs its own node.
        /// </summary>
        public LinkedListNode<BubbleEntity> m_listNode;
        public LinkedListNode<BubbleEntity> m_trackerNode;
        public LinkedListNode<BubbleEntity> m_iceListNode { get; set; }
        public LinkedListNode<BubbleEntity> m_animalListNode { get; set; }

        /// <summary>
        /// The animation manager sets this before any delay, which makes the bubble busy and not
        /// alive during its removal effect.
        /// </summary>
        public bool m_isMarkToDestroy;
        public int m_matchDepth;
        public bool m_hangIsProcessed;
        public bool m_isDropping;
        public bool m_isShooting;
        public bool m_isLoadedAtSlot;
        public List<BubbleHitResult> m_hitResults;

        protected bool m_isInitedOnce;

        public BubbleEffectTriggerSourceType m_effectTriggerSourceType;
        public BubbleEffectAbilityType m_effectAbilityType;

        public List<BubbleEntity> m_effectedBubbleList;

        /// <summary>
        /// Allocated once per entity and only cleared in DoInit, so reuse does not reallocate it.
        /// </summary>
        internal List<HexPoint> m_chainPoint = new List<HexPoint>();
        public List<int> m_recordedMatchSequenceIdList;

        public int m_lastRemoveNeighbourFrameCount;
        public int m_matchSequenceId;

        /// <summary>
        /// Reset to State1 on every init; moving on is left to the controller through
        /// GeneratorGoToNextState.
        /// </summary>
        public enum GeneratorState
        {
            State1,
            State2,
            State3
        }

        public GeneratorState m_generatorState;
        public BubbleColor.Color m_starTargetBubbleColor;

        public bool m_isWindmillMoving;
        public int m_windmillMoveCount;

        /// <summary>
        /// (Only for Type ItemAmmoBubbleItem) When the ammo bubble is converted into other bubble type. Sometimes we need to keep the information of ammo bubble
        /// </summary>
        public BubbleEntity m_fromBubbleAmmo { get; set; }

        public BubbleController m_bubbleCtrl { get; protected set; }
        /// <summary>
        /// Read from the controller, so the type changes only with a new InitWith.
        /// </summary>
        public virtual BubbleType.Type m_bubbleType { get { return m_bubbleCtrl.m_bubbleType; } }
        public GridSpaceDef m_gridSpace { get; set; }
        /// <summary>
        /// Null whenever no grid space is assigned, as after every DoInit.
        /// </summary>
        public GridSpaceContainer m_gridSpaceUI { get { return m_gridSpace != null ? m_gridSpace.m_gridSpaceUI : null; } }

        public BubbleSpawnSourceType m_spawnSource { get; set; }

        public bool m_isMovingByWindmill { get; protected set; }

        public BubbleGraphic m_bubbleGraphic { get; set; }
        public bool m_isAttachingPlayerBubble { get; set; }
        public bool m_isAttachedToGrid { get; set; }
        public int m_hitCount { get; set; }

        public bool m_isDestroyed { get; protected set; }
        /// <summary>
        /// All four must hold; for example, a bubble with m_hitCount 0 is not alive even if it was
        /// never destroyed, marked or given a destroy reason.
        /// </summary>
        public bool m_isAlive
        {
            get
            {
                return
                    m_hitCount > 0
                    && !m_isDestroyed
                    && m_destroyReason == BubbleDestroyReasonType.None
                    && !m_isMarkToDestroy;
            }
        }

        /// <summary>
        /// 气泡的颜色
        /// </summary>
        public virtual BubbleColor.Color m_bubbleColor { get; set; }

        /// <summary>
        /// 气泡对应的类型和颜色
        /// </summary>
        public virtual BubbleTypeColor m_typeColor { get { return new BubbleTypeColor(m_bubbleType, m_bubbleColor); } }

        public BubbleDestroyReasonType m_destroyReason { get; set; }


        /// <summary>
        /// Grid space visibility is read only after the first two checks pass, so a bubble that is
        /// attached and has a graphic must have a grid space.
        /// </summary>
        public bool IsAttachedAndVisible
        {
            get
            {
                return m_isAttachedToGrid
                    && m_bubbleGraphic != null
                    && m_gridSpaceUI.m_isVisible;
            }
        }

        /// <summary>
        /// Inited once to make following inits faster by reusing collections
        /// </summary>
        protected virtual void InitOnce()
        {
            m_listNode = new LinkedListNode<BubbleEntity>(this);
            m_trackerNode = new LinkedListNode<BubbleEntity>(this);

            m_iceListNode = new LinkedListNode<BubbleEntity>(this);
            m_animalListNode = new LinkedListNode<BubbleEntity>(this);

            // The flag keeps later InitWith calls from rebuilding the nodes.
            m_isInitedOnce = true;
        }

        /// <summary>
        /// Init the BubbleEntity after instance created
        /// </summary>
        /// <param name="bubbleController"></param>
        public void InitWith(BubbleController bubbleController)
        {
            // The controller must be set before DoInit, which reads its default hit count.
            m_bubbleCtrl = bubbleController;

            if (!m_isInitedOnce)
                InitOnce();

            DoInit();
        }

        /// <summary>
        /// Resets what differs between uses of a pooled entity; the list nodes and the already
        /// allocated collections are kept.
        /// </summary>
        private void DoInit()
        {
            m_isMovingByWindmill = false;

            m_spawnSource = BubbleSpawnSourceType.Predefine;

            m_hitCount = m_bubbleCtrl.m_defaultHitCount;
            m_isAttachingPlayerBubble = false;
            m_isMarkToDestroy = false;
            // The mask is cleared directly, not through the controller-routed RemoveAttr.
            m_attr = 0;
            m_bubbleColor = BubbleColor.Color.None;
            m_destroyReason = BubbleDestroyReasonType.None;
            m_isDestroyed = false; 
            m_fromBubbleAmmo = null;
            m_gridSpace = null;
            m_isDropping = false;
            m_isLoadedAtSlot = false;
            m_isShooting = false;
            m_hangIsProcessed = false;
            m_matchDepth = 0;

            InitGenerator();
            InitWindMill();

            m_effectTriggerSourceType = BubbleEffectTriggerSourceType.None;
            m_effectAbilityType = BubbleEffectAbilityType.None;

            if (m_chainPoint.Count > 0)
            {
                m_chainPoint.Clear();
            }

            // This list should be null again by reuse time; a leftover one is logged and dropped,
            // not cleared.
            if (m_effectedBubbleList != null)
            {
                Debug.LogError("m_effectedBubbleList is not null");
                m_effectedBubbleList = null;
            }

            // Cleared, not replaced, so its storage is reused; it may still be null, as nothing
            // here creates it.
            if (m_recordedMatchSequenceIdList != null && m_recordedMatchSequenceIdList.Count > 0)
            {
                m_recordedMatchSequenceIdList.Clear();
            }

            m_matchSequenceId = 0;

            m_lastRemoveNeighbourFrameCount = 0;
        }

        public bool HasAttr(BubbleAttrFlagType type)
        {
            return HasAttrFlag((uint)type);
        }

        public void SetDestroyed()
        {
            m_isDestroyed = true;
        }

        /// <summary>
        /// For rendering
        /// </summary>
        /// <param name="reasonType"></param>
        public virtual void SetSpawnReason(BubbleSpawnSourceType reasonType)
        {
            m_spawnSource = reasonType;
        }

        public uint m_attr { get; protected set; }

        /// <summary>
        /// True only when every bit of type is set: with m_attr 0b0110, type 0b0010 gives true and
        /// 0b0011 gives false, while HasAnyAttrFlag(0b0011) gives true. A type of 0 always passes.
        /// </summary>
        public bool HasAttrFlag(uint type)
        {
            return (m_attr & type) == type;
        }

        public bool HasAnyAttrFlag(uint mask)
        {
            return (m_attr & mask) != 0;
        }

        /// <summary>
        /// These raw bit edits tell no one; AddAttr and RemoveAttr in BubbleEntityExtension go
        /// through the controller instead.
        /// </summary>
        public void RemoveAttrFlag(uint type)
        {
            m_attr &= ~type;
        }

        public void AddAttrFlag(uint type)
        {
            m_attr |= type;
        }

        /// <summary>
        /// Replaces the whole mask, dropping every bit not in attr.
        /// </summary>
        public void SetAttrFlag(uint attr) {
            m_attr = attr;
        }

        private void InitGenerator()
        {
            m_generatorState = GeneratorState.State1;
        }

        private void InitWindMill()
        {
            m_isWindmillMoving = false;
            m_windmillMoveCount = 0;
        }
    }

    /// <summary>
    /// Every method here except OnBubbleLoadToSlot forwards to the entity's controller with the
    /// entity as first argument.
    /// </summary>
    public static class BubbleEntityExtension
    {
        public static void ChangeColor(this BubbleEntity bubble, BubbleColor.Color newColor, bool withAnim)
        {
            bubble.m_bubbleCtrl.ChangeColor(bubble, newColor, withAnim);
        }

        public static void Tick(this BubbleEntity bubble, float dt)
        {
            bubble.m_bubbleCtrl.Tick(bubble, dt);
        }

        public static void PaintBubble(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.PaintBubble(bubble);
        }

        /// <summary>
        /// Layout the bubble based on its associated GridSpace
        /// </summary>
        /// <param name="bubble"></param>
        public static void LayoutBubble(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.LayoutBubble(bubble);
        }

        public static void UpdateBubbleUIByAttr(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.UpdateBubbleGraphicFromAttr(bubble);
        }

        public static void OnBubbleHang(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.OnBubbleHang(bubble);
        }

        public static void OnPlayerBubbleAttachFinish(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.OnAttachPlayerBubbleFinish(bubble);
        }

        /// <summary>
        /// BubbleAnimationManager calls this after its effects, or at once when the bubble has no
        /// graphic.
        /// </summary>
        public static void DestroyBubble(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.DestroyBubble(bubble);
        }

        public static void DetachFromBoard(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.DetachFromBoard(bubble);
        }

        public static bool OnDragToBlackHole(this BubbleEntity bubble, BubbleEntity blackHole)
        {
            return bubble.m_bubbleCtrl.OnDragToBlackHole(bubble, blackHole);
        }

        public static void OnHitByPlayerBubble(this BubbleEntity bubble, BubbleEntity fromBubble)
        {
            bubble.m_bubbleCtrl.HitByPlayerBubble(bubble, fromBubble);
        }

        public static void OnPlayerBubbleAttached(this BubbleEntity bubble, BubbleEntity playerBubble)
        {
            bubble.m_bubbleCtrl.PlayerBubbleAttached(bubble, playerBubble);
        }

        public static void Shoot(this BubbleEntity bubble, Vector2 dir, float magnitude)
        {
            bubble.m_bubbleCtrl.Shoot(bubble, dir, magnitude);
        }

        public static void CancelShoot(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.CancelShoot(bubble);
        }

        public static void OnShootFinish(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.OnShootFinish(bubble);
        }

        /// <summary>
        /// Empty body: loading into a slot makes no controller call.
        /// </summary>
        public static void OnBubbleLoadToSlot(this BubbleEntity bubble, BubbleSlotName order)
        {

        }

        public static void OnCollisionWithWall(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.OnCollisionWithWall(bubble);
        }

        public static void OnRemoveNeighborBubble(this BubbleEntity bubble, BubbleEntity nbBubble)
        {
            bubble.m_bubbleCtrl.OnRemoveNeighborBubble(bubble, nbBubble);
        }

        public static void PlayIdleAnimation(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.PlayIdleAnimation(bubble);
        }

        public static void StopIdleAnimation(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.StopIdleAnimation(bubble);
        }

        public static void CreateBubbleUI(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.CreateBubbleGraphic(bubble);
        }

        public static void RemoveBubbleUI(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.RemoveBubbleGraphic(bubble);
        }

        /// <summary>
        /// A bubble that's become visible. We need to update its UI.
        /// </summary>
        /// <param name="bubble"></param>
        public static void OnAttachedAndVisiblityBecameVisible(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.OnAttachedAndVisiblityBecameVisible(bubble);
        }

        public static void OnAttachedAndVisibilityBecameInvisible(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.OnAttachedAndVisibilityBecameInvisible(bubble);
        }

        public static void OnDetachFromBoard(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.OnDetachFromBoard(bubble);
        }

        public static void OnAttachedToBoard(this BubbleEntity bubble, GridSpaceContainer spaceUI)
        {
            bubble.m_bubbleCtrl.OnAttachedToBoard(bubble, spaceUI);
        }

        public static void AddShield(this BubbleEntity bubble, bool withAnim)
        {
            bubble.m_bubbleCtrl.AddShield(bubble, withAnim);
        }

        public static void RemoveShield(this BubbleEntity bubble, bool withAnim)
        {
            bubble.m_bubbleCtrl.RemoveShield(bubble, withAnim);
        }

        public static void Freeze(this BubbleEntity bubble, bool withAnim)
        {
            bubble.m_bubbleCtrl.Freeze(bubble, withAnim);
        }

        public static void AddAttr(this BubbleEntity bubble, BubbleAttrFlagType type)
        {
            bubble.m_bubbleCtrl.AddAttr(bubble, type);
        }

        public static void RemoveAttr(this BubbleEntity bubble, BubbleAttrFlagType type)
        {
            bubble.m_bubbleCtrl.RemoveAttr(bubble, type);
        }

        public static Transform GetRootTransform(this BubbleEntity bubble)
        {
            return bubble.m_bubbleCtrl.GetRootTransform(bubble);
        }

        /// <summary>
        /// Called if a bubble is spawned from player's ammo bubble
        /// </summary>
        /// <param name="bubble"></param>
        /// <param name="bubbleAmmo"></param>
        public static void OnSpawnFromAmmoBubble(this BubbleEntity bubble, BubbleEntity bubbleAmmo)
        {
            bubble.m_bubbleCtrl.OnSpawnFromAmmoBubble(bubble, bubbleAmmo);
        }

        public static void OnAttachPlayerBubbleStart(this BubbleEntity bubble, BubbleEntity bubbleAmmo)
        {
            bubble.m_bubbleCtrl.OnAttachPlayerBubbleStart(bubble, bubbleAmmo);
        }

        /// <summary>
        /// Called to trigger the removal of current bubble (such as box holding a bubble)
        /// </summary>
        /// <param name="bubble"></param>
        /// <param name="otherBubbleType">the other bubble type that causes this bubble removal</param>
        /// <returns>Whether the bubble is removed</returns>
        public static bool TriggerRemovedByOther(this BubbleEntity bubble, BubbleType.Type otherBubbleType)
        {
            // Always passes 0 as the controller's third argument.
            return bubble.m_bubbleCtrl.TriggerBubbleRemoveByOther(bubble, otherBubbleType, 0);
        }
    }

    public static class BubbleEntityGeneratorExtensions
    {
        public static void GeneratorGoToNextState(this BubbleEntity bubble)
        {
            bubble.m_bubbleCtrl.GeneratorGoToNextState(bubble);
        }
    }
}
