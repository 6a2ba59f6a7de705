using System.Collections.Generic;
using UnityEngine;

namespace SolneDex
{
    /// <summary>
    /// One pool per prefab: Spawn hands out a parked copy (or a new one), Despawn parks it inactive
    /// again; an object that came from no pool, or one past its pool's size, is destroyed instead.
    /// </summary>
    public static class PoolExtensions
    {
        private class Pool
        {
            public readonly Stack<GameObject> m_free = new Stack<GameObject>();
            public int m_maxCount = int.MaxValue;
        }

        private static readonly Dictionary<GameObject, Pool> s_pools = new Dictionary<GameObject, Pool>();
        private static readonly Dictionary<GameObject, GameObject> s_prefabOf = new Dictionary<GameObject, GameObject>();

        private static Pool PoolOf(GameObject prefab)
        {
            Pool pool;
            if (!s_pools.TryGetValue(prefab, out pool))
            {
                s_pools[prefab] = pool = new Pool();
            }
            return pool;
        }

        /// <summary>Keeps at most maxCount parked copies and makes prewarmCount of them now.</summary>
        public static void CreatePool(this RecyclableGameObject prefab, int maxCount, int prewarmCount = 0)
        {
            Pool pool = PoolOf(prefab.gameObject);
            pool.m_maxCount = maxCount;
            while (pool.m_free.Count < prewarmCount)
            {
                var go = Object.Instantiate(prefab.gameObject);
                s_prefabOf[go] = prefab.gameObject;
                go.SetActive(false);
                pool.m_free.Push(go);
            }
        }

        public static GameObject SpawnFromPool(GameObject prefab, Transform parent, bool worldPositionStays)
        {
            Stack<GameObject> free = PoolOf(prefab).m_free;
            GameObject go = null;
            // Parked copies die with their scene; those are skipped.
            while (go == null && free.Count > 0)
            {
                go = free.Pop();
            }
            if (go == null)
            {
                go = Object.Instantiate(prefab);
                s_prefabOf[go] = prefab;
            }
            go.transform.SetParent(parent, worldPositionStays);
            go.SetActive(true);
            foreach (var entity in go.GetComponents<EntityBase>())
            {
                entity.OnSpawn();
            }
            return go;
        }

        public static T SpawnEntity<T>(this T prefab) where T : RecyclableGameObject
        {
            return SpawnFromPool(prefab.gameObject, null, false).GetComponent<T>();
        }

        public static void Despawn(GameObject go)
        {
            GameObject prefab;
            if (!s_prefabOf.TryGetValue(go, out prefab) || PoolOf(prefab).m_free.Count >= PoolOf(prefab).m_maxCount)
            {
                s_prefabOf.Remove(go);
                Object.Destroy(go);
                return;
            }
            go.SetActive(false);
            go.transform.SetParent(null, false);
            PoolOf(prefab).m_free.Push(go);
        }

        public static void Despawn(this RecyclableGameObject entity)
        {
            Despawn(entity.gameObject);
        }
    }
}
