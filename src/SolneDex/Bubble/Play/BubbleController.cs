/*
 * Holds the shared behaviour for bubble entities of one serialized bubble type. Callers pass the
 * BubbleEntity to act on, and the controller keeps no per-bubble state apart from the optional
 * visible-bubble list. It covers the whole entity lifecycle: creation, attaching to and detaching
 * from the board, creating and removing graphics, shooting, hanging (dropping as a physics body),
 * destruction, and pooled recycling one frame later. Attribute changes such as ice, cloud, shield,
 * tint, punishment and attached animal update both the BubbleTracker lists and one shared overlay
 * sprite. Several steps are raised as events for subscribers. Two pairs must run in order: Shoot
 * before OnShootFinish, and OnAttachPlayerBubbleStart before OnAttachPlayerBubbleFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using Fabric;
using SolneDex.Bubble.Play.Movement;
using UnityEngine;
using Random = UnityEngine.Random;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Every method takes the BubbleEntity it works on, so one controller instance serves any
    /// number of entities of its type.
    /// </summary>
    public sealed class BubbleController : MonoBehaviour

    {
        /// <summary>
        /// Set in the Inspector and exposed read-only through m_bubbleType. Start uses it to size
        /// the tail particle pool.
        /// </summary>
        [SerializeField] BubbleType.Type _bubbleType;

        /// <summary>
        /// Assigned in Awake, so it is already set when other components run their Start.
        /// </summary>
        public Transform m_cachedTr { get; private set; }
        public BubbleType.Type m_bubbleType  { get { return _bubbleType; } }

        public BubbleGraphic m_bubbleGraphPrefab;

        /// <summary>
        /// This and the other collaborator properties are assigned only in Start. They are null
        /// before Start has run.
        /// </summary>
        public BubbleManager m_bubbleManager { get; private set; }
        public BubbleFactory m_bubbleFactory { get; private set; }
        public BubbleTracker m_bubbleTracker { get; private set; }
        public GameLevel m_gameLevel { get; private set; }

        /// <summary>
        /// Created in Start only when m_recordVisibleBubble is true, and otherwise left null. It
        /// holds group-head bubbles that are attached and visible. The visibility handlers add to
        /// it, remove from it and log its count.
        /// </summary>
        public List<BubbleEntity> m_visibleBubbleList;
        /// <summary>
        /// The visibility handlers and OnDetachFromBoard test this flag before touching
        /// m_visibleBubbleList, so the list is never used while it is null.
        /// </summary>
        public bool m_recordVisibleBubble;

        public TailParticle m_tailParticlePrefab;

        /// <summary>
        /// Used by OnAttachPlayerBubbleFinish to refresh a grid space UI whose hex point is not
        /// currently visible.
        /// </summary>
        private GridSpaceVisibilityManager m_gridSpaceUIVisibilityManager;

        void Awake()
        {
            m_cachedTr = transform;

        }

        void Start()
        {
            // Collaborators are resolved here rather than in Awake. Any method below that uses
            // them will fail if it is called before Start.
            m_bubbleManager = CachedMonoBehavior<BubbleManager>.Instance;
            m_gameLevel = CachedMonoBehavior<GameLevel>.Instance;
            m_gridSpaceUIVisibilityManager = CachedMonoBehavior<GridSpaceVisibilityManager>.Instance;
            m_bubbleFactory = CachedMonoBehavior<BubbleFactory>.Instance;
            m_bubbleTracker = CachedMonoBehavior<BubbleTracker>.Instance;

            if (m_recordVisibleBubble)
            {
                m_visibleBubbleList = new List<BubbleEntity>();
            }

            if (m_tailParticlePrefab != null )
            {
                // Regular bubbles get a pool of 3 tail particles and every other type gets 1.
                // Shoot spawns one tail per shot from this pool.
                m_tailParticlePrefab.CreatePool(m_bubbleType == BubbleType.Type.RegularBubble ? 3 : 1);
            }
        }

        public void Init()
        {


        }

        /// <summary>
        /// Returns false when nothing is subscribed, meaning the removal was not handled. With
        /// several subscribers on a Func event, only the last one's return value comes back.
        /// uiDelay is passed through unchanged.
        /// </summary>
        public bool TriggerBubbleRemoveByOther(BubbleEntity thisBubble, BubbleType.Type otherBubbleType, float uiDelay = 0)
        {
            if (m_onRemovedByOtherEvent != null)
            {
                return m_onRemovedByOtherEvent(thisBubble, otherBubbleType, uiDelay);
            }

            return false;
        }

        /// <summary>
        /// A rescue goes through the remove-by-other event with BubbleType.None as the other type,
        /// so subscribers can tell a rescue apart from a removal by a real bubble.
        /// </summary>
        public bool TriggerAnimalRescuedEvent(BubbleEntity bubble)
        {
            return TriggerBubbleRemoveByOther(bubble, BubbleType.Type.None);
        }

        /// <summary>
        /// Turns a board or loose bubble into a falling physics body, unless another rule applies
        /// first. Animal-type bubbles are rescued instead of falling. Bubbles with an attached
        /// animal fall only if no subscriber handles the rescue. Ghost bubbles just end. Chained
        /// bubbles are handed to BubbleManager.HangChainedBubble.
        /// </summary>
        public void OnBubbleHang(BubbleEntity bubble)
        {

            if (bubble.m_hangIsProcessed)
            {
                Debug.LogError("hang is processed");
                return;
            }

            // The flag is set before every later check. A second call for the same bubble logs and
            // returns, even when this call exits early further down.
            bubble.m_hangIsProcessed = true;

            if (bubble.m_isDropping)
            {
                Debug.LogError("bubble is dropping");
                return;
            }

            if (BubbleUtility.IsAnimalType(bubble.m_bubbleType))
            {
                TriggerAnimalRescuedEvent(bubble);
                return;
            }

            if (bubble.HasAttr(BubbleAttrFlagType.AttachedAnimal))
            {
                var handled = TriggerAnimalRescuedEvent(bubble);
                // When the rescue event returns false or has no subscriber, the bubble continues
                // below and falls like any other.
                if (handled)
                    return;
            }

            if (bubble.m_bubbleType == BubbleType.Type.GhostBubble)
                return;


            if (bubble.m_gridSpace != null
                && bubble.m_gridSpace.m_groupType == BubbleGroupType.Group_Chain)
            {
                // A chain body, or a head that still has body bubbles, is hung by the manager.
                // Only a head with a body count of 0 falls alone here.
                if (bubble.m_gridSpace.m_groupBodyCount > 0 || !bubble.m_gridSpace.IsGroupHead)
                {
                    m_bubbleManager.HangChainedBubble(bubble);
                    return;
                }
            }

            // A bubble on the grid gets a graphic first and is then detached. A loose bubble must
            // already have a graphic and no movement component, because a bubble still flying as a
            // shot cannot be hung.
            if (bubble.m_isAttachedToGrid)
            {
                bubble.CreateBubbleUI();

                bubble.DetachFromBoard();
            }
            else
            {
                if (bubble.m_bubbleGraphic == null)
                {
                    Debug.LogError("Cannot hang bubble with no ui");
                    return;
                }

                if (bubble.m_bubbleGraphic.m_movement != null)
                {
                    Debug.LogError("Is bubble in shooting state?");
                    return;
                }
            }

            var bubbleUI = bubble.m_bubbleGraphic;
            if (bubbleUI == null)
            {
                Debug.LogError("HangBubble, no bubbleUI");
                return;
            }

            if (!bubbleUI.gameObject.activeSelf)
                bubbleUI.gameObject.SetActive(true);

            bubble.StopIdleAnimation();

            // Marked as dropping before the physics setup. A later OnBubbleHang call for this
            // bubble therefore stops at the earlier checks.
            bubble.m_isDropping = true;
            var gameEnv = CachedMonoBehavior<GameEnv>.Instance;
            // Reparented with worldPositionStays set to true so the bubble does not jump. Local z
            // is then zeroed so it falls in the hang root's plane.
            bubbleUI.m_cachedTr.SetParent(gameEnv.m_hangRootTr, true);

            var localPos = bubbleUI.m_cachedTr.localPosition;
            localPos.z = 0;
            bubbleUI.m_cachedTr.localPosition = localPos;

            // A graphic that already has a Rigidbody2D is left alone, because
            // SetupPhysicsForRegularBubble adds a new one unconditionally.
            if (bubbleUI.m_rigidbody2D != null)
            {
                Debug.LogError("HangBubble, rigidbody is not null");
                return;
            }


            // Order matters: AddRandomForceToHangBubble reads the m_rigidbody2D that
            // SetupPhysicsForRegularBubble creates.
            SetupPhysicsForRegularBubble(bubble);
            AddRandomForceToHangBubble(bubble);
        }

        private void AddRandomForceToHangBubble(BubbleEntity bubble)
        {
            var bubbleUI = bubble.m_bubbleGraphic;
            var rb2D = bubbleUI.m_rigidbody2D;

            // The horizontal speed is drawn from [-1, 1] and the vertical from [-0.5, 0.5], so
            // falling bubbles scatter. For example, (0.4, -0.2) drifts right and slightly down,
            // and gravityScale 1 then pulls it down.
            rb2D.velocity = new UnityEngine.Vector2(Random.Range(-1f, 1f), Random.Range(-0.5f, 0.5f));
        }
        /// <summary>
        /// Adds a new Rigidbody2D and stores it on the graphic. Continuous collision detection
        /// stops a fast-falling bubble from passing through thin colliders between physics steps.
        /// </summary>
        private void SetupPhysicsForRegularBubble(BubbleEntity bubble)
        {
            var bubbleUI = bubble.m_bubbleGraphic;
            bubbleUI.m_rigidbody2D = bubbleUI.gameObject.AddComponent<Rigidbody2D>();

            var rb2D = bubbleUI.m_rigidbody2D;
            rb2D.mass = 1;
            rb2D.angularDrag = 0.1f;
            rb2D.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
            rb2D.drag = 0.1f;
            rb2D.gravityScale = 1;

            // Falling bubbles go on layer 9, shots on layer 8 in Shoot, and board bubbles on
            // BubbleLayer.Attached in CreateBubbleGraphic. Each state therefore sits on its own
            // collision layer.
            bubbleUI.m_colliderGameObject.layer = 9;
            bubbleUI.EnableCollider(true);
        }

        public event Action<BubbleEntity, BubbleColor.Color, bool> m_onBubbleColorChangedEvent;

        /// <summary>
        /// Returns early when the color is unchanged, so subscribers and the graphic are only
        /// notified of real changes. Subscribers are raised before the graphic updates itself.
        /// </summary>
        public void ChangeColor(BubbleEntity bubble, BubbleColor.Color newColor, bool withAnim)
        {
            if (bubble.m_bubbleColor == newColor)
                return;

            // A tracked regular bubble is removed from the stockmap while its old color is still
            // set, and re-added after the new color is assigned. This keeps the tracker's
            // per-color bookkeeping in step with the change.
            if (bubble.m_trackerNode.List != null
                && bubble.m_bubbleType == BubbleType.Type.RegularBubble)
            {
                var bubbleTracker = this.FindObjectOfTypeInCache<BubbleTracker>();
                bubbleTracker.RemoveBubbleFromStockmap(bubble);
                bubble.m_bubbleColor = newColor;
                bubbleTracker.AddBubbleToStockmap(bubble);
            }
            else
            {
                bubble.m_bubbleColor = newColor;
            }
  

            if (m_onBubbleColorChangedEvent != null)
            {
                m_onBubbleColorChangedEvent(bubble, newColor, withAnim);
            }

            if (bubble.m_bubbleGraphic != null)
            {
                bubble.m_bubbleGraphic.OnChangeColor(newColor, withAnim);
            }
        }


        public event Action<BubbleEntity> m_onPaintBubbleEvent;

        public event Action<BubbleEntity, BubbleEntity> m_onHitByPlayerBubbleEvent;

        public event Action<BubbleEntity, BubbleEntity> m_onPlayerBubbleAttachedEvent;

        /// <summary>
        /// The idle-animation events are raised only through PlayIdleAnimation and
        /// StopIdleAnimation, which skip bubbles that have no graphic.
        /// </summary>
        public event Action<BubbleEntity> m_ctlPlayIdleAnimationEvent;

        public event Action<BubbleEntity> m_ctlStopIdleAnimationEvent;

        public event Action<BubbleEntity> m_onLayoutBubbleEvent;
        public event Action<BubbleEntity> m_onBecameVisibleEvent;
        public event Action<BubbleEntity> m_onBecameInvisibleEvent;

        public event Action<BubbleEntity> m_ctlGeneratorGoToNextEvent;
        public event Action<BubbleEntity, BubbleEntity> m_onNeighborBubbleRemovedEvent;

        /// <summary>
        /// Called per bubble with the frame's delta time. It needs a bubble that has m_gridSpaceUI.
        /// The graphic's rotation is reset every tick, so a hanging bubble driven by Rigidbody2D
        /// never appears to rotate.
        /// </summary>
        public void Tick(BubbleEntity bubble, float dt)
        {
            var ui = bubble.m_bubbleGraphic;
            if (ui != null)
            {
                ui.m_cachedTr.rotation = Quaternion.identity;
            }

            // The anchor advances only while enabled. OnAttachPlayerBubbleStart disables it during
            // the attach animation, and OnAttachPlayerBubbleFinish re-enables it.
            if (bubble.m_gridSpaceUI.m_bubbleAnchor.enabled)
                bubble.m_gridSpaceUI.m_bubbleAnchor.Tick(dt);
        }

        void OnCreateBubbleEntity(BubbleEntity bubble)
        {
        }

        /// <summary>
        /// Binds the entity to this controller, sets its color and passes the flags as a raw uint
        /// to SetAttrFlag. It returns the same instance it was given.
        /// </summary>
        public BubbleEntity CreateBubbleEntity(BubbleEntity bubble, BubbleColor.Color color,
            BubbleAttrFlagType flagType)
        {
            bubble.InitWith(this);
            bubble.m_bubbleColor = color;
            bubble.SetAttrFlag((uint)flagType);
            OnCreateBubbleEntity(bubble);

            return bubble;
        }

        public void DetachFromBoard(BubbleEntity bubble)
        {
            if (bubble.m_isAttachedToGrid)
                m_bubbleManager.DetachBubbleFromBoard(bubble);
        }

        /// <summary>
        /// Teardown order: finish any pending player-bubble attach, leave the board, drop the
        /// graphic, mark the entity destroyed, and return its pooled effected list. Recycling is
        /// queued for the next frame. A bubble still linked in a tracker list is only logged, not
        /// unlinked.
        /// </summary>
        public void DestroyBubble(BubbleEntity bubble)
        {
            if (bubble.m_isAttachingPlayerBubble)
            {
                bubble.OnPlayerBubbleAttachFinish();
            }

            if (bubble.m_isAttachedToGrid)
                m_bubbleManager.DetachBubbleFromBoard(bubble);

            var bubbleUI = bubble.m_bubbleGraphic;
            if (bubbleUI != null)
            {
                bubble.RemoveBubbleUI();
            }

            bubble.SetDestroyed();

            if (bubble.m_effectedBubbleList != null)
            {
                ListPool<BubbleEntity>.Release(bubble.m_effectedBubbleList);
                // Cleared after release so the same pooled list cannot be released a second time.
                bubble.m_effectedBubbleList = null;
            }

            if (bubble.m_trackerNode.List != null)
            {
                Debug.LogError("Bubble still be track " + bubble);
            }


            // For the rest of this frame the entity is marked destroyed but not yet back in the
            // pool. Unity stops coroutines when this GameObject is deactivated, and the release
            // would then not happen.
            StartCoroutine(RecycleInNextFrame(bubble));
        }

        private IEnumerator RecycleInNextFrame(BubbleEntity bubble)
        {
            yield return null;
            var bubbleFactory = this.FindObjectOfTypeInCache<BubbleFactory>();
            // Every entity handled here is released into m_regularBubblePool, whatever its type.
            bubbleFactory.m_regularBubblePool.Release(bubble);
        }

        /// <summary>
        /// Accepts every drag to a black hole, for any pair of bubbles.
        /// </summary>
        public bool OnDragToBlackHole(BubbleEntity bubble, BubbleEntity blackHole)
        {
            return true;
        }


        /// <summary>
        /// Bubbles with m_hitCount of zero or less ignore hits completely, and no event is raised
        /// for them.
        /// </summary>
        public void HitByPlayerBubble(BubbleEntity bubble, BubbleEntity fromBubble)
        {
            if (bubble.m_hitCount <= 0)
                return;

            OnHitByPlayerBubble(bubble, fromBubble);
        }

        private void OnHitByPlayerBubble(BubbleEntity bubble, BubbleEntity fromBubble)
        {
            // Only a regular player bubble clears a cloud cover. Other shot types still raise the
            // hit event.
            if (fromBubble.m_bubbleType == BubbleType.Type.RegularBubble)
                Uncover(bubble, true);

            if (m_onHitByPlayerBubbleEvent != null)
            {
                m_onHitByPlayerBubbleEvent(bubble, fromBubble);
            }
        }


        /// <summary>
        /// Uses the same m_hitCount guard as HitByPlayerBubble: bubbles with zero or fewer hits
        /// left raise no attach event.
        /// </summary>
        public void PlayerBubbleAttached(BubbleEntity bubble, BubbleEntity playerBubble)
        {
            if (bubble.m_hitCount <= 0)
                return;

            OnPlayerBubbleAttached(bubble, playerBubble);
        }

        private void OnPlayerBubbleAttached(BubbleEntity bubble, BubbleEntity playerBubble)
        {
            if (m_onPlayerBubbleAttachedEvent != null)
            {
                m_onPlayerBubbleAttachedEvent(bubble, playerBubble);
            }
        }


        /// <summary>
        /// A shield on the ammo is carried over to the spawned bubble, without animation.
        /// </summary>
        public void OnSpawnFromAmmoBubble(BubbleEntity bubble, BubbleEntity bubbleAmmo)
        {
            if (bubbleAmmo.HasAttr(BubbleAttrFlagType.Shield))
            {
                bubble.AddShield(false);
            }
        }

        public int m_defaultHitCount = 1;

        /// <summary>
        /// Starts the attach animation. The anchor is disabled so Tick stops driving it, and the
        /// grid space UI jumps to the ammo graphic's world position. The ammo is stored so that the
        /// finish step can destroy it. bubbleAmmo must have a graphic.
        /// </summary>
        public void OnAttachPlayerBubbleStart(BubbleEntity bubble, BubbleEntity bubbleAmmo)
        {
            bubble.m_fromBubbleAmmo = bubbleAmmo;

            bubble.m_gridSpaceUI.m_bubbleAnchor.enabled = false;
            bubble.m_gridSpaceUI.transform.position = bubbleAmmo.m_bubbleGraphic.transform.position;

            bubble.m_isAttachingPlayerBubble = true;
        }

        /// <summary>
        /// Destroys the stored ammo and clears the reference, so the ammo cannot be destroyed
        /// twice. The anchor is re-enabled only for bubbles that are attached and visible. If the
        /// bubble's hex point is not visible, its grid space UI visibility is refreshed.
        /// </summary>
        public void OnAttachPlayerBubbleFinish(BubbleEntity bubble)
        {
            if (bubble.m_fromBubbleAmmo != null)
            {
                bubble.m_fromBubbleAmmo.DestroyBubble();
                bubble.m_fromBubbleAmmo = null;
            }

            bubble.m_isAttachingPlayerBubble = false;

            if (bubble.IsAttachedAndVisible)
            {
                bubble.m_gridSpaceUI.m_bubbleAnchor.enabled = true;
                if (!m_gridSpaceUIVisibilityManager.IsPointVisible(bubble.m_gridSpace.m_hexPoint))
                    m_gridSpaceUIVisibilityManager.UpdateGridSpaceUIVisibility(bubble.m_gridSpaceUI);
            }
        }

        /// <summary>
        /// Does nothing for a bubble without a graphic. Subscribers run before the graphic's own
        /// OnLayout.
        /// </summary>
        public void LayoutBubble(BubbleEntity bubble)
        {
            var bubbleGraphic = bubble.m_bubbleGraphic;
            if (bubbleGraphic == null)
                return;
            if (m_onLayoutBubbleEvent != null)
                m_onLayoutBubbleEvent(bubble);

            bubbleGraphic.OnLayout();
        }

        /// <summary>
        /// Same pattern as LayoutBubble: skipped without a graphic, with subscribers raised before
        /// the graphic's OnPaint.
        /// </summary>
        public void PaintBubble(BubbleEntity bubble)
        {
            if (bubble.m_bubbleGraphic == null)
                return;
            if (m_onPaintBubbleEvent != null)
                m_onPaintBubbleEvent(bubble);

            bubble.m_bubbleGraphic.OnPaint();
        }

        [SerializeField] private BubbleGroupPatternType _groupPatternType;

        public BubbleGroupPatternType m_groupPatternType { get { return _groupPatternType; } }

        /// <summary>
        /// Refuses a graphic that already has a movement component. Otherwise it notifies GameMode,
        /// moves the collider to layer 8, and adds a StandardBubbleAmmoMovement component that runs
        /// the flight. A tail particle is spawned at the graphic's local origin so it follows the
        /// shot.
        /// </summary>
        public void Shoot(BubbleEntity bubble, Vector2 dir, float magnitude)
        {
            var bubbleUI = bubble.m_bubbleGraphic;
            if (bubbleUI.m_movement != null)
            {
                Debug.LogError("error, bubble has a movement");
                return;
            }

            this.FindObjectOfTypeInCache<GameMode>().OnShootBubble(bubble, dir, magnitude);

            bubbleUI.m_colliderGameObject.layer = 8;

            bubbleUI.m_movement = bubbleUI.gameObject.AddComponent<StandardBubbleAmmoMovement>();
            bubbleUI.m_movement.Shoot(dir, magnitude);

            if (m_tailParticlePrefab != null)
            {
                var tailParticle = m_tailParticlePrefab.SpawnEntity();
                tailParticle.m_cachedTr.SetParent(bubbleUI.m_cachedTr, false);
                tailParticle.m_cachedTr.localPosition = Vector3.zero;
                tailParticle.Play();
            }
        }

        /// <summary>
        /// Needs a graphic whose movement component was added by Shoot, otherwise m_movement is
        /// null here.
        /// </summary>
        public void CancelShoot(BubbleEntity bubble)
        {
            bubble.m_bubbleGraphic.m_movement.CancelShoot();
        }

        /// <summary>
        /// Ends a shot. The tail is reparented to the effect root, keeping its world position, and
        /// despawns once its particles end. Fire bubbles play the collected animation and stop
        /// there. A cancelled shot, or one that hit no bubble or wall and is not off-screen, is
        /// destroyed. Otherwise it tries to attach at the movement's perfect point.
        /// </summary>
        public void OnShootFinish(BubbleEntity bubble)
        {
            this.FindObjectOfTypeInCache<GameMode>().OnShootBubbleFinish(bubble);

            var tailParticle = bubble.m_bubbleGraphic.GetComponentInChildren<TailParticle>();
            if (tailParticle != null)
            {
                tailParticle.m_cachedTr.SetParent(this.FindObjectOfTypeInCache<GameEnv>().m_effectRootTr, true);
                tailParticle.DespawnOnParticleEnd();
            }

            if (bubble.m_bubbleType == BubbleType.Type.FireBubble)
            {
                this.FindObjectOfTypeInCache<BubbleAnimationManager>().ShowCollectedAnimation(bubble, 0f);
                return;
            }

            var movement = bubble.m_bubbleGraphic.m_movement;
            if (!movement.m_isCancel)
            {
                if (movement.m_hitBubble != null
                    || movement.m_hitWall != null
                    || movement.m_isInOffscreenPosition
                    )
                {
                    var perfectPoint = movement.m_perfectPoint;

                    // A null result means the attach failed, and the ammo is destroyed. On success
                    // the ammo is only hidden here. When OnAttachPlayerBubbleFinish runs, it
                    // destroys an ammo recorded by OnAttachPlayerBubbleStart.
                    var attachedBubble = m_bubbleManager.AttachBubbleAmmoToBoard(bubble, perfectPoint);

                    if (attachedBubble != null)
                    {
                        // Checked so the graphic is hidden only on an ammo that was not destroyed
                        // during the attach.
                        if (bubble.m_isDestroyed == false)
                            bubble.m_bubbleGraphic.gameObject.SetActive(false);

                        m_gameLevel.m_gameContext.BlockScroll(0.1f);
                    }
                    else
                    {
                        bubble.DestroyBubble();
                    }
                }
                else
                {
                    bubble.DestroyBubble();
                }
            }
            else
            {
                bubble.DestroyBubble();
            }
        }

        /// <summary>
        /// Only regular bubbles play the match animation on a wall hit, with a delay of 0.
        /// </summary>
        public void OnCollisionWithWall(BubbleEntity bubble)
        {
            if (bubble.m_bubbleType == BubbleType.Type.RegularBubble)
                this.FindObjectOfTypeInCache<BubbleAnimationManager>().ShowMatchAnimation(bubble, 0);
        }

        /// <summary>
        /// Removing a neighbour clears this bubble's cloud and ice, in that order, and raises the
        /// neighbour event. It then records Time.frameCount of this latest removal on the bubble.
        /// </summary>
        public void OnRemoveNeighborBubble(BubbleEntity bubble, BubbleEntity nbBubble)
        {
            Uncover(bubble, true);
            UnFreeze(bubble, true);

            if (m_onNeighborBubbleRemovedEvent != null)
            {
                m_onNeighborBubbleRemovedEvent(bubble, nbBubble);
            }

            bubble.m_lastRemoveNeighbourFrameCount = Time.frameCount;
        }

        public void PlayIdleAnimation(BubbleEntity bubble)
        {
            if (bubble.m_bubbleGraphic != null
                && m_ctlPlayIdleAnimationEvent != null)
                m_ctlPlayIdleAnimationEvent(bubble);
        }

        public void StopIdleAnimation(BubbleEntity bubble)
        {
            // Same guard as PlayIdleAnimation: nothing is raised for a bubble without a graphic or
            // when there are no subscribers.
            if (bubble.m_bubbleGraphic != null
                && m_ctlStopIdleAnimationEvent != null)
                m_ctlStopIdleAnimationEvent(bubble);
        }

        /// <summary>
        /// An existing graphic is reactivated and reused, with no repaint or relayout. A new
        /// graphic is placed under the grid space UI at its offset, with the anchor targeted at the
        /// visual position. AttachEntity runs before paint, attribute overlay and layout, which
        /// work through the attached graphic. The idle animation starts last.
        /// </summary>
        public void CreateBubbleGraphic(BubbleEntity bubble)
        {
            if (bubble.m_bubbleGraphic != null)
            {
                if (!bubble.m_bubbleGraphic.gameObject.activeSelf)
                    bubble.m_bubbleGraphic.gameObject.SetActive(true);
                return;
            }

            var bubbleGraphic = CachedMonoBehavior<BubbleFactory>.Instance.CreateBubbleGraphic(bubble);
            bubbleGraphic.Init();
            bubble.m_bubbleGraphic = bubbleGraphic;

            if (bubble.m_gridSpaceUI != null)
            {
                var uiTr = bubble.m_gridSpaceUI.transform;
                bubbleGraphic.m_cachedTr.SetParent(uiTr, false);
                bubbleGraphic.m_cachedTr.localPosition = bubble.m_gridSpaceUI.m_offsetPosition;
                bubble.m_gridSpaceUI.m_bubbleAnchor.m_targetPosition = bubble.m_gridSpaceUI.m_visualPosition;
                bubble.m_gridSpaceUI.m_bubbleAnchor.m_targetTr = uiTr;
            }

            bubbleGraphic.AttachEntity(bubble);
            bubble.PaintBubble();
            bubble.UpdateBubbleUIByAttr();
            bubble.LayoutBubble();

            if (bubble.m_gridSpaceUI != null)
            {
                // The collider is enabled only while the bubble is attached to the grid. A graphic
                // made for a bubble that is in a grid space but detached stays non-colliding.
                bubbleGraphic.EnableCollider(bubble.m_isAttachedToGrid);
                bubbleGraphic.m_colliderGameObject.layer = BubbleLayer.Attached;
            }
            bubble.PlayIdleAnimation();
        }

        /// <summary>
        /// The entity drops its graphic reference at once. Despawning waits 0.001 seconds and then
        /// for the end of a frame, so the graphic object outlives this call by at least one frame.
        /// </summary>
        public void RemoveBubbleGraphic(BubbleEntity bubble)
        {
            if (bubble.m_bubbleGraphic == null)
                return;

            var ui = bubble.m_bubbleGraphic;
            ui.DetachEntity();
            ui.DestroyBubble();
            StartCoroutine(DelayDespawnCoroutine(ui, 0.001f));
            bubble.m_bubbleGraphic = null;
        }

        private IEnumerator DelayDespawnCoroutine(BubbleGraphic bubbleUI, float delay)
        {
            yield return new WaitForSeconds(delay);
            yield return new WaitForEndOfFrame();

            bubbleUI.Despawn();
        }

        /// <summary>
        /// Only group heads are counted, so a multi-bubble group adds one list entry. Each change
        /// logs the bubble type and the new count.
        /// </summary>
        public void OnAttachedAndVisiblityBecameVisible(BubbleEntity bubble)
        {
            if (m_recordVisibleBubble)
            {
                if (bubble.m_gridSpace.IsGroupHead)
                {
                    m_visibleBubbleList.Add(bubble);
                    Debug.LogFormat("Visible {0} count = {1}", bubble.m_bubbleType,
                        m_visibleBubbleList.Count);
                }
            }

            if (m_onBecameVisibleEvent != null)
                m_onBecameVisibleEvent(bubble);
        }

        public void OnAttachedAndVisibilityBecameInvisible(BubbleEntity bubble)
        {
            if (m_recordVisibleBubble)
            {
                if (bubble.m_gridSpace.IsGroupHead)
                {
                    // Remove returns false when the bubble was never added, for example a head
                    // that became visible while recording was off. Only an error is logged.
                    var removed = m_visibleBubbleList.Remove(bubble);
                    if (!removed)
                    {
                        Debug.LogError("error to remove bubble");
                    }

                    Debug.LogFormat("Visible {0} count = {1}", bubble.m_bubbleType, m_visibleBubbleList.Count);
                }
            }


            if (m_onBecameInvisibleEvent != null)
                m_onBecameInvisibleEvent(bubble);
        }

        /// <summary>
        /// Clears the attached flag and unlinks the entity from its grid space. A grid space must
        /// still be set, because it is dereferenced here. The collider is disabled, and the bubble
        /// is removed from the ice and animal tracker lists when it is linked in them.
        /// </summary>
        public void OnDetachFromBoard(BubbleEntity bubble)
        {
            bubble.m_isAttachedToGrid = false;

            if (m_recordVisibleBubble)
            {
                if (bubble.m_gridSpace.IsGroupHead)
                {
                    // The list is cleaned up only for heads that still have a graphic. A head
                    // without one is not removed here.
                    if (bubble.m_bubbleGraphic != null)
                    {
                        m_visibleBubbleList.Remove(bubble);
                    }
                }
            }

            // The grid space's UI link is cleared before the entity's grid space reference. In the
            // reverse order this line would dereference null.
            bubble.m_gridSpace.m_gridSpaceUI = null;
            bubble.m_gridSpace = null;

            if (bubble.m_bubbleGraphic != null)
                bubble.m_bubbleGraphic.EnableCollider(false);

            if (bubble.m_iceListNode.List != null)
            {
                m_bubbleTracker.RemoveIceBubble(bubble);
            }

            if (bubble.m_animalListNode.List != null)
            {
                m_bubbleTracker.RemoveAnimalBubble(bubble);
            }
        }

        /// <summary>
        /// Mirrors OnDetachFromBoard. Checking List for null on each tracker node prevents adding
        /// the same bubble to a tracker list twice when it is re-attached.
        /// </summary>
        public void OnAttachedToBoard(BubbleEntity bubble, GridSpaceContainer spaceUI)
        {
            bubble.m_isAttachedToGrid = true;
            bubble.m_gridSpace = spaceUI.m_gridSpace;

            if (bubble.m_bubbleGraphic != null)
                bubble.m_bubbleGraphic.EnableCollider(true);

            if (bubble.HasAttr(BubbleAttrFlagType.Ice))
            {
                if (bubble.m_iceListNode.List == null)
                    m_bubbleTracker.AddIceBubble(bubble);
            }

            if (bubble.HasAttr(BubbleAttrFlagType.AttachedAnimal))
            {
                if (bubble.m_animalListNode.List == null)
                {
                    m_bubbleTracker.AddAnimalBubble(bubble);
                }
            }
        }

        /// <summary>
        /// Prefers the grid space UI transform over the graphic's transform. Returns null, with an
        /// error log, when the bubble has neither.
        /// </summary>
        public Transform GetRootTransform(BubbleEntity bubble)
        {
            if (bubble.m_gridSpaceUI != null)
                return bubble.m_gridSpaceUI.m_cachedTr;

            if (bubble.m_bubbleGraphic != null)
                return bubble.m_bubbleGraphic.m_cachedTr;

            Debug.LogError("GetTransform null");
            return null;
        }

        public void OnAttrChange(BubbleEntity bubble)
        {
        }

        /// <summary>
        /// Every attribute shares one overlay renderer. It is reset first, and then one overlay is
        /// applied by priority: Ice, Cloud, Punishment, Shield, Tint, AttachedAnimal. For example,
        /// a bubble with both Ice and Shield shows only the ice sprite.
        /// </summary>
        public void UpdateBubbleGraphicFromAttr(BubbleEntity bubble)
        {
            var bubbleUI = bubble.m_bubbleGraphic;
            if (bubbleUI == null || bubbleUI.m_iceOrCoverSpriteRender == null)
                return;
            bubbleUI.m_iceOrCoverSpriteRender.enabled = false;
            bubbleUI.m_iceOrCoverSpriteRender.sprite = null;

            // An m_attr of 0 means no flags are set, so the overlay stays hidden.
            if (bubble.m_attr == 0)
                return;

            if (bubble.HasAttr(BubbleAttrFlagType.Ice))
            {
                OnBubbleGraphicFreeze(bubble, false);
            }
            else if (bubble.HasAttr(BubbleAttrFlagType.Cloud))
            {
                OnBubbleGraphicCover(bubble, false);
            }
            else if (bubble.HasAttr(BubbleAttrFlagType.Punishment))
            {
                OnBubbleGraphicPunishmentAdded(bubble, false);
            }
            else if (bubble.HasAttr(BubbleAttrFlagType.Shield))
            {
                OnBubbleGraphicShieldAdded(bubble, false);
            }
            else if (bubble.HasAttr(BubbleAttrFlagType.Tint))
            {
                OnBubbleGraphicTintAdded(bubble, false);
            }
            else if (bubble.HasAttr(BubbleAttrFlagType.AttachedAnimal))
            {
                OnBubbleGraphicAttachedAnimalAdded(bubble, false);
            }
        }

        /// <summary>
        /// Does nothing if the flag is already set. For Ice and AttachedAnimal, the bubble joins
        /// the tracker list only while it is attached to the grid and not yet listed. A detached
        /// bubble is added later by OnAttachedToBoard.
        /// </summary>
        public void AddAttr(BubbleEntity bubble, BubbleAttrFlagType type)
        {
            if (bubble.HasAttrFlag((uint)type))
                return;

            bubble.AddAttrFlag((uint)type);

            if (type == BubbleAttrFlagType.Ice)
            {
                if (bubble.m_isAttachedToGrid && bubble.m_iceListNode.List == null)
                    m_bubbleTracker.AddIceBubble(bubble);
            }
            else if (type == BubbleAttrFlagType.AttachedAnimal)
            {
                if (bubble.m_isAttachedToGrid && bubble.m_animalListNode.List == null)
                    m_bubbleTracker.AddAnimalBubble(bubble);
            }
        }

        /// <summary>
        /// Does nothing if the flag is absent. The tracker link is removed whenever it exists,
        /// whether or not the bubble is attached.
        /// </summary>
        public void RemoveAttr(BubbleEntity bubble, BubbleAttrFlagType type)
        {
            if (!bubble.HasAttrFlag((uint)type))
                return;

            bubble.RemoveAttrFlag((uint)type);

            if (type == BubbleAttrFlagType.Ice)
            {
                if (bubble.m_iceListNode.List != null)
                    m_bubbleTracker.RemoveIceBubble(bubble);
            }
            else if (type == BubbleAttrFlagType.AttachedAnimal)
            {
                if (bubble.m_animalListNode.List != null)
                    m_bubbleTracker.RemoveAnimalBubble(bubble);
            }
        }

        public void RemoveAttachedAnimal(BubbleEntity bubble)
        {
            if (!bubble.HasAttr(BubbleAttrFlagType.AttachedAnimal))
                return;

            bubble.RemoveAttr(BubbleAttrFlagType.AttachedAnimal);
            // The overlay is rebuilt after the flag is cleared, so the next attribute in priority
            // shows, or none.
            UpdateBubbleGraphicFromAttr(bubble);
        }

        private void OnBubbleGraphicAttachedAnimalAdded(BubbleEntity bubble, bool withAnimation)
        {
            var bubbleUI = bubble.m_bubbleGraphic;
            var bubbleFactory = this.FindObjectOfTypeInCache<BubbleFactory>();

            var scale = Vector3.one;
            // The attached-animal overlay is drawn at 0.8 scale on empty bubbles and at full scale
            // otherwise. Its sortingOrder is 0, while tint and punishment use 1.
            if (bubble.m_bubbleType == BubbleType.Type.EmptyBubble)
                scale = new Vector3(0.8f, 0.8f, 1f);

            bubbleUI.m_iceOrCoverSpriteRender.transform.localScale = scale;

            bubbleUI.m_iceOrCoverSpriteRender.sprite = bubbleFactory.m_resource.m_attachedAnimalSprite;
            bubbleUI.m_iceOrCoverSpriteRender.enabled = true;
            bubbleUI.m_iceOrCoverSpriteRender.sortingOrder = 0;
        }

        private void OnBubbleGraphicTintAdded(BubbleEntity bubble, bool withAnimation)
        {
            var bubbleUI = bubble.m_bubbleGraphic;
            var bubbleFactory = this.FindObjectOfTypeInCache<BubbleFactory>();

            bubbleUI.m_iceOrCoverSpriteRender.transform.localScale = Vector3.one;

            bubbleUI.m_iceOrCoverSpriteRender.sprite = bubbleFactory.m_resource.m_tintSprite;
            bubbleUI.m_iceOrCoverSpriteRender.enabled = true;
            bubbleUI.m_iceOrCoverSpriteRender.sortingOrder = 1;
        }

        private void OnBubbleGraphicPunishmentAdded(BubbleEntity bubble, bool withAnimation)
        {
            var bubbleUI = bubble.m_bubbleGraphic;
            var bubbleFactory = this.FindObjectOfTypeInCache<BubbleFactory>();

            bubbleUI.m_iceOrCoverSpriteRender.transform.localScale = Vector3.one;
            bubbleUI.m_iceOrCoverSpriteRender.sprite = bubbleFactory.m_resource.m_punishmentSprite;
            bubbleUI.m_iceOrCoverSpriteRender.sortingOrder = 1;
            bubbleUI.m_iceOrCoverSpriteRender.enabled = true;
        }

        /// <summary>
        /// Skipped when the bubble is already shielded or its type cannot hold a shield. The flag
        /// is always set, but the overlay is updated only when a graphic exists.
        /// </summary>
        public void AddShield(BubbleEntity bubble, bool withAnimation)
        {
            if (bubble.HasAttr(BubbleAttrFlagType.Shield))
                return;

            if (!BubbleUtility.CanAddShield(bubble.m_bubbleType))
                return;

            bubble.AddAttr(BubbleAttrFlagType.Shield);
            if (bubble.m_bubbleGraphic != null)
                OnBubbleGraphicShieldAdded(bubble, withAnimation);
        }

        private void OnBubbleGraphicShieldAdded(BubbleEntity bubble, bool withAnimation)
        {
            var bubbleUI = bubble.m_bubbleGraphic;
            var bubbleFactory = this.FindObjectOfTypeInCache<BubbleFactory>();

            bubbleUI.m_iceOrCoverSpriteRender.transform.localScale = Vector3.one;
            bubbleUI.m_iceOrCoverSpriteRender.sprite = bubbleFactory.m_resource.m_shieldSprite;
            bubbleUI.m_iceOrCoverSpriteRender.enabled = true;
        }

        /// <summary>
        /// Also returns early for types where CanAddShield is false, leaving any Shield flag on
        /// such a bubble in place.
        /// </summary>
        public void RemoveShield(BubbleEntity bubble, bool withAnimation)
        {
            if (!bubble.HasAttr(BubbleAttrFlagType.Shield))
                return;

            if (!BubbleUtility.CanAddShield(bubble.m_bubbleType))
                return;

            bubble.RemoveAttr(BubbleAttrFlagType.Shield);
            if (bubble.m_bubbleGraphic != null)
                OnBubbleGraphicShieldRemoved(bubble, withAnimation);
        }

        /// <summary>
        /// Clears the shared overlay sprite and hides it. The base sprite is left as it is.
        /// </summary>
        private void OnBubbleGraphicShieldRemoved(BubbleEntity bubble, bool withAnimation)
        {
            var bubbleUI = bubble.m_bubbleGraphic;

            bubbleUI.m_iceOrCoverSpriteRender.sprite = null;
            bubbleUI.m_iceOrCoverSpriteRender.enabled = false;
        }


        /// <summary>
        /// Skipped for bubbles that are already frozen or whose type cannot be frozen. The visual
        /// change happens only when a graphic exists.
        /// </summary>
        public void Freeze(BubbleEntity bubble, bool withAnimation)
        {
            if (bubble.HasAttr(BubbleAttrFlagType.Ice))
                return;

            if (!BubbleUtility.CanBeFreeze(bubble.m_bubbleType))
                return;
            bubble.AddAttr(BubbleAttrFlagType.Ice);
            if (bubble.m_bubbleGraphic != null)
                OnBubbleGraphicFreeze(bubble, withAnimation);
        }

        /// <summary>
        /// Ice replaces the base sprite rather than layering on top of it. OnBubbleGraphicUnFreeze
        /// turns the base sprite back on.
        /// </summary>
        private void OnBubbleGraphicFreeze(BubbleEntity bubble, bool withAnimation)
        {
            var bubbleUI = bubble.m_bubbleGraphic;
            var bubbleFactory = this.FindObjectOfTypeInCache<BubbleFactory>();

            bubbleUI.m_spriteRender.enabled = false;

            bubbleUI.m_iceOrCoverSpriteRender.sprite = bubbleFactory.m_resource.m_iceBubbleSprite;
            bubbleUI.m_iceOrCoverSpriteRender.enabled = true;
        }

        /// <summary>
        /// Mirrors Freeze. A type that cannot be frozen keeps any Ice flag, because the type check
        /// comes before removal.
        /// </summary>
        public void UnFreeze(BubbleEntity bubble, bool withAnimation)
        {
            if (!bubble.HasAttr(BubbleAttrFlagType.Ice))
                return;


            if (!BubbleUtility.CanBeFreeze(bubble.m_bubbleType))
                return;

            bubble.RemoveAttr(BubbleAttrFlagType.Ice);

            if (bubble.m_bubbleGraphic != null)
                OnBubbleGraphicUnFreeze(bubble, withAnimation);
        }

        private void OnBubbleGraphicUnFreeze(BubbleEntity bubble, bool withAnimation)
        {
            var bubbleUI = bubble.m_bubbleGraphic;
            bubbleUI.m_spriteRender.enabled = true;

            bubbleUI.m_iceOrCoverSpriteRender.sprite = null;
            bubbleUI.m_iceOrCoverSpriteRender.enabled = false;
        }


        /// <summary>
        /// Same guards as Freeze, but for the Cloud flag and CanBeCover.
        /// </summary>
        public void Cover(BubbleEntity bubble, bool withAnimation)
        {
            if (bubble.HasAttr(BubbleAttrFlagType.Cloud))
                return;
            if (!BubbleUtility.CanBeCover(bubble.m_bubbleType))
                return;
            bubble.AddAttr(BubbleAttrFlagType.Cloud);
            if (bubble.m_bubbleGraphic != null)
                OnBubbleGraphicCover(bubble, withAnimation);
        }

        /// <summary>
        /// Like ice, the cloud sprite hides the base sprite and takes its place in the overlay.
        /// </summary>
        private void OnBubbleGraphicCover(BubbleEntity bubble, bool withAnimation)
        {
            var bubbleUI = bubble.m_bubbleGraphic;
            var bubbleFactory = this.FindObjectOfTypeInCache<BubbleFactory>();
            bubbleUI.m_spriteRender.enabled = false;

            bubbleUI.m_iceOrCoverSpriteRender.sprite = bubbleFactory.m_resource.m_coverBubbleSprite;
            bubbleUI.m_iceOrCoverSpriteRender.enabled = true;
        }

        /// <summary>
        /// Called from hit and neighbour-removal paths. Returns early unless the bubble has Cloud
        /// and its type can be covered.
        /// </summary>
        public void Uncover(BubbleEntity bubble, bool withAnimation)
        {
            if (!bubble.HasAttr(BubbleAttrFlagType.Cloud))
                return;

            if (!BubbleUtility.CanBeCover(bubble.m_bubbleType))
                return;

            bubble.RemoveAttr(BubbleAttrFlagType.Cloud);

            if (bubble.m_bubbleGraphic != null)
                OnBubbleGraphicUncover(bubble, withAnimation);
        }

        private void OnBubbleGraphicUncover(BubbleEntity bubble, bool withAnimation)
        {
            var bubbleUI = bubble.m_bubbleGraphic;
            bubbleUI.m_spriteRender.enabled = true;

            bubbleUI.m_iceOrCoverSpriteRender.sprite = null;
            bubbleUI.m_iceOrCoverSpriteRender.enabled = false;
        }

        /// <summary>
        /// Its bool result is what TriggerBubbleRemoveByOther returns, and OnBubbleHang reads it as
        /// "handled".
        /// </summary>
        public event Func<BubbleEntity, BubbleType.Type, float, bool> m_onRemovedByOtherEvent;

        /// <summary>
        /// Unlike the idle-animation events, this one is raised even when the bubble has no
        /// graphic.
        /// </summary>
        public void GeneratorGoToNextState(BubbleEntity bubble)
        {
            if (m_ctlGeneratorGoToNextEvent != null)
                m_ctlGeneratorGoToNextEvent(bubble);
        }
    }
}
