// Stand-in for UnityEngine.Social: a local sign-in that succeeds at once, recording what is reported.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();

        // Host-facing records, cleared with the world (with the sign-in).
        public static readonly List<(long Score, string Board)> ReportedScores = new List<(long, string)>();
        public static readonly List<(string Id, double Progress)> ReportedProgress = new List<(string, double)>();
        public static int LeaderboardShows;

        static Social()
        {
            EngineHost.Clearing += () =>
            {
                ReportedScores.Clear();
                ReportedProgress.Clear();
                LeaderboardShows = 0;
                localUser.authenticated = false;
            };
        }

        /// <summary>
        /// The callback runs at once with true for every score, unlike Unity, whose result comes
        /// from the active social platform.
        /// </summary>
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            ReportedScores.Add((score, board));
            callback?.Invoke(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            ReportedProgress.Add((achievementID, progress));
            callback?.Invoke(true);
        }

        public static void ShowLeaderboardUI()
        {
            LeaderboardShows++;
        }

        public class LocalUser
        {
            public bool authenticated { get; internal set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }
    }
}
