/*
 * Flies a rescued animal's spine graphic from its bubble on the board to a UI target, then credits
 * it as collected. When the attached BubbleController raises its removed-by-other event, the
 * handler marks and detaches the bubble and takes over its spine. It moves the spine under the
 * game's object root on the UI layer, then destroys the bubble. A speed-based tween carries the
 * spine to the UI manager's target position. On completion the game mode's target is credited, the
 * layer is set back to Default and the spine is despawned to the pool.
 */
using UnityEngine;
using System;
using DG.Tweening;

namespace SolneDex.Bubble.Play.BubbleCtrl
{
    // Simple regular spine animal rescued
    public class BubbleCtrl_RescuedAnimal : MonoBehaviour
    {
        private BubbleController m_bubbleCtrl;
        public float m_moveSpeed = 10.0f;

        void Start()
        {
            m_bubbleCtrl = GetComponent<BubbleController>();
            m_bubbleCtrl.m_onRemovedByOtherEvent += OnAnimalRescued;
        }

        // return True if completely handle it
        bool OnAnimalRescued(BubbleEntity bubble, BubbleType.Type otherBubbleType, float uiDelay)
        {
            bubble.m_isMarkToDestroy = true;
            bubble.DetachFromBoard();

            var gamePlayUi = this.FindObjectOfTypeInCache<GamePlayUIManager>();

            // Get UI position of animal before destroy
            Vector3 animalEndPosition = gamePlayUi.m_targetPosition;
            var spine = bubble.m_bubbleGraphic.m_spineEntity;
            // Clearing the bubble's reference means the bubble no longer holds the spine when
            // DestroyBubble runs below; the spine is despawned later in OnAnimalMoveComplete
            // instead.
            bubble.m_bubbleGraphic.m_spineEntity = null;
            // Passing true keeps the spine's world position when it is reparented, so the flight
            // starts where the animal sat on the board.
            spine.m_cachedTr.SetParent(this.FindObjectOfTypeInCache<GameEnv>().m_objectRootTr, true);
            GameUtil.SetGameObjectLayer(spine.gameObject, LayerMask.NameToLayer("UI"));

            bubble.DestroyBubble();

            // Update positon
            GameUtil.SetLocalZ(spine.m_cachedTr, -1);
            // SetSpeedBased makes m_moveSpeed units per second rather than a duration, so a
            // 20-unit flight at 10 takes 2 seconds.
            spine.m_cachedTr.DOMove(animalEndPosition, m_moveSpeed).SetSpeedBased().OnComplete(
                () => OnAnimalMoveComplete(null, spine)
            );

            return true;
        }

        void OnAnimalMoveComplete(BubbleEntity bubble, SpineEntity spine)
        {
            var gameMode = this.FindObjectOfTypeInCache<GameMode>();
            gameMode.m_gamePlayTarget.OnCollectTarget();
            GameUtil.SetGameObjectLayer(spine.gameObject, LayerMask.NameToLayer("Default"));
            PoolExtensions.Despawn(spine);
        }
    }
}
