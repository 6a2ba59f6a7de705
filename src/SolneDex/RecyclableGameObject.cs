using UnityEngine;

namespace SolneDex
{
    /// <summary>An object that PoolExtensions hands out and takes back instead of making and destroying it.</summary>
    public class RecyclableGameObject : MonoBehaviour
    {
        public Transform m_cachedTr { get; private set; }

        protected virtual void Awake()
        {
            m_cachedTr = transform;
        }
    }
}
