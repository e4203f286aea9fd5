/*
 * Checks the Home scene's menu script from the player's side. Each test starts a fresh game with
 * Launch and drives it with typed host commands: calls on MainMenu, key presses and waits. It then
 * asserts on saved prefs, on which named objects are active, on tween directions and on engine
 * flags. Reopening Home with LoadLevel 0 and waiting two frames tests what Home does on load,
 * while a single wait of 0.02 runs one frame to test what it checks every frame.
 */
using System;
using System.Linq;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game;

public class HomeTests
{
    [Fact]
    public void FirstLaunchStoresTheDefaultsOnce()
    {
        Launch();
        // A fresh save gets FirstRun 3 as its marker, 200 coins, level 1 unlocked in each mode,
        // control 1, and music on as GMusic 0.
        Assert.Equal(new[] { 3, 200, 1, 1, 1, 1, 0 }, new[] { "FirstRun", "Tcoins", "ArrivalLevelNum", "CkPointLevelNum", "ParkingLevelNum", "controll", "GMusic" }.Select(PlayerPrefs.GetInt));
        PlayerPrefs.SetInt("Tcoins", 5000);
        // With marker 3 already saved, reloading Home keeps the coins.
        Run("call MainMenu.LoadLevel 0", "wait 0.04");
        Assert.Equal(5000, PlayerPrefs.GetInt("Tcoins"));
        // A save with another marker is reset to the starting values.
        PlayerPrefs.SetInt("FirstRun", 2);
        Run("call MainMenu.LoadLevel 0", "wait 0.04");
        Assert.Equal(200, PlayerPrefs.GetInt("Tcoins"));
    }

    [Fact]
    public void SavedSoundSettingsTakeEffectOnEveryHomeLoad()
    {
        Launch();
        // Both sounds are turned off, then Home is reloaded, so the saved values are what apply.
        Run("call MainMenu.gameSoundToOFF", "call MainMenu.vehicleSoundToOFF", "call MainMenu.LoadLevel 0", "wait 0.04");
        Assert.False(Get<MainMenu>().musicSource.isPlaying);
        Assert.Equal(0, AudioListener.volume);
        Assert.True(Active("MusicOFF") && !Active("MusicON") && Active("vehicleOFF") && !Active("vehicleON"));
    }

    [Fact]
    public void HomeStartShowsVersionGuestAndHidesBoughtItems()
    {
        Launch();
        Assert.Equal("1.0 Version", Obj("infoVersnTxt").GetComponent<Text>().text);
        Assert.Equal("Welcome Guest", Get<MainMenu>().UserName);
        Assert.True(Active("UnlockAll") && Active("unlockalllevelBtn") && Active("spacialofferBtn"));
        PlayerPrefs.SetInt("UnlockAll", 2);
        PlayerPrefs.SetInt("UnlockAllLevel", 2);
        PlayerPrefs.SetInt("Spacial", 2);
        // Level 2 unlocked in Arrival mode means the second button, index 1, shows its unlocked
        // mark ArrivalLevels1_1.
        PlayerPrefs.SetInt("ArrivalLevelNum", 2);
        Run("call MainMenu.LoadLevel 0", "wait 0.04");
        Assert.False(Active("UnlockAll") || Active("unlockalllevelBtn") || Active("spacialofferBtn") || Active("spacialofferMenu"));
        Assert.True(Active("ArrivalLevels1_1"));
    }

    [Fact]
    public void PagesChainForwardAndBackWithTheirTweens()
    {
        Launch();
        Run("call MainMenu.HometoSelMenu");
        Assert.True(Active("SelectionMenuObj") && !Active("MainMenuObj"));
        // Leaving a page plays its tween backwards (-1), and the page being opened plays forwards
        // (1).
        Assert.Equal(-1, Obj("homeAnim0").GetComponent<DOTweenAnimation>().direction);
        Assert.Equal(1, Obj("carSelAnim0").GetComponent<DOTweenAnimation>().direction);
        Run("call MainMenu.SeltoModeMenu", "call MainMenu.ModetoLevelMenu");
        Assert.True(Active("LevelPageObj") && !Active("ModeMenuObj"));
        Assert.Equal(MainMenu.MenuMode.LevelSelection, Get<MainMenu>().HomeMode);
        // Each back step closes only the page it leaves.
        Run("call MainMenu.LeveltoModeMenu", "call MainMenu.ModetoSelMenu", "call MainMenu.SeltoHomeMenu");
        Assert.True(Active("MainMenuObj") && !Active("SelectionMenuObj") && !Active("ModeMenuObj") && !Active("LevelPageObj"));
    }

