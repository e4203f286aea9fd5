/*
 * Runs a level's clock and decides how the level ends. Each frame, Update advances a stopwatch in
 * free mode or a countdown in the other modes, and writes it to two text fields. In timed modes,
 * an expired clock or LevelManager's failed flag opens a continue menu with a 9-second countdown;
 * when that countdown runs out, time freezes and the failed menu appears. A player entering the
 * trigger stops the car, and ShowMenu runs two seconds later to award stars, unlock the next level
 * and save the Arrival time. The finish text, the complete menu and the rigidbody's isKinematic
 * flag are shared state: they stop the clocks and keep completion from running twice.
 */
using UnityEngine;
using UnityStandardAssets.Vehicles.Car;
using UnityEngine.UI;

public class FinishLine : MonoBehaviour
{
    /// <summary>
    /// While this or levelcomptobj is active, both clocks stop and the trigger ignores further
    /// entries.
    /// </summary>
    public GameObject finishtext;
    public GameObject levelcomptobj;
    public GameObject levelfailedobj;
    public Transform playerCar;
    /// <summary>
    /// Cached in Start; its isKinematic flag also marks the car as frozen, which blocks ShowMenu
    /// after a failure or a first completion.
    /// </summary>
    Rigidbody playerRigid;
    public GameObject[] ControllerObj;
    /// <summary>
    /// Together with minutes, this is the clock that ShowStars and the best-time saves read; in
    /// timed modes it holds the time remaining.
    /// </summary>
    public float seconds;
    public float minutes;
    /// <summary>
    /// Only a sub-second display: it is refilled to 60 whenever it reaches 0 and drops by 500 per
    /// second, so it cycles about every 0.12 s.
    /// </summary>
    private float milliseconds;
    /// <summary>
    /// Only displayed here, in non-free modes; nothing in this class writes them.
    /// </summary>
    public float bestMin, bestSec;
    public int StarCounter;
    public Text besttimeUITXT;
    public GameObject continueMenuObj;
    //end time and count down 
    private float timeLeft = 9.0f;
    /// <summary>
    /// ResumeMenu resets timeLeft to this value, so each continue gets the same 9 seconds as the
    /// first.
    /// </summary>
    private float endTime;
    /// <summary>
    /// _text shows the mm:ss part and _text2 the ":xx" sub-second part.
    /// </summary>
    public Text _text;
    public Text _text2;

