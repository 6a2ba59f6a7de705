using SolneDex.Bubble.Level;
using UnityEngine;

namespace SolneDex.Bubble.LevelSceneNS.Map
{
    /// <summary>One level on the map: its name, the record it shows, and its art.</summary>
    public class MapLevelItem : MonoBehaviour
    {
        public Transform m_cacheTr;
        public int m_levelName;
        public LevelItemInfo m_levelItemInfo;
        [SerializeField]
        private UIMapLevelItem m_ui;

        void Awake()
        {
            m_cacheTr = transform;
        }

        /// <summary>Reads the level's record again and restyles the icon from it.</summary>
        public void UpdateUI()
        {
            m_levelItemInfo = Singleton<LevelManager>.Instance.GetlevelInfo(m_levelName);
            LevelItemIconHelper.SetupUI(m_ui);
        }
    }
}
