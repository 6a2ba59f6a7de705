/*
 * Implements a gadget whose behaviour is driven by a string-keyed state machine; the FSM handler
 * methods carry the state names as prefixes. InitGadget resets listeners and enters Entering.
 * GadgetEnter tweens from the origin to the spawn point and switches to Idle on arrival, and
 * GadgetExit tweens out through Exiting, or despawns at once for speed 0, ending in Sleep. Only in
 * Idle is the rigidbody simulated and do hits play the collision animation, add 100 score and
 * raise m_onCollision. Idle also plays occasional blink animations on track 1.
 */
using System;
using DG.Tweening;
using Dest.Math;
using DrawingPad.Scripts;
using Spine;
using Spine.Unity;
using UnityEngine;
using AnimationState = Spine.AnimationState;
using Random = UnityEngine.Random;

namespace SolneDex.Bubble.Play
{
    public class DragonFlyEntity : GadgetEntity
    {
        [SerializeField]
        [SpineAnimation("", "skeletonAnimation")]
        private string collisionAnimation = null;
        [SerializeField]
        [SpineAnimation("", "skeletonAnimation")]
        private string flyAnimation = null;
        [SerializeField]
        [SpineAnimation("", "skeletonAnimation")]
        private string idleAnimation = null;
        [SerializeField]
        private SkeletonAnimation skeletonAnimation;
        private Tweener m_moveToTween = null;
        [SerializeField]
        private float flySpeed = 5f;
        [SerializeField]
        private Rigidbody2D _rigidBody = null;
        private BubbleScoreManager m_scoreManager;
        /// <summary>
        /// GotoState keeps this in step with the FSM, and the collision handler reads it.
        /// </summary>
        private State currentState;

        private FSM m_fsm;
        public override event Action<GadgetEntity> m_onCollision;

        protected override void Awake()
        {
            base.Awake();
            m_fsm = new FSM(this);
            m_fsm.AddState(State.Idle.ToString());
            m_fsm.AddState(State.Entering.ToString());
            m_fsm.AddState(State.Exiting.ToString());
            m_fsm.AddState(State.Sleep.ToString());
        }

        /// <summary>
        /// Pooled instances are reused, so listeners from the previous use are cleared here. A
        /// subscriber must attach after this call.
        /// </summary>
        public override void InitGadget(BubbleScoreManager scoreManager)
        {
            m_onCollision = null;
            m_scoreManager = scoreManager;
            skeletonAnimation.state.ClearTracks();
            GotoState(State.Entering);
        }

        /// <summary>
        /// currentState is set before triggering, so state handlers and collisions already see the
        /// new state.
        /// </summary>
        private void GotoState(State newState)
        {
            currentState = newState;
            m_fsm.TriggerState(newState.ToString());
        }

        private void ShowScore()
        {
            m_scoreManager.AddScore(100);
        }

        private void OnCollisionEnter2D(Collision2D col)
        {
            if (currentState != State.Idle)
            {
                return;
            }

            skeletonAnimation.state.SetAnimation(1, collisionAnimation, false);
            ShowScore();
            m_onCollision?.Invoke(this);
        }

        /// <summary>
        /// Bodies on layer 9 moving slower than 2 units/s (sqrMagnitude &lt; 4) get an impulse.
        /// Random.Range(-1, 1) on ints returns -1 or 0, so the push is (-5, 5) or (0, 5).
        /// </summary>
        private void OnCollisionStay2D(Collision2D coll)
        {
            if (coll.collider.gameObject.layer != 9)
            {
                return;
            }

            if (coll.rigidbody.velocity.sqrMagnitude < 4)
            {
                coll.rigidbody.AddForce(new Vector2(Random.Range(-1, 1), 1) * 5, ForceMode2D.Impulse);
            }
        }

