/*
 * Base for the pooled visual of a bubble, linked to one BubbleEntity through AttachEntity and
 * DetachEntity. It keeps its own destroyed flag: Awake starts it destroyed so the first Init is
 * valid, and Init clears it. DestroyBubble sets it again after resetting the runtime components
 * and raising the one-shot destroy event. Subclasses extend the reset and the init, destroy,
 * colour, paint and layout hooks.
 */
using DG.Tweening;
using System;
using UnityEngine;
using SolneDex.Bubble.Play.Movement;

namespace SolneDex.Bubble.Play
{
    /// <summary>
    /// Base class of graphic of a bubble
    /// </summary>
    public class BubbleGraphic : RecyclableGameObject
    {
        public BubbleEntity m_bubbleEntity { get; private set; }
        public BubbleType.Type m_bubbleType { get { return m_bubbleEntity.m_bubbleType; } }
        public BubbleColor.Color m_bubbleColor { get { return m_bubbleEntity.m_bubbleColor; } }
        /// <summary>
        /// The bubble type attributes of this bubble
        /// </summary>
        public BubbleTypeColor m_typeColor { get { return m_bubbleEntity.m_typeColor; } }

        public Transform m_rootObjectTr;
        public GameObject m_colliderGameObject;
        public SpriteRenderer m_iceOrCoverSpriteRender;
        public SpriteRenderer m_spriteRender;
        public ParticleEntity m_particleEntity;
        public Animator m_animator;
        public SpineEntity m_spineEntity;
        [NonSerialized]
        public Rigidbody2D m_rigidbody2D;
        [NonSerialized]
        public BubbleAmmoMovement m_movement;

        public Action<BubbleGraphic> m_onDestroyEvent;

        public bool m_isDestroyed { get; protected set; }

        protected override void Awake()
        {
            base.Awake();

            // Starting destroyed is what lets the first Init pass its check without an error.
            m_isDestroyed = true;
            // ResetComponent is virtual, so subclass resets also run here on creation.
            ResetComponent(); // must be called once 
        }

        public void Init()
        {
            // reset scale
            m_cachedTr.localScale = Vector3.one;

            // Init on a live graphic only logs; it still clears the flag and calls OnInit.
            if(m_isDestroyed == false)
            {
                Debug.LogError("Bubble not in destroy state");
            }
            m_isDestroyed = false;
            OnInit();
        }

        protected virtual void OnInit()
        {

        }

        /// <summary>
        /// A bubble must have a graphic. A graphic attached with no bubble means
        /// the relationship is invalid => should be returned to pool
        /// </summary>
        /// <param name="logic"></param>
        public void AttachEntity(BubbleEntity logic)
        {
            m_bubbleEntity = logic;
        }

        /// <summary>
        /// A bubble should have been returned to pool before detach
        /// </summary>
        /// <returns>Whether the graphic is detached from the bubble</returns>
        public bool DetachEntity()
        {
            // Always reports success; the link is cleared without checking the entity's state.
            m_bubbleEntity = null;
            return true;
        }

        public override int GetHashCode()
        {
            // The hash is Unity's instance ID, so each graphic object hashes on its own identity.
            return GetInstanceID();
        }

        /// <summary>
        /// Enable/disable bubble collider
        /// </summary>
        /// <param name="enable"></param>
        public void EnableCollider(bool enable)
        {
            if (m_colliderGameObject != null)
            {
                m_colliderGameObject.SetActive(enable);
            }
        }

        public virtual void SetSortOrder(int order)
        {
            if (m_spriteRender != null)
            {
                m_spriteRender.sortingOrder = order;
            }
        }

        protected virtual void ResetComponent()
        {
            OnResetRigidbody();
            OnResetMovement();
            OnResetColliderGameObject();
        }

        public void DestroyBubble()
        {
            // A second destroy with no Init in between logs and returns, so the reset and event
            // run once per lifecycle.
            if (m_isDestroyed)
            {
                Debug.LogError("Bubble has been destroyed");
                return;
            }

            m_isDestroyed = true;

            ResetComponent();
            OnBubbleDestroy();

            if (m_onDestroyEvent != null)
            {
                // The handler is cleared after the call, so subscribers fire once and do not carry
                // into the graphic's next use.
                m_onDestroyEvent(this);
                m_onDestroyEvent = null;
            }
        }

        protected virtual void OnBubbleDestroy()
        {
        }

        protected virtual void OnResetRigidbody()
        {
            // Runtime-only components are removed on every reset; Unity finishes the Destroy at
            // the end of the frame, but the field is cleared at once.
            if (m_rigidbody2D != null)
            {
                Destroy(m_rigidbody2D);
                m_rigidbody2D = null;
            }
        }

        protected virtual void OnResetMovement()
        {
            if (m_movement != null)
            {
                Destroy(m_movement);
                m_movement = null;
            }
        }

        protected virtual void OnResetColliderGameObject()
        {
            // The collider is off after every reset until EnableCollider turns it back on.
            if (m_colliderGameObject != null)
            {
                m_colliderGameObject.SetActive(false);
            }
        }

        public virtual void OnChangeColor(BubbleColor.Color newColor, bool withAnim)
        {

        }

        public virtual void OnPaint()
        {

        }

        public virtual void OnLayout()
        {

        }
    }
}
