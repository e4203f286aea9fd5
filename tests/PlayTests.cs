/*
 * Plays levels through the Game helpers and checks scene objects, texts and saved keys. Level(n)
 * opens level n, and its second argument sets the mode; 4 is free mode, the value the Mode key
 * also holds. Launch with hand-set PlayerPrefs and MainMenu.LoadLevel reaches a level with chosen
 * settings. Run's move places the car and wait lets frames pass, so time, triggers and menus
 * advance as the engine loop drives them. Static state such as AIHealth.totalCrashes and the ad
 * controller's request count outlives a level, and several asserts depend on that.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Game;

public class PlayTests
{
    // Drives the car into the finish and waits for the complete menu.
    static void Finish() => Run("move 0 0 300", "wait 2.1");

    [Fact]
    public void LevelIsSetUpByMode()
    {
        Level(1);
        // Level 1 is expected to use set 1 of arrival objects, waypoints and brake zones, with no
        // roadblocks.
        Assert.True(Active("ArrivalLevels1") && Active("AllWayPoints1") && Active("AllBrakeZones1") && !Active("roadblocks0"));
        Level(0);
        Assert.True(!LevelManager.StaticInstance.isEmergencyLevel && Active("AllWayPoints0"));
        Level(20);
        // Level 20 is expected to be an emergency level that uses block set 9 and has no
        // waypoints.
        Assert.True(LevelManager.StaticInstance.isEmergencyLevel && Active("roadblocks9") && Active("destblocks9") && !Active("AllWayPoints20"));
        Launch();
        PlayerPrefs.SetInt("Mode", 4);
        PlayerPrefs.SetInt("CarID", 2);
        PlayerPrefs.SetInt("GMusic", 1);
        PlayerPrefs.SetInt("VSound", 1);
        PlayerPrefs.SetInt("controll", 2);
        Run("call MainMenu.LoadLevel 1", "wait 0.04");
        Assert.True(Active("AllCars2") && !Active("AllCars0") && !Active("AllCars1"));
        Assert.True(!Active("besttimeUI") && Active("FreemodeTimer") && !Active("AIChiefCars0") && !Active("playerHealthPanel"));
        // A value of 1 turns music and vehicle sound off, and controll 2 picks wheel steering.
        // Music off also leaves AudioListener.volume at 0.
        Assert.True(Active("MusicOFF") && Active("vehicleOFF") && Active("wheelSteerON") && !Active("ArrowSteerON"));
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void LevelStartPlacesThePlayerAndRivalsAndHoldsForTheTutorial()
    {
        Launch();
        PlayerPrefs.SetInt("ArrivalLevelID", 1);
        PlayerPrefs.SetInt("Mode", 1);
        Run("call MainMenu.LoadLevel 1", "wait 0.02");
        Obj("PlayerPosArrival1").transform.position = new Vector3(5, 0, 7);
        Run("wait 0.02");
        // The spawn point is moved after the first frame, and the car is expected at its x and z
        // after the next frame.
        Assert.Equal((5f, 7f), (Obj("AllCars0").transform.position.x, Obj("AllCars0").transform.position.z));
        Assert.True(Active("AIChiefCars0") && Active("AIChiefCars1") && LevelManager.StaticInstance.isReadytoGo);
        // Rivals on level 1 stand at x = -10, the spot the crash test later drives into.
        Assert.Equal(-10f, Obj("AIChiefCars0").transform.position.x);
        Level(2);
        Assert.True(!Active("AIChiefCars0") && Active("tutorialArrivalObj") && !LevelManager.StaticInstance.isReadytoGo);
        // The arrival tutorial holds the start for about 5 s, so 5.1 s covers it.
        Run("wait 5.1");
        Assert.True(!Active("tutorialArrivalObj") && LevelManager.StaticInstance.isReadytoGo);
        Level(0);
        Assert.True(Active("tutorialPersuitObj") && !LevelManager.StaticInstance.isReadytoGo);
    }

    [Fact]
    public void DrivingDisplayFollowsTheCar()
    {
        Level(1);
        Run("move 0 0 1", "wait 0.04");
        Assert.Equal(("第1关", "100%", "180公里/小时"), (TextOf("levenotxt"), TextOf("healthpaercet"), TextOf("speedtxt")));
        Run("move 0 0 1234.9", "wait 0.04");
        // Moving to z 1234.9 is expected to show 123 as the distance and to swap zone 10 for zone
        // 11.
        Assert.Equal("123", TextOf("destanccetxt"));
        Assert.True(!Active("carAIZone10") && Active("carAIZone11"));
        var nitro = Obj("nitrobtnObj").GetComponent<Image>();
        Run("pedal 0.9 2", "wait 0.1");
        // The nitro fill is expected to be 0.9 after pedal 0.9 and back at 1 after pedal 0.5.
        Assert.Equal(0.9f, nitro.fillAmount, 3);
        Run("pedal 0.5 2", "wait 0.02");
        Assert.Equal(1f, nitro.fillAmount);
    }

    [Fact]
    public void PauseStopsTimeAndSoundUntilResumed()
    {
        Level(1);
        var ads = myAdController._AdController;
        Run("key Escape");
        Assert.True(Active("pauseMenuObj") && !Active("MinimapObj") && !Active("Controller0"));
        Assert.True(Time.timeScale == 0 && AudioListener.pause && ads.adRequests == 1);
        float seconds = Get<FinishLine>().seconds;
        Run("wait 1");
        // With timeScale at 0 every frame's deltaTime is 0, so a second of waiting leaves the
        // clock unchanged.
        Assert.Equal(seconds, Get<FinishLine>().seconds);
        Run("key Escape");
        Assert.True(!Active("pauseMenuObj") && Active("MinimapObj") && Active("Controller0"));
        Assert.True(Time.timeScale == 1 && !AudioListener.pause && AudioListener.volume == 1);
        Level(0);
        Run("key Escape", "call LevelManager.PauseMenu1");
        Assert.False(Active("pauseMenuObj"));
        // Pausing on level 0 and closing with PauseMenu1 is expected to request no further ad
        // beyond the first one.
        Assert.Equal(1, myAdController._AdController.adRequests);
    }

    [Fact]
    public void InGameSettingsAndControls()
    {
        Level(1);
        Run("call LevelManager.OptionMenu");
        Assert.True(Obj("buttonClickSound").GetComponent<AudioSource>().isPlaying);
        var sound = Obj("AllCars0").GetComponent<AudioSource>();
        Run("call LevelManager.vehicleSoundToOFF", "call LevelManager.gameSoundToOFF", "call LevelManager.VibrationToOFF", "call LevelManager.ControllMenu");
        Assert.True(sound.mute && Active("vehicleOFF") && Active("MusicOFF") && Active("wheelSteerON"));
        // For sound, music and vibration a value of 1 means off, and controll 2 means wheel
        // steering.
        Assert.Equal(new[] { 1, 1, 1, 2 }, new[] { "VSound", "GMusic", "vibration", "controll" }.Select(PlayerPrefs.GetInt));
        Run("call LevelManager.vehicleSoundToON", "call LevelManager.gameSoundToON", "call LevelManager.VibrationToON");
        Assert.True(!sound.mute && Active("vehicleON") && Active("MusicON") && PlayerPrefs.GetInt("vibration") == 0);
        Run("call LevelManager.switchCamera1");
        Assert.True(!Obj("cameraObj").GetComponent<RCC_Camera>().enabled && Obj("cameraControllerObj").GetComponent<RCC_CameraOrbit>().enabled);
        Run("call LevelManager.OFFReminder", "call LevelManager.ReadytoStartMenu", "call LevelManager.PolishLightShow particleObj", "call LevelManager.HideAICars AIChiefCars");
        Assert.False(Active("ArrowObjARR") || Active("ArrivalHelp") || Active("particleObj") || Active("AIChiefCars1"));
        // ReadytoStartMenu is expected to store ArrivalHelp as 0 as well as hiding the help.
        Assert.Equal(0, PlayerPrefs.GetInt("ArrivalHelp"));
        Run("call LevelManager.ShowAICars AIChiefCars", "call LevelManager.OFFReminder");
        Assert.True(Active("AIChiefCars0") && Active("ArrowObjARR"));
        Obj("AllCars0").transform.rotation = Quaternion.Euler(30, 10, 5);
        Run("call LevelManager.RePositionPlayer");
        // RePositionPlayer is expected to clear the x and z tilt, turn the yaw from 10 to 12
        // degrees and put the car at height 1.
        Assert.Equal((0f, 12f, 0f, 1f), (Obj("AllCars0").transform.eulerAngles.x, Obj("AllCars0").transform.eulerAngles.y, Obj("AllCars0").transform.eulerAngles.z, Obj("AllCars0").transform.position.y));
    }

    [Fact]
    public void ClockCountsDownInArrivalAndUpInFreeMode()
    {
        Level(1);
        var finish = Get<FinishLine>();
        Run("wait 1");
        // Arrival counts down from a 1:00 limit and shows 00:58 after the first second, while the
        // best time reads 00:45.
        Assert.Equal(("00:58", "00:45"), (TextOf("_text"), TextOf("besttimeUITXT")));
        LevelManager.StaticInstance.isAdsOpened = true;
        Run("wait 1");
        // While isAdsOpened is set, the clock holds.
        Assert.Equal("00:58", TextOf("_text"));
        LevelManager.StaticInstance.isAdsOpened = false;
        Run("move 0 0 300", "wait 1");
        // Crossing the finish also stops the clock.
        Assert.Equal("00:58", TextOf("_text"));
        Level(0);
        Run("wait 1");
        Assert.Equal((1f, 0f), (Get<FinishLine>().minutes, Get<FinishLine>().seconds));
        // The scene's time limit of 1:00 is where free mode starts counting up.
        Level(1, 4);
        Run("wait 1");
        // Free mode counts up from the 1:00 limit, so one second in it shows 01:01.
        Assert.Equal("01:01", TextOf("_text"));
    }

    [Fact]
    public void FinishingAnArrivalLevelPaysAndUnlocksTheNext()
    {
        Level(1);
        PlayerPrefs.SetInt("ArrivalLevelNum", 2);
        Run("wait 1", "move 0 0 300", "wait 0.02");
        Assert.True(Active("finishtext") && !Obj("finishlineObj").GetComponent<MeshRenderer>().enabled);
        Run("wait 2.1");
        var finish = Get<FinishLine>();
        Assert.True(Active("levcomptObj") && !Active("finishtext") && Active("AllStars2") && Active("Jobsdone2") && Active("jobdoneTXTObj2") && Active("brustedObj"));
        // Finishing entry 1 with time left is expected to earn 3 stars and to raise
        // ArrivalLevelNum from 2 to 3.
        Assert.Equal((3, 3), (PlayerPrefs.GetInt("LevelStarAR1"), PlayerPrefs.GetInt("ArrivalLevelNum")));
        Assert.Equal(finish.seconds, PlayerPrefs.GetFloat("ArrivalSeconds1"));
        int reward = (int)(finish.seconds * 10 + 500);
        // The reward is the seconds left × 10 + 500 base, so 57.1 s gives $1071. With no crashes
        // the crash bonus is $ 0.
        Assert.Equal(("$500", "$ 0", "$" + reward), (TextOf("finishTXT4"), TextOf("finishTXT5"), TextOf("finishTXT6")));
        Assert.Equal(200 + reward, PlayerPrefs.GetInt("Tcoins"));
        // Finishing mutes the listener and stores the 300 units driven as TDistance.
        Assert.Equal((0, 300f), (AudioListener.volume, PlayerPrefs.GetFloat("TDistance")));
    }

    [Fact]
    public void DoubleRewardPaysTheRewardOnceMore()
    {
        Level(1);
        Finish();
        int coins = PlayerPrefs.GetInt("Tcoins");
        float reward = Get<FinishLine>().seconds * 10 + 500;
        Run("call LevelManager.DoubleRewardShow");
        Assert.False(Active("dbrewardBtn"));
        Assert.Equal("$" + (int)(reward * 2), TextOf("finishTXT6"));
        // The text shows twice the reward, but only one more reward is paid, because the first one
        // was paid at the finish.
        Assert.Equal(coins + (int)reward, PlayerPrefs.GetInt("Tcoins"));
    }

    [Fact]
    public void TimeOutOffersTheContinueMenuThenTheFailedMenu()
    {
        Level(1);
        var finish = Get<FinishLine>();
        finish.seconds = 0.5f;
        Run("wait 1");
        Assert.True(Active("continueMenuObj") && !Active("levFailedObj") && !Active("Controller0"));
        Assert.Equal("countdown8", Obj("counterImg").GetComponent<Image>().sprite.name);
        Run("call LevelManager.ResumeCrashedMenu");
        // A resume grants 15 s, and the counter is expected to reach 2.
        Assert.True(!Active("continueMenuObj") && Active("Controller0") && finish.seconds == 15 && LevelManager.StaticInstance.resumercounter == 2);
        finish.seconds = 0.1f;
        Run("wait 0.2", "call LevelManager.CancelContinueMenu", "wait 0.1");
        // On the second time-out, cancelling goes straight to the failed menu.
        Assert.True(!Active("continueMenuObj") && Active("levFailedObj"));
        Level(1);
        Get<FinishLine>().seconds = 0.1f;
        Run("wait 10");
        // Left alone, the continue countdown runs out within 10 s, the failed menu opens and time
        // stops.
        Assert.True(!Active("continueMenuObj") && Active("levFailedObj") && Time.timeScale == 0);
        // The failed menu asks for its ad once, however often it is called.
        int ads = myAdController._AdController.adRequests;
        Run("call FinishLine.LevelFailedMenu");
        Assert.Equal(ads, myAdController._AdController.adRequests);
        Assert.True(Obj("AllCars0").GetComponent<Rigidbody>().isKinematic);
        // A continue from the failed menu gives the next time-out a fresh countdown.
        Run("call LevelManager.ResumeCrashedMenu");
        Get<FinishLine>().seconds = 0.1f;
        Run("wait 0.2");
        Assert.True(Active("continueMenuObj") && !Active("levFailedObj"));
        Assert.Equal("countdown8", Obj("counterImg").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void LeavingALevelGoesBehindTheLoadingBar()
    {
        Level(1);
        Finish();
        Run("call LevelManager.NextLev");
        Assert.True(Active("loadingObj") && LevelManager.isFromLevelComptNext);
        Run("wait 0.1");
        // Next from level 1 stores ArrivalLevelID 2, while from level 20 it stays at 20.
        Assert.Equal(2, PlayerPrefs.GetInt("ArrivalLevelID"));
        var before = LevelManager.StaticInstance;
        Run("call LevelManager.RetryLev", "wait 0.1");
        Assert.True(before != LevelManager.StaticInstance && LevelManager.StaticInstance != null);
        Level(20);
        Run("call LevelManager.NextLev", "wait 0.1");
        Assert.Equal(20, PlayerPrefs.GetInt("ArrivalLevelID"));
        Level(1);
        Finish();
        Run("call LevelManager.BacktoHome", "wait 0.1");
        Assert.Equal(300, PlayerPrefs.GetInt("TravelledDistance"));
        // BacktoHome stores the 300 units as the int TravelledDistance. TimeSpend exceeds 2
        // because Finish alone waits 2.1 s.
        Assert.True(PlayerPrefs.GetFloat("TimeSpend") > 2 && Active("MainMenuObj") && !Active("LevelPageObj"));
        Level(1);
        Run("call LevelManager.PausetoHome", "wait 0.1");
        // Leaving from the pause menu opens the level page in the Home scene.
        Assert.True(Active("LevelPageObj") && SceneManager.GetActiveScene().name == "Home");
    }

    [Fact]
    public void FreeModeFinishesFromItsButton()
    {
        Level(1, 4);
        Run("wait 1", "call FinishLine.LevelCompletedMenu", "wait 2.1");
        Assert.True(Active("levcomptObj"));
        var finish = Get<FinishLine>();
        // Free mode pays on the whole clock: (minutes × 60 + seconds) × 10 + 500, on top of 200
        // starting coins.
        Assert.Equal(200 + (int)((finish.minutes * 60 + finish.seconds) * 10 + 500), PlayerPrefs.GetInt("Tcoins"));
    }

    [Fact]
    public void BestTimeKeepsTheMostTimeLeftInEachMode()
    {
        Level(0);
        var finish = Get<FinishLine>();
        foreach (var (record, key) in new (Action, string)[] { (finish.ArrivalFinished, "Arrival"), (finish.CheckPointFinished, "CkPoint"), (finish.ParkingFinished, "Parking") })
        {
            (float, float) Record(float minutes, float seconds)
            {
                (finish.minutes, finish.seconds) = (minutes, seconds);
                record();
                return (PlayerPrefs.GetFloat(key + "Minutes0"), PlayerPrefs.GetFloat(key + "Seconds0"));
            }
            // A time is kept only when more time is left. 0:40 beats 0:30 and 1:10 beats 0:40, but
            // 1:05 (65 s) and 0:55 (55 s) lose to 1:10 (70 s), so minutes count before seconds.
            Assert.Equal((0f, 30f), Record(0, 30));
            Assert.Equal((0f, 40f), Record(0, 40));
            Assert.Equal((1f, 10f), Record(1, 10));
            Assert.Equal((1f, 10f), Record(1, 5));
            Assert.Equal((1f, 10f), Record(0, 55));
        }
    }

    [Fact]
    public void MinimapFollowsAndTurnsWithTheCar()
    {
        Level(1);
        Obj("AllCars0_0").transform.position = new Vector3(0, 100, 0);
        Obj("AllCars0").transform.rotation = Quaternion.Euler(0, 30, 0);
        Run("move 10 0 20", "wait 0.02");
        var camera = Obj("AllCars0_0").transform.position;
        // The minimap camera keeps its height of 100 and is expected at x 60, z 70 once the car
        // moves to 10, 20.
        Assert.Equal((60f, 100f, 70f), (camera.x, camera.y, camera.z));
        // The minimap turns with the car's 30-degree yaw.
        Assert.Equal(30f, Obj("minimapUIObj").transform.eulerAngles.z);
    }

    [Fact]
    public void ResetButtonReloadsTheLevel()
    {
        Level(1);
        var before = LevelManager.StaticInstance;
        Run("wait 0.02");
        Assert.Same(before, LevelManager.StaticInstance);
        Run("button ResetObject");
        // The ResetObject button is expected to reload Play2 with a new LevelManager.
        Assert.True(before != LevelManager.StaticInstance && LevelManager.StaticInstance != null);
        Assert.Equal("Play2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void CrashesIntoRivalsAreCountedAndPaid()
    {
        Level(1);
        Run("wait 0.02", "move -10 0 5", "wait 0.1");
        // Driving to x = -10 meets the rival placed there and counts one crash.
        Assert.Equal(1, AIHealth.totalCrashes);
        Run("move 0 0 0", "wait 0.02", "move 10 0 5", "wait 0.02");
        // Moving away first lets the second contact be a new trigger entry, since the engine only
        // reports new overlaps. Each crash adds $100 to the bonus.
        Assert.Equal(2, AIHealth.totalCrashes);
        Finish();
        Assert.Equal(("2", "$ 200"), (TextOf("finishTXT2"), TextOf("finishTXT5")));
        // A level whose rivals never show starts again from no crashes.
        Level(2);
        Finish();
        // Level 2's rivals stay inactive, and totalCrashes is expected to be back at 0.
        Assert.Equal(("0", "$ 0"), (TextOf("finishTXT2"), TextOf("finishTXT5")));
    }
}
