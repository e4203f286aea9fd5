/*
 * Shows saved Arrival-mode progress on the level page and starts loading the Play2 scene. Start
 * and SetLevel1 read the unlocked-level count and per-level star counts from PlayerPrefs and
 * toggle child objects of each level entry. Start also fills the best-time labels. Before a level
 * is chosen, the shared MainMenu's HomeMode is set from the stored Mode key, and LoadLevel uses it
 * to either store the chosen level id or load at once. Every load path here runs through
 * LoadAsynchronously, which shows the loading panel and drives the fill image.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
public class LevelSelect : MonoBehaviour
{
    public GameObject[] ArrivalLevels;
    [HideInInspector]
    public int unlockedLevels;
    [HideInInspector]
    public int temp2;
    [HideInInspector]
    public int temp3;
    public Text[] ArrivalbestTime;
    public GameObject ArrivalLevel;
    public MainMenu mainmenuSR;
    /// <summary>
    /// ModeSelection addresses indices 0 and 1 directly, so at least two entries are needed.
    /// </summary>
    public DOTweenAnimation[] LevelAnim;
    public GameObject LoadingMenuObj;
    /// <summary>
    /// Current scene load, replaced on each LoadAsynchronously call.
    /// </summary>
    private AsyncOperation ao;
    public Image fillImage;
    public GameObject freepromt;
    void Start()
    {
        // Stored Mode 4 picks FreeMode; 1, a missing key or any other value falls back to
        // Arrivial. SetMode1 repeats this mapping.
        if (PlayerPrefs.GetInt("Mode") == 1 || !PlayerPrefs.HasKey("Mode"))
        {
            mainmenuSR.HomeMode = MainMenu.MenuMode.Arrivial;
        }
        else if (PlayerPrefs.GetInt("Mode") == 4)
        {
            mainmenuSR.HomeMode = MainMenu.MenuMode.FreeMode;
        }
        else
        {
            mainmenuSR.HomeMode = MainMenu.MenuMode.Arrivial;
        }
        // "ArrivalLevelNum" holds the count of unlocked levels, so index a is unlocked only while
        // a < unlockedLevels; a value of 3 unlocks indices 0 to 2.
        unlockedLevels = PlayerPrefs.GetInt("ArrivalLevelNum");
        // The loop runs to unlockedLevels inclusive, but the last pass does nothing because of the
        // unlockedLevels > a check. ArrivalLevels must hold at least unlockedLevels entries.
        for (int a = 0; a <= unlockedLevels; a++)
        {
            if (unlockedLevels > a)
            {
                // For each unlocked entry, child 1 is switched on and child 2 off; locked entries
                // keep the state they have in the scene.
                ArrivalLevels[a].transform.GetChild(1).gameObject.SetActive(true);
                ArrivalLevels[a].transform.GetChild(2).gameObject.SetActive(false);
                // The stored star count picks how many of children 6, 7 and 8 are shown: 3 shows
                // all, 2 shows the first two, 1 shows only child 6. A count of 0 or any other
                // value leaves them untouched.
                if (PlayerPrefs.GetInt("LevelStarAR"+ a.ToString()) == 3)
                {
                    ArrivalLevels[a].transform.GetChild(6).gameObject.SetActive(true);
                    ArrivalLevels[a].transform.GetChild(7).gameObject.SetActive(true);
                    ArrivalLevels[a].transform.GetChild(8).gameObject.SetActive(true);
                    Debug.Log("show Callaa");
                }
                else if (PlayerPrefs.GetInt("LevelStarAR"+ a.ToString()) == 2)
                {
                    ArrivalLevels[a].transform.GetChild(6).gameObject.SetActive(true);
                    ArrivalLevels[a].transform.GetChild(7).gameObject.SetActive(true);
                    ArrivalLevels[a].transform.GetChild(8).gameObject.SetActive(false);
                }
                else if (PlayerPrefs.GetInt("LevelStarAR"+ a.ToString()) == 1)
                {
                    ArrivalLevels[a].transform.GetChild(6).gameObject.SetActive(true);
                    ArrivalLevels[a].transform.GetChild(7).gameObject.SetActive(false);
                    ArrivalLevels[a].transform.GetChild(8).gameObject.SetActive(false);
                }
            }
        }

        // Best times are stored per level as separate minute and second floats; missing keys read
        // as 0 and show as 00:00.
        for (int b = 0; b < ArrivalbestTime.Length; b++)
        {
            float minutes = PlayerPrefs.GetFloat("ArrivalMinutes" + b.ToString());
            float seconds = PlayerPrefs.GetFloat("ArrivalSeconds" + b.ToString());
            string minutesText = minutes.ToString();
            // Seconds are floored and minutes are not: minutes 3 and seconds 7.6 give 03:07,
            // minutes 12 and seconds 45.2 give 12:45.
            string secondsText = Mathf.Floor(seconds).ToString();
            if (minutes < 10)
            {
                minutesText = "0" + minutes.ToString();
            }
            if (seconds < 10)
            {
                secondsText = "0" + Mathf.Floor(seconds).ToString();
            }
            ArrivalbestTime[b].text = minutesText + ":" + secondsText;
        }
    }

    /// <summary>
    /// Repeats the unlock and star pass of Start without touching mode or best times. MainMenu
    /// calls it when UnlockAllLevel is 1 or 2, so a raised ArrivalLevelNum shows up without
    /// reloading the scene.
    /// </summary>
    public void SetLevel1()
    {
        unlockedLevels = PlayerPrefs.GetInt("ArrivalLevelNum");
        for (int a = 0; a <= unlockedLevels; a++)
        {
            if (unlockedLevels > a)
            {
                ArrivalLevels[a].transform.GetChild(1).gameObject.SetActive(true);
                ArrivalLevels[a].transform.GetChild(2).gameObject.SetActive(false);
                if (PlayerPrefs.GetInt("LevelStarAR" + a.ToString()) == 3)
                {
                    ArrivalLevels[a].transform.GetChild(6).gameObject.SetActive(true);
                    ArrivalLevels[a].transform.GetChild(7).gameObject.SetActive(true);
                    ArrivalLevels[a].transform.GetChild(8).gameObject.SetActive(true);
                    Debug.Log("show Callaa");
                }
                else if (PlayerPrefs.GetInt("LevelStarAR" + a.ToString()) == 2)
                {
                    ArrivalLevels[a].transform.GetChild(6).gameObject.SetActive(true);
                    ArrivalLevels[a].transform.GetChild(7).gameObject.SetActive(true);
                    ArrivalLevels[a].transform.GetChild(8).gameObject.SetActive(false);
                }
                else if (PlayerPrefs.GetInt("LevelStarAR" + a.ToString()) == 1)
                {
                    ArrivalLevels[a].transform.GetChild(6).gameObject.SetActive(true);
                    ArrivalLevels[a].transform.GetChild(7).gameObject.SetActive(false);
                    ArrivalLevels[a].transform.GetChild(8).gameObject.SetActive(false);
                }
            }
        }
    }
    public void ContinueMenu()
    {
        StartCoroutine(LoadAsynchronously("Play2"));
    }
    public void SetMode1()
    {
        if (PlayerPrefs.GetInt("Mode") == 1 || !PlayerPrefs.HasKey("Mode"))
        {
            mainmenuSR.HomeMode = MainMenu.MenuMode.Arrivial;
        }
        else if (PlayerPrefs.GetInt("Mode") == 4)
        {
            mainmenuSR.HomeMode = MainMenu.MenuMode.FreeMode;
        }
        else
        {
            mainmenuSR.HomeMode = MainMenu.MenuMode.Arrivial;
        }
    }

    //Load Level collect data
    public void LoadLevel(int id)
    {
        // SetMode1 runs first so the mode test below reflects the stored Mode rather than the
        // LevelSelection value MainMenu sets when opening this page.
        SetMode1();
        // The prompt opens in free mode, and in Arrivial mode for an unlocked level only. In
        // Arrivial mode the scene is not loaded here; it is left to go or LoadLevelGO.
        freepromt.SetActive(mainmenuSR.HomeMode != MainMenu.MenuMode.Arrivial || id < unlockedLevels);
        if (mainmenuSR.HomeMode == MainMenu.MenuMode.Arrivial)
        {
            Debug.Log("ArrivalLevelID:" + unlockedLevels);
            // Only an unlocked id is saved: with ArrivalLevelNum 3, ids 0 to 2 are stored as
            // ArrivalLevelID and id 3 is ignored. MainMenu.Update shows the stored id plus one as
            // the level label.
            if (id < unlockedLevels)
            {
                PlayerPrefs.SetInt("ArrivalLevelID", id);
                Debug.Log("ArrivalLevelIDRR:" + unlockedLevels);
            }
        }
        else if (mainmenuSR.HomeMode == MainMenu.MenuMode.FreeMode)
        {
            // Free mode loads straight away and stores no level id.
            StartCoroutine(LoadAsynchronously("Play2"));
        }
    }
    //Load Level_New
    public void go()
    {
        StartCoroutine(LoadAsynchronously("Play2"));
        for (int i = 0; i < LevelAnim.Length; i++)
        {
            LevelAnim[i].DOPlayBackwards();
        }
    }

    IEnumerator LoadAsynchronously(string levelName)
    {
        // The load is started first and the loading panel is activated in the same frame.
        ao = SceneManager.LoadSceneAsync(levelName);
        LoadingMenuObj.SetActive(true);
        // Yields once per frame, copying progress into the fill amount until the operation reports
        // done.
        while (!ao.isDone)
        {
            fillImage.fillAmount = ao.progress;
            yield return null;
        }
    }

    public void LoadLevelGO()
    {
        for (int i = 0; i < LevelAnim.Length; i++)
        {
            LevelAnim[i].DOPlayBackwards();
        }
        StartCoroutine(LoadAsynchronously("Play2"));

    }
    public void ModeSelection(string name)
    {
        // The name must match one of the two strings exactly; any other value changes nothing.
        if (name == "Arrival")
        {
            mainmenuSR.HomeMode = MainMenu.MenuMode.Arrivial;
            // Mode 1 is read back as Arrivial by Start and SetMode1 on later visits.
            PlayerPrefs.SetInt("Mode", 1);
            LevelAnim[0].DORestart(false);
            LevelAnim[1].DOPlayBackwards();
            mainmenuSR.ModetoLevelMenu();
        }
        else if (name == "FreeMode")
        {
            mainmenuSR.HomeMode = MainMenu.MenuMode.FreeMode;
            // Free mode skips the level page: it hides the Arrival list, stores Mode 4 and starts
            // loading Play2 through LoadLevelGO.
            PlayerPrefs.SetInt("Mode", 4);
            ArrivalLevel.SetActive(false);
            LevelAnim[0].DOPlayBackwards();

            LevelAnim[1].DORestart(false);
            LoadLevelGO();
        }
    }
}
