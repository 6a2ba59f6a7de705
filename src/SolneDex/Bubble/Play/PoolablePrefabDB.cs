using UnityEngine;

namespace SolneDex.Bubble.Play
{
    /// <summary>The pooled prefabs, found by name under Resources/PrefabRoot/.</summary>
    public static class PoolablePrefabDB
    {
        public static EntityBase GetPrefabByName(PrefabName name)
        {
            var prefab = Resources.Load<GameObject>("PrefabRoot/" + name);
            return prefab == null ? null : prefab.GetComponent<EntityBase>();
        }
    }
}