    [Fact]
    public void EscapeClosesTheTopmostPageFirst()
    {
        Launch();
        // Escape closes the info page before the cash store, even though the store was opened
        // after it.
        Run("call MainMenu.HometoSelMenu", "call MainMenu.SettingMenu", "call MainMenu.InfoMenu", "call MainMenu.CashStoreShow", "key Escape");
        Assert.True(!Active("InfomenuObj") && Active("CashStoreObj"));
        // Two more presses close the store and then the settings, leaving the selection page.
        Run("key Escape", "key Escape");
        Assert.True(!Active("CashStoreObj") && !Active("SettingMenuObj") && Active("SelectionMenuObj"));
        Run("call MainMenu.SeltoModeMenu", "call MainMenu.ModetoLevelMenu", "key Escape");
        Assert.True(Active("ModeMenuObj") && !Active("LevelPageObj"));
        // From the mode page, Escape goes back to selection and then to home, without requesting a
        // quit.
        Run("key Escape", "key Escape");
        Assert.True(Active("MainMenuObj") && !Application.quitRequested);
    }

    [Fact]
    public void VehiclesAreBoughtOnceOrOpenTheCashStore()
    {
        Launch();
        // The 200 starting coins do not buy vehicle 1, so the cash store opens and the selected
        // car stays 0.
        Run("call MainMenu.VehicleSel 1");
        Assert.True(Active("CashStoreObj"));
        Assert.Equal(0, PlayerPrefs.GetInt("CarID"));
        PlayerPrefs.SetInt("Tcoins", 50000);
        // Buying vehicle 1 costs 40000 (50000 down to 10000), and selecting it again after car 0
        // charges nothing.
        Run("call MainMenu.VehicleSel 1", "call MainMenu.VehicleSel 0", "call MainMenu.VehicleSel 1");
        Assert.Equal(10000, PlayerPrefs.GetInt("Tcoins"));
        Assert.Equal(1, PlayerPrefs.GetInt("CarID"));
        PlayerPrefs.SetInt("Tcoins", 80000);
        Run("call MainMenu.VehicleSel 2");
        // Vehicle 2 costs exactly 80000, which leaves 0 coins.
        Assert.Equal((2, 0), (PlayerPrefs.GetInt("CarID"), PlayerPrefs.GetInt("Tcoins")));
    }

    [Fact]
    public void SettingsPageTogglesEachSetting()
    {
        Launch();
        Run("call MainMenu.SettingMenu");
        Assert.True(Active("SettingMenuObj"));
        Assert.Equal(1, Obj("settingdAnim1").GetComponent<DOTweenAnimation>().direction);
        // ControllMenu switches the control pref from 1 to 2, which shows wheel steering; the
        // other calls turn their settings off.
        Run("call MainMenu.gameSoundToOFF", "call MainMenu.vehicleSoundToOFF", "call MainMenu.VibrationToOFF", "call MainMenu.ControllMenu", "call MainMenu.CustomizationMenu", "call MainMenu.InfoMenu");
        Assert.Equal(new[] { 1, 1, 1, 2 }, new[] { "GMusic", "VSound", "vibration", "controll" }.Select(PlayerPrefs.GetInt));
        Assert.True(Active("wheelSteerON") && Active("ArrowSteerOFF") && Active("colorListObj") && Active("InfomenuObj") && Active("VibrationOFF"));
        Assert.Equal(0, AudioListener.volume);
        // Calling SettingMenu again closes the settings page.
        Run("call MainMenu.gameSoundToON", "call MainMenu.vehicleSoundToON", "call MainMenu.VibrationToON", "call MainMenu.ControllMenu", "call MainMenu.SettingMenu");
        Assert.Equal(new[] { 0, 0, 0, 1 }, new[] { "GMusic", "VSound", "vibration", "controll" }.Select(PlayerPrefs.GetInt));
        Assert.True(Get<MainMenu>().musicSource.isPlaying && Active("ArrowSteerON") && !Active("SettingMenuObj"));
    }

