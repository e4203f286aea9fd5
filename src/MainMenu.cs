/*
 * Runs the home scene's menu. It applies first-run defaults and saved sound settings, moves
 * between the home, car selection, mode and level panels, and handles settings, the store, vehicle
 * purchases and external links. Each panel change reverses the outgoing DOTween animations, swaps
 * the active GameObjects, restarts the incoming ones and records the page in HomeMode. PlayerPrefs
 * is the shared state: LevelSelect reads the ArrivalLevelNum default set here, and Update polls
 * purchase and offer flags every frame to show success prompts.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    /// <summary>
    /// Page and mode values held in HomeMode; the navigation methods set the page values, and
    /// LevelSelect sets Arrivial or FreeMode from the stored Mode key.
    /// </summary>
    public enum MenuMode
    {
        MainMenu,

        CarSelection,

        LevelSelection,

        Arrivial,

        Checkpoint,

        Parking,
        ModeSelection,
        FreeMode
    }
    public GameObject ExitMenuObj;                                    // Exit menu on Home Page
    public GameObject CashStoreObj;                                   // Cash store on Home Page
    public GameObject SettingMenuObj;                                 // Setting menu on Home Page
    public GameObject MainMenuObj;                                    // Main Menu which consist of Play Button
    public GameObject SelectionMenuObj;                                // Car Selection page
    public GameObject ModeMenuObj;
    public GameObject LevelPageObj;                                       // Level page
    public GameObject InfomenuObj;

    public DOTweenAnimation[] homeAnim;                                   // Home Page Animation
    public DOTweenAnimation[] carSelAnim;                                 // Car Selection Animation
    public DOTweenAnimation[] modeSelAnim;                                   // Mode Selection Animation
    public DOTweenAnimation[] levelAnim;                                // Level Page Animation
    public DOTweenAnimation[] cashStoreAnim;                                      // Cash Store Animation
    public DOTweenAnimation exitAnim;                                   // Exit Menu Animation
    public DOTweenAnimation[] settingdAnim;                                		// Setting Menu Animation
    public DOTweenAnimation infoMenuAnim;

    // On/Off button for sound settings menu
    public GameObject MusicON;
    public GameObject MusicOFF;
    public GameObject vehicleON;
    public GameObject vehicleOFF;
    public GameObject VibrationON;
    public GameObject VibrationOFF;
    public GameObject wheelSteerOFF;
    public GameObject wheelSteerON;
    public GameObject ArrowSteerOFF;
    public GameObject ArrowSteerON;
    public GameObject colorListObj;

    //Relevant sounds
    public AudioSource musicSource;
    public Text HomeusernameTxt;
    public Text GaragusernameTxt;
    public Image profileIMG;
    public Image profileIMG2;
    public Sprite profileSP;
    private Sprite image;
    public string UserName;
    public static bool isFirstTime;
    /// <summary>
    /// Coins written to Tcoins by Awake when the first-run defaults are applied.
    /// </summary>
    public int StartingScore = 200;
    // Text for showing current level
    public Text levelnotxt;

    //Exit Scene Ads
    public Image exitBg;
    public Sprite[] exitSp;

    //Temp
    public GameObject logo1;

    //Prompt
    public GameObject homemenuObj;
    public GameObject spacialofferBtn;
    public GameObject spacialofferMenu;
    public GameObject spacialofferSuccess;
    public GameObject successCoinPromptObj;
    public GameObject UnlockAll;
    public GameObject successPromptUnlockObj;
    public GameObject BgImg1;
    public GameObject BgImg2;
    public GameObject BgImg3;
    public GameObject BgImg4;
    public GameObject BgImg5;
    public Text infoVersnTxt;
    public LevelSelect levelselObj;
    public GameObject unlockalllevelBtn;

    /// <summary>
    /// Shared with LevelSelect, which overwrites it from the stored Mode before acting on a level
    /// choice, so the LevelSelection value set by ModetoLevelMenu does not survive that choice.
    /// </summary>
    public MenuMode HomeMode;

    // Make Player First Time initial Setup
    void Awake()
    {
        // The marker 3 decides whether defaults are applied. Saves written before it existed, or
        // holding another value, are reset to these starting values, including StartingScore coins.
        if (PlayerPrefs.GetInt("FirstRun") != 3)
        {
            PlayerPrefs.SetInt("FirstRun", 3);
            PlayerPrefs.SetInt("ArrivalLevelNum", 1);
            PlayerPrefs.SetInt("CkPointLevelNum", 1);
            PlayerPrefs.SetInt("ParkingLevelNum", 1);
            PlayerPrefs.SetInt("controll", 1);
            PlayerPrefs.SetInt("pauseback", 0);
            PlayerPrefs.SetInt("Tcoins", StartingScore);
            PlayerPrefs.SetInt("GMusic", 0);
            PlayerPrefs.SetInt("VSound", 0);
            PlayerPrefs.SetInt("vibration", 0);
            PlayerPrefs.SetInt("Quality", 2);

            Debug.Log("First Enter" + PlayerPrefs.GetInt("ArrivalLevelNum"));
        }
        AudioListener.pause = false;
        // A stored 1 means music is off: the music source stops, the toggle shows its off state
        // and the global listener volume drops to 0. Any other value restores volume 1 without
        // calling Play on the music source.
        if (PlayerPrefs.GetInt("GMusic") == 1)
        {
            musicSource.Stop();
            MusicON.SetActive(false);
            MusicOFF.SetActive(true);
            AudioListener.volume = 0;
        }
        else
        {
            AudioListener.volume = 1;
        }
        // VSound 1 means vehicle sound is off; only the toggle visuals change here.
        if(PlayerPrefs.GetInt("VSound") == 1)
        {
            vehicleON.SetActive(false);
            vehicleOFF.SetActive(true);
        }
    }

    // Use this for initialization
    void Start()
    {
        infoVersnTxt.text = Application.version + " Version";
        LevelManager.isFromLevelComptNext = false;
        // Jumping straight to the level page needs both the stored pauseback flag and
        // LevelManager.isFromPlayMenu; otherwise the home panel opens and pauseback is cleared.
        // isFromPlayMenu is reset right after, so the shortcut applies once per return.
        if (PlayerPrefs.GetInt("pauseback") == 1 && LevelManager.isFromPlayMenu)
        {
            ModetoLevelMenu();
        }
        else
        {
            homemenuObj.SetActive(true);
            PlayerPrefs.SetInt("pauseback", 0);
        }
        LevelManager.isFromPlayMenu = false;
        // The callback can run after Start returns, so the name check below can see the name
        // stored before this sign-in attempt, and Update keeps the label in step afterwards. A
        // failed sign-in stores the guest greeting as the name.
        Social.localUser.Authenticate((bool success) =>
        {
            if (success)
            {
                GaragusernameTxt.text = Social.localUser.userName;
                PlayerPrefs.SetString("name", Social.localUser.userName);
                UserName = PlayerPrefs.GetString("name");
                // Authenticated and registered.
            }
            else
            {
                PlayerPrefs.SetString("name", "Welcome Guest");
            }
        });
        if (PlayerPrefs.GetString("name") == string.Empty)
        {
            GaragusernameTxt.text = "Welcome Guest";
            UserName = "Welcome Guest";
        }
        else
        {
            GaragusernameTxt.text = PlayerPrefs.GetString("name");
            UserName = PlayerPrefs.GetString("name");
        }
        // Purchase flags use 1 for done but not yet acknowledged and 2 for acknowledged; either
        // value hides the matching buy button at start. For UnlockAllLevel, the level page is also
        // refreshed through SetLevel1.
        if (PlayerPrefs.GetInt("UnlockAll") == 1 || PlayerPrefs.GetInt("UnlockAll") == 2)
        {
            UnlockAll.SetActive(false);
        }

        if (PlayerPrefs.GetInt("UnlockAllLevel") == 1 || PlayerPrefs.GetInt("UnlockAllLevel") == 2)
        {
            unlockalllevelBtn.SetActive(false);
            levelselObj.SetLevel1();
        }

        if (PlayerPrefs.GetInt("Spacial") == 1 || PlayerPrefs.GetInt("Spacial") == 2)
        {
            spacialofferBtn.SetActive(false);
            spacialofferMenu.SetActive(false);
        }
    }

    void Update()
    {
        // Escape closes only the first open panel in this order: info, cash store, settings, car
        // selection, mode, level page. With none of them open, it goes to the exit path.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (InfomenuObj.activeSelf)
            {
                InfoMenu();
            }
            else if (CashStoreObj.activeSelf)
            {
                CashStoreHide();
            }
            else if (SettingMenuObj.activeSelf)
            {
                SettingMenu();
            }
            else if (SelectionMenuObj.activeSelf)
            {
                SeltoHomeMenu();
            }
            else if (ModeMenuObj.activeSelf)
            {
                ModetoSelMenu();
            }
            else if (LevelPageObj.activeSelf)
            {
                LeveltoModeMenu();
            }
            else
            {
                ExitMenu();
            }
        }

        // While not signed in, the user name and profile image reset to guest every frame. The
        // label below still prefers the stored name and falls back to UserName only when the key
        // is absent.
        if (!Social.localUser.authenticated)
        {
            UserName = "Welcome Guest";
            profileIMG2.sprite = profileSP;
        }

        GaragusernameTxt.text = PlayerPrefs.GetString("name", UserName);

        // ArrivalLevelID is zero-based, so the label shows it plus one, padded to two digits: id 0
        // shows 01, and id 9 shows 10 with no padding.
        if (PlayerPrefs.GetInt("ArrivalLevelID") + 1 < 10)
        {
            levelnotxt.text = "第0" + (PlayerPrefs.GetInt("ArrivalLevelID") + 1)+"关";
        }
        else
        {
            levelnotxt.text ="第"+ (PlayerPrefs.GetInt("ArrivalLevelID") + 1)+"关";
        }

        // UnlockAll and Spacial stay at 1 until the OK handlers set them to 2, so their success
        // prompts are re-shown every frame until acknowledged.
        if (PlayerPrefs.GetInt("UnlockAll") == 1)
        {
            UnlockAll.SetActive(false);
            successPromptUnlockObj.SetActive(true);
        }

        if (PlayerPrefs.GetInt("Spacial") == 1)
        {
            spacialofferBtn.SetActive(false);
            spacialofferMenu.SetActive(false);
            spacialofferSuccess.SetActive(true);
        }
        // UnlockAllLevel has no prompt: the level refresh runs once and the flag is moved to 2
        // here, so later frames skip it.
        if (PlayerPrefs.GetInt("UnlockAllLevel") == 1)
        {
            unlockalllevelBtn.SetActive(false);
            levelselObj.SetLevel1();
            PlayerPrefs.SetInt("UnlockAllLevel", 2);
        }
    }

    public void OkPromptUnlock()
    {
        // Moving UnlockAll from 1 to 2 stops Update from reopening the success prompt.
        PlayerPrefs.SetInt("UnlockAll", 2);
        successPromptUnlockObj.SetActive(false);

    }
    //for spacial offer 
    public void OkPromptOffer()
    {
        // Setting Spacial to 2 stops Update from reopening the offer success prompt.
        PlayerPrefs.SetInt("Spacial", 2);
        spacialofferSuccess.SetActive(false);
    }

    public void OkPromptBuy()
    {
        successCoinPromptObj.SetActive(false);
    }

    // Loading scene based on scene Id
    public void LoadLevel(int index)
    {
        // Loads by build index synchronously, unlike LevelSelect, which loads Play2 asynchronously
        // behind a progress bar.
        SceneManager.LoadScene(index);
    }

    //Exit Scene
    public void ExitMenu()
    {
        SoundController.Static.PlayButtonClickSound();
        myAdController._AdController.exit();
    }

    //Set pictures
    public void SetExitAds()
    {
        // With integer bounds the upper value is excluded, so ran is 1 to 5 and exactly one of the
        // five backgrounds is left active.
        int ran = Random.Range(1, 6);
        print("rang" + ran);
        if (ran == 1)
        { BgImg1.SetActive(true);
            BgImg2.SetActive(false);
        BgImg3.SetActive(false);
        BgImg4.SetActive(false);
        BgImg5.SetActive(false); }

        if (ran == 2)
        { BgImg2.SetActive(true);
            BgImg1.SetActive(false);
        BgImg3.SetActive(false);
        BgImg4.SetActive(false);
        BgImg5.SetActive(false); }

        if (ran == 3)
        { BgImg3.SetActive(true);
            BgImg1.SetActive(false);
            BgImg2.SetActive(false);
            BgImg4.SetActive(false);
        BgImg5.SetActive(false); }

        if (ran == 4)
        { BgImg4.SetActive(true);
            BgImg3.SetActive(false);
            BgImg2.SetActive(false);
            BgImg1.SetActive(false);
            BgImg5.SetActive(false);
        }

        if (ran == 5)
        { BgImg5.SetActive(true);
            BgImg3.SetActive(false);
            BgImg1.SetActive(false);
            BgImg2.SetActive(false);
            BgImg4.SetActive(false);
        }
    }

    //Exit cancel
    public void cancelMenu()
    {

        // With no exit panel assigned, only the back sound plays.
        if (ExitMenuObj != null)
        {
            ExitMenuObj.SetActive(false);
            MainMenuObj.SetActive(true);
        }
        SoundController.Static.playBackSound();
    }

    //CashStore show
    public void CashStoreShow()
    {
        CashStoreObj.SetActive(true);
        cashStoreAnim[0].DORestart(false);
        SoundController.Static.PlayButtonClickSound();
    }

    //CashStore Hide
    public void CashStoreHide()
    {
        // The panel is deactivated in the same call, right after its tweens are set to reverse.
        for (int i = 0; i < cashStoreAnim.Length; i++)
        {
            cashStoreAnim[i].DOPlayBackwards();
        }
        CashStoreObj.SetActive(false);
        SoundController.Static.playBackSound();
    }

    //Setting menu
    public void SettingMenu()
    {
        // Toggles the panel. Opening restarts only the first two settingdAnim entries, so that
        // array needs at least two; closing reverses all of them.
        if (SettingMenuObj != null)
        {
            if (SettingMenuObj.activeSelf)
            {
                SettingMenuObj.SetActive(false);
                for (int i = 0; i < settingdAnim.Length; i++)
                {
                    settingdAnim[i].DOPlayBackwards();
                }
            }
            else
            {
                SettingMenuObj.SetActive(true);
                settingdAnim[0].DORestart(false);
                settingdAnim[1].DORestart(false);
            }
        }
        SoundController.Static.PlayButtonClickSound();
    }

    // Customization
    public void CustomizationMenu()
    {
        // With no color list assigned, only the click plays.
        if (colorListObj != null)
        {
            if (colorListObj.activeSelf)
            {
                colorListObj.SetActive(false);
            }
            else
            {
                colorListObj.SetActive(true);
            }
        }
        SoundController.Static.PlayButtonClickSound();
    }

    // Play Button Touch on Home page to Selection page

    public void HometoSelMenu()
    {
        // An ad call runs before the page change in both directions between home and car
        // selection; the other transitions here do not make it.
        myAdController._AdController.ShowAD();
        for (int i = 0; i < homeAnim.Length; i++)
        {
            homeAnim[i].DOPlayBackwards();
        }
        MainMenuObj.SetActive(false);
        SelectionMenuObj.SetActive(true);
        for (int j = 0; j < carSelAnim.Length; j++)
        {
            carSelAnim[j].DORestart(false);
        }
        HomeMode = MenuMode.CarSelection;
        SoundController.Static.PlayButtonClickSound();
    }

    // Back Button Press on home page

    public void SeltoHomeMenu()
    {
        myAdController._AdController.ShowAD();
        for (int i = 0; i < carSelAnim.Length; i++)
        {
            carSelAnim[i].DOPlayBackwards();
        }
        SelectionMenuObj.SetActive(false);
        MainMenuObj.SetActive(true);
        HomeMode = MenuMode.MainMenu;
        for (int j = 0; j < homeAnim.Length; j++)
        {
            homeAnim[j].DORestart(false);
        }
        SoundController.Static.playBackSound();
    }

    // Sellection to game mode selection

    public void SeltoModeMenu()
    {
        for (int i = 0; i < carSelAnim.Length; i++)
        {
            carSelAnim[i].DOPlayBackwards();
        }
        SelectionMenuObj.SetActive(false);
        ModeMenuObj.SetActive(true);
        // Only the first mode tween is restarted on entry, while leaving the mode page reverses
        // all of them.
        modeSelAnim[0].DORestart(false);
        HomeMode = MenuMode.ModeSelection;
        SoundController.Static.PlayButtonClickSound();
    }

    // Mode selection to level page

    public void ModetoLevelMenu()
    {
        for (int i = 0; i < modeSelAnim.Length; i++)
        {
            modeSelAnim[i].DOPlayBackwards();
        }
        ModeMenuObj.SetActive(false);
        LevelPageObj.SetActive(true);
        // Start also calls this method to return from a paused game, so it must work without any
        // earlier page having been shown.
        levelAnim[0].DORestart(false);
        HomeMode = MenuMode.LevelSelection;
        SoundController.Static.PlayButtonClickSound();
    }

    //Leve back button

    public void LeveltoModeMenu()
    {
        for (int i = 0; i < levelAnim.Length; i++)
        {
            levelAnim[i].DOPlayBackwards();
        }
        ModeMenuObj.SetActive(true);
        LevelPageObj.SetActive(false);
        modeSelAnim[0].DORestart(false);
        HomeMode = MenuMode.ModeSelection;
        SoundController.Static.PlayButtonClickSound();
    }
    public void ModetoSelMenu()
    {
        for (int i = 0; i < modeSelAnim.Length; i++)
        {
            modeSelAnim[i].DOPlayBackwards();
        }
        ModeMenuObj.SetActive(false);
        SelectionMenuObj.SetActive(true);
        for (int j = 0; j < carSelAnim.Length; j++)
        {
            carSelAnim[j].DORestart(false);
        }
        SoundController.Static.playBackSound();
        // Sets the page back to CarSelection after the sound, so Escape in Update and other
        // readers see the car page as current.
        HomeMode = MenuMode.CarSelection;
    }

    public void VehicleSel(int index)
    {
        SoundController.Static.playBackSound();
        // Index 0 is free. Index 1 is bought once for 40000 coins and tracked by BusBuy; index 2
        // costs 80000 and is tracked by TruckBuy. With 50000 coins and BusBuy 0, index 1 sets
        // CarID 1 and BusBuy 1 and leaves 10000 coins; with 30000 coins the cash store opens
        // instead. An unknown index, or a flag other than 0 or 1, changes nothing.
        if (index == 0)
        {
            PlayerPrefs.SetInt("CarID", index);
        }
        else if (index == 1 && PlayerPrefs.GetInt("Tcoins") >= 40000 && PlayerPrefs.GetInt("BusBuy") == 0)
        {
            PlayerPrefs.SetInt("CarID", index);
            PlayerPrefs.SetInt("BusBuy", 1);
            PlayerPrefs.SetInt("Tcoins", PlayerPrefs.GetInt("Tcoins") - 40000);
        }
        else if (index == 1 && PlayerPrefs.GetInt("Tcoins") < 40000 && PlayerPrefs.GetInt("BusBuy") == 0)
        {
            CashStoreShow();
        }
        else if (index == 1 && PlayerPrefs.GetInt("BusBuy") == 1)
        {
            PlayerPrefs.SetInt("CarID", index);
        }
        else if (index == 2 && PlayerPrefs.GetInt("Tcoins") >= 80000 && PlayerPrefs.GetInt("TruckBuy") == 0)
        {
            PlayerPrefs.SetInt("CarID", index);
            PlayerPrefs.SetInt("TruckBuy", 1);
            PlayerPrefs.SetInt("Tcoins", PlayerPrefs.GetInt("Tcoins") - 80000);
        }
        else if (index == 2 && PlayerPrefs.GetInt("Tcoins") < 80000 && PlayerPrefs.GetInt("TruckBuy") == 0)
        {
            CashStoreShow();
        }
        else if (index == 2 && PlayerPrefs.GetInt("TruckBuy") == 1)
        {
            PlayerPrefs.SetInt("CarID", index);
        }
    }

    //Settings mainmenu

    public void gameSoundToOFF()
    {
        MusicON.SetActive(false);
        MusicOFF.SetActive(true);
        // GMusic 1 means off, matching the check in Awake; volume 0 mutes all audio through the
        // listener, not just music.
        PlayerPrefs.SetInt("GMusic", 1);
        SoundController.Static.PlayButtonClickSound();
        musicSource.Stop();
        AudioListener.volume = 0;
    }

    public void gameSoundToON()
    {
        MusicON.SetActive(true);
        MusicOFF.SetActive(false);
        PlayerPrefs.SetInt("GMusic", 0);
        SoundController.Static.PlayButtonClickSound();
        musicSource.Play();
        AudioListener.volume = 1;
    }

    public void vehicleSoundToOFF()
    {
        vehicleON.SetActive(false);
        vehicleOFF.SetActive(true);
        // VSound uses the same 1-is-off convention as GMusic.
        PlayerPrefs.SetInt("VSound", 1);
        SoundController.Static.PlayButtonClickSound();
    }

    public void vehicleSoundToON()
    {
        vehicleON.SetActive(true);
        vehicleOFF.SetActive(false);
        PlayerPrefs.SetInt("VSound", 0);
        SoundController.Static.PlayButtonClickSound();
    }

    public void VibrationToOFF()
    {
        VibrationON.SetActive(false);
        VibrationOFF.SetActive(true);
        // vibration also stores 1 for off and 0 for on.
        PlayerPrefs.SetInt("vibration", 1);
        SoundController.Static.PlayButtonClickSound();
    }

    public void VibrationToON()
    {
        VibrationON.SetActive(true);
        VibrationOFF.SetActive(false);
        PlayerPrefs.SetInt("vibration", 0);
        SoundController.Static.PlayButtonClickSound();
    }

    public void ControllMenu()
    {
        // controll alternates between 1 and 2, swapping the steering toggles each time; Awake's
        // default is 1, and any other stored value only plays the click.
        if(PlayerPrefs.GetInt("controll") == 1)
        {
            PlayerPrefs.SetInt("controll", 2);
            wheelSteerOFF.SetActive(false);
            ArrowSteerOFF.SetActive(true);
            wheelSteerON.SetActive(true);
            ArrowSteerON.SetActive(false);
        }
       else if (PlayerPrefs.GetInt("controll") == 2)
        {
            PlayerPrefs.SetInt("controll", 1);
            wheelSteerOFF.SetActive(true);
            ArrowSteerOFF.SetActive(false);
            wheelSteerON.SetActive(false);
            ArrowSteerON.SetActive(true);
        }
        SoundController.Static.PlayButtonClickSound();
    }

    public void quietgame()
    {
        SoundController.Static.playBackSound();
        // Application.Quit has no effect when running in the editor.
        Application.Quit();
    }
    public void InfoMenu()
    {
        // Toggles the info panel; Update also calls it so Escape can close the panel.
        if(InfomenuObj.activeSelf)
        {
            InfomenuObj.SetActive(false);
            infoMenuAnim.DOPlayBackwards();
        }
        else
        {
            InfomenuObj.SetActive(true);
            infoMenuAnim.DORestart(false);
        }
    }

    public void showMyAchievement()
    {
        // When not signed in, this call only attempts sign-in and stores the name on success; the
        // achievements UI is not opened in the same call.
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    GaragusernameTxt.text = Social.localUser.userName;
                    PlayerPrefs.SetString("name", Social.localUser.userName);
                    UserName = PlayerPrefs.GetString("name");
                }
            });
        }
    }

    public void showPrivacyMenu()
    {
        Application.OpenURL("http://studio.example/privacy-policy.html");
    }

    public void MoreApp()
    {
        // Each link method plays the back sound first and then hands the address to the system's
        // URL handler.
        SoundController.Static.playBackSound();
        Application.OpenURL("https://play.google.com/store/apps/developer?id=Example+Studio+Games");
    }

    public void GameAds1()
    {
        SoundController.Static.playBackSound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.gameone");
    }

    public void GameAds2()
    {
        SoundController.Static.playBackSound();
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.gametwo");
    }
}
