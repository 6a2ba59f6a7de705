/*
 * In Start it makes one item for each level from 1 to LevelManager's last level under the
 * MapContent, places it, wires its button to OnLevelItemClick with that level's number, and sizes
 * the map to fit them. m_levelItems is indexed by level number minus one, which GetMapLevelItem
 * and UpdateUIForLevel depend on, so they work only after Start has filled it. A click passes
 * LevelManager's unlock check before m_onLevelItemClickEvent is raised.
 */
using System;
using System.Collections.Generic;
using SolneDex.Bubble.Level;
using UnityEngine;
using UnityEngine.UI;

namespace SolneDex.Bubble.LevelSceneNS.Map
{
    /// <summary>
    /// Puts every level on the map, a level a step up and the path swinging left and right, and
    /// reports a click on an unlocked level.
    /// </summary>
    public class MapEpisodeManager : MonoBehaviour
    {
        [SerializeField]
        private MapLevelItem m_levelItemPrefab;
        [SerializeField]
        private float m_levelSpacing = 1.5f;
        [SerializeField]
        private float m_pathWidth = 1.5f;
        private readonly List<MapLevelItem> m_levelItems = new List<MapLevelItem>();

        public event Action<int> m_onLevelItemClickEvent;

        void Start()
        {
            MapContent content = this.FindObjectOfTypeInCache<MapContent>();
            int lastLevelName = Singleton<LevelManager>.Instance.GetLastLevelName();
            for (int levelName = 1; levelName <= lastLevelName; levelName++)
            {
                MapLevelItem item = Instantiate(m_levelItemPrefab, content.m_cacheTr);
                item.name = "Level " + levelName;
                item.m_levelName = levelName;
                // Odd levels go to the left and even levels to the right, and each level sits one
                // spacing higher: with the defaults, level 3 is at (-1.5, 4.5) and level 4 at
                // (1.5, 6).
                item.m_cacheTr.localPosition = new Vector3(levelName % 2 == 0 ? m_pathWidth : -m_pathWidth, levelName * m_levelSpacing, 0f);
                // The copy gives each listener its own number, because a lambda capturing the loop
                // variable would see its final value, lastLevelName + 1.
                int clicked = levelName;
                item.GetComponent<Button>().onClick.AddListener(() => OnLevelItemClick(clicked));
                m_levelItems.Add(item);
            }
            // The height leaves one spacing above the top level: 10 levels at 1.5 give (10 + 1) *
            // 1.5 = 16.5.
            content.m_mapHeight = (lastLevelName + 1) * m_levelSpacing;
        }

        public MapLevelItem GetMapLevelItem(int levelName)
        {
            // Level names start at 1, so 0 or a name past the last level throws
            // ArgumentOutOfRangeException.
            return m_levelItems[levelName - 1];
        }

        public void CreateUIForAllLevel()
        {
            foreach (MapLevelItem item in m_levelItems)
            {
                item.UpdateUI();
            }
        }

        public void UpdateUIForLevel(int levelName)
        {
            GetMapLevelItem(levelName).UpdateUI();
        }

        /// <summary>A locked level does nothing.</summary>
        public void OnLevelItemClick(int levelName)
        {
            if (Singleton<LevelManager>.Instance.GetLevelStatus(levelName).m_isUnlocked && m_onLevelItemClickEvent != null)
            {
                m_onLevelItemClickEvent(levelName);
            }
        }
    }
}
