/*
 * Wraps Unity's Social API for one high-level leaderboard and for achievement progress. Awake
 * publishes this object as the static Instance, and Start authenticates the local user, only
 * logging the outcome. Score and progress pushes are dropped with a log line while the user is not
 * authenticated. The leaderboard request logs in first and opens the UI if login succeeds.
 * SetResumeAdOffNextTime is called on the ad manager before each authentication attempt.
 */
using SolneDex.Advertisement;
using System;
using UnityEngine;

namespace SolneDex.Social
{
    /// <summary>
    /// 游戏的排行榜
    /// </summary>
    public class GameRankManager : MonoBehaviour
    {
        /// <summary>
        /// 唯一实例
        /// </summary>
        public static GameRankManager Instance;
        /// <summary>
        /// 最高关卡分排行 Id
        /// </summary>
        private string m_highLevelId = "YOUR_LEADERBOARD_ID";

        /// <summary>
        /// 构造器
        /// </summary>
        public GameRankManager()
        {
        }
        private void Awake()
        {
            // Each Awake overwrites Instance, and nothing in this class resets it on destroy.
            Instance = this;
        }

        private void Start()
        {
            Login(ProcessAuthentication);
          
        }

        private void Login(Action<bool> onLoginedCompleted)
        {      
            Singleton<AdvertisementManager>.Instance.SetResumeAdOffNextTime();
            // The callback is passed straight to Authenticate, so it receives the success flag
            // from the platform.
            UnityEngine.Social.localUser.Authenticate(onLoginedCompleted);
        }

        void ProcessAuthentication(bool success)
        {
            if (success)
            {
                Debug.Log("Authenticated, checking login");
            }
            else
            {
                Debug.Log("Failed to authenticate");
            }
        }

        #region  push score

        public void PushTotalLevel(int totalLevel)
        {
            // Pushes made while unauthenticated are not queued, so the value is lost.
            if (!UnityEngine.Social.localUser.authenticated)
            {
                Debug.Log("Push score fail, check login!");
                return;
            }

            ReportScore(totalLevel);
        }

        private void ReportScore(int totalLevel)
        {
            UnityEngine.Social.ReportScore(totalLevel, m_highLevelId, (bool success) =>
            {
                // The result is only logged, and failures are not retried.
                Debug.Log("report score ret is " + (success ? "successed" : "failed"));
            });
        }

        private void ReportProcess(string id, float value)
        {
            UnityEngine.Social.ReportProgress(id, value, (bool success) =>
            {
                Debug.Log("report Achievement Process ret is " + (success ? "successed" : "failed"));
            });
        }

        public void PushAchievementProcess(string id, float value)
        {
            if (!UnityEngine.Social.localUser.authenticated)
            {
                Debug.Log("Push Achievement Process fail, check login!");
                return;
            }
            ReportProcess(id, value);
        }

        #endregion

        public void ShowLeaderboardsRequested()
        {
            if (!UnityEngine.Social.localUser.authenticated)
            {
                Singleton<AdvertisementManager>.Instance.SetResumeAdOffNextTime();
                // Once login succeeds, the UI opens from this callback. The return below keeps the
                // UI from opening before authentication.
                this.Login((bool success) =>
                {
                    if (success)
                    {
                        UnityEngine.Social.ShowLeaderboardUI();
                    }
                    else
                    {
                        Debug.Log("show leaderboard fail,login fail!");
                    }
                });
                return;
            }
            UnityEngine.Social.ShowLeaderboardUI();
        }
    }
}
