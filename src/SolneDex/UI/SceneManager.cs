using System.Collections;
using UnityEngine;

namespace SolneDex.UI
{
    /// <summary>
    /// Moves between the game's scenes and hands the next scene its settings.
    /// </summary>
    public class SceneManager : Singleton<SceneManager>
    {
        public bool IsInSceneTransition { get; private set; }

        /// <summary>
        /// The settings the last LoadScene handed on; the scene that starts reads them.
        /// </summary>
        public SceneSettings m_sceneSettings { get; private set; }

        public void LoadScene(SceneInfo.Type type, SceneSettings settings, float delay)
        {
            if (IsInSceneTransition)
            {
                return;
            }
            IsInSceneTransition = true;
            m_sceneSettings = settings;
            StartCoroutine(LoadSceneCoroutine(type, delay));
        }

        private IEnumerator LoadSceneCoroutine(SceneInfo.Type type, float delay)
        {
            yield return new WaitForSeconds(delay);
            UnityEngine.SceneManagement.SceneManager.LoadScene(type.ToString());
            // The scene is swapped at the end of this frame.
            yield return null;
            IsInSceneTransition = false;
        }
    }
}
