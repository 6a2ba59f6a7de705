using UnityEngine;

namespace SolneDex
{
    /// <summary>
    /// Sends the player to the store's rating page. The store is a platform service not rebuilt
    /// here: the visit is logged and counted in PlayerPrefs under ShownCountKey.
    /// </summary>
    public static class HtRating
    {
        public const string ShownCountKey = "HtRating.ShownCount";

        public static void ShowRating()
        {
            PlayerPrefs.SetInt(ShownCountKey, PlayerPrefs.GetInt(ShownCountKey, 0) + 1);
            Debug.Log("HtRating: sent the player to the store's rating page");
        }
    }
}
