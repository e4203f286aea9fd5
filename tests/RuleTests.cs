/*
 * Checks the level-completion rules through the static Game helpers. Each test picks a level, sets
 * the finish time, crash count, health fill or saved prefs, runs scripted command strings, and
 * then checks star counts, reward texts, active UI objects, saved prefs and reported achievements.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game;

public class RuleTests
{
    [Fact]
    public void StarsComeFromTheTimeLeft()
    {
        Level(1);
        var finish = Get<FinishLine>();
        // Remaining seconds map to stars: 20 gives 3, 17 gives 2, 12 gives 1 and 5 gives 0, so
        // each case falls in a different band.
        foreach (var (seconds, stars) in new[] { (20f, 3), (17f, 2), (12f, 1), (5f, 0) })
        {
            (finish.minutes, finish.seconds) = (0, seconds);
            finish.ShowStars();
            Assert.Equal(stars, finish.StarCounter);
        }
        // A worse run keeps the level's best star count.
        Assert.Equal(3, PlayerPrefs.GetInt("LevelStarAR1"));
        // Only finishing the highest unlocked level unlocks the next.
        Assert.Equal(1, PlayerPrefs.GetInt("ArrivalLevelNum"));
    }

    [Fact]
    public void FinishingTheLastLevelUnlocksNoFurther()
    {
        Level(20);
        // The unlock count is already past level 20, so finishing level 20 must leave it at 21
        // rather than raise it.
        PlayerPrefs.SetInt("ArrivalLevelNum", 21);
        Run("move 0 0 300", "wait 2.1", "call LevelManager.CompletetoLevel", "wait 1");
        Assert.Equal(21, PlayerPrefs.GetInt("ArrivalLevelNum"));
        Assert.True(Active("LevelPageObj") && Active("ArrivalLevels20_1"));
        Assert.Equal("00:58", TextOf("ArrivalbestTime20"));
    }

    [Fact]
    public void OneStarShowsTheOneStarMark()
    {
        Level(1);
        // 12.5 seconds falls in the one-star band between 12 and 17, so only index 0 of the star
        // and job-done objects should be active.
        Get<FinishLine>().seconds = 12.5f;
        Run("move 0 0 300", "wait 2.1");
        Assert.True(Active("AllStars0") && !Active("AllStars1") && Active("jobdoneTXTObj0"));
        Assert.True(Active("Jobsdone0") && !Active("Jobsdone1"));
    }

    [Fact]
    public void CrashBonusIsTwoHundredFromLevelTen()
    {
        Level(10);
        // Two crashes at level 10 are expected to give $400, which is 200 each; the double-reward
        // call then adds the "X 2" marker to the same text.
        AIHealth.totalCrashes = 2;
        Run("move 0 0 300", "wait 2.1");
        Assert.Equal("$400", TextOf("finishTXT5"));
        Assert.True(Active("callansweredObj") && !Active("brustedObj"));
        Run("call LevelManager.DoubleRewardShow");
        Assert.Equal("$400 X 2", TextOf("finishTXT5"));
    }

    [Fact]
    public void HealthBandsSetTheHealthReward()
    {
        Level(1);
        var health = Obj("playerHealth").GetComponent<Image>();
        // Fill amounts of 0.6, 0.3 and 0.1 should give $400, $300 and $100, and the menu is called
        // again for each fill.
        foreach (var (fill, reward) in new[] { (0.6f, "$400"), (0.3f, "$300"), (0.1f, "$100") })
        {
            health.fillAmount = fill;
            Run("call LevelManager.LevelCompleteMenu");
            Assert.Equal(reward, TextOf("finishTXT4"));
        }
    }

    [Fact]
    public void AchievementsAreReportedOnlyWhenSignedIn()
    {
        Level(5);
        PlayerPrefs.SetInt("Tcoins", 6000);
        Run("call LevelManager.LevelCompleteMenu");
        // Without sign-in nothing is reported, even with 6000 coins; after sign-in the same call
        // reports four achievements in this exact order.
        Assert.Empty(Social.reported);
        Social.localUser.SignInForTest("Ann");
        Run("call LevelManager.LevelCompleteMenu");
        Assert.Equal(new[] { "ACHIEVEMENT_ID_BEGINNING", "ACHIEVEMENT_ID_COMPLETE_5", "ACHIEVEMENT_ID_COLLECT_5000", "ACHIEVEMENT_ID_PERFECT_WIN" }, Social.reported);
        Assert.Equal(1, PlayerPrefs.GetInt("life"));
    }
}
