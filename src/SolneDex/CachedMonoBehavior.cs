using UnityEngine;

namespace SolneDex
{
    /// <summary>
    /// The scene's T (subclasses included), found once and kept until it is destroyed; null is
    /// never kept, so a later call finds it once it exists.
    /// </summary>
    public class CachedMonoBehavior<T> : MonoBehaviour where T : Object
    {
        private static T s_instance;

        public static T Instance
        {
            get
            {
                if (s_instance == null)
                {
                    s_instance = FindObjectOfType<T>();
                }
                return s_instance;
            }
        }
    }

    public static class ObjectExtension
    {
        public static T FindObjectOfTypeInCache<T>(this Object self) where T : Object
        {
            return CachedMonoBehavior<T>.Instance;
        }
    }
}
