/*
 * Applies a timed radial push to the anchors of bubbles attached to the grid. ApplyForce enables
 * the component, so FixedUpdate runs each physics step, finds colliders within _radius on the
 * attached bubble layers plus layer 9, and adds to each bubble's anchor a force along the
 * centre-to-bubble direction that falls off with squared distance. When the time is up the timer
 * despawns the entity, raises m_onForceFinish and clears the collider buffer.
 */
using ObviLia;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Play
{
    public class PointForceEntity : EntityBase
    {
        [SerializeField] private float _radius;

        private Collider2D[] _bufferCollider;

        [SerializeField] private float _forceMagnitude;
        
        private Transform cachedTransform;
        
        private LayerMask m_mask;

        /// <summary>
        /// Highest hit count since spawn, so the timer clears only the buffer slots that were
        /// written.
        /// </summary>
        private int _maxBufferUsed = 0;

        private bool _hasAngleClamp = false;
        private Vector2 _angleClampNormal;
        private float _angleClampDotMin, _angleClampDotMax;

        public event Action m_onForceFinish;

        protected override void Awake()
        {
            base.Awake();
            if (_bufferCollider == null)
            {
                // OverlapCircleNonAlloc fills at most these 60 slots, so colliders beyond that in
                // one step get no push.
                _bufferCollider = new Collider2D[60];
            }
            cachedTransform = transform;
        }

        public override void OnSpawn()
        {
            base.OnSpawn();
            // Starts disabled so no force is applied before ApplyForce; the clamp and buffer
            // tracking are reset so settings from an earlier spawn do not carry over.
            enabled = false;
            _hasAngleClamp = false;
            _maxBufferUsed = 0;
            m_mask = BubbleLayer.GetAttachedLayerMask() | 1 << 9;
        }

        public void SetRadius(float r)
        {
            _radius = r;
        }

        /// <summary>
        /// min and max bound the dot product with normal, not angles; e.g. with a unit normal, 0.5
        /// to 1 keeps bubbles within 60 degrees of it.
        /// </summary>
        public void SetAngleClamp(Vector2 normal, float min, float max)
        {
            _angleClampNormal = normal;
            _angleClampDotMin = min;
            _angleClampDotMax = max;
            _hasAngleClamp = true;
        }

        public void ApplyForce(float fm, float time)
        {
            _forceMagnitude = fm;
            enabled = true;
            StopCoroutine(_Timer(time));
            StartCoroutine(_Timer(time));
        }

        private IEnumerator _Timer(float delay)
        {
            yield return new WaitForSeconds(delay);
            this.Despawn();
            if (m_onForceFinish != null)
            {
                m_onForceFinish();
            }
            Array.Clear(this._bufferCollider, 0, this._maxBufferUsed);
            yield break;
        }

        private void ApplyForceToCollider(Collider2D[] colliders, int count)
        {
            var center = (Vector2) cachedTransform.position;
            for (int i = 0; i < count; ++i)
            {
                var collider = colliders[i];
                if (!BubbleLayer.IsAttachedLayer(collider.gameObject.layer) && collider.gameObject.layer != 9) {
                    continue;
                }
                var bg = collider.GetComponentInParent<BubbleGraphic>();
                if (bg == null) {
                    continue;
                }
                
                // 未固定的泡泡 不给力
                if (bg.m_bubbleEntity.m_gridSpaceUI == null)
                {
                    continue;
                }
                
                var bPos = (Vector2) bg.m_cachedTr.position;
                var centerToBubble = (bPos - center).normalized;
                var dotV = 1.0f;
                if (_hasAngleClamp)
                {
                    dotV = Vector2.Dot(centerToBubble, _angleClampNormal);
                    // 只处理角度范围内的力
                    if (dotV < _angleClampDotMin || dotV > _angleClampDotMax)
                    {
                        continue;
                    }
                }


                // 距离
                var length = Vector2.Distance(bPos, center);
                var length2 = length * length;
                // The squared distance is kept at 1 or more so a bubble at or near the centre does
                // not get an unbounded force; e.g. with magnitude 8, distance 2 gives 8/4 = 2, and
                // distance 0.5 gives 8/1 = 8 rather than 32.
                length2 = Mathf.Clamp(length2, 1, float.MaxValue);

                // With a clamp the force is also scaled by the dot value, so bubbles further off
                // the normal are pushed less; without a clamp dotV stays 1.
                var force = (centerToBubble) * _forceMagnitude / (length2) * dotV;
                bg.m_bubbleEntity.m_gridSpaceUI.m_bubbleAnchor.m_force += force;
            }
        }

        private void FixedUpdate()
        {
            var hittedCount = Physics2D.OverlapCircleNonAlloc(cachedTransform.position, _radius, _bufferCollider,
                m_mask);
            if (hittedCount != 0)
            {
                this._maxBufferUsed = Mathf.Max(this._maxBufferUsed, hittedCount);
                ApplyForceToCollider(_bufferCollider, hittedCount);
            }
        }
    }
}
