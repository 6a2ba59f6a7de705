using SolneDex.Bubble.Data;
using UnityEngine;

namespace SolneDex.Bubble
{
    /// <summary>
    /// The player's own data: lives, inventory, game results, ads and rating state and the
    /// first-time hints, all kept in PlayerPrefs. No purchase is involved: no-ad mode is the
    /// player's saved flag (the PlayerPrefs key NoneAdsKey set to 1).
    /// </summary>
    public class Player : Singleton<Player>
    {
        public const int MaxHealth = 5;
        public const string NoneAdsKey = "Player.NoneAds";
        private const string HealthKey = "Player.Health";
        private const string RatedLevelKey = "Player.RatedLevel";
        private const string VideoCountKey = "Player.PlayVideoCount";
        // Until the player rates, the rate popup comes on every level that is a multiple of this.
        private const int RatePopupLevelStep = 5;

        public Inventory m_inventory = new Inventory();
        public PlayerUnlimitedLife m_playerUnlimitedLife = new PlayerUnlimitedLife();
        public CombatHistory m_combatHistory = new CombatHistory();
        public bool m_isNoneAdsPlayer;
        // Ads stay off until the last unlocked level is past this one.
        public int m_noAdsLevel = 3;

        private void Awake()
        {
            m_isNoneAdsPlayer = IsMarked(NoneAdsKey);
        }

        public bool IsNoAdMode()
        {
            return m_isNoneAdsPlayer;
        }

        public int GetHealthCount()
        {
            return PlayerPrefs.GetInt(HealthKey, MaxHealth);
        }

        /// <summary>Takes n lives; takes none in unlimited mode, and fails when fewer than n are left.</summary>
        public bool ConsumeHealth(int n = 1)
        {
            if (m_playerUnlimitedLife.IsUnlimitedHealthMode)
            {
                return true;
            }
            int health = GetHealthCount();
            if (health < n)
            {
                return false;
            }
            PlayerPrefs.SetInt(HealthKey, health - n);
            return true;
        }

        /// <summary>Gives one life back, up to MaxHealth.</summary>
        public void RestoreHealth()
        {
            PlayerPrefs.SetInt(HealthKey, System.Math.Min(GetHealthCount() + 1, MaxHealth));
        }

        public void UnlockItem(GameItem.Type type)
        {
            Mark("Player.Unlocked." + type);
        }

        public bool IsItemUnlocked(GameItem.Type type)
        {
            return IsMarked("Player.Unlocked." + type);
        }

        /// <summary>The in-game items (not pre-game boosters) serve one game; a retry takes back those left unused.</summary>
        public void ConsumeUnusedGameItems()
        {
            foreach (GameItemInfo.Item item in Singleton<ResourceManager>.Instance.m_gameItemInfo.m_items)
            {
                if (!item.m_isPreBooster)
                {
                    m_inventory.ConsumeItem(item.m_name, m_inventory.GetItemCount(item.m_name));
                }
            }
        }

        public bool IsNeedShowRatePopupLevel(int levelName)
        {
            return GetUserRatedLevel() == 0 && levelName % RatePopupLevelStep == 0;
        }

        /// <summary>The level the player rated the game at; 0 when never.</summary>
        public int GetUserRatedLevel()
        {
            return PlayerPrefs.GetInt(RatedLevelKey, 0);
        }

        public void RecordUserRatedLevel(int levelName)
        {
            PlayerPrefs.SetInt(RatedLevelKey, levelName);
        }

        /// <summary>The free videos offered in a row before the count starts again; one more once the player has rated.</summary>
        public int GetPlayFreeVideoMaxCountByRate()
        {
            return GetUserRatedLevel() == 0 ? 2 : 3;
        }

        public int GetContinuePlayVideoCount()
        {
            return PlayerPrefs.GetInt(VideoCountKey, 0);
        }

        public void SetPlayVideoCount(int count)
        {
            PlayerPrefs.SetInt(VideoCountKey, count);
        }

        public void IncreasePlayVideoCount()
        {
            SetPlayVideoCount(GetContinuePlayVideoCount() + 1);
        }

        /// <summary>True the first time only: asking marks the task hint as shown.</summary>
        public bool IsFirstShowTask()
        {
            bool first = !IsMarked("Player.TaskShown");
            Mark("Player.TaskShown");
            return first;
        }

        public bool IsFirstOpenGiftbox()
        {
            return !IsMarked("Player.GiftboxOpened");
        }

        public void MarkFirstOpenedGiftbox()
        {
            Mark("Player.GiftboxOpened");
        }

        /// <summary>True once the swap hint has been dismissed.</summary>
        public bool IsHintClickSwapBubbleUser()
        {
            return IsMarked("Player.SwapHintUsed");
        }

        public void MarkHintClickSwapBubbleUser()
        {
            Mark("Player.SwapHintUsed");
        }

        /// <summary>The games played, as the combat history counts them.</summary>
        public int GetPlayCount()
        {
            return m_combatHistory.PlayCount;
        }

        private static bool IsMarked(string key)
        {
            return PlayerPrefs.GetInt(key, 0) == 1;
        }

        private static void Mark(string key)
        {
            PlayerPrefs.SetInt(key, 1);
        }
    }
}
