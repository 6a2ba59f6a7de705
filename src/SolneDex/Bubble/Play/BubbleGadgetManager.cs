/*
 * Places gadget entities in two side strips of the play area on either side of the shooter turret,
 * removes them, and plays a cycling bounce sound when they are hit. An OnSetupGadageRegionEvent
 * must arrive before any spawn. UpdateRegion moves this object to the region centre, splits the
 * padded region into left and right strips beside the turret, and CreateSpawnPoint fills
 * m_spawnPositionList with sampled world points. OnSpawnGadageEvent then spawns gadgets, up to
 * six, each taking a random free point, or despawns random ones, which returns their points to the
 * free list. Gadget collisions come back through m_onCollision to PlayBounceSound.
 */
using System.Collections.Generic;
using DG.Tweening;
using Dest.Math;
using SolneDex.Bubble.Audio;
using SolneDex.Bubble.Play.Event;
using UnityEngine;
using Manager = SolneDex.Bubble.Audio.AudioManager;
using Object = UnityEngine.Object;

namespace SolneDex.Bubble.Play
{
    public class BubbleGadgetManager : MonoBehaviour
    {
        /// <summary>
        /// PlayBounceSound steps through these in order while hits come within _bounceTimeInterval
        /// of the previous hit, and wraps after the third.
        /// </summary>
        public static readonly SfxSoundType[] m_bounceTypes = new SfxSoundType[3]
        {
            SfxSoundType.Sfx_DragonFly_Bounce_1,
            SfxSoundType.Sfx_DragonFly_Bounce_2,
            SfxSoundType.Sfx_DragonFly_Bounce_3
        };
        [SerializeField]
        private float shooterWidthScale = 1f;
        [SerializeField]
        private float outerSize = 0.8f;
        [SerializeField]
        public float rightLeftPadding = 0.2f;
        private Rect m_rect;
        /// <summary>
        /// Free world-space spawn points. SpawnGadget removes one point per gadget, and
        /// DespawnRandom adds the gadget's point back.
        /// </summary>
        private List<Vector2> m_spawnPositionList;
        private List<Vector2> m_usedPositionList = new List<Vector2>();
        /// <summary>
        /// Capacity matches the cap of 6 enforced in OnSpawnGadget.
        /// </summary>
        private List<GadgetEntity> m_entityList = new List<GadgetEntity>(6);
        [SerializeField]
        private PrefabName m_gadagePrefabName;
        private BubbleFactory m_bubbleFactory;
        private BubbleShooterManager m_bubbleShooterManager;
        private GamePlayUIManager m_guiManager;
        private BubbleScoreManager m_scoreManager;
        private Rect m_regionLeft;
        private Rect m_regionRight;
        private int m_curBounceTypeIndex;
        private float m_lastBounceSoundTime;
        [SerializeField]
        private float _bounceTimeInterval = 1f;

        public int m_gadgetCount => m_entityList.Count;

        /// <summary>
        /// Builds a PoissonDiskSampler for each strip, passing outerSize, and retries with a new
        /// sampler until that strip yields at least three points. This gives six or more points,
        /// enough for the cap of six gadgets in OnSpawnGadget.
        /// </summary>
        private void CreateSpawnPoint()
        {
            PoissonDiskSampler sampler;
            List<Vector2> leftPointList;
            while (true)
            {
                sampler = new PoissonDiskSampler(Rand.Instance, m_regionLeft.min, m_regionLeft.max, outerSize, 1f);
                leftPointList = sampler.Sample();
                if (leftPointList.Count >= 3)
                {
                    break;
                }
            }

            List<Vector2> rightPointList;
            while (true)
            {
                sampler = new PoissonDiskSampler(Rand.Instance, m_regionRight.min, m_regionRight.max, outerSize, 1f);
                rightPointList = sampler.Sample();
                if (rightPointList.Count >= 3)
                {
                    break;
                }
            }

            // The left list itself becomes the free list, with the right points appended, so a
            // repeated region event discards the previous points.
            m_spawnPositionList = leftPointList;
            m_spawnPositionList.AddRange(rightPointList);
        }