    [Fact]
    public void BoughtFlagShowsItsPromptEachFrameUntilConfirmed()
    {
        Launch();
        Run("call MainMenu.CashStoreShow", "call MainMenu.CashStoreHide");
        Assert.False(Active("CashStoreObj"));
        // A flag of 1 marks the unlock and the offer as bought, and the next frame shows their
        // success prompts and hides the UnlockAll button.
        PlayerPrefs.SetInt("UnlockAll", 1);
        PlayerPrefs.SetInt("Spacial", 1);
        Run("wait 0.02");
        Assert.True(Active("successPromptUnlockObj") && Active("spacialofferSuccess") && !Active("UnlockAll"));
        // Confirming writes 2, so the prompts stay hidden on the frame after.
        Run("call MainMenu.OkPromptUnlock", "call MainMenu.OkPromptOffer", "wait 0.02");
        Assert.False(Active("successPromptUnlockObj") || Active("spacialofferSuccess"));
        Assert.Equal((2, 2), (PlayerPrefs.GetInt("UnlockAll"), PlayerPrefs.GetInt("Spacial")));
        // The coin prompt is opened by hand, because only its OK button is tested.
        Obj("successCoinPromptObj").SetActive(true);
        Run("call MainMenu.OkPromptBuy");
        Assert.False(Active("successCoinPromptObj"));
    }

    [Fact]
    public void HomeShowsTheNextLevelAndTheName()
    {
        Launch();
        PlayerPrefs.SetInt("ArrivalLevelID", 4);
        Run("wait 0.02");
        // The level text shows the saved ID plus one, padded to two digits: ID 4 gives 05, and ID
        // 9 gives 10.
        Assert.Equal("第05关", Obj("levelnotxt").GetComponent<Text>().text);
        PlayerPrefs.SetInt("ArrivalLevelID", 9);
        // On the next frame, the saved name replaces the guest name in the garage text.
        PlayerPrefs.SetString("name", "Ann");
        Run("wait 0.02");
        Assert.Equal("第10关", Obj("levelnotxt").GetComponent<Text>().text);
        Assert.Equal("Ann", Obj("GaragusernameTxt").GetComponent<Text>().text);
    }

    [Fact]
    public void ExitAsksTheAdServiceAndShowsOneBackground()
    {
        Launch();
        // Escape on the bare home page requests a quit.
        Run("key Escape");
        Assert.True(Application.quitRequested);
        Application.quitRequested = false;
        Obj("ExitMenuObj").SetActive(true);
        // Cancel closes the exit menu and returns to the main menu, and SetExitAds leaves exactly
        // one of the five backgrounds shown.
        Run("call MainMenu.cancelMenu", "call MainMenu.SetExitAds");
        Assert.True(!Active("ExitMenuObj") && Active("MainMenuObj"));
        Assert.Single(Enumerable.Range(1, 5), i => Active("BgImg" + i));
        Run("call MainMenu.quietgame");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void AchievementsShowWhenSignedInElseSignInIsTried()
    {
        Launch();
        // Signed out, the call shows no achievements, and the next frame leaves the guest name in
        // place.
        Run("call MainMenu.showMyAchievement", "wait 0.02");
        Assert.Equal(0, Social.achievementsShown);
        Assert.Equal("Welcome Guest", TextOf("GaragusernameTxt"));
        // Once signed in, a single call shows the achievements once.
        Social.localUser.SignInForTest("Ann");
        Run("call MainMenu.showMyAchievement");
        Assert.Equal(1, Social.achievementsShown);
    }

    [Fact]
    public void LinksOpenTheirPages()
    {
        Launch();
        // OpenURL writes to the console, so console output is captured during the four calls and
        // restored before the asserts.
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        Run("call MainMenu.showPrivacyMenu", "call MainMenu.MoreApp", "call MainMenu.GameAds1", "call MainMenu.GameAds2");
        Console.SetOut(console);
        Assert.Contains("privacy-policy.html", output.ToString());
        Assert.Contains("id=com.example.gametwo", output.ToString());
        // One OpenURL line is written per call, four in all.
        Assert.Equal(4, output.ToString().Split("OpenURL").Length - 1);
    }

    [Fact]
    public void LoadLevelOpensTheSceneOfThatBuildIndex()
    {
        Launch();
        // Build index 1 is the Play2 scene.
        Run("call MainMenu.LoadLevel 1", "wait 0.02");
        Assert.Equal("Play2", SceneManager.GetActiveScene().name);
    }
}
