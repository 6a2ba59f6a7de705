using System.Collections;
using UnityEngine;

namespace SolneDex
{
    /// <summary>Turns m_targetGameObject on or off after a delay; a later call replaces a waiting one.</summary>
    public class GameObjectEnabler : MonoBehaviour
    {
        public GameObject m_targetGameObject;

        public void EnableWithDelay(float delay)
        {
            StopAllCoroutines();
            StartCoroutine(SetActiveCoroutine(true, delay));
        }

        public void DisableWithDelay(float delay)
        {
            StopAllCoroutines();
            StartCoroutine(SetActiveCoroutine(false, delay));
        }

        private IEnumerator SetActiveCoroutine(bool active, float delay)
        {
            yield return new WaitForSeconds(delay);
            m_targetGameObject.SetActive(active);
        }
    }
}
