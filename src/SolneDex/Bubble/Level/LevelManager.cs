using System;
using System.Collections.Generic;
using SolneDex.Bubble.Data;
using UnityEngine;

namespace SolneDex.Bubble.Level
{
    /// <summary>
    /// The levels, their episodes and the player's progress through them. The episodes come from
    /// Resources/Levels/Episodes.txt, a row each in order from episode 1: first level, end level
    /// (not included), coins and seconds to open it. Each level comes from Levels/Level{N}.txt (its
    /// format is at the top of LevelItemFullDefinition). Levels open in order, so every level up
    /// to m_lastUnlockLevelName is open; level 1 and episode 1 are open from the start. Progress is
    /// kept in PlayerPrefs.
    /// </summary>
    public class LevelManager : Singleton<LevelManager>
    {
        private const string LastUnlockKey = "Level.LastUnlock";

        public int m_lastUnlockLevelName;

        private readonly List<EpisodeDefinition> m_episodes = new List<EpisodeDefinition>();

        private void Awake()
        {
            m_lastUnlockLevelName = PlayerPrefs.GetInt(LastUnlockKey, 1);
            TextAsset asset = Resources.Load<TextAsset>("Levels/Episodes");
            if (asset == null)
            {
                Debug.LogError("Missing Resources/Levels/Episodes.txt");
                return;
            }
            try
            {
                foreach (string[] row in DataText.Rows(asset.text))
                {
                    int[] values = Array.ConvertAll(row, DataText.Int);
                    if (values.Length != 4 || values[0] != GetLastLevelName() + 1 || values[1] <= values[0])
                    {
                        throw new FormatException("episode " + (m_episodes.Count + 1) + " is not four numbers following on");
                    }
                    m_episodes.Add(new EpisodeDefinition { m_levelNameStart = values[0], m_levelNameEnd = values[1], m_coinToUnlock = values[2], m_timeToUnlock = values[3] });
                }
            }
            catch (FormatException e)
            {
                Debug.LogError("Resources/Levels/Episodes.txt is malformed, episodes from there on are left out: " + e.Message);
            }
        }

        /// <summary>The level's definition, or null (and an error logged) when its file is missing or malformed.</summary>
        public LevelItemFullDefinition LoadLevel(int levelName)
        {
            TextAsset asset = Resources.Load<TextAsset>("Levels/Level" + levelName);
            if (asset == null)
            {
                Debug.LogError("Level " + levelName + ": missing Resources/Levels/Level" + levelName + ".txt");
                return null;
            }
            try
            {
                LevelItemFullDefinition definition = LevelItemFullDefinition.Parse(asset.text);
                definition.m_episodeName = m_episodes.FindIndex(e => levelName >= e.m_levelNameStart && levelName < e.m_levelNameEnd) + 1;
                return definition;
            }
            catch (FormatException e)
            {
                Debug.LogError("Level " + levelName + " is malformed: " + e.Message);
                return null;
            }
        }

        public int GetLastLevelName()
        {
            return m_episodes.Count == 0 ? 0 : m_episodes[m_episodes.Count - 1].m_levelNameEnd - 1;
        }

        /// <summary>Null for a level no episode holds or one that does not load.</summary>
        public LevelItemInfo GetlevelInfo(int levelName)
        {
            LevelItemFullDefinition definition = levelName >= 1 && levelName <= GetLastLevelName() ? LoadLevel(levelName) : null;
            if (definition == null)
            {
                return null;
            }
            return new LevelItemInfo { m_levelName = levelName, m_definition = definition, m_status = GetLevelStatus(levelName) };
        }

        public LevelItemStatus GetLevelStatus(int levelName)
        {
            int[] values = Array.ConvertAll(PlayerPrefs.GetString(StatusKey(levelName), "0 0 0 0 0").Split(' '), int.Parse);
            return new LevelItemStatus
            {
                m_isUnlocked = levelName <= m_lastUnlockLevelName,
                m_winCount = values[0],
                m_lastScore = values[1],
                m_lastStars = values[2],
                m_highestScore = values[3],
                m_highestStars = values[4],
            };
        }

        /// <summary>Records a finished game: its score and stars are the last ones, and a win may raise the highest.</summary>
        public void UpdateLevelStatus(int levelName, GameResultType result, int score, int stars)
        {
            LevelItemStatus status = GetLevelStatus(levelName);
            status.m_lastScore = score;
            status.m_lastStars = stars;
            if (result == GameResultType.Win)
            {
                status.m_winCount++;
                status.m_highestScore = Math.Max(status.m_highestScore, score);
                status.m_highestStars = Math.Max(status.m_highestStars, stars);
            }
            PlayerPrefs.SetString(StatusKey(levelName), string.Join(" ", status.m_winCount, status.m_lastScore, status.m_lastStars, status.m_highestScore, status.m_highestStars));
        }

        /// <summary>Opens the level and so every level before it. Levels have no price, so coin is not used.</summary>
        public void UnLockLevel(int levelName, int coin)
        {
            m_lastUnlockLevelName = Math.Max(m_lastUnlockLevelName, levelName);
            PlayerPrefs.SetInt(LastUnlockKey, m_lastUnlockLevelName);
        }

        /// <summary>Null for an episode that does not exist.</summary>
        public EpisodeInfo GetEpisodeInfo(int episodeName)
        {
            if (episodeName < 1 || episodeName > m_episodes.Count)
            {
                return null;
            }
            bool unlocked = episodeName == 1 || PlayerPrefs.GetInt(EpisodeKey(episodeName), 0) == 1;
            return new EpisodeInfo { m_episodeDefinition = m_episodes[episodeName - 1], m_episodeStatus = new EpisodeStatus { m_isUnlock = unlocked } };
        }

        /// <summary>
        /// Opens the episode when the time waited and the coins paid reach what it asks; otherwise
        /// it stays shut and false comes back.
        /// </summary>
        public bool UnLockEpisode(int episodeName, float time, int coin)
        {
            EpisodeInfo info = GetEpisodeInfo(episodeName);
            if (info == null || time < info.m_episodeDefinition.m_timeToUnlock || coin < info.m_episodeDefinition.m_coinToUnlock)
            {
                Debug.LogWarning("Episode " + episodeName + " stays locked");
                return false;
            }
            PlayerPrefs.SetInt(EpisodeKey(episodeName), 1);
            return true;
        }

        private static string StatusKey(int levelName)
        {
            return "Level." + levelName + ".Status";
        }

        private static string EpisodeKey(int episodeName)
        {
            return "Episode." + episodeName + ".Unlocked";
        }
    }
}
