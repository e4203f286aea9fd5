/*
 * Checks the level page and the way into a level. Each test begins with Launch, sets saved
 * progress by hand through PlayerPrefs and sends typed commands through Run. The commands used are
 * call, wait, move and show, and the text that show returns is searched. Progress is read from
 * ArrivalLevelNum, LevelStarAR{i} and ArrivalMinutes/ArrivalSeconds{i}. The page is judged by
 * which numbered children of each ArrivalLevels entry are active.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game;

public class LevelSelectTests
{
    [Fact]
    public void LevelPageShowsUnlockedLevelsStarsAndBestTimes()
    {
        Launch();
        PlayerPrefs.SetInt("ArrivalLevelNum", 3);
        PlayerPrefs.SetInt("LevelStarAR0", 3);
        PlayerPrefs.SetInt("LevelStarAR1", 1);
        PlayerPrefs.SetFloat("ArrivalMinutes0", 3);
        PlayerPrefs.SetFloat("ArrivalSeconds0", 7.8f);
        PlayerPrefs.SetFloat("ArrivalMinutes1", 12);
        PlayerPrefs.SetFloat("ArrivalSeconds1", 45);
        Run("call MainMenu.LoadLevel 0", "wait 0.04");
        // With ArrivalLevelNum at 3, entry 2 is expected to show child _1 and hide _2, and entry 3
        // the reverse.
        Assert.True(Active("ArrivalLevels2_1") && !Active("ArrivalLevels2_2") && !Active("ArrivalLevels3_1") && Active("ArrivalLevels3_2"));
        // Children 6 to 8 follow the saved stars: three stars on entry 0 light all three, and one
        // star on entry 1 lights only child 6.
        Assert.True(new[] { 6, 7, 8 }.All(c => Active("ArrivalLevels0_" + c)));
        Assert.True(Active("ArrivalLevels1_6") && !Active("ArrivalLevels1_7"));
        // A saved 7.8 seconds is shown as 07, so the fraction is dropped rather than rounded.
        // Entry 2 has nothing saved and reads 00:00.
        Assert.Equal(new[] { "03:07", "12:45", "00:00" }, Enumerable.Range(0, 3).Select(i => Obj("ArrivalbestTime" + i).GetComponent<Text>().text));
        PlayerPrefs.SetInt("ArrivalLevelNum", 4);
        Run("call LevelSelect.SetLevel1");
        // Raising ArrivalLevelNum to 4 and calling SetLevel1 is expected to refresh the page so
        // that entry 3 opens.
        Assert.True(Active("ArrivalLevels3_1"));
    }

    [Fact]
    public void ArrivalOpensTheLevelPageAndFreeModeLoadsAtOnce()
    {
        Launch();
        Run("call MainMenu.HometoSelMenu", "call MainMenu.SeltoModeMenu", "call LevelSelect.ModeSelection Arrival");
        Assert.True(Active("LevelPageObj"));
        // Arrival stores Mode 1 and free mode stores Mode 4. Free mode skips the level page and is
        // expected to load within 0.1 s.
        Assert.Equal(1, PlayerPrefs.GetInt("Mode"));
        Run("call LevelSelect.ModeSelection FreeMode");
        Assert.Equal(4, PlayerPrefs.GetInt("Mode"));
        Assert.Equal(MainMenu.MenuMode.FreeMode, Get<MainMenu>().HomeMode);
        Run("wait 0.1");
        Assert.Equal(LevelManager.PlayMode.FreeMode, LevelManager.StaticInstance.playmode);
    }

    [Fact]
    public void OnlyUnlockedLevelsAreStoredAndTheLevelLoadsBehindTheBar()
    {
        Launch();
        Run("call LevelSelect.LoadLevel 3");
        // On a fresh launch index 3 is refused: no ArrivalLevelID key is written and the prompt
        // stays hidden.
        Assert.False(PlayerPrefs.HasKey("ArrivalLevelID") || Active("freepromt"));
        Run("call LevelSelect.LoadLevel 0", "call LevelSelect.go");
        Assert.Equal(0, PlayerPrefs.GetInt("ArrivalLevelID"));
        Assert.True(Active("freepromt") && Active("LoadingMenuObj"));
        var fill = Obj("fillImage").GetComponent<Image>();
        Run("wait 0.02");
        float first = fill.fillAmount;
        Run("wait 0.02");
        Assert.True(fill.fillAmount > first);
        Run("wait 0.04");
        Assert.Equal("Play2", SceneManager.GetActiveScene().name);
        Run("call LevelManager.CompletetoLevel", "wait 0.1", "call LevelSelect.ContinueMenu", "wait 0.1");
        // After CompletetoLevel and ContinueMenu the play scene is expected to stay open.
        Assert.Equal("Play2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TypedSessionFinishesLevelZeroAndReturnsToTheLevelPage()
    {
        Launch();
        string shown = Run("call MainMenu.HometoSelMenu", "call MainMenu.VehicleSel 0", "call MainMenu.SeltoModeMenu",
            "call LevelSelect.ModeSelection Arrival", "call LevelSelect.LoadLevel 0", "call LevelSelect.go", "wait 1", "wait 6",
            "move 0 0 300", "wait 3", "show levcomptObj finishTXT0 finishTXT6", "call LevelManager.CompletetoLevel", "wait 1", "show LevelPageObj");
        Assert.Contains("levcomptObj active", shown);
        Assert.Contains("finishTXT0 active text \"57 Sec\"", shown);
        Assert.Contains("finishTXT6 active text \"$1071\"", shown);
        Assert.Contains("LevelPageObj active", shown);
        // The shown $1071 matches 57.1 s left × 10 + 500, with the text cutting the seconds to 57.
        // Added to the 200 starting coins it gives 1271, and finishing entry 0 raises
        // ArrivalLevelNum to 2.
        Assert.Equal(1271, PlayerPrefs.GetInt("Tcoins"));
        Assert.Equal(2, PlayerPrefs.GetInt("ArrivalLevelNum"));
    }
}
