using System.Collections;
using SolneDex.Bubble.Level;
using SolneDex.UI;
using UnityEngine;

namespace SolneDex.Bubble.LevelSceneNS
{
    /// <summary>
    /// The level map scene: takes the settings the last scene handed on, sets up and shows the
    /// map, and starts the level the player picks.
    /// </summary>
    public class LevelGame : MonoBehaviour
    {
        public LevelSceneSettings m_sceneSetting { get; private set; }
        private LevelSceneUIManager m_uiManager;

        void Awake()
        {
            m_sceneSetting = SceneManager.Instance.m_sceneSettings as LevelSceneSettings;
            m_uiManager = this.FindObjectOfTypeInCache<LevelSceneUIManager>();
        }

        IEnumerator Start()
        {
            yield return StartCoroutine(m_uiManager.LoadBackground());
            yield return StartCoroutine(m_uiManager.SetupCoroutine());
            yield return StartCoroutine(m_uiManager.ShowUICoroutine());
        }

        /// <summary>Loads the level's definition into the settings and the play scene with them; a level that does not load is not played.</summary>
        public void OnPlayerWantPlayLevelWithSettings(GamPlaySettings settings)
        {
            SceneManager sceneManager = SceneManager.Instance;
            if (sceneManager.IsInSceneTransition)
            {
                return;
            }
            settings.m_levelDefinition = Singleton<LevelManager>.Instance.LoadLevel(settings.m_levelName);
            if (settings.m_levelDefinition == null)
            {
                return;
            }
            m_uiManager.CloseUI();
            Singleton<LoadingUIManager>.Instance.ShowLoading(0.25f);
            sceneManager.LoadScene(SceneInfo.Type.GamePlay, settings, 0.25f);
        }

        // The map's UI root went under the kept UI root, so it is taken away with the scene.
        void OnDestroy()
        {
            m_uiManager.OnLevelSceneQuit();
        }
    }
}
