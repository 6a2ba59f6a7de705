/*
 * Forwards the total level to Social.GameRankManager's instance, or only logs the failure when
 * that instance is null.
 */
using UnityEngine;

namespace SolneDex.Leaderboard
{
    public static class LeaderboardsProxy
    {
        public static void pushTotalLevel(int totalLevel)
        {
            if (Social.GameRankManager.Instance == null)
            {
                Debug.Log("Push total level fail, no rank manager!");
                return;
            }
            Social.GameRankManager.Instance.PushTotalLevel(totalLevel);
        }
    }
}