        private void Start()
        {
            m_bubbleFactory = CachedMonoBehavior<BubbleFactory>.Instance;
            m_bubbleShooterManager = CachedMonoBehavior<BubbleShooterManager>.Instance;
            m_guiManager = CachedMonoBehavior<GamePlayUIManager>.Instance;
            m_scoreManager = CachedMonoBehavior<BubbleScoreManager>.Instance;
            CurrentEventManager.Subscribe<OnGameStartEvent>(OnGameStart);
            CurrentEventManager.Subscribe<OnSetupGadageRegionEvent>(UpdateRegion);
            CurrentEventManager.Subscribe<OnSpawnGadageEvent>(OnSpawnGadget);
            // Sets up the pool for the gadget prefab. DragonFlyEntity returns its instances
            // through PoolExtensions.Despawn.
            PoolExtensions.CreatePool(PoolablePrefabDB.GetPrefabByName(m_gadagePrefabName), 5, 0);
        }

        private void OnDestroy()
        {
            CurrentEventManager.Unsubscribe<OnGameStartEvent>(OnGameStart);
            CurrentEventManager.Unsubscribe<OnSetupGadageRegionEvent>(UpdateRegion);
            CurrentEventManager.Unsubscribe<OnSpawnGadageEvent>(OnSpawnGadget);
        }

        /// <summary>
        /// Worked example: a region at x -5 with width 10 and padding 0.2 becomes x -4.8 with width
        /// 9.6. A turret width of 2 at scale 1 leaves (9.6 - 2) / 2 = 3.8 per strip. The left strip
        /// then spans -4.8 to -1.0 and the right strip spans 1.0 to 4.8.
        /// </summary>
        private void UpdateRegion(OnSetupGadageRegionEvent e)
        {
            m_rect = e.region;
            // The region is taken as world space. This object keeps its own z, and
            // GetRandomPosition later reads the sign of its local x to pick an exit side.
            Vector3 localPos = transform.parent.InverseTransformPoint(m_rect.center);
            localPos.z = transform.localPosition.z;
            transform.localPosition = localPos;
            float padding = rightLeftPadding;
            m_rect.x += padding;
            m_rect.width -= padding * 2;
            m_regionLeft = m_rect;
            m_regionRight = m_rect;
            Bounds turretBounds = m_bubbleShooterManager.m_bubbleTurret.GetWorldBounds();
            float turretWidth = turretBounds.size.x * shooterWidthScale;
            float width = (m_rect.width - turretWidth) / 2;
            float leftX = m_regionLeft.min.x;
            float rightX = m_regionRight.max.x;
            float y = m_rect.center.y;
            // Width is set before centre, so the centre assignment keeps the new width. Each strip
            // then hugs one edge of the padded rect.
            m_regionLeft.width = width;
            m_regionLeft.center = new Vector2(leftX + width / 2, y);
            m_regionRight.width = width;
            m_regionRight.center = new Vector2(rightX - width / 2, y);
            CreateSpawnPoint();
        }

        /// <summary>
        /// On restart, speed 0 makes DragonFlyEntity despawn at once without flying. Each call
        /// shrinks m_entityList, so the loop ends. The bounce sound cycle restarts for every game.
        /// </summary>
        private void OnGameStart(OnGameStartEvent e)
        {
            if (e.isRestart)
            {
                while (m_gadgetCount > 0)
                {
                    DespawnRandom(0);
                }
            }

            m_curBounceTypeIndex = 0;
            m_lastBounceSoundTime = 0;
        }

        /// <summary>
        /// Logs an error and returns null when no free point remains. Otherwise it takes a random
        /// free point, parents the entity here and converts both origin and target into this
        /// object's local space for GadgetEnter.
        /// </summary>
        private GadgetEntity SpawnGadget(Vector2 fromWorldPosition)
        {
            if (m_spawnPositionList.Count == 0)
            {
                Debug.LogError("no spawn point");
                return null;
            }

            Vector3 localFrom = transform.InverseTransformPoint(fromWorldPosition);
            GadgetEntity entity = m_bubbleFactory.CreateEntity<GadgetEntity>(m_gadagePrefabName);
            entity.InitGadget(m_scoreManager);
            int randomIndex = Rand.Instance.NextInt(m_spawnPositionList.Count);
            Vector2 worldPoint = m_spawnPositionList[randomIndex];
            m_spawnPositionList.RemoveAt(randomIndex);
            m_usedPositionList.Add(worldPoint);
            Vector3 localTo = transform.InverseTransformPoint(worldPoint);
            entity.transform.SetParent(transform, false);
            // Must come after InitGadget, because DragonFlyEntity's InitGadget clears
            // m_onCollision and would drop an earlier subscription.
            entity.m_onCollision += OnGadgetCollision;
            m_entityList.Add(entity);
            entity.GadgetEnter(localFrom, localTo);
            return entity;
        }

