using System;
using System.Collections.Generic;

namespace SolneDex.Bubble.Data
{
    /// <summary>
    /// What each item is (Resources/Data/GameItems.txt). It derives from GameItem so that
    /// GameItemInfo.Type is the same enum as GameItem.Type.
    /// </summary>
    public class GameItemInfo : GameItem
    {
        [Serializable]
        public class Item
        {
            public Type m_name;
            /// <summary>A pre-game booster works at the game's start; other items are used during play.</summary>
            public bool m_isPreBooster;
            /// <summary>The level whose reach unlocks the item; 0 means open from the start.</summary>
            public int m_unlockLevel;
        }

        public List<Item> m_items = new List<Item>();

        public Item GetItemInfo(Type type)
        {
            return m_items.Find(i => i.m_name == type);
        }
    }
}
