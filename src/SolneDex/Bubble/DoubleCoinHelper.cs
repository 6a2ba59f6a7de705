namespace SolneDex.Bubble
{
    /// <summary>
    /// The coins a finished game pays: ten a star on a win, one a thousand points on a loss, and
    /// twice that with the DoubleCoins booster.
    /// </summary>
    public static class DoubleCoinHelper
    {
        public static int GetWinRewardCoins(int levelName, int score, int stars, bool isDoubleReward)
        {
            return Double(stars * 10, isDoubleReward);
        }

        public static int GetFailRewardCoins(int score, bool isDoubleReward)
        {
            return Double(score / 1000, isDoubleReward);
        }

        private static int Double(int coins, bool isDoubleReward)
        {
            return isDoubleReward ? coins * 2 : coins;
        }
    }
}
