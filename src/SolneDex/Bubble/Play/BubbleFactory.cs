/*
 * Builds bubble entities and their graphics. Awake creates the shared entity pool and an array of
 * controllers indexed by bubble type, taken from the children of BubbleControllerManager. Type
 * lookups depend on that array, so they work only after Awake. CreateDefaultPoolFromLevel prewarms
 * graphic and effect pools for the types the level contains. The create methods pair a pooled
 * entity with its type's controller.
 */
using System;
using UnityEngine;
namespace SolneDex.Bubble.Play
{
    public class BubbleFactory : MonoBehaviour
    {

        public GamePlayResource m_resource;
        /// <summary>
        /// Indexed by (int)BubbleType.Type; slots with no matching child controller stay null.
        /// </summary>
        private BubbleController[] m_bubbleControllers;

        public ObjectPool<BubbleEntity> m_regularBubblePool;
        public AttachedAnimalEntity m_attachedAnimalEntityPrefab;

        void Awake()
        {
            m_regularBubblePool = new ObjectPool<BubbleEntity>();
            if (m_resource == null)
                m_resource = this.FindObjectOfTypeInCache<GamePlayResource>();

            SetupBubbleController();
        }


        /// <summary>
        /// Reads counts from BubbleTracker and the game target at call time and prewarms only what
        /// they report. For example, a level with no Grid7AnimalBubble skips the SpineOwl pool.
        /// </summary>
        public void CreateDefaultPoolFromLevel() {
            //create default pools for prefabs. Creating pool at runtime isn't good for runtime performance
            GetBubbleControllerByBubbleType(BubbleType.Type.RegularBubble).m_bubbleGraphPrefab.CreatePool(100, 10);

            //主要根据name查找
            PoolablePrefabDB.GetPrefabByName(PrefabName.AlphaPlane).CreatePool(2, 0);

            BubbleTracker tracker = CachedMonoBehavior<BubbleTracker>.Instance;
            if (tracker.GetCount(BubbleType.Type.Award3Bubble) > 0) {
                PoolablePrefabDB.GetPrefabByName(PrefabName.VisualEffect_Award).CreatePool(2, 0);
                PoolablePrefabDB.GetPrefabByName(PrefabName.AwardEffect).CreatePool(6, 0);
            }

            if (tracker.GetCount(BubbleType.Type.Grid1AnimalBubble) > 0) {
                PoolablePrefabDB.GetPrefabByName(PrefabName.SpineMouse).CreatePool(5, 0);
            }
            if (tracker.GetCount(BubbleType.Type.Grid3AnimalBubble) > 0) {
                GetBubbleControllerByBubbleType(BubbleType.Type.Grid3AnimalBubble).m_bubbleGraphPrefab.CreatePool(5, 0);
                PoolablePrefabDB.GetPrefabByName(PrefabName.SpineRabbit).CreatePool(5, 0);
            }
            if (tracker.GetCount(BubbleType.Type.Grid7AnimalBubble) > 0) {
                GetBubbleControllerByBubbleType(BubbleType.Type.Grid7AnimalBubble).m_bubbleGraphPrefab.CreatePool(5, 0);
                PoolablePrefabDB.GetPrefabByName(PrefabName.SpineOwl).CreatePool(5, 0);
            }
            if (tracker.GetCount(BubbleType.Type.BlackHoleBubble) > 0) {
                GetBubbleControllerByBubbleType(BubbleType.Type.BlackHoleBubble).m_bubbleGraphPrefab.CreatePool(5, 0);
            }

            // The attached-animal pool is created only when the level's target is SaveAnimal.
            if (this.FindObjectOfTypeInCache<BaseGameTarget>().m_type == TargetType.SaveAnimal) {
                m_attachedAnimalEntityPrefab.CreatePool(5,5);
            }
        }

        public BubbleGraphic CreateBubbleGraphic(BubbleEntity entity) {
            return entity.m_bubbleCtrl.m_bubbleGraphPrefab.SpawnEntity<BubbleGraphic>();
        }

        //重构后原方法
         public BubbleEntity CreateBubbleEntity(BubbleType.Type bubbleType, BubbleColor.Color color, BubbleAttrFlagType flagType)
        {
            // A type with no registered controller logs an error and returns null, so callers must
            // handle null.
            BubbleController controller = GetBubbleControllerByBubbleType(bubbleType);
            if(controller == null)
            {
                Debug.LogErrorFormat("Cannot get bubble controller for bubbleType {0}", bubbleType);
                return null;
            }
            // Every bubble type takes its entity from this one pool, then passes it to the type's
            // controller along with the color and flags.
            BubbleEntity bubble = m_regularBubblePool.Get() ;
            return  controller.CreateBubbleEntity(bubble, color , flagType);
        }

        //重构后新增方法
        public BubbleEntity CreateBubbleAmmo(BubbleType.Type bubbleType, BubbleColor.Color color, BubbleAttrFlagType flagType) {
            BubbleEntity bubble = CreateBubbleEntity(bubbleType, color, flagType);
            // Unlike CreateBubbleEntity, ammo has its UI created right away.
            bubble.CreateBubbleUI();
            return bubble;
        }

        //创建游戏内任意entity
        internal EntityBase CreateEntity(PrefabName entityType)
        {
            return CreateEntity<EntityBase>(entityType);
        }
        internal T CreateEntity<T>(PrefabName entityType)where T : EntityBase
        {
            var prefab = PoolablePrefabDB.GetPrefabByName(entityType);
            if(prefab == null)
            {
                Debug.LogError("Cannot get prefab for " + entityType);
                return null;
            }
            // Spawns the object as EntityBase, then fetches T with GetComponent, which returns
            // null if the spawned object has no T component.
            EntityBase entity = prefab.SpawnEntity<EntityBase>();
            return entity.GetComponent<T>();
        }

        public BubbleController GetBubbleControllerByBubbleType(BubbleType.Type type) {
            return m_bubbleControllers[(int)type];
        }
        private void SetupBubbleController() {
            // The array has a fixed 105 slots, so every bubble type's integer value must be below
            // 105; a larger value throws IndexOutOfRangeException.
            m_bubbleControllers = new BubbleController[105];
            var controllers = CachedMonoBehavior<BubbleControllerManager>.Instance.GetComponentsInChildren<BubbleController>();
            foreach (var ctrl in controllers) {
                // If two child controllers share a type, the one found later overwrites the
                // earlier.
                m_bubbleControllers[(int)ctrl.m_bubbleType] = ctrl;
            }
        }
    }
}
