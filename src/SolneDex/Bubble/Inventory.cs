using System;
using UnityEngine;

namespace SolneDex.Bubble
{
    /// <summary>The player's coins and items, a count per GameItem.Type kept in PlayerPrefs.</summary>
    [Serializable]
    public class Inventory
    {
        public int GetItemCount(GameItem.Type type)
        {
            return PlayerPrefs.GetInt(Key(type), 0);
        }

        public void AddItem(GameItem.Type type, int count)
        {
            PlayerPrefs.SetInt(Key(type), GetItemCount(type) + count);
        }

        /// <summary>Takes count of the item; takes nothing and returns false when fewer are held.</summary>
        public bool ConsumeItem(GameItem.Type type, int count)
        {
            int held = GetItemCount(type);
            if (count > held)
            {
                return false;
            }
            PlayerPrefs.SetInt(Key(type), held - count);
            return true;
        }

        private static string Key(GameItem.Type type)
        {
            return "Inventory." + type;
        }
    }
}
