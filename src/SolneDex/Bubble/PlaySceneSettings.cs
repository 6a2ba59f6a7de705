/*
 * Holds the play scene's settings: the level number and definition, the pre-game boosters, and a
 * map from bubble colour enum to display colour. UpdateFromSceneSettings copies level data from
 * incoming settings and replaces the booster list only when the incoming list is non-empty;
 * otherwise it keeps the current list.
 */
using ObviLia.Network.API.ILProtocol;
using SolneDex.Bubble.Data;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SolneDex.Bubble
{
    [Serializable]
    public class BubbleColorMap
    {
        public BubbleColor.Color bubbleColor;
        public Color realColor;
    }

    public class PlaySceneSettings : CachedMonoBehavior<PlaySceneSettings>
    {
        [SerializeField] List<BackgroundDefinition> BackgroundList;

        //Used by Level Main Scene ONLY,for decide whether it should loading now.
        public bool m_isFromLevelScene = false;

        [NonSerialized] public int m_levelName;
        [NonSerialized] public LevelItemFullDefinition levelDefinition;

        /// <summary>
        /// 前置道具
        /// </summary>
        public List<SaleItemInfo.Item> m_preGameBoosterList = new List<SaleItemInfo.Item>();

        [SerializeField] List<BubbleColorMap> bubbleColorMap = null;

        private void Awake()
        {
        }

        public bool HasPreGameBooster(GameItem.Type type)
        {
            return m_preGameBoosterList.FirstOrDefault(t => t.m_name == type) != null;
        }

        public void RemovePreGameBooster(GameItem.Type type)
        {
            // Removes every entry of that type, not just the first.
            m_preGameBoosterList.RemoveAll((e) => (e.m_name == type));
        }

        public void UpdateFromSceneSettings(GamPlaySettings settings)
        {
            if (settings != null)
            {
                // Only the level map hands the play scene its settings.
                m_isFromLevelScene = true;
                m_levelName = settings.m_levelName;
                levelDefinition = settings.m_levelDefinition;
                //如果程序设置的预置道具不为空则设置为程序的，否者设置为玩家身上的
                if (settings.m_preGameBooster.Count > 0)
                {
                    // The list is assigned by reference, not copied, so later RemovePreGameBooster
                    // calls also change settings.m_preGameBooster.
                    m_preGameBoosterList = settings.m_preGameBooster;
                }
            }
        }

        public BubbleColorMap getBubbleColorInfo(BubbleColor.Color bubbleColor)
        {
            return bubbleColorMap.FirstOrDefault(t => t.bubbleColor == bubbleColor);
        }

        public Color getBubbleColorRealColor(BubbleColor.Color bubbleColor)
        {
            // The colour must have an entry in bubbleColorMap; FirstOrDefault returns null for a
            // missing one, and reading realColor then throws.
            return getBubbleColorInfo(bubbleColor).realColor;
        }

        #region Properties

        public bool IsLevelCanScroll { get; set; }

        #endregion

        [Serializable]
        public class BackgroundDefinition
        {
            public int episode;
            public string path;
        }
    }
}
