/*
 * Copies a target's world position onto this object every frame. With m_ignoreZ set, only x and y
 * follow; for example, a target at (3, 4, 9) with own z of 1 gives (3, 4, 1).
 */
using UnityEngine;

namespace SolneDex
{
    public class SyncPosition : MonoBehaviour
    {
        public bool m_ignoreZ;

        public Transform m_targetTransform;

        private Transform m_transform;

        // Use this for initialization
        private void Start()
        {
            // Start runs before the first Update, so the cached transform is ready when Update
            // reads it.
            m_transform = this.transform;
        }

        // Update is called once per frame
        private void Update()
        {
            Vector3 targetValue = m_targetTransform.position;
            Vector3 selfValue = m_transform.position;
            if (m_ignoreZ)
            {
                selfValue.x = targetValue.x;
                selfValue.y = targetValue.y;
            }
            else
            {
                selfValue = targetValue;
            }
            m_transform.position = selfValue;
        }
    }
}
