using System.Collections.Generic;

namespace SolneDex
{
    /// <summary>Lists to borrow and give back; a list comes back empty.</summary>
    public static class ListPool<T>
    {
        private static readonly ObjectPool<List<T>> s_pool = new ObjectPool<List<T>>();

        public static List<T> Get()
        {
            return s_pool.Get();
        }

        public static void Release(List<T> list)
        {
            list.Clear();
            s_pool.Release(list);
        }
    }
}
