/*
 * Tests the offline reward popup, the daily reward streak and the day calendar by starting a scene
 * from a JSON save and then tapping buttons, stepping the engine and reading back the saved file.
 * Away and Streak each build a save for Start: Away sets how long the player has been gone and the
 * world, and Streak adds the streak day and the last collection time. Every expected coin amount
 * and day number below comes from these inputs, for example 1.5 hours away in world 1 shows 135
 * and doubled 270.
 */
using System;
using System.Linq;
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RewardTests : SceneTest
{
    static bool Popup => Find("DailyReward").activeSelf;

    /// <summary>
    /// The doubled braces in the interpolated string become literal JSON braces, and the engine
    /// runs 0.2 s after the start before the tests look at the popup.
    /// </summary>
    void Away(double hours, int world = 0)
    {
        Start($"{{\"CurrentWorld\": {world}, \"LastDailyActivity\": \"{Ago(hours)}\"}}");
        Engine.Run(0.2f);
    }

    /// <summary>
    /// The collection time is written in UTC with a trailing Z, while the activity time is local
    /// without a zone.
    /// </summary>
    Scene Streak(int day, double hoursSinceCollect, double hoursAway = 3) =>
        Start($"{{\"LastDailyActivity\": \"{Ago(hoursAway)}\", \"DailyReward\": {{\"dayNumber\": {day}, \"lastCollectedTime\": \"{Ago(hoursSinceCollect, true)}\"}}}}");

    [Fact]
    public void OfflineRewardShowsAfterTimeAwayAndCollectAddsItAndSendsCoinsToTarget()
    {
        Away(1.5, 1);
        Assert.Equal("135 270", Find("Reward").GetComponent<Text>().text + " " + Find("RewardDouble").GetComponent<Text>().text);
        Tap(Find("Collect"));
        Assert.False(Popup);
        Assert.Equal(135, (int)Saved["Coins"]);
        Assert.True((bool)Saved["DailyUpdateNeeded"]);
        // A buffer of exactly 50 particles, so the count check below also shows that no more than
        // 50 were read.
        var particles = new ParticleSystem.Particle[50];
        Engine.Run(0.5f);
        Assert.Equal(50, Find("Coins").GetComponent<ParticleSystem>().GetParticles(particles));
        Assert.True(particles[49].position.y > 5);
    }

    [Fact]
    public void NoOfflineRewardBeforeTheMinutesAway()
    {
        Away(0.5);
        Assert.False(Popup);
    }

    [Fact]
    public void DoubleWithAVideoAddsTwiceTheReward()
    {
        Away(1.5);
        Tap(Find("Double"));
        // In world 0, 1.5 hours away gives 90, so doubling it adds 180.
        Assert.Equal(180, GameData.Instance.Coins);
        Assert.False(Popup);
    }

    [Fact]
    public void WithoutVideosDoubleIsNotInteractableAndAFailedVideoAddsNothingButCloses()
    {
        Away(1.5);
        // Start turns videos on for each test, so this has to be switched off after the scene is
        // up.
        BaiduAdManager.Instance.HasRewardVideo = false;
        Tap(Find("Double"));
        Assert.Equal(0, GameData.Instance.Coins);
        Assert.False(Popup);
        Engine.Run(1);
        Assert.False(Find("Double").GetComponent<UIButton>().Interactable);
    }

    [Fact]
    public void LosingFocusPausingAndQuittingSaveTheActivityTime()
    {
        Away(5);
        foreach (var (message, argument) in new (string, object)[] { ("OnApplicationFocus", false), ("OnApplicationPause", true), ("OnApplicationQuit", null) })
        {
            // The time is moved 5 hours back before every message, so each message has to save the
            // current time itself and cannot pass on a save made by the message before it.
            GameData.Instance.LastDailyActivity = DateTime.Now.AddHours(-5);
            Engine.Send(message, argument);
            Assert.True(DateTime.Now - (DateTime)Saved["LastDailyActivity"] < TimeSpan.FromMinutes(1), message);
        }
    }

    [Fact]
    public void DailyRewardAfterADayIsCollectedOnTheCalendarAndAdvancesTheStreak()
    {
        // Day 2, collected 30 hours ago: past a day and under two, so the next day, 3, pays 360.
        var scene = Streak(2, 30);
        Assert.Equal("daily reward 360 for day 3", scene.DailyCheck());
        scene.DailyCollect();
        Engine.Run(0.6f);
        Assert.Equal(360, (int)Saved["Coins"]);
        Assert.Equal(3, (int)Saved["DailyReward"]["dayNumber"]);
    }

    [Fact]
    public void NoDailyRewardBeforeADayOrBeforeTheMinutesAway()
    {
        // 23 hours since collecting leaves one hour, or 3600 s. Half an hour away gives 1800 s.
        // One second less is allowed for rounding.
        Assert.Matches("no daily reward, check again in (3599|3600) s", Streak(0, 23).DailyCheck());
        Assert.Matches("no daily reward, check again in (1799|1800) s", Streak(0, 30, 0.5).DailyCheck());
    }

    [Fact]
    public void StreakRestartsAfterTwoDaysAndWrapsAfterTheSeventh()
    {
        // 50 hours since collecting is over two days, so the streak drops back to day 1.
        Assert.Equal("daily reward 180 for day 1", Streak(4, 50).DailyCheck());
        var scene = Streak(6, 30);
        scene.DailyCheck();
        scene.DailyCollect();
        Engine.Run(0.6f);
        // Day 6 is the seventh day, so after collecting, the stored day wraps to 0.
        Assert.Equal(0, (int)Saved["DailyReward"]["dayNumber"]);
    }

    [Fact]
    public void CalendarStylesEachDayAndCollectPlaysTheCheckmarkThenCallsBack()
    {
        var scene = Start();
        scene.Days.SetCurrentDayToCollect(2);
        // The checkmark is taken before Collect so the same object is checked while its scale
        // changes.
        var checkmark = Find("Checkmark", 2);
        Assert.Equal(new[] { true, true, false, false }, Enumerable.Range(0, 4).Select(d => Find("Checkmark", d).activeSelf));
        // Day 1 is collected (green), day 2 is the one to collect (yellow) and day 6 is still to
        // come (grey).
        Assert.Equal(new[] { "RGBA(0, 1, 0, 1)", "RGBA(1, 1, 0, 1)", "RGBA(0.5, 0.5, 0.5, 1)" },
            new[] { 1, 2, 6 }.Select(d => Find("Day", d).GetComponent<Image>().color.ToString()));
        Assert.Equal("x2 3", Find("Multiplier", 2).GetComponent<Text>().text + " " + Find("Number", 2).GetComponent<Text>().text);
        var called = false;
        scene.Days.Collect(2, () => called = true);
        Assert.Equal("(0, 0, 0)", checkmark.transform.localScale.ToString());
        // The callback has not run after 0.4 s. It has run by 0.6 s, and the checkmark is then
        // back at full scale.
        Engine.Run(0.4f);
        Assert.False(called);
        Engine.Run(0.2f);
        Assert.True(called && checkmark.transform.localScale.ToString() == "(1, 1, 1)");
    }
}
