using System.Collections;
using UnityEngine;

namespace SolneDex
{
    /// <summary>
    /// The loading screen shown while a scene is left, until the next one is ready.
    /// </summary>
    public class LoadingUIManager : Singleton<LoadingUIManager>
    {
        public bool m_isShowing { get; private set; }

        public void ShowLoading(float fadeTime)
        {
            StopAllCoroutines();
            m_isShowing = true;
        }

        public void RemoveLoadingUI(float delay)
        {
            StopAllCoroutines();
            StartCoroutine(RemoveCoroutine(delay));
        }

        /// <summary>
        /// The game scene is ready: the loading screen that covered the way in goes.
        /// </summary>
        public void StayWaitToGameScene()
        {
            RemoveLoadingUI(0f);
        }

        private IEnumerator RemoveCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);
            m_isShowing = false;
        }
    }
}