        public void SpawnRandomFrom(Vector2 fromWorldPos, bool fromRandomPosition)
        {
            if (fromRandomPosition)
            {
                fromWorldPos = GetRandomPosition();
            }

            SpawnGadget(fromWorldPos);
        }

        /// <summary>
        /// Speed is passed through to GadgetExit, where 0 removes the gadget at once. The gadget's
        /// local spawn point is converted back to world space and freed for reuse. Its collisions
        /// stop reaching this manager.
        /// </summary>
        public void DespawnRandom(float speed = -1)
        {
            if (m_gadgetCount == 0)
            {
                return;
            }

            int index = Rand.Instance.NextInt(m_entityList.Count);
            GadgetEntity entity = m_entityList[index];
            m_entityList.RemoveAt(index);
            Vector3 worldPoint = transform.TransformPoint(entity.m_spawnLocalPosition);
            m_spawnPositionList.Add(worldPoint);
            Vector2 exitPosition = GetRandomPosition();
            exitPosition = transform.InverseTransformPoint(exitPosition);
            entity.GadgetExit(exitPosition, speed);
            entity.m_onCollision -= OnGadgetCollision;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = Color.green;
            GameUtil.DrawGizmosRect(m_regionLeft);
            GameUtil.DrawGizmosRect(m_regionRight);
        }

        /// <summary>
        /// Spawning stops at six gadgets: with 4 present and count 5, only 2 spawn. Despawn
        /// iterations beyond the current count return early in DespawnRandom.
        /// </summary>
        private void OnSpawnGadget(OnSpawnGadageEvent e)
        {
            if (e.isSpawn)
            {
                for (int i = 0; i < e.count; i++)
                {
                    if (m_gadgetCount >= 6)
                    {
                        break;
                    }

                    SpawnRandomFrom(e.fromWorldPos, e.fromRandomPos);
                }
            }
            else
            {
                for (int i = 0; i < e.count; i++)
                {
                    DespawnRandom();
                }
            }
        }

        private void OnGadgetCollision(GadgetEntity gadgetEntity)
        {
            PlayBounceSound(gadgetEntity);
        }

        /// <summary>
        /// Example with an interval of 1: hits at 10.0, 10.5, 10.8, 11.2 and 13.0 play indices 0,
        /// 1, 2, 0 (wrapped) and 0 (gap over 1 s). Each gap is measured from the previous hit, not
        /// from the first hit of the run.
        /// </summary>
        private void PlayBounceSound(GadgetEntity gadgetEntity)
        {
            float now = Time.time;
            if (now - m_lastBounceSoundTime > _bounceTimeInterval)
            {
                m_curBounceTypeIndex = 0;
            }
            else
            {
                m_curBounceTypeIndex++;
                if (m_curBounceTypeIndex >= m_bounceTypes.Length)
                {
                    m_curBounceTypeIndex = 0;
                }
            }

            SfxSoundType nextSound = m_bounceTypes[m_curBounceTypeIndex];
            m_lastBounceSoundTime = now;
            Singleton<Manager>.Instance.PlaySound(nextSound, gameObject);
        }

        /// <summary>
        /// x is ± orthographicSize × aspect, half the camera's visible width, on the side of its
        /// parent where this object sits. y is random within ±1. For example, size 5 and aspect 0.5
        /// give x = ±2.5.
        /// </summary>
        private Vector2 GetRandomPosition()
        {
            float offscreen = m_guiManager.m_gameCamera.orthographicSize * m_guiManager.m_gameCamera.aspect;
            float randomY = 1;
            float height = Rand.Instance.NextFloat(-randomY, randomY);
            Vector2 worldPosition;
            if (transform.localPosition.x < 0)
            {
                worldPosition = new Vector3(-offscreen, height);
            }
            else
            {
                worldPosition = new Vector3(offscreen, height);
            }

            return worldPosition;
        }
    }
}
