using System.Collections.Generic;
using SolneDex.Bubble.Data;

namespace SolneDex.Bubble
{
    public static class GameItemUtil
    {
        /// <summary>The items that reaching the level unlocks and that the player has not unlocked yet.</summary>
        public static List<GameItemInfo.Item> GetLockedItemListByLevel(int levelName)
        {
            Player player = Singleton<Player>.Instance;
            return Singleton<ResourceManager>.Instance.m_gameItemInfo.m_items.FindAll(
                i => i.m_unlockLevel > 0 && i.m_unlockLevel <= levelName && !player.IsItemUnlocked(i.m_name));
        }
    }
}
