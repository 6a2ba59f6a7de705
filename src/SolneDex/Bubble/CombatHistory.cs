using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace SolneDex.Bubble
{
    /// <summary>
    /// The player's latest game results, oldest first, and the count of all games recorded.
    /// AddCombatInfo keeps a result in memory; WriteToFile saves them to the PlayerPrefs file.
    /// </summary>
    [Serializable]
    public class CombatHistory
    {
        public enum ResultType
        {
            Victory,
            Lose,
            Surrent,
        }

        private const string RecordsKey = "CombatHistory.Records";
        private const string CountKey = "CombatHistory.Count";
        private const int MaxRecords = 20;

        private List<(int level, ResultType result, int ms)> m_records;
        private int m_playCount;

        public int PlayCount
        {
            get
            {
                Load();
                return m_playCount;
            }
        }

        private void Load()
        {
            if (m_records != null)
            {
                return;
            }
            m_records = PlayerPrefs.GetString(RecordsKey, "").Split(';', StringSplitOptions.RemoveEmptyEntries)
                .Select(r => r.Split(' ').Select(int.Parse).ToArray())
                .Select(v => (v[0], (ResultType)v[1], v[2])).ToList();
            m_playCount = PlayerPrefs.GetInt(CountKey, 0);
        }

        public void AddCombatInfo(int levelName, ResultType result, int playMilliseconds)
        {
            Load();
            m_records.Add((levelName, result, playMilliseconds));
            if (m_records.Count > MaxRecords)
            {
                m_records.RemoveAt(0);
            }
            m_playCount++;
        }

        /// <summary>
        /// True when the latest count results, passing over those of type ignored (which neither
        /// count nor break the run), are all of type result.
        /// </summary>
        public bool HasContinueResult(ResultType result, int count, ResultType ignored)
        {
            Load();
            for (int i = m_records.Count - 1; i >= 0 && count > 0; --i)
            {
                if (m_records[i].result == ignored)
                {
                    continue;
                }
                if (m_records[i].result != result)
                {
                    return false;
                }
                --count;
            }
            return count <= 0;
        }

        public void WriteToFile()
        {
            Load();
            PlayerPrefs.SetString(RecordsKey, string.Join(";", m_records.Select(r => r.level + " " + (int)r.result + " " + r.ms)));
            PlayerPrefs.SetInt(CountKey, m_playCount);
            PlayerPrefs.Save();
        }
    }
}
