/*
 * Tracks a seven-day reward streak. Collect advances the day and stamps the collection time.
 * CheckDailyReward decides whether a reward is due and computes its amount. It also stores in
 * timeToShiftCheck the seconds left until the next check.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public struct DailyReward
{
    public int dayNumber;
    public DateTime lastCollectedTime;
    public int dailyRewardVal;

    [JsonIgnore]
    public double timeToShiftCheck;

    public DailyReward(DateTime newLastCollectedTime)
    {
        this.lastCollectedTime = newLastCollectedTime;
        dayNumber = 0;
        dailyRewardVal = 0;
        timeToShiftCheck = 86400d;
    }

    private void Reset()
    {
        dayNumber = 0;
    }

    public void Collect()
    {
        lastCollectedTime = DateTime.UtcNow;
        // dayNumber cycles from 0 to 6; collecting on day 6 wraps it back to 0.
        dayNumber++;

        if (dayNumber >= 7)
        {
            Reset();
        }
    }

    public bool CheckDailyReward()
    {
        var timeSinceDailyReward = DateTime.UtcNow- lastCollectedTime;

        // Under 24 hours since the last collection means no reward, and the wait is the rest of
        // that day.
        if (timeSinceDailyReward.TotalSeconds < 86400d)
        {
             timeToShiftCheck = 86400d - timeSinceDailyReward.TotalSeconds;
            
            return false;
        }
        else
        {
            var timeSinceLastActivity = DateTime.Now - GameData.Instance.LastDailyActivity;

            if (timeSinceLastActivity.TotalMinutes > GameSettings.Instance.MinutesBetweenDailyReward)
            {
                timeToShiftCheck = 86400d;
                
                // More than two days since the last collection resets the streak to day 0.
                if (timeSinceDailyReward.TotalSeconds > 172800d)
                {
                    Reset();
                }

                var currentOfflineKoeff = GameData.Instance.GetCurrentOfflineKoeff();

                // Minutes are truncated first, so 90.7 counts as 90; the product is rounded up,
                // and dayNumber picks the coefficient.
                dailyRewardVal = Mathf.CeilToInt((int)timeSinceLastActivity.TotalMinutes * currentOfflineKoeff * GameSettings.Instance.RewardMultiply *
                                                    Constants.DailyRewardConstants.DAILY_REWARD_COEFS[dayNumber]);

                return true;
            }
            else
            {
                timeToShiftCheck = (GameSettings.Instance.MinutesBetweenDailyReward - timeSinceLastActivity.TotalMinutes) * 60;
                
                return false;
            }

        }
    }
}
