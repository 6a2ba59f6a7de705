using System;
using UnityEngine;

namespace SolneDex.Bubble.Data
{
    /// <summary>
    /// The item and price data shipped under Resources/Data/. A row that does not read is
    /// reported and left out; a missing file is reported.
    /// </summary>
    public class ResourceManager : Singleton<ResourceManager>
    {
        public SaleItemInfo m_saleItemInfo = new SaleItemInfo();
        public GameItemInfo m_gameItemInfo = new GameItemInfo();

        private void Awake()
        {
            // A row: item, pre-game booster (1 or 0), unlock level.
            ReadTable("Data/GameItems", f => m_gameItemInfo.m_items.Add(new GameItemInfo.Item
            {
                m_name = DataText.Name<GameItem.Type>(f[0]),
                m_isPreBooster = DataText.Int(f[1]) == 1,
                m_unlockLevel = DataText.Int(f[2]),
            }));
            // A row: where it is sold, item, price in coins, description (the rest of the row).
            ReadTable("Data/SaleItems", f => m_saleItemInfo.m_items.Add(new SaleItemInfo.Item
            {
                m_saleAt = DataText.Name<SaleItemInfo.SaleAt>(f[0]),
                m_name = DataText.Name<GameItem.Type>(f[1]),
                m_coin = DataText.Int(f[2]),
                m_desc = string.Join(" ", f[3..]),
                m_icon = Resources.Load<Sprite>("Icons/" + f[1]),
            }));
        }

        private static void ReadTable(string path, Action<string[]> addRow)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            if (asset == null)
            {
                Debug.LogError("Missing data file Resources/" + path + ".txt");
                return;
            }
            foreach (string[] row in DataText.Rows(asset.text))
            {
                try
                {
                    addRow(row);
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
                {
                    Debug.LogError("Resources/" + path + ".txt: row '" + string.Join(" ", row) + "' left out: " + e.Message);
                }
            }
        }
    }
}