        /// <summary>
        /// Kill(true) completes a running entry tween first, so its OnComplete briefly sets Idle.
        /// Speed 0 despawns immediately. Any other value, including -1, flies out at flySpeed.
        /// </summary>
        public override void GadgetExit(Vector2 exitLocalPosition, float speed = -1f)
        {
            if (m_moveToTween != null)
            {
                m_moveToTween.Kill(true);
            }

            if (speed == 0)
            {
                GotoState(State.Sleep);
                PoolExtensions.Despawn(this);
            }
            else
            {
                m_moveToTween = transform.DOLocalMove(exitLocalPosition, flySpeed).SetSpeedBased().OnComplete(() =>
                {
                    m_moveToTween = null;
                    GotoState(State.Sleep);
                    PoolExtensions.Despawn(this);
                });
                GotoState(State.Exiting);
            }
        }

        /// <summary>
        /// SetSpeedBased makes flySpeed units per second, so a 5-unit trip at the default 5 takes 1
        /// s.
        /// </summary>
        private void playAnimMoveTo(Vector3 from)
        {
            transform.localPosition = from;
            m_moveToTween = transform.DOLocalMove(m_spawnLocalPosition, flySpeed).SetSpeedBased().OnComplete(() =>
            {
                m_moveToTween = null;
                GotoState(State.Idle);
            });
        }

        /// <summary>
        /// The spawn point is stored before the tween starts, because the tween targets it and the
        /// manager reads it back on despawn.
        /// </summary>
        public override void GadgetEnter(Vector2 fromLocalPosition, Vector2 spawnLocalPoint)
        {
            m_spawnLocalPosition = spawnLocalPoint;
            playAnimMoveTo(fromLocalPosition);
        }

        private void Update()
        {
            m_fsm.Update();
        }

        public enum State
        {
            Idle,
            Entering,
            Exiting,
            Sleep
        }

        private class FSM : FiniteStateMachine
        {
            private DragonFlyEntity entity;
            private SkeletonAnimation skeletonAnimation;
            private float nextBlinkTime;
            private float lastBlinkTime;

            public FSM(DragonFlyEntity entity) : base("DragonFlyEntity", null)
            {
                this.entity = entity;
                skeletonAnimation = entity.skeletonAnimation;
            }

            /// <summary>
            /// Physics is off while flying in, so no collisions are handled before Idle. Track 1 is
            /// cleared to stop any leftover collision or blink animation.
            /// </summary>
            private void Entering_OnEnter()
            {
                entity._rigidBody.simulated = false;
                skeletonAnimation.state.SetAnimation(0, entity.flyAnimation, true);
                skeletonAnimation.state.ClearTrack(1);
            }

            private void Entering_OnExit()
            {
            }

            private void Entering_OnUpdate()
            {
            }

            /// <summary>
            /// Zeroed timers make the first blink check happen on the next update.
            /// </summary>
            private void Idle_OnEnter()
            {
                entity._rigidBody.simulated = true;
                lastBlinkTime = 0;
                nextBlinkTime = 0;
            }

            /// <summary>
            /// Time accumulates only while track 1 is empty, so it pauses during a collision
            /// animation. Once it reaches nextBlinkTime, a draw above 0.1 plays the idle animation,
            /// and a new wait of NextFloat() × 5 s begins either way.
            /// </summary>
            private void Idle_OnUpdate()
            {
                if (skeletonAnimation.state.GetCurrent(1) == null)
                {
                    if (lastBlinkTime >= nextBlinkTime)
                    {
                        if (Rand.Instance.NextFloat() > 0.1f)
                        {
                            skeletonAnimation.state.SetAnimation(1, entity.idleAnimation, false);
                        }

                        lastBlinkTime = 0;
                        nextBlinkTime = Rand.Instance.NextFloat() * 5;
                    }
                    else
                    {
                        lastBlinkTime += Time.deltaTime;
                    }
                }
            }

            /// <summary>
            /// Clears track 1 so blink or collision animations do not carry over into exit.
            /// </summary>
            private void Idle_OnExit()
            {
                skeletonAnimation.state.ClearTrack(1);
            }

            /// <summary>
            /// Restarts the fly loop whenever track 0 has emptied during exit.
            /// </summary>
            private void Exiting_OnUpdate()
            {
                if (skeletonAnimation.state.GetCurrent(0) == null)
                {
                    skeletonAnimation.state.SetAnimation(0, entity.flyAnimation, true);
                }
            }
        }
    }
}
