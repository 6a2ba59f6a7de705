/*
 * Acts as one scoring bin for falling bubbles. When an object on layer 9 with an ICollectable in
 * its parents enters the trigger, it spawns a particle burst at the score spawn point, hands the
 * collectable to the BaseBubbleCollectorManager found on itself or a parent, and plays a plop
 * sound. Physical collisions play a bounce sound instead. Each sound plays at most once per frame,
 * so many bubbles arriving together do not stack audio. The manager reads m_baseScore,
 * m_scoreSpawnPoint, IndicatorScore and m_scoreEntity to show and merge score popups.
 */
using UnityEngine;
using TMPro;

namespace SolneDex.Bubble.Play
{
    using Audio;
    public class BubbleCollector : MonoBehaviour
    {
        [SerializeField]
        private GameObject _scoreSpawnPoint;

        [SerializeField]
        private int _baseScore;

        /// <summary>
        /// when play bubbles in this collection, and hit the dock,
        /// what kind of sound this collection can play
        /// </summary>
        [SerializeField]
        private SfxSoundType _bounceSoundType;

        /// <summary>
        /// Try to play plop sound when touching bottom.
        /// </summary>
        [SerializeField]
        private SfxSoundType _plopSoundType;

        /// <summary>
        /// Multiplier applied to _baseScore by m_baseScore, also used to pick the collection
        /// particle size; zero makes this collector worth zero points.
        /// </summary>
        [SerializeField]
        int _multiply;

        /// <summary>
        /// Frame numbers of the last plop and bounce sounds; comparing them with Time.frameCount
        /// keeps each sound to one play per frame.
        /// </summary>
        int m_lastPlayPlopFrameCount;
        int m_lastPlayBounceFrameCount;

#region Cached InGame Reference
        public BaseBubbleCollectorManager m_collectorManager { get; private set; }

        public GameObject m_scoreSpawnPoint
        {
            get
            {
                return _scoreSpawnPoint;
            }
        }

        /// <summary>
        /// Example: _baseScore 10 with _multiply 5 gives 50, which BucketCollectorManager doubles
        /// to 100 in super mode.
        /// </summary>
        public int m_baseScore
        {
            get
            {
                return _baseScore * _multiply;
            }
        }

        [SerializeField]
        private TextMeshPro _indicatorScore;
#endregion

#region Runtime Reference

        // A collection has a score entity,
        // those bubble fall into same collection during the fade out of score,
        // will upgrade the score, not spawning new one.
        public BucketScoreEntity m_scoreEntity { get; set; }
#endregion

#region MonoBehavior
        /// <summary>
        /// The manager is found in Awake so it is ready before any trigger event; OnTriggerEnter2D
        /// calls it without a null check, so a collector needs a BaseBubbleCollectorManager on
        /// itself or a parent.
        /// </summary>
        void Awake()
        {
            m_collectorManager = GetComponentInParent<BaseBubbleCollectorManager>();
        }

        private void Start()
        {
            m_lastPlayPlopFrameCount = 0;
            m_lastPlayBounceFrameCount = 0;
        }

        /// <summary>
        /// Creates a bucket collection particle entity 0.3 units above the score spawn point and
        /// despawns it after one second. The first particle system gets start size 1.8 when
        /// _multiply is 1 or 5 and 1.5 for any other value.
        /// </summary>
        void ShowCollectionEffect()
        {
            var effects = CachedMonoBehavior<BubbleFactory>.Instance.CreateEntity<ParticleEntity>(PrefabName.Particle_Bucket_Collection);
            effects.transform.SetParent(_scoreSpawnPoint.transform, false);
            effects.transform.localPosition = new Vector3(0f, 0.3f, 0f);
            effects.DespawnWithDelay(1f);
            var particleSystem = effects.m_particles[0];
            if (_multiply == 1)
            {
                particleSystem.startSize = 1.8f;
            }
            else if (_multiply == 5)
            {
                particleSystem.startSize = 1.8f;
            }
            else
            {
                particleSystem.startSize = 1.5f;
            }
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            // Only colliders on layer 9 are handled; every other collider is ignored.
            if (other.gameObject.layer != 9)
            {
                return;
            }
            var collectable = other.GetComponentInParent<ICollectable>();
            if (collectable == null)
            {
                Debug.LogError("Collision with hang layer, but it has no EntityBase");
                return;
            }

            // The effect and the hand-off to the manager run for every bubble, while the plop
            // sound below is limited to one per frame.
            ShowCollectionEffect();
            m_collectorManager.OnCollect(this, collectable);
            if (m_lastPlayPlopFrameCount != Time.frameCount)
            {
                m_lastPlayPlopFrameCount = Time.frameCount;
                Singleton<AudioManager>.Instance.PlaySound(_plopSoundType, gameObject);
            }

        }

        void OnCollisionEnter2D(Collision2D coll)
        {
            if (m_lastPlayBounceFrameCount != Time.frameCount)
            {
                m_lastPlayBounceFrameCount = Time.frameCount;
                Singleton<AudioManager>.Instance.PlaySound(_bounceSoundType, gameObject);
            }

        }
#endregion

        public TextMeshPro IndicatorScore { get { return _indicatorScore; } }
    }
}
