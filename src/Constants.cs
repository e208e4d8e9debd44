public static class Constants
{
    public static class DailyRewardConstants
    {
        /// <summary>
        /// Reward multiplier for each day of the seven-day streak.
        /// </summary>
        public static readonly float[] DAILY_REWARD_COEFS = { 1f, 1.5f, 2f, 2.5f, 3f, 4f, 5f };
    }
}
