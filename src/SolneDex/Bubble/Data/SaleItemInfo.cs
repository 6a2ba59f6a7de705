using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolneDex.Bubble.Data
{
    /// <summary>What the shops sell and for how many coins (Resources/Data/SaleItems.txt).</summary>
    public class SaleItemInfo
    {
        public enum SaleAt
        {
            InGame,
            PreGame,
        }

        [Serializable]
        public class Item
        {
            public GameItem.Type m_name;
            public SaleAt m_saleAt;
            public int m_coin;
            public string m_desc;
            public Sprite m_icon;
        }

        public List<Item> m_items = new List<Item>();

        /// <summary>The item as sold there, or null when it is not sold there.</summary>
        public Item GetItemByGameItemType(GameItem.Type type, SaleAt saleAt)
        {
            return m_items.Find(i => i.m_name == type && i.m_saleAt == saleAt);
        }
    }
}
