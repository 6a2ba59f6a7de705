/*
 * Arranges a row of BubbleCollector buckets along the bottom of the play area and turns collected
 * bubbles into score. OnCollect adds points through BubbleScoreManager and shows a floating
 * BucketScoreEntity above the bucket. That popup is reused while it has not started fading, so
 * quick successive catches add up in one number. A shared score indicator object slides in on each
 * catch or on entering super mode, and hides again once a countdown of at least one second per
 * trigger, capped by m_scoreIndicatorMaxTimeout, runs out. Start caches the scene services, the
 * child collectors and the super-mode subscription that OnDestroy removes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

namespace SolneDex.Bubble.Play
{
    public class BucketCollectorManager : BaseBubbleCollectorManager
    {
        protected BubbleCollector[] m_collectors;

        protected GamePlayUIManager m_guiManager;
        protected ComboTracker m_comboTracker;
        protected BubbleScoreManager m_scoreManager;
        protected BubbleFactory m_bubbleFactory;

        [SerializeField]
        private GameObject m_scoreIndicatorGO;
        /// <summary>
        /// Upper bound in seconds for the indicator countdown when ShowScoreIndicator clamps.
        /// </summary>
        public int m_scoreIndicatorMaxTimeout;

        /// <summary>
        /// Seconds left before the indicator hides; m_isTiming is true while the Timer coroutine is
        /// counting it down.
        /// </summary>
        float m_delay;
        bool m_isTiming;

        /// <summary>
        /// Extra vertical gap added above the play area's y when LayoutCollector positions the row.
        /// </summary>
        [SerializeField]
        float _heightOffset = 0.8f;

#region MonoBehavior
        protected void Start()
        {
            m_guiManager = this.FindObjectOfTypeInCache<GamePlayUIManager>();
            m_comboTracker = this.FindObjectOfTypeInCache<ComboTracker>();
            m_scoreManager = this.FindObjectOfTypeInCache<BubbleScoreManager>();
            m_bubbleFactory = this.FindObjectOfTypeInCache<BubbleFactory>();
            m_delay = 0f;
            GameEvent.m_onSuperModeEvent += OnSuperModeChanged;
            // The collectors are cached once here; OnSuperModeChanged relies on this array, so it
            // holds only buckets present at Start.
            m_collectors = GetComponentsInChildren<BubbleCollector>();
        }

        protected virtual void OnDestroy()
        {
            GameEvent.m_onSuperModeEvent -= OnSuperModeChanged;
        }
#endregion

#region Layout Related
        public Bounds GetBoundsWorld()
        {
            // Applies this transform's position, rotation and scale to the local union of bucket
            // bounds, giving the row's extent in world space.
            var bounds = GetAllCollectorSize();

            bounds.center = this.transform.TransformPoint(bounds.center);
            bounds.size = this.transform.TransformVector(bounds.size);
            return bounds;
        }

        public Bounds GetCollectorBounds(BubbleCollector bucket)
        {
            // Reads the sprite bounds of the child named "bucket", in that sprite's own local
            // space; a collector without that child or renderer throws here.
            return bucket.transform.Find("bucket").GetComponent<SpriteRenderer>().sprite.bounds;
        }

        // Caculate all collectors.
        private Bounds GetAllCollectorSize()
        {
            // A default Bounds has zero size at the origin. The first bucket replaces it rather
            // than being encapsulated, so the origin is not pulled into the union.
            var result = new Bounds();
            var collectors = GetComponentsInChildren<BubbleCollector>();
            foreach (var collector in collectors)
            {
                var collectorBounds = GetCollectorBounds(collector);
                // Shifts each bucket's sprite bounds by its local position so all bounds share
                // this manager's local space.
                collectorBounds.center = collectorBounds.center + collector.transform.localPosition;

                if (result.size == Vector3.zero)
                {
                    result = collectorBounds;
                }
                else
                {
                    result.Encapsulate(collectorBounds);
                }
            }

            return result;
        }

        /// <summary>
        /// Scales the whole row so its width matches the play frame and sets its bottom edge at the
        /// frame's y plus _heightOffset. Example: a frame width of 10 and a bucket row 5 wide give
        /// scale 2; a row 1 high then gets local y = frame.y + 1 * 2 / 2 + 0.8 = frame.y + 1.8. The
        /// local z is kept.
        /// </summary>
        public override void LayoutCollector()
        {
            transform.localScale = Vector3.one;

            var bounds = GetAllCollectorSize();
            var zOfLocalPosition = transform.localPosition.z;

            var playAreaRect = m_guiManager.m_gameFrame;
            var y = playAreaRect.y;
            var this_scale = playAreaRect.width / bounds.size.x;

            transform.localPosition = new Vector3(0f, y + bounds.size.y * this_scale / 2f + _heightOffset, zOfLocalPosition);
            transform.localScale = new Vector3(this_scale, this_scale, 1f);
        }
#endregion

#region InGame Events

        /// <summary>
        /// Does nothing when super mode continues. On entering or leaving it refreshes every bucket
        /// label using the combo tracker's current state, not the arguments, and shows the
        /// indicator for one second only on entering.
        /// </summary>
        void OnSuperModeChanged(bool isSuperMode, bool lastIsSuperMode, int count)
        {
            if (isSuperMode && lastIsSuperMode)
            {
                return;
            }
            foreach (var collector in m_collectors)
            {
                collector.IndicatorScore.text = GetCollectorScore(collector).ToString();
            }
            if (isSuperMode)
            {
                ShowScoreIndicator(1f);
            }
        }

#region Collector Score Indicator
        /// <summary>
        /// Counts m_delay down by each frame's delta time, so further ShowScoreIndicator calls
        /// during the countdown lengthen it. At zero it clears the state and hides the indicator.
        /// </summary>
        IEnumerator Timer()
        {
            m_isTiming = true;
            while (m_delay > 0f)
            {
                m_delay -= Time.deltaTime;
                yield return null;
            }
            m_delay = 0f;
            m_isTiming = false;
            OnTimeOut();
        }

        /// <summary>
        /// Adds time to the countdown. With clamping, 0.4 seconds left plus 1 gives 1.4, or 1 when
        /// m_scoreIndicatorMaxTimeout is 1.
        /// </summary>
        public void ShowScoreIndicator(float time, bool clamp=true)
        {
            m_delay += time;
            if (clamp)
            {
                m_delay = Mathf.Clamp(m_delay, 0f, m_scoreIndicatorMaxTimeout);
            }
            // While the timer runs, only the timer is extended, so a second coroutine is never
            // started; once it has run out, the indicator is shown again over its hide tween.
            if (m_isTiming)
            {
                return;
            }
            m_scoreIndicatorGO.SetActive(true);
            // Kills any running slide, including a hide tween whose completion would deactivate
            // the object, then moves the indicator to local (0, 0, -3.5) at a speed of 6 units per
            // second, since SetSpeedBased makes that argument a speed.
            m_scoreIndicatorGO.transform.DOKill(false);
            m_scoreIndicatorGO.transform.DOLocalMove(new Vector3(0f, 0f, -3.5f), 6f)
                                       .SetSpeedBased();
            StartCoroutine(Timer());
        }

        void OnTimeOut()
        {
            HideScoreIndicator();
        }

        public void HideScoreIndicator()
        {
            // An indicator that is already inactive is left as is, so no hide tween is started.
            if (!m_scoreIndicatorGO.activeSelf)
            {
                return;
            }
            m_scoreIndicatorGO.transform.DOKill(false);
            // Slides the indicator down to local (0, -1, 0) at 3 units per second and deactivates
            // it only when that tween completes.
            m_scoreIndicatorGO.transform.DOLocalMove(new Vector3(0f, -1f, 0f), 3f)
                                       .SetSpeedBased()
                                       .OnComplete(() =>
                                       {
                                           m_scoreIndicatorGO.SetActive(false);
                                       }
                                       );
        }
#endregion

        //Show the score indicator when entering super mode
        //Hide if 1 second has passed after last bubble is fallen into the collector.
        int GetCollectorScore(BubbleCollector collector)
        {
            if (m_comboTracker.m_isSuperMode)
            {
                // Super mode doubles the bucket's value, for example 50 becomes 100.
                return collector.m_baseScore * 2;
            }
            return collector.m_baseScore;
        }

        protected virtual void ShowScore(BubbleCollector collector)
        {
            var score_point = GetCollectorScore(collector);
            // A popup still on screen and not yet fading absorbs the new points and replays its
            // animation; otherwise a new popup is created.
            if (collector.m_scoreEntity != null && !collector.m_scoreEntity.IsInFadeOut())
            {
                collector.m_scoreEntity.Score += score_point;
                collector.m_scoreEntity.PlayAnim();
                m_scoreManager.AddScore(score_point);
            }
            else
            {
                var bucketScore = m_bubbleFactory.CreateEntity<BucketScoreEntity>(PrefabName.BucketScore);
                collector.m_scoreEntity = bucketScore;
                // The despawn callback clears the bucket's reference so the next catch creates a
                // new popup instead of touching a despawned one.
                bucketScore.m_onScoreDespawnEvent += () =>
                {
                    collector.m_scoreEntity = null;
                };
                var points_SpawnPoint = collector.m_scoreSpawnPoint.transform.position;
                bucketScore.transform.SetParent(collector.m_scoreSpawnPoint.transform, false);
                bucketScore.Score = score_point;
                // The score manager receives the same points in both branches; only the popup
                // handling differs.
                m_scoreManager.AddScore(score_point);
                // The popup sits one unit nearer the camera on z than the spawn point, in front of
                // the bucket.
                bucketScore.transform.position = new Vector3(points_SpawnPoint.x, points_SpawnPoint.y, points_SpawnPoint.z - 1f);
                bucketScore.PlayAnim();
            }
        }

        /// <summary>
        /// Scores and shows the popup before calling collectable.OnCollected, then starts or
        /// extends the indicator countdown by one second.
        /// </summary>
        public override void OnCollect(BubbleCollector collector, ICollectable collectable)
        {
            base.OnCollect( collector, collectable);
            ShowScore(collector);
            collectable.OnCollected();
            ShowScoreIndicator(1f);
        }
#endregion
    }
}
