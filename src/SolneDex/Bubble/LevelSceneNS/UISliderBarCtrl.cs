using SolneDex.Bubble.Level;
using SolneDex.Bubble.LevelSceneNS.Map;
using SolneDex.UI;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.LevelSceneNS
{
    /// <summary>
    /// The panel that slides over the map with the paged level list of the episode the player has
    /// reached; a level clicked there is played as one clicked on the map.
    /// </summary>
    public class UISliderBarCtrl : MonoBehaviour
    {
        [SerializeField]
        private Button m_buttonOpen;
        [SerializeField]
        private LevelItemViewCtrl m_levelItemViewCtrl;
        private bool m_isListReady;

        public PanelState m_state
        {
            get { return m_levelItemViewCtrl.m_panelState; }
        }

        void Start()
        {
            m_buttonOpen.onClick.AddListener(() => OpenSlider(true));
        }

        public void OpenSlider(bool withAnim)
        {
            // The list is set up at its first opening, once its own Start has run.
            if (!m_isListReady)
            {
                m_isListReady = true;
                m_levelItemViewCtrl.Init();
                m_levelItemViewCtrl.m_onButtonBackClickEvent += () => CloseSlider(false);
                m_levelItemViewCtrl.m_onLevelItemClickEvent += this.FindObjectOfTypeInCache<MapEpisodeManager>().OnLevelItemClick;
            }
            LevelManager lm = Singleton<LevelManager>.Instance;
            int episodeName = lm.GetlevelInfo(lm.m_lastUnlockLevelName).m_definition.m_episodeName;
            m_levelItemViewCtrl.ShowUI(episodeName, lm.m_lastUnlockLevelName, withAnim);
        }

        /// <summary>The list hides at once either way.</summary>
        public void CloseSlider(bool instant)
        {
            m_levelItemViewCtrl.HideUI();
        }
    }
}
