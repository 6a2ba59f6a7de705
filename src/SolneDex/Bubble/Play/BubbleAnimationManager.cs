/*
 * Plays the removal effects for bubbles and attached animals, and pops up score numbers. Each
 * public Show method starts a coroutine on this component, so the effect keeps running after the
 * caller returns. A coroutine typically marks the bubble, waits the optional delay and spawns a
 * burst particle that despawns after two seconds. It then waits one frame and destroys the entity.
 * The factory, particle root and score manager are cached from singletons in Start, so no Show
 * method may be called before Start has run.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Play.Movement;

namespace SolneDex.Bubble.Play
{
    public class BubbleAnimationManager : MonoBehaviour
    {
        private BubbleFactory m_bubbleFactory;
        private BubbleScoreManager m_scoreManager;
        private Transform m_particleRootTr;

        private void Start()
        {
            m_bubbleFactory = CachedMonoBehavior<BubbleFactory>.Instance;

            var gameEnv = CachedMonoBehavior<GameEnv>.Instance;
            m_particleRootTr = gameEnv.m_particleRootTr;
            m_scoreManager = CachedMonoBehavior<BubbleScoreManager>.Instance;
        }

        public void ShowMatchAnimation(BubbleEntity bubble, float delay)
        {
            this.StartCoroutine(MatchAnimationCoroutine(bubble, delay));
        }

        private IEnumerator MatchAnimationCoroutine(BubbleEntity bubble, float delay)
        {
            // Marked before any wait, so that during the delay m_isBusy is true and m_isAlive is
            // false for this bubble.
            bubble.m_isMarkToDestroy = true;

            var bubbleUI = bubble.m_bubbleGraphic;
            // Without a graphic there is nothing to animate, so the entity is destroyed at once
            // and no detach, score, particle or sound follows.
            if (bubbleUI == null)
            {
                bubble.DestroyBubble();
                yield break;
            }

            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            // A bubble carrying an attached animal first triggers its removal as if by a regular
            // bubble, before the bubble itself is detached.
            if (bubble.HasAttr(BubbleAttrFlagType.AttachedAnimal))
            {
                bubble.TriggerRemovedByOther(BubbleType.Type.RegularBubble);
            }

            bubble.DetachFromBoard();

            // Only colour-matched bubbles are scored; bubbles removed for other reasons still get
            // the burst and sound.
            if (bubble.m_destroyReason == BubbleDestroyReasonType.ColorMatch)
            {
                m_scoreManager.AddScoredBubble(bubble);
            }

            #region particle burst
            var particleBurst = m_bubbleFactory.CreateEntity<ParticleEntity>(PrefabName.Particle_Bubble_Burst);
            particleBurst.DespawnWithDelay(2f);
            // The burst goes under the shared particle root with worldPositionStays false, then
            // takes the graphic's local position with z reduced by 1 so it is not at the bubble's
            // depth.
            particleBurst.transform.SetParent(m_particleRootTr, false);
            var localPos = bubbleUI.transform.localPosition;
            particleBurst.transform.localPosition = new Vector3(localPos.x, localPos.y, localPos.z - 1);
            #endregion

            // One frame passes between spawning the burst and destroying the bubble.
            yield return null;

            #region destroy bubble entity
            bubble.DestroyBubble();
            #endregion

            // Played after destruction and attached to the burst object, which lives on for its
            // two-second despawn delay.
            Singleton<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_Bubble_Hit, particleBurst.gameObject);
        }

        public void ShowCollectedAnimation(BubbleEntity bubble, float delay)
        {
            this.StartCoroutine(CollectedAnimationCoroutine(bubble, delay));
        }

        private IEnumerator CollectedAnimationCoroutine(BubbleEntity bubble, float delay)
        {
            bubble.m_isMarkToDestroy = true;

            var bubbleUI = bubble.m_bubbleGraphic;
            if (bubbleUI == null)
            {
                bubble.DestroyBubble();
                yield break;
            }

            // Collected bubbles must already be off the grid; one still attached is logged and
            // destroyed with no effect.
            if (bubble.m_isAttachedToGrid)
            {
                Debug.LogError("play collected animation for invalid bubble");
                bubble.DestroyBubble();
                yield break;
            }

            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            #region particle burst
            var particleBurst = m_bubbleFactory.CreateEntity<ParticleEntity>(PrefabName.Particle_Bubble_Burst);
            particleBurst.DespawnWithDelay(2f);
            // Unlike the match burst, this one shares the graphic's own parent, so the copied
            // local position lines up directly; there is no scoring, detaching or sound here.
            particleBurst.transform.SetParent(bubbleUI.m_cachedTr.parent, false);
            var localPos = bubbleUI.transform.localPosition;
            particleBurst.transform.localPosition = new Vector3(localPos.x, localPos.y, localPos.z - 1);
            #endregion

            yield return null;

            #region destroy bubble entity
            bubble.DestroyBubble();
            #endregion
        }

        public void ShowAttachedAnimalCollectedAnimation(AttachedAnimalEntity animal, float delay)
        {
            this.StartCoroutine(AttachedAnimalCollectedAnimationCoroutine(animal, delay));
        }

        private IEnumerator AttachedAnimalCollectedAnimationCoroutine(AttachedAnimalEntity animal, float delay)
        {
            // No null or state checks are made on the animal; it is despawned one frame after its
            // burst appears.
            if (delay > 0)
            {
                yield return new WaitForSeconds(delay);
            }

            #region particle burst
            var particleBurst = m_bubbleFactory.CreateEntity<ParticleEntity>(PrefabName.Particle_Bubble_Burst);
            particleBurst.DespawnWithDelay(2f);
            particleBurst.transform.SetParent(animal.m_cachedTr.parent, false);
            var localPos = animal.m_cachedTr.localPosition;
            particleBurst.transform.localPosition = new Vector3(localPos.x, localPos.y, localPos.z - 1);
            #endregion

            yield return null;

            animal.Despawn();
        }

        public void ShowAbsorbBubbleAnimation(BubbleEntity bubble, BubbleEntity targetBubble)
        {
            this.StartCoroutine(AbsorbBubbleCoroutine(bubble, targetBubble));
        }

        /// <summary>
        /// Pulls targetBubble along a winding path into the grid space of bubble while shrinking
        /// it, and destroys it when the tween ends. The coroutine has no yield return, so all of it
        /// runs inside the StartCoroutine call.
        /// </summary>
        private IEnumerator AbsorbBubbleCoroutine(BubbleEntity bubble, BubbleEntity targetBubble)
        {
            var bubbleUI = bubble.m_bubbleGraphic;
            var targetBubbleUI = targetBubble.m_bubbleGraphic;

            // Nothing happens unless the absorbing bubble is on the grid and both bubbles have
            // graphics.
            if (!bubble.m_isAttachedToGrid || bubbleUI == null || targetBubbleUI == null) yield break;

            targetBubble.DetachFromBoard();

            targetBubble.m_isMarkToDestroy = true;

            // The raised sort order keeps the shrinking bubble drawn above its neighbours.
            targetBubbleUI.SetSortOrder(10);
            var cellRadius = CachedMonoBehavior<GameLevel>.Instance.m_bubbleCellRadius;

            var startVec = (Vector2)targetBubbleUI.m_cachedTr.localPosition;
            // The absorber's world position is converted into the target graphic's parent space,
            // the space startVec is in, because DOLocalPath works in local coordinates.
            var endVec = (Vector2)targetBubbleUI.m_cachedTr.parent.InverseTransformPoint(bubble.m_gridSpaceUI.m_cachedTr.position);

            #region Path
            // Each control point takes the previous point's direction from endVec and is offset
            // from endVec by Mathfx.Cross of it times a falling fraction of cellRadius. With
            // cellRadius 1 those fractions are 0.9, 0.7, 0.5 and 0.3, so the path closes in on
            // endVec.
            var dirA = (startVec - endVec).normalized;
            var pointA = Mathfx.Cross(1f, ref dirA) * cellRadius * 0.9f + endVec;

            var dirB = (pointA - endVec).normalized;
            var pointB = Mathfx.Cross(1f, ref dirB) * cellRadius * 0.7f + endVec;

            var dirC = (pointB - endVec).normalized;
            var pointC = Mathfx.Cross(1f, ref dirC) * cellRadius * 0.5f + endVec;

            var dirD = (pointC - endVec).normalized;
            var pointD = Mathfx.Cross(1f, ref dirD) * cellRadius * 0.3f + endVec;
            #endregion

            var duration = 1.5f;

            var pathTween = targetBubbleUI.m_cachedTr
                .DOLocalPath(new Vector3[] { startVec, pointA, pointB, pointC, pointD, endVec }, duration, PathType.CatmullRom, PathMode.Full3D, 10);

            var scaleTween = targetBubbleUI.m_cachedTr
                .DOScale(0.1f, duration);

            // Join runs the scale alongside the path over the same 1.5 seconds, and the OutSine
            // ease is set on the whole sequence. The entity is destroyed only on completion, so it
            // stays marked to destroy until then.
            var sequence = DOTween.Sequence()
                .Append(pathTween)
                .Join(scaleTween)
                .OnComplete(() =>
                {
                    targetBubble.DestroyBubble();
                })
                .SetEase(Ease.OutSine);

            // The sound and the point force start right away, not after the tween.
            Singleton<AudioManager>.Instance.PlaySound(SfxSoundType.Sfx_BlackHole_Absorb, null);

            #region particle
            var pointForce = m_bubbleFactory.CreateEntity<PointForceEntity>(PrefabName.PointForce);
            pointForce.transform.SetParent(null, false);
            // The force is centred on the absorber's grid space, offset by a random 0.05 to 0.1 on
            // both x and y.
            pointForce.transform.position = bubble.m_gridSpaceUI.m_cachedTr.position + new Vector3(Random.Range(0.05f, 0.1f), Random.Range(0.05f, 0.1f), 0);
            pointForce.SetRadius(1.5f);
            pointForce.ApplyForce(-20f, 0.2f);
            #endregion
        }

        public void ShowScoreForMatchedBubble(BubbleEntity bubble, int score)
        {
            // The score label is parented first and then given the bubble root's world position
            // with z reduced by 1, so the parent change cannot shift it afterwards; the score is
            // assigned last.
            var bubblesParent = CachedMonoBehavior<GameEnv>.Instance.bubblesObjectTr;
            var bubbleScoreEntity = m_bubbleFactory.CreateEntity<BubbleScoreEntity>(PrefabName.BubbleScore);
            var pos = bubble.GetRootTransform().position;
            bubbleScoreEntity.transform.SetParent(bubblesParent, false);
            bubbleScoreEntity.transform.position = new Vector3(pos.x, pos.y, pos.z - 1);

            bubbleScoreEntity.Score = score;
        }
    }
}