    /// <summary>
    /// Throws if no object is tagged "Player" or if that object has no Rigidbody.
    /// </summary>
    void Start()
    {
        playerCar = GameObject.FindGameObjectWithTag("Player").transform;
        playerRigid = playerCar.GetComponent<Rigidbody>();
        //check time for level
        if (LevelManager.StaticInstance.playmode == LevelManager.PlayMode.FreeMode)
        {
        }
        else
        {
            besttimeUITXT.text = string.Format("{0:00}:{1:00}", bestMin, bestSec);
        }
        endTime = 9.0f;
    }
    /// <summary>
    /// The clock advances before the expiry check, so the frame on which it reaches 0:00 already
    /// opens the continue menu. While time stays expired, each frame calls ContinueAdsShowMenu
    /// again, and those repeated calls drive its countdown.
    /// </summary>
    void Update()
    {
        if (LevelManager.StaticInstance.playmode == LevelManager.PlayMode.FreeMode)
        {
            TimeUp();
        }
        else
        {
            TimeDown();
        }
        if (LevelManager.StaticInstance.playmode != LevelManager.PlayMode.FreeMode)
        {
            besttimeUITXT.text = string.Format("{0:00}:{1:00}", bestMin, bestSec);
            // The countdown clamps at 0:00, so this total becomes exactly 0 when time runs out.
            if ((minutes * 60 + seconds) <= 0)
            {
                if (timeLeft > 0)
                {
                    ContinueAdsShowMenu();
                    LevelManager.StaticInstance.toHideControllMenu();
                }
            }
            else if (LevelManager.StaticInstance.isLevelFailed)
            {
                ContinueAdsShowMenu();
                LevelManager.StaticInstance.toHideControllMenu();
            }
        }
    }
    /// <summary>
    /// Either tag counts. Arrival always finishes here; Parking finishes only when the stored
    /// ParkingLevelID is 4 or less; Checkpoint does nothing.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Player" || other.gameObject.tag == "playercollider")
        {
            if (!finishtext.activeSelf && !levelcomptobj.activeSelf)
            {
                if (LevelManager.StaticInstance.playmode == LevelManager.PlayMode.Arrivial)
                {
                    GetComponent<MeshRenderer>().enabled = false;
                    finishtext.SetActive(true);
                    OnFinsh();
                }
                else if (LevelManager.StaticInstance.playmode == LevelManager.PlayMode.Checkpoint)
                {
                }
                else if (LevelManager.StaticInstance.playmode == LevelManager.PlayMode.Parking)
                {
                    if (PlayerPrefs.GetInt("ParkingLevelID") <= 4)
                    {
                        GetComponent<MeshRenderer>().enabled = false;
                        finishtext.SetActive(true);
                        OnFinsh();
                    }
                }
                Debug.Log("Finished Call");
            }
        }
    }

    /// <summary>
    /// Does nothing while iscontinuethemenu is set. Each call removes one frame's time from
    /// timeLeft, and the sprite shows its whole part: at 3.4 it shows countdown[3].
    /// </summary>
    public void ContinueAdsShowMenu()
    {
        if (LevelManager.StaticInstance.iscontinuethemenu == false)
        {
            CountDownContinueTime();
            if (timeLeft <= 0)
            {
                LevelFailedMenu();
            }
            // The continue menu stays visible only while continue time remains; it hides on the
            // same call that opens the failed menu.
            continueMenuObj.SetActive(timeLeft > 0);
            if (continueMenuObj.activeSelf)
            {
                if (timeLeft < 0)
                {
                    timeLeft = 0;
                }
                // timeLeft starts at 9 (again on each continue), decreases and is clamped at 0, so
                // the index stays within 0..9.
                LevelManager.StaticInstance.counterImg.sprite = LevelManager.StaticInstance.countdown[(int)timeLeft];
            }
        }
    }
    /// <summary>
    /// Unlike the trigger, this does not check whether the level is already finished.
    /// </summary>
    public void LevelCompletedMenu()
    {
        myAdController._AdController.ShowAD();
        finishtext.SetActive(true);
        OnFinsh();
    }
    public void LevelFailedMenu()
    {
        // This guard makes the ad, the freeze and the mute happen once per failure.
        if (levelfailedobj.activeSelf == false)
        {
            myAdController._AdController.ShowAD();
            // The velocity is cleared before the car turns kinematic, so it stays put; ResumeMenu
            // makes it dynamic again.
            playerRigid.velocity = Vector3.zero;
            playerRigid.isKinematic = true;
            LevelManager.StaticInstance.MinimapObj.SetActive(false);
            LevelManager.StaticInstance.toHideControllMenu();
            levelfailedobj.SetActive(true);
            // Audio stays muted until ResumeMenu sets the volume back to 1.
            AudioListener.volume = 0;
        }
    }
    #region resumeMenu
    public void ResumeMenu()
    {
        // Continuing adds 15 seconds and a fresh continue window. The timeScale reset undoes the
        // freeze made in CountDownContinueTime.
        seconds = 15;
        timeLeft = endTime;
        playerRigid.isKinematic = false;
        LevelManager.StaticInstance.MinimapObj.SetActive(true);
        LevelManager.StaticInstance.toShowHideenControllMenu();
        levelfailedobj.SetActive(false);
        continueMenuObj.SetActive(false);
        LevelManager.StaticInstance.resumercounter++;
        AudioListener.volume = 1;
        Time.timeScale = 1.0f;
    }
    #endregion
    #region Send To MenuScreen
    /// <summary>
    /// The car's velocity is cleared but it stays dynamic, so ShowMenu's isKinematic check can
    /// still pass.
    /// </summary>
    public void OnFinsh()
    {
        Debug.Log("On Finished");
        playerRigid.velocity = Vector3.zero;
        // Invoke finds the method by this exact name, and its delay runs on scaled time.
        Invoke("ShowMenu", 2);

    }

    public void ShowMenu()
    {
        Debug.Log("Show Menu");
        // Skips everything if the car is already frozen, which prevents a second completion and a
        // completion after a failure.
        if (playerRigid.isKinematic == false)
        {
            Debug.Log("Show Menu isKinametic");
            SoundController.Static.PlayLevlComptSound();
            playerRigid.isKinematic = true;
            levelcomptobj.SetActive(true);
            finishtext.SetActive(false);
            LevelManager.StaticInstance.MinimapObj.SetActive(false);
            // Stars are awarded from the clock as it stands when ShowMenu runs, before the Arrival
            // time is saved.
            ShowStars();

            // Adds this level's distance to a running total; a missing key reads as 0.
            PlayerPrefs.SetFloat("TDistance", (PlayerPrefs.GetFloat("TDistance") + LevelManager.StaticInstance.LevelDist));

            LevelManager.StaticInstance.toHideControllMenu();
            LevelManager.StaticInstance.LevelCompleteMenu();

            // This is the only mode whose time is saved here.
            if (LevelManager.StaticInstance.playmode == LevelManager.PlayMode.Arrivial)
            {
                ArrivalFinished();
            }

        }
    }
    /// <summary>
    /// Keeps the most time left per Arrival level, as the clock counts down. A new time replaces
    /// the stored one when its minutes are higher, or when the minutes are equal and its seconds
    /// are higher. Stored 0:30 and new 0:40 updates only the seconds; new 1:10 updates both.
    /// </summary>
    public void ArrivalFinished()
    {
        // Keys are the prefix plus the level ID; for ID 3 the key is "ArrivalMinutes3". The first
        // completion of a level stores both values as they are.
        if (PlayerPrefs.HasKey("ArrivalMinutes" + PlayerPrefs.GetInt("ArrivalLevelID")))
        {
            if ((PlayerPrefs.GetFloat("ArrivalMinutes" + PlayerPrefs.GetInt("ArrivalLevelID"))) == minutes)
            {
                if (PlayerPrefs.GetFloat("ArrivalSeconds" + PlayerPrefs.GetInt("ArrivalLevelID")) != (seconds))
                {
                    if (PlayerPrefs.GetFloat("ArrivalSeconds" + PlayerPrefs.GetInt("ArrivalLevelID")) < seconds)
                    {
                        PlayerPrefs.SetFloat("ArrivalSeconds" + PlayerPrefs.GetInt("ArrivalLevelID"), seconds);
                    }
                }
            }
            // This check and the seconds check above need different minutes, so at most one of
            // them writes.
            if ((PlayerPrefs.GetFloat("ArrivalMinutes" + PlayerPrefs.GetInt("ArrivalLevelID"))) < minutes)
            {
                PlayerPrefs.SetFloat("ArrivalMinutes" + PlayerPrefs.GetInt("ArrivalLevelID"), minutes);
                PlayerPrefs.SetFloat("ArrivalSeconds" + PlayerPrefs.GetInt("ArrivalLevelID"), seconds);
            }
        }
        else
        {
            PlayerPrefs.SetFloat("ArrivalMinutes" + PlayerPrefs.GetInt("ArrivalLevelID"), minutes);
            PlayerPrefs.SetFloat("ArrivalSeconds" + PlayerPrefs.GetInt("ArrivalLevelID"), seconds);
        }
    }
    /// <summary>
    /// Same most-time-left rule, keyed by the checkpoint level ID.
    /// </summary>
    public void CheckPointFinished()
    {
        //time is set
        if (PlayerPrefs.HasKey("CkPointMinutes" + PlayerPrefs.GetInt("CkPointLevelID")))
        {
            if ((PlayerPrefs.GetFloat("CkPointMinutes" + PlayerPrefs.GetInt("CkPointLevelID"))) == minutes)
            {
                if (PlayerPrefs.GetFloat("CkPointSeconds" + PlayerPrefs.GetInt("CkPointLevelID")) != (seconds))
                {
                    if (PlayerPrefs.GetFloat("CkPointSeconds" + PlayerPrefs.GetInt("CkPointLevelID")) < seconds)
                    {
                        PlayerPrefs.SetFloat("CkPointSeconds" + PlayerPrefs.GetInt("CkPointLevelID"), seconds);
                    }
                }
            }
            if ((PlayerPrefs.GetFloat("CkPointMinutes" + PlayerPrefs.GetInt("CkPointLevelID"))) < minutes)
            {
                PlayerPrefs.SetFloat("CkPointMinutes" + PlayerPrefs.GetInt("CkPointLevelID"), minutes);
                PlayerPrefs.SetFloat("CkPointSeconds" + PlayerPrefs.GetInt("CkPointLevelID"), seconds);
            }
        }
        else
        {
            PlayerPrefs.SetFloat("CkPointMinutes" + PlayerPrefs.GetInt("CkPointLevelID"), minutes);
            PlayerPrefs.SetFloat("CkPointSeconds" + PlayerPrefs.GetInt("CkPointLevelID"), seconds);
        }
    }
    /// <summary>
    /// Same most-time-left rule, keyed by the parking level ID.
    /// </summary>
    public void ParkingFinished()
    {
        //time is set
        if (PlayerPrefs.HasKey("ParkingMinutes" + PlayerPrefs.GetInt("ParkingLevelID")))
        {
            if (PlayerPrefs.GetFloat("ParkingMinutes" + PlayerPrefs.GetInt("ParkingLevelID")) == minutes)
            {
                if (PlayerPrefs.GetFloat("ParkingSeconds" + PlayerPrefs.GetInt("ParkingLevelID")) != (seconds))
                {
                    if (PlayerPrefs.GetFloat("ParkingSeconds" + PlayerPrefs.GetInt("ParkingLevelID")) < seconds)
                    {
                        PlayerPrefs.SetFloat("ParkingSeconds" + PlayerPrefs.GetInt("ParkingLevelID"), seconds);
                    }
                }
            }
            if ((PlayerPrefs.GetFloat("ParkingMinutes" + PlayerPrefs.GetInt("ParkingLevelID"))) < minutes)
            {
                PlayerPrefs.SetFloat("ParkingMinutes" + PlayerPrefs.GetInt("ParkingLevelID"), minutes);
                PlayerPrefs.SetFloat("ParkingSeconds" + PlayerPrefs.GetInt("ParkingLevelID"), seconds);
            }
        }
        else
        {
            PlayerPrefs.SetFloat("ParkingMinutes" + PlayerPrefs.GetInt("ParkingLevelID"), minutes);
            PlayerPrefs.SetFloat("ParkingSeconds" + PlayerPrefs.GetInt("ParkingLevelID"), seconds);
        }
    }
    /// <summary>
    /// Pads the minutes and the floored seconds to two digits: 1 min 7.8 s gives "01:07". If
    /// nothing is stored yet, it shows "00:00".
    /// </summary>
    string ReadBestTime()
    {
        float min = PlayerPrefs.GetFloat("ArrivalMinutes" + PlayerPrefs.GetInt("ArrivalLevelID"));
        float sec = PlayerPrefs.GetFloat("ArrivalSeconds" + PlayerPrefs.GetInt("ArrivalLevelID"));
        string min1 = min.ToString();
        string sec1 = Mathf.Floor(sec).ToString();
        if (min < 10)
        {
            min1 = "0" + min.ToString();
        }
        if (sec < 10)
        {
            sec1 = "0" + Mathf.Floor(sec).ToString();
        }
        return "Best Time       : " + min1 + ":" + sec1;
    }
    /// <summary>
    /// Uses the same padding on the live clock: 2 min 9.6 s gives "02:09".
    /// </summary>
    string ReadCurrentTime()
    {
        string min, secs;
        if (minutes < 10)
        {
            min = "0" + minutes.ToString();
        }
        else
        {
            min = minutes.ToString();
        }
        if (seconds < 10)
        {
            secs = "0" + Mathf.FloorToInt(seconds).ToString();
        }
        else
        {
            secs = Mathf.FloorToInt(seconds).ToString();
        }
        return "CurrentTime : " + min + ":" + secs;

    }
    /// <summary>
    /// Setting timeScale to 0 freezes physics and makes deltaTime 0, so later calls leave timeLeft
    /// at 0 until ResumeMenu restores the timeScale.
    /// </summary>
    void CountDownContinueTime()
    {
        timeLeft -= Time.deltaTime;
        if (timeLeft < 0)
        {
            timeLeft = 0;
            Time.timeScale = 0;
        }
    }
    #endregion
    #region StopWatchTime
    /// <summary>
    /// Runs only once LevelManager reports ready, and only while the level is unfinished and no ad
    /// is open.
    /// </summary>
    public void TimeUp()
    {
        if (LevelManager.StaticInstance.isReadytoGo != false)
        {
            if (finishtext.activeSelf == false && levelcomptobj.activeSelf == false && LevelManager.StaticInstance.isAdsOpened == false)
            {
                // At 59 or more the seconds reset to 0 and one minute is added; that frame adds no
                // time. Because the "00" format rounds, 58.6 is shown as 59.
                if (seconds >= 59)
                {
                    seconds = 0;
                    minutes++;
                    _text.text = string.Format("{0:00}:{1:00}", minutes, seconds);
                    _text2.text = string.Format(":{0:00}", Mathf.Abs(milliseconds));
                }
                else
                {
                    seconds += Time.deltaTime;
                    _text.text = string.Format("{0:00}:{1:00}", minutes, seconds);
                    _text2.text = string.Format(":{0:00}", Mathf.Abs(milliseconds));
                }
                if (milliseconds <= 0)
                {
                    milliseconds = 60;
                }
                milliseconds -= Time.deltaTime * 500;
                _text2.text = string.Format(":{0:00}", Mathf.Abs(milliseconds));
            }
        }
    }
    #endregion
    #region CountdownTime
    /// <summary>
    /// Same conditions as TimeUp. When the seconds reach 0, one minute is taken off and they
    /// restart at 59, dropping any negative overshoot. At 0:00 the clock stays put, and Update
    /// treats that as expired.
    /// </summary>
    public void TimeDown()
    {
        if (LevelManager.StaticInstance.isReadytoGo != false)
        {
            if (finishtext.activeSelf == false && levelcomptobj.activeSelf == false && LevelManager.StaticInstance.isAdsOpened == false)
            {
                if (seconds <= 0)
                {
                    // For example, 1:00 becomes 0:59 here; with no minutes left, the clock stays
                    // at 0:00.
                    if (minutes > 0)
                    {
                        seconds = 59;
                        minutes--;
                    }
                    else
                    {
                        seconds = 0;
                        minutes = 0;
                    }
                    _text.text = string.Format("{0:00}:{1:00}", minutes, seconds);
                    _text2.text = string.Format(":{0:00}", Mathf.Abs(milliseconds));
                }
                else
                {
                    seconds -= Time.deltaTime;
                    _text.text = string.Format("{0:00}:{1:00}", minutes, seconds);
                    _text2.text = string.Format(":{0:00}", Mathf.Abs(milliseconds));
                }
                if (milliseconds <= 0)
                {
                    milliseconds = 60;
                }
                milliseconds -= Time.deltaTime * 500;
                _text2.text = string.Format(":{0:00}", Mathf.Abs(milliseconds));
            }
        }
    }

    #endregion

    #region ShowStars
    /// <summary>
    /// Stars come from the total seconds on the clock: 20 or more gives 3, 15 up to 20 gives 2, 10
    /// up to 15 gives 1, and under 10 gives 0. For example, 0:17 earns 2. The stored count for a
    /// level never goes down, because Mathf.Max keeps the higher value.
    /// </summary>
    public void ShowStars()
    {
        if ((minutes * 60 + seconds) >= 20)
        {
            StarCounter = 3;
        }
        else if ((minutes * 60 + seconds) >= 15 && (minutes * 60 + seconds) < 20)
        {
            StarCounter = 2;
        }
        else if ((minutes * 60 + seconds) < 15 && (minutes * 60 + seconds) >= 10)
        {
            StarCounter = 1;
        }
        else if ((minutes * 60 + seconds) < 10)
        {
            StarCounter = 0;
        }
        if (LevelManager.StaticInstance.playmode == LevelManager.PlayMode.Arrivial)
        {
            PlayerPrefs.SetInt("LevelStarAR" + PlayerPrefs.GetInt("ArrivalLevelID"), Mathf.Max(StarCounter, PlayerPrefs.GetInt("LevelStarAR" + PlayerPrefs.GetInt("ArrivalLevelID"))));
            // The next level unlocks only when the finished level is the highest one unlocked and
            // not the last (20). For example, ID 2 with LevelNum 3 raises LevelNum to 4. Replaying
            // earlier levels changes nothing.
            if (PlayerPrefs.GetInt("ArrivalLevelID") < 20 && PlayerPrefs.GetInt("ArrivalLevelID") + 1 == PlayerPrefs.GetInt("ArrivalLevelNum"))
            {
                PlayerPrefs.SetInt("ArrivalLevelNum", (PlayerPrefs.GetInt("ArrivalLevelNum") + 1));
            }
        }
        else if (LevelManager.StaticInstance.playmode == LevelManager.PlayMode.Checkpoint)
        {
            PlayerPrefs.SetInt("LevelStarCK" + PlayerPrefs.GetInt("CkPointLevelID"), Mathf.Max(StarCounter, PlayerPrefs.GetInt("LevelStarCK" + PlayerPrefs.GetInt("CkPointLevelID"))));
            // Checkpoint and Parking unlock the next level by the same rule, but with no upper
            // limit.
            if (PlayerPrefs.GetInt("CkPointLevelID") + 1 == PlayerPrefs.GetInt("CkPointLevelNum"))
            {
                PlayerPrefs.SetInt("CkPointLevelNum", (PlayerPrefs.GetInt("CkPointLevelNum") + 1));
            }
        }
        else if (LevelManager.StaticInstance.playmode == LevelManager.PlayMode.Parking)
        {
            PlayerPrefs.SetInt("LevelStarPK" + PlayerPrefs.GetInt("ParkingLevelID"), Mathf.Max(StarCounter, PlayerPrefs.GetInt("LevelStarPK" + PlayerPrefs.GetInt("ParkingLevelID"))));
            if (PlayerPrefs.GetInt("ParkingLevelID") + 1 == PlayerPrefs.GetInt("ParkingLevelNum"))
            {
                PlayerPrefs.SetInt("ParkingLevelNum", (PlayerPrefs.GetInt("ParkingLevelNum") + 1));
            }
        }
        // Muting here covers every completion mode.
        AudioListener.volume = 0;
    }
    #endregion
}
