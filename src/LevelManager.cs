using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SocialPlatforms;

public class LevelManager : MonoBehaviour
{
	/// <summary>
	/// Whether the player may drive; false while a tutorial holds the start.
	/// </summary>
	public bool isReadytoGo;

	/// <summary>
	/// The static instance.
	/// </summary>
	public static LevelManager StaticInstance;
	
	/// <summary>
	/// The level complete menu.
	/// </summary>
	public GameObject levcomptObj;
	
	/// <summary>
	/// The pause menu object.
	/// </summary>
	public GameObject pauseMenuObj;
	
	/// <summary>
	/// The level failed menu.
	/// </summary>
	public GameObject levFailedObj;

	/// <summary>
	/// The on-screen controls, hidden while a menu shows.
	/// </summary>
	public GameObject[] Controller;
	
	/// <summary>
	/// The loading object.
	/// </summary>
	public GameObject loadingObj;

	/// <summary>
	/// The player car.
	/// </summary>
	public Transform playerCar;

	/// <summary>
	/// Whether the pause menu is open.
	/// </summary>
	[HideInInspector]
	public bool isPauseMenu;
	
	/// <summary>
	/// Whether the level is complete.
	/// </summary>
	[HideInInspector]
	public bool isLevelComplete;
	
	/// <summary>
	/// Whether the level has failed.
	/// </summary>
	[HideInInspector]
	public bool isLevelFailed;

	/// <summary>
	/// The player car's controller.
	/// </summary>
	[HideInInspector]
	public RCC_CarControllerV3 PlayerSrObj;

	/// <summary>
	/// The pause animation.
	/// </summary>
	public DOTweenAnimation[] pauseAnim;

	/// <summary>
	/// The rival zones, on only near the player.
	/// </summary>
	public GameObject[] carAIZone1;
	
	/// <summary>
	/// The start time.
	/// </summary>
	private float startTime;

	/// <summary>
	/// The music on button.
	/// </summary>
	public GameObject MusicON;
	
	/// <summary>
	/// The music off button.
	/// </summary>
	public GameObject MusicOFF;
	
	/// <summary>
	/// The vehicle sound on button.
	/// </summary>
	public GameObject vehicleON;
	
	/// <summary>
	/// The vehicle sound off button.
	/// </summary>
	public GameObject vehicleOFF;

	/// <summary>
	/// The all cars.
	/// </summary>
	public GameObject[] AllCars;
	
	/// <summary>
	/// The arrival levels.
	/// </summary>
	public GameObject[] ArrivalLevels;
	
	/// <summary>
	/// The player position arrival.
	/// </summary>
	public Transform[] PlayerPosArrival;

	/// <summary>
	/// The distance text.
	/// </summary>
	public Text destanccetxt;
	
	/// <summary>
	/// The speed text.
	/// </summary>
	public Text speedtxt;

	/// <summary>
	/// The all stars.
	/// </summary>
	public GameObject[] AllStars;

	/// <summary>
	/// The complete menu's texts: seconds, health, crashes, the three rewards and their total.
	/// </summary>
	public Text[] finishTXT;
	
	/// <summary>
	/// The job-done texts for one, two and three stars.
	/// </summary>
	public Text[] jobdoneTXTObj;

	/// <summary>
	/// The job-done marks for one, two and three stars.
	/// </summary>
	public GameObject[] Jobsdone;

	/// <summary>
	/// The finishline object.
	/// </summary>
	public FinishLine finishlineObj;

	/// <summary>
	/// The bonus value.
	/// </summary>
	[HideInInspector]
	public int Bonusvalue;

	/// <summary>
	/// The roadblocks of the emergency levels.
	/// </summary>
	public GameObject[] roadblocks;
	
	/// <summary>
	/// The destination blocks of the emergency levels.
	/// </summary>
	public GameObject[] destblocks;

	/// <summary>
	/// The best time panel.
	/// </summary>
	public GameObject besttimeUI;
	
	/// <summary>
	/// The freemode timer.
	/// </summary>
	public GameObject FreemodeTimer;
	
	/// <summary>
	/// The minimap object.
	/// </summary>
	public GameObject MinimapObj;

	/// <summary>
	/// The target position.
	/// </summary>
	[HideInInspector]
	public Vector3 targetPosition;

	/// <summary>
	/// The number of levels with three stars.
	/// </summary>
	private int StarCtr;

	/// <summary>
	/// The level's distance, added to the lifetime total on finishing.
	/// </summary>
	[HideInInspector]
	public float LevelDist;

	/// <summary>
	/// The game finished object.
	/// </summary>
	[HideInInspector]
	public FinishLine gameFinishedObj;

	/// <summary>
	/// The number of continues.
	/// </summary>
	[HideInInspector]
	public int resumercounter;

	/// <summary>
	/// The crash resume button.
	/// </summary>
	public GameObject crashResumeBtn;

	/// <summary>
	/// The arrival help.
	/// </summary>
	public GameObject ArrivalHelp;
	
	/// <summary>
	/// The checkpoint help.
	/// </summary>
	public GameObject CheckPTHelp;

	/// <summary>
	/// The arrival arrow.
	/// </summary>
	public GameObject ArrowObjARR;

	/// <summary>
	/// The checkpoint arrow.
	/// </summary>
	public GameObject ArrowObjCK;

	/// <summary>
	/// The type of the play mode.
	/// </summary>
	public enum PlayMode
	{
		Arrivial,
		Checkpoint,
		Parking,
		FreeMode
	}
	
	/// <summary>
	/// The play mode type.
	/// </summary>
	public PlayMode playmode;

	/// <summary>
	/// Set once a level starts; Home reads it to go back to the level page.
	/// </summary>
	public static bool isFromPlayMenu;
	
	/// <summary>
	/// Set when Next is pressed on the complete menu; the next level's start clears it.
	/// </summary>
	public static bool isFromLevelComptNext;

	/// <summary>
	/// Whether an ad is open; the level clock stops meanwhile.
	/// </summary>
	public bool isAdsOpened;

	/// <summary>
	/// The AI health object.
	/// </summary>
	public AIHealth AIHealthObj;
	
	/// <summary>
	/// The distance travelled.
	/// </summary>
	public float distanceTravelled;
	
	/// <summary>
	/// The last position.
	/// </summary>
	private Vector3 lastPosition;
	
	/// <summary>
	/// The particle object.
	/// </summary>
	public GameObject particleObj;

	/// <summary>
	/// The rivals' start points of each Arrival level.
	/// </summary>
	public Transform [] AICarSTPosArrival;

	/// <summary>
	/// The rivals' start points of each checkpoint level.
	/// </summary>
	public Transform[] AICarSTPosCheckPt;

	/// <summary>
	/// The rivals' start points of each parking level.
	/// </summary>
	public Transform[] AICarSTPosParking;

	/// <summary>
	/// The rival cars.
	/// </summary>
	public GameObject[] AIChiefCars;

	/// <summary>
	/// The all way points.
	/// </summary>
	public GameObject [] AllWayPoints;

	/// <summary>
	/// The all brake zones.
	/// </summary>
	public GameObject [] AllBrakeZones;

	/// <summary>
	/// Whether this is an emergency level.
	/// </summary>
	public bool isEmergencyLevel;
	
	/// <summary>
	/// The nitro bar.
	/// </summary>
	public Image nitrobtnObj;

	/// <summary>
	/// The wheel steer off.
	/// </summary>
	public GameObject wheelSteerOFF;
	
	/// <summary>
	/// The wheel steer on.
	/// </summary>
	public GameObject wheelSteerON;

	/// <summary>
	/// The arrow steer off.
	/// </summary>
	public GameObject ArrowSteerOFF;
	
	/// <summary>
	/// The arrow steer on.
	/// </summary>
	public GameObject ArrowSteerON;

	/// <summary>
	/// The scene load in progress.
	/// </summary>
	AsyncOperation ao;

	/// <summary>
	/// The fill image.
	/// </summary>
	public Image fillImage;
	
	/// <summary>
	/// The player health.
	/// </summary>
	public Image playerHealth;

	/// <summary>
	/// The camera object.
	/// </summary>
	public Transform cameraObj;
	
	/// <summary>
	/// The camera controller object.
	/// </summary>
	public Transform cameraControllerObj;

	/// <summary>
	/// The continue countdown's digits.
	/// </summary>
	public Sprite[] countdown;
	
	/// <summary>
	/// The counter image.
	/// </summary>
	public Image counterImg;

	/// <summary>
	/// The continue menu object.
	/// </summary>
	public GameObject continueMenuObj;

	/// <summary>
	/// The busted object.
	/// </summary>
	public GameObject brustedObj;
	
	/// <summary>
	/// The call answered object.
	/// </summary>
	public GameObject callansweredObj;

	/// <summary>
	/// Set when the continue menu is cancelled, so it is not offered again.
	/// </summary>
	[HideInInspector]
	public bool iscontinuethemenu;
	
	/// <summary>
	/// The double reward counter.
	/// </summary>
	public int doublerewardCounter;
	
	/// <summary>
	/// The double reward button.
	/// </summary>
	public GameObject dbrewardBtn;

	/// <summary>
	/// The level number text.
	/// </summary>
	public Text levenotxt;

	/// <summary>
	/// The pursuit tutorial, shown on level 0.
	/// </summary>
	public GameObject tutorialPersuitObj;
	
	/// <summary>
	/// The arrival tutorial, shown on level 2.
	/// </summary>
	public GameObject tutorialArrivalObj;

	/// <summary>
	/// The health percent text.
	/// </summary>
	public Text healthpaercet;

	/// <summary>
	/// The retries since the ads setting was last reset.
	/// </summary>
	public static int  adscounter;

	/// <summary>
	/// Sets the level up by mode, car and saved settings.
	/// </summary>
	void Awake()
	{
		// The first instance to wake keeps the static slot. A later instance leaves it unchanged
		// but still runs the setup below.
		if (StaticInstance == null)
		{
			StaticInstance = this;
		}
		
		// Clears the flag that PausetoHome and CompletetoLevel set before they load Home.
		PlayerPrefs.SetInt("pauseback", 0);
		isLevelComplete = false;
		isLevelFailed = false;
		AudioListener.volume = 1;
		AudioListener.pause = false;
		doublerewardCounter = 0;
		
		// Mode values 1 to 4 map to the PlayMode members. Any other value leaves playmode at the
		// value set in the Inspector.
		if(PlayerPrefs.GetInt("Mode") == 1)
		{
			playmode = PlayMode.Arrivial;

			// Even arrival IDs other than 0 count as emergency levels; such levels skip the
			// waypoints, brake zones and rival placement further down.
			if((PlayerPrefs.GetInt("ArrivalLevelID")%2) == 0 && (PlayerPrefs.GetInt("ArrivalLevelID") != 0))
			{
				isEmergencyLevel = true;
			}
		}

		else if(PlayerPrefs.GetInt("Mode") == 2)
		{
			playmode = PlayMode.Checkpoint;
		}
		else if(PlayerPrefs.GetInt("Mode") == 3)
		{
			playmode = PlayMode.Parking;
		}
		else if(PlayerPrefs.GetInt("Mode") == 4)
		{
			playmode =PlayMode.FreeMode;
			besttimeUI.SetActive(false);
			
			// Free mode hides every rival car and the best-time panel, and shows its own timer.
			for(int i=0; i<AIChiefCars.Length; i++)
			{
				AIChiefCars[i].SetActive (false);
			}

			FreemodeTimer.SetActive(true);
		}

		startTime = Time.time;

		//Active current selected car
		for(int i=0; i<AllCars.Length; i++)
		{
			AllCars[i].SetActive (false); 
		}
			
		// CarID indexes AllCars directly, so it must stay below AllCars.Length; every other car is
		// switched off first so only one player car is active.
		AllCars[PlayerPrefs.GetInt("CarID")].SetActive (true); 
		// Reads through StaticInstance, which is this object only when it was the first
		// LevelManager to set it in Awake.
		playerCar = StaticInstance.AllCars[PlayerPrefs.GetInt("CarID")].transform; 
		
		//For arrival mode
		if(playmode == PlayMode.Arrivial)
		{
			// ArrivalLevelID must be a valid index into ArrivalLevels, and also into AllWayPoints,
			// AllBrakeZones and PlayerPosArrival when used later.
			ArrivalLevels[PlayerPrefs.GetInt("ArrivalLevelID")].SetActive (true);
			targetPosition = ArrivalLevels[PlayerPrefs.GetInt("ArrivalLevelID")].transform.position;

			// Each even ID from 2 to 20 turns on its own roadblock and destination block. For
			// example, ID 8 uses index 8/2-1 = 3, so each array needs at least ten entries.
			if(PlayerPrefs.GetInt("ArrivalLevelID") == 2)
			{
				roadblocks[0].SetActive (true);
				destblocks[0].SetActive (true);
			}
			else if(PlayerPrefs.GetInt("ArrivalLevelID") == 4)
			{
				roadblocks[1].SetActive (true);
				destblocks[1].SetActive (true);
			}
			else if(PlayerPrefs.GetInt("ArrivalLevelID") == 6)
			{
				roadblocks[2].SetActive (true);
				destblocks[2].SetActive (true);
			}
			else if(PlayerPrefs.GetInt("ArrivalLevelID") == 8)
			{
				roadblocks[3].SetActive (true);
				destblocks[3].SetActive (true);
			}
			else if(PlayerPrefs.GetInt("ArrivalLevelID") == 10)
			{
				roadblocks[4].SetActive (true);
				destblocks[4].SetActive (true);
			}
            else if (PlayerPrefs.GetInt("ArrivalLevelID") == 12)
            {
                roadblocks[5].SetActive(true);
                destblocks[5].SetActive(true);
            }
            else if (PlayerPrefs.GetInt("ArrivalLevelID") == 14)
            {
                roadblocks[6].SetActive(true);
                destblocks[6].SetActive(true);
            }
            else if (PlayerPrefs.GetInt("ArrivalLevelID") == 16)
            {
                roadblocks[7].SetActive(true);
                destblocks[7].SetActive(true);
            }
            else if (PlayerPrefs.GetInt("ArrivalLevelID") == 18)
            {
                roadblocks[8].SetActive(true);
                destblocks[8].SetActive(true);
            }
            else if (PlayerPrefs.GetInt("ArrivalLevelID") == 20)
            {
                roadblocks[9].SetActive(true);
                destblocks[9].SetActive(true);
            }

            // On emergency levels the waypoints and brake zones are left off, matching the skipped
            // rival placement in Start.
            if (!isEmergencyLevel)
			{
				AllWayPoints [PlayerPrefs.GetInt ("ArrivalLevelID")].SetActive (true);
				AllBrakeZones [PlayerPrefs.GetInt ("ArrivalLevelID")].SetActive (true);
			}
		}
		else if(playmode == PlayMode.FreeMode)
		{
			if(playerCar != null)
			{
				playerHealth.transform.parent.gameObject.SetActive (false);
			}
		}

		//sound setting
		if(PlayerPrefs.GetInt("GMusic") == 1)
		{
			MusicON.SetActive (false);
			MusicOFF.SetActive (true);
		}

		//sound setting
		if(PlayerPrefs.GetInt("VSound") == 1)
		{
			vehicleON.SetActive (false);
			vehicleOFF.SetActive (true);
			// With VSound set to 1, the global listener volume is 0, which silences all audio, not
			// only the vehicle.
			AudioListener.volume = 0;
		}
		else
		{
			AudioListener.volume = 1;
		}

		//control setting
		if(PlayerPrefs.GetInt("controll") == 1)
		{
			ArrowSteerON.SetActive (true);
			ArrowSteerOFF.SetActive (false);
			wheelSteerOFF.SetActive (true);
			wheelSteerON.SetActive (false);
		}
		else if(PlayerPrefs.GetInt("controll") == 2)
		{
			ArrowSteerON.SetActive (false);
			ArrowSteerOFF.SetActive (true);
			wheelSteerOFF.SetActive (false);
			wheelSteerON.SetActive (true);
		}
	}

	/// <summary>
	/// Places the player and rivals, counts the stars and starts the tutorial.
	/// </summary>
	void Start()
	{
		isFromPlayMenu = true;
		PlayerSrObj = playerCar.GetComponent<RCC_CarControllerV3>();
		gameFinishedObj = FindObjectOfType<FinishLine>();
		
		if(isFromLevelComptNext == true)
		{
			isFromLevelComptNext = false;
		}

		// Player placement happens in Start, after Awake has enabled the chosen car and level
		// objects.
		if(playerCar != null  && playmode == PlayMode.Arrivial)
		{
			playerCar.position = PlayerPosArrival[PlayerPrefs.GetInt ("ArrivalLevelID")].position;
			playerCar.rotation = Quaternion.Euler (PlayerPosArrival[PlayerPrefs.GetInt ("ArrivalLevelID")].eulerAngles.x, PlayerPosArrival[PlayerPrefs.GetInt ("ArrivalLevelID")].eulerAngles.y, PlayerPosArrival[PlayerPrefs.GetInt ("ArrivalLevelID")].eulerAngles.z);
			
			if (!isEmergencyLevel)
			{
				// Each child of the level's start-position transform places one rival. AIChiefCars
				// needs at least as many entries as that transform has children.
				for(int i=0; i<AICarSTPosArrival[PlayerPrefs.GetInt ("ArrivalLevelID")].childCount; i++)
				{
					AIChiefCars [i].transform.position = AICarSTPosArrival [PlayerPrefs.GetInt ("ArrivalLevelID")].GetChild (i).position;
					AIChiefCars [i].transform.rotation = Quaternion.Euler (AICarSTPosArrival [PlayerPrefs.GetInt ("ArrivalLevelID")].GetChild (i).eulerAngles.x, AICarSTPosArrival [PlayerPrefs.GetInt ("ArrivalLevelID")].GetChild (i).eulerAngles.y, AICarSTPosArrival [PlayerPrefs.GetInt ("ArrivalLevelID")].GetChild (i).eulerAngles.z);
					AIChiefCars [i].SetActive (true);
				}
			}
		}
		finishlineObj = FindObjectOfType<FinishLine>();

		int ArrlevelCtr = PlayerPrefs.GetInt ("ArrivalLevelNum");
		int CklevelCtr = PlayerPrefs.GetInt ("CkPointLevelNum");
		int PklevelCtr = PlayerPrefs.GetInt ("ParkingLevelNum");

		StarCtr = 0;

		// Counts 3-star levels in every mode up to each mode's unlocked level count. StarCtr is
		// only written here.
		for(int i=0; i<ArrlevelCtr; i++)
		{
			if(PlayerPrefs.GetInt ("LevelStarAR" + i.ToString()) == 3)
			{
				StarCtr++;
			}
		}

		for(int i=0; i<CklevelCtr; i++)
		{
			if(PlayerPrefs.GetInt ("LevelStarCK" + i.ToString()) == 3)
			{
				StarCtr++;
			}
		}

		for(int i=0; i<PklevelCtr; i++)
		{
			if(PlayerPrefs.GetInt ("LevelStarPK" + i.ToString()) == 3)
			{
				StarCtr++;
			}
		}

		// Looks for three Parking levels in a row that all have 3 stars, and reports the star
		// achievement at the first run it finds. With PklevelCtr below 3 the loop does not run.
		for(int j=0; j<=PklevelCtr-3; j++)
		{
			if(PlayerPrefs.GetInt ("LevelStarPK" + j.ToString()) == 3)
			{
				if(PlayerPrefs.GetInt ("LevelStarPK" + (j+1).ToString()) == 3)
				{
					if(PlayerPrefs.GetInt ("LevelStarPK" + (j+2).ToString()) == 3)
					{
                        // Achievements are only reported to a signed-in local user; the result
                        // callback does nothing.
                        if (Social.localUser.authenticated)
                        {
                            Social.ReportProgress("ACHIEVEMENT_ID_STAR", 100.0f, (bool success) =>
                            {

                            });
                        }
						break;
					}
				}
			}
		}

		//Tutorial Enable
		if(PlayerPrefs.GetInt ("ArrivalLevelID") == 0 && playmode == PlayMode.Arrivial)
		{
			tutorialPersuitObj.SetActive (true);
			isReadytoGo = false;
			Invoke ("TutotialTimerPersuitShow",5);
		}
		else if(PlayerPrefs.GetInt ("ArrivalLevelID") == 2 && playmode == PlayMode.Arrivial)
		{
			tutorialArrivalObj.SetActive (true);
			isReadytoGo = false;
			Invoke ("TutotialTimerArrivalShow",5);
		}
		else
		{
			isReadytoGo = true;
		}
	}

	/// <summary>
	/// Updates the driving display and takes the back key.
	/// </summary>
	void Update()
	{
		levenotxt.text = "第" + PlayerPrefs.GetInt ("ArrivalLevelID")  + "关";
		healthpaercet.text = string.Empty + (int)(playerHealth.fillAmount*100) + "%";
		NitroButtonShow ();

		if(PlayerSrObj != null)
		{
			// The integer cast happens before the division, so this is integer division: 1234.9
			// travelled shows as 123.
			destanccetxt.text = string.Empty + (int)PlayerSrObj.distanceTravelled/10;
		}

		if(PlayerSrObj != null)
		{
			speedtxt.text = string.Empty + (int)PlayerSrObj.speed + "公里/小时";
		}

		// Escape closes the pause menu if it is open. It only opens the pause menu when no other
		// overlay, tutorial or loading screen is showing.
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			if (pauseMenuObj.activeSelf == true)
			{
				ResumeMenu ();
			}
			else if(levcomptObj.activeSelf == false && levFailedObj.activeSelf == false && continueMenuObj.activeSelf == false && tutorialPersuitObj.activeSelf == false && loadingObj.activeSelf == false && tutorialArrivalObj.activeSelf == false)
			{
				PauseMenu1 ();
			}
		}

		// Runs every frame, so rival zones turn on and off as the player moves.
		AICarShow ();
	}

	/// <summary>
	/// Ends the pursuit tutorial and lets the player drive.
	/// </summary>
	public void TutotialTimerPersuitShow()
	{
		tutorialPersuitObj.SetActive (false);
        isReadytoGo = true;
    }

	/// <summary>
	/// Ends the arrival tutorial and lets the player drive.
	/// </summary>
	public void TutotialTimerArrivalShow()
	{
		tutorialArrivalObj.SetActive (false);
		isReadytoGo = true;
    }

	/// <summary>
	/// Pays the level's reward a second time and shows it doubled.
	/// </summary>
	public void DoubleRewardShow()
	{
		// Hiding the button first stops this method from being triggered again from the UI.
		dbrewardBtn.SetActive (false);

		float rewards = 0;

		// Time reward is total seconds times 10. For example, 1 min 30 s gives 90*10 = 900.
		finishTXT[3].text =  "$" + (int)((finishlineObj.minutes*60 + finishlineObj.seconds)*10) + " X 2";
		rewards = rewards + (finishlineObj.minutes*60 + finishlineObj.seconds)*10;

		// Health bands: above 0.75 gives 500, above 0.5 gives 400, above 0.25 gives 300, and above
		// 0 gives 100. A health of exactly 0 adds nothing.
		if(playerHealth.fillAmount > 0.75f)
		{
			finishTXT[4].text =   "$" + 500 + " X 2";
			rewards = rewards + 500;
		}
		else if(playerHealth.fillAmount > 0.50f && playerHealth.fillAmount <= 0.75f)
		{
			finishTXT[4].text =   "$" + 400 + " X 2";
			rewards = rewards + 400;
		}
		else if(playerHealth.fillAmount > 0.25f && playerHealth.fillAmount <= 0.50f)
		{
			finishTXT[4].text =   "$" + 300 + " X 2";
			rewards = rewards + 300;
		}
		else if(playerHealth.fillAmount > 0.00f && playerHealth.fillAmount <= 0.25f)
		{
			finishTXT[4].text =   "$" + 100 + " X 2";
			rewards = rewards + 100;
		}

		// Crash bonus is 100 per crash below ID 10 and 200 per crash from ID 10 on.
		if(PlayerPrefs.GetInt ("ArrivalLevelID") < 10)
		{
			finishTXT[5].text = "$ " + (AIHealth.totalCrashes)*100 + " X 2";
			rewards = rewards + (AIHealth.totalCrashes)*100;
		}
		else if(PlayerPrefs.GetInt ("ArrivalLevelID") >= 10)
		{
			finishTXT[5].text = "$" + (AIHealth.totalCrashes)*200+ " X 2";
			rewards = rewards + (AIHealth.totalCrashes)*200;
		}

		// The label shows twice the sum, but only the sum itself is added to Tcoins here. Together
		// with the amount LevelCompleteMenu already credited, the player ends with twice the
		// reward.
		finishTXT[6].text = "$" + (int)(rewards*2);
		PlayerPrefs.SetInt ("Tcoins", PlayerPrefs.GetInt ("Tcoins") + (int)rewards);
	}

	/// <summary>
	/// Cancels the continue menu.
	/// </summary>
	public void CancelContinueMenu()
	{
		iscontinuethemenu = true;
		continueMenuObj.SetActive (false);
		levFailedObj.SetActive (true);
	}

	/// <summary>
	/// Loads the next level.
	/// </summary>
	public void NextLev()
	{
		if(playmode == PlayMode.Arrivial)
		{
			// The ID stops moving past 20, so the last level reloads itself.
			if(PlayerPrefs.GetInt("ArrivalLevelID") < 20)
			{
				// The unlock count only goes up when the level just finished is the newest
				// unlocked one. Replaying an older level does not unlock another.
				if((PlayerPrefs.GetInt("ArrivalLevelID")+1) == PlayerPrefs.GetInt("ArrivalLevelNum"))
				{
					PlayerPrefs.SetInt("ArrivalLevelNum", PlayerPrefs.GetInt("ArrivalLevelNum")+1);
				}
				PlayerPrefs.SetInt("ArrivalLevelID", PlayerPrefs.GetInt("ArrivalLevelID")+1);
			}
		} 
		else if(playmode == PlayMode.Checkpoint)
		{
			if(PlayerPrefs.GetInt("CkPointLevelID") < 10)
			{
				PlayerPrefs.SetInt("CkPointLevelID", PlayerPrefs.GetInt("CkPointLevelID")+1);
			}
		}
		else if(playmode == PlayMode.Parking)
		{
			// Parking has no fixed order; the next level is chosen at random from 0 to 9.
			PlayerPrefs.SetInt("ParkingLevelID", Random.Range (0, 10));
		}

		// Time scale is reset before loading, because a paused or finished level may have left it
		// at 0.
		Time.timeScale = 1;
		SoundController.Static.playBackSound (); 

		// The flag is only set when Next was pressed from the level-complete screen. Start clears
		// it again in the new scene.
		if (levcomptObj != null && levcomptObj.activeSelf == true)
		{
			isFromLevelComptNext = true;
		}
		if (levcomptObj != null)
		{
			levcomptObj.SetActive (false);
		}
		StartCoroutine(LoadAsynchronously (SceneManager.GetActiveScene ().name));
	}

	/// <summary>
	/// Puts the car back upright.
	/// </summary>
	public void RePositionPlayer()
	{
		// Lifts the car by 1 unit and turns it 2 degrees around Y. It also clears any X and Z
		// tilt, so a flipped car ends upright.
		playerCar.rotation = Quaternion.Euler (0, playerCar.eulerAngles.y+2, 0);
		playerCar.position = new Vector3 (playerCar.position.x, playerCar.position.y+1, playerCar.position.z);
	}

	/// <summary>
	/// Loads the level again.
	/// </summary>
	public void RetryLev()
	{
		Time.timeScale = 1;

		if (levFailedObj != null)
		{
			levFailedObj.SetActive (false);
		}

		// adscounter is static, so it keeps its value across scene reloads. Every second retry
		// resets it to 0 and stores that 0 in the ads pref.
		adscounter++;
		if(adscounter >= 2)
		{
			adscounter = 0;
			PlayerPrefs.SetInt ("ads", adscounter);
		}

		SoundController.Static.playBackSound (); 
		AudioListener.pause = false;
		// Retry also picks a new random parking layout, in any mode.
		PlayerPrefs.SetInt ("ParkingLevelID", Random.Range (0, 10));
		StartCoroutine(LoadAsynchronously (SceneManager.GetActiveScene ().name));	   
	}

	/// <summary>
	/// Turns on the rival zones near the player and off the others.
	/// </summary>
	public void AICarShow()
	{
		for(int i=0; i<carAIZone1.Length; i++)
		{ 
			if (playerCar != null)
			{ 
				float distanceBtwPlayerChief = Vector3.Distance (playerCar.position, carAIZone1 [i].transform.position); 

				// Rival zones 400 units or more from the player are turned off; closer ones are
				// turned on.
				if (distanceBtwPlayerChief >= 400)
				{
					carAIZone1 [i].SetActive (false); 
				} 
				else
				{
					carAIZone1 [i].SetActive (true); 
				}
			} 
		}
	}

	/// <summary>
	/// Loads the named scene behind the loading bar.
	/// </summary>
	IEnumerator LoadAsynchronously(string levelName)
	{ 
		// The loading overlay is shown after the load starts. Progress is copied to the fill bar
		// once per frame until the scene switches.
		ao = SceneManager.LoadSceneAsync(levelName);
		loadingObj.SetActive (true);

		while(!ao.isDone)
		{
			fillImage.fillAmount = ao.progress;
			yield return null;
		} 
	}

	/// <summary>
	/// Loads Home, adding the lifetime distance and time from the complete or failed menu.
	/// </summary>
	public void BacktoHome()
	{
		Time.timeScale = 1;
		SoundController.Static.playBackSound (); 

		// Distance and play time are added to the lifetime totals only when leaving from the
		// complete or failed screen, not from pause.
		if(levcomptObj.activeSelf == true)
		{
			PlayerPrefs.SetInt ("TravelledDistance", PlayerPrefs.GetInt ("TravelledDistance")+ (int)PlayerSrObj.distanceTravelled);
			PlayerPrefs.SetFloat ("TimeSpend", PlayerPrefs.GetFloat ("TimeSpend")+ (Time.time - startTime));
		}

		if(levFailedObj.activeSelf == true)
		{
			PlayerPrefs.SetInt ("TravelledDistance", PlayerPrefs.GetInt ("TravelledDistance")+ (int)PlayerSrObj.distanceTravelled);
			PlayerPrefs.SetFloat ("TimeSpend", PlayerPrefs.GetFloat ("TimeSpend")+ (Time.time - startTime));
		}

		StartCoroutine(LoadAsynchronously ("Home"));  
	}

	/// <summary>
	/// Loads Home from the pause menu, back on the level page.
	/// </summary>
	public void PausetoHome()
	{
		Time.timeScale = 1;
		SoundController.Static.playBackSound (); 
		PlayerPrefs.SetInt ("pauseback", 1);
		StartCoroutine(LoadAsynchronously ("Home"));  
	}

	/// <summary>
	/// Loads Home from the complete menu, back on the level page.
	/// </summary>
	public void CompletetoLevel()
	{
		Time.timeScale = 1;
		SoundController.Static.playBackSound (); 
		PlayerPrefs.SetInt ("pauseback", 1);
		StartCoroutine(LoadAsynchronously ("Home"));  
	}

	/// <summary>
	/// Switches between the follow and orbit cameras.
	/// </summary>
	public void switchCamera1()
	{  
		// Toggles between the follow camera and the orbit camera; exactly one of them is enabled
		// afterwards.
		if(cameraObj.GetComponent<RCC_Camera>().enabled == true)
		{
			cameraObj.GetComponent<RCC_Camera>().enabled = false;
			cameraControllerObj.GetComponent<RCC_CameraOrbit>().enabled = true;
		}
		else
		{
			cameraObj.GetComponent<RCC_Camera>().enabled = true;
			cameraControllerObj.GetComponent<RCC_CameraOrbit>().enabled = false;
		}
	} 

	/// <summary>
	/// Closes the pause menu and resumes the level.
	/// </summary>
	public void ResumeMenu()
	{ 
		// Undoes everything PauseMenu1 set: time scale, listener volume and pause, hidden controls
		// and minimap. It also plays the pause animations backwards.
		Time.timeScale = 1;
		AudioListener.volume = 1;
		AudioListener.pause = false;
		pauseMenuObj.SetActive (false);

		for(int i=0; i<Controller.Length; i++)
		{
			Controller[i].SetActive (true);
		}

		// Volume is forced to 1 above, then the car controller reapplies its own sound settings.
		PlayerSrObj.SoundSettingMenu ();
		MinimapObj.SetActive (true);
		 
		for(int i=0; i<pauseAnim.Length; i++)
		{ 
			pauseAnim[i].DOPlayBackwards();
		} 

		AudioListener.pause = false;
		 
		SoundController.Static.PlayButtonClickSound (); 
	}

	/// <summary>
	/// Closes the start help.
	/// </summary>
	public void ReadytoStartMenu()
	{
		ArrivalHelp.SetActive (false); 
	}

	/// <summary>
	/// Shows or hides the arrival arrow.
	/// </summary>
	public void OFFReminder()
	{
		if(playmode == PlayMode.Arrivial)
		{ 
			// The pref stores the arrow's new state: 1 when it is shown and 0 when it is hidden.
			// Only arrival mode reacts.
			if(ArrowObjARR.activeSelf == false)
			{ 
				PlayerPrefs.SetInt ("ArrivalHelp", 1);
				ArrowObjARR.SetActive (true); 
			}
			else
			{
				PlayerPrefs.SetInt ("ArrivalHelp", 0);
				ArrowObjARR.SetActive (false); 
			}
		}
	}

	/// <summary>
	/// Continues the level from the continue menu.
	/// </summary>
	public void ResumeCrashedMenu()
	{
		// Each crash-resume increases resumercounter; this class only writes it.
		gameFinishedObj.ResumeMenu ();
		resumercounter = resumercounter + 1;
	}

	/// <summary>
	/// Opens the pause menu and stops time and sound.
	/// </summary>
	public void PauseMenu1()
	{
		// The ad request runs on every pause attempt, including when the tutorial blocks the pause
		// itself.
		myAdController._AdController.ShowAD ();

		if(LevelManager.StaticInstance.isReadytoGo == true)
		{
			toHideControllMenu ();
			pauseMenuObj.SetActive (true); 

			for(int i=0; i<pauseAnim.Length; i++)
			{
				pauseAnim[i].DORestart (false); 
			}

			SoundController.Static.PlayButtonClickSound ();
			MinimapObj.SetActive (false);
			// Time scale 0 freezes physics and tweens on scaled time; the listener is both muted
			// and paused.
			AudioListener.volume = 0;
			Time.timeScale = 0;
			AudioListener.pause = true;
		}
	}

	/// <summary>
	/// Drains and refills the nitro bar.
	/// </summary>
	public void NitroButtonShow()
	{
		// The nitro bar drains by 0.02 per frame while boost, throttle of at least 0.8 and NoS
		// above 5 all hold. It refills to full at once when any of them drops, so the drain rate
		// depends on frame rate.
		if(PlayerSrObj.boostInput > 1.5f && PlayerSrObj._gasInput >= 0.8f && PlayerSrObj.NoS > 5f)
		{
			if(nitrobtnObj.fillAmount > 0)
			{
				nitrobtnObj.fillAmount = nitrobtnObj.fillAmount - 0.02f;
			}
		}
		else
		{
			nitrobtnObj.fillAmount = 1;
		}
	}

	/// <summary>
	/// Turns the given light on or off.
	/// </summary>
	public void PolishLightShow(GameObject polishlightObj)
	{
		if(polishlightObj.activeSelf == false)
		{
			polishlightObj.SetActive (true); 

		}
		else
		{
			polishlightObj.SetActive (false);
		}
	}

	/// <summary>
	/// Hides the on-screen controls.
	/// </summary>
	public void toHideControllMenu()
	{
		for(int i=0; i<Controller.Length; i++)
		{
			Controller[i].SetActive (false);
		}
	}

	/// <summary>
	/// Shows the on-screen controls again.
	/// </summary>
	public void toShowHideenControllMenu()
	{
		for(int i=0; i<Controller.Length; i++)
		{
			Controller[i].SetActive (true);
		}
	}

	/// <summary>
	/// Turns the music off.
	/// </summary>
	public void gameSoundToOFF()
	{
		MusicON.SetActive (false);
		MusicOFF.SetActive (true);
		PlayerPrefs.SetInt ("GMusic", 1);
		PlayerSrObj.SoundSettingMenu ();
		SoundController.Static.PlayButtonClickSound (); 
	}

	/// <summary>
	/// Turns the music on.
	/// </summary>
	public void gameSoundToON()
	{
		MusicON.SetActive (true);
		MusicOFF.SetActive (false);
		PlayerPrefs.SetInt ("GMusic", 0);
		PlayerSrObj.SoundSettingMenu ();
		SoundController.Static.PlayButtonClickSound (); 
	}

	/// <summary>
	/// Turns the vehicle sound off.
	/// </summary>
	public void vehicleSoundToOFF()
	{
		vehicleON.SetActive (false);
		vehicleOFF.SetActive (true);
		PlayerPrefs.SetInt ("VSound", 1);
		PlayerSrObj.SoundSettingMenu ();
		SoundController.Static.PlayButtonClickSound (); 
	}

	/// <summary>
	/// Turns the vehicle sound on.
	/// </summary>
	public void vehicleSoundToON()
	{
		vehicleON.SetActive (true);
		vehicleOFF.SetActive (false);
		PlayerPrefs.SetInt ("VSound", 0);
		PlayerSrObj.SoundSettingMenu ();
		SoundController.Static.PlayButtonClickSound (); 
	}

	/// <summary>
	/// Turns vibration off.
	/// </summary>
	public void VibrationToOFF()
	{ 
		PlayerPrefs.SetInt ("vibration", 1);
		PlayerSrObj.SoundSettingMenu ();
		SoundController.Static.PlayButtonClickSound ();
	} 

	/// <summary>
	/// Turns vibration on.
	/// </summary>
	public void VibrationToON()
	{ 
		PlayerPrefs.SetInt ("vibration", 0);
		PlayerSrObj.SoundSettingMenu ();
		SoundController.Static.PlayButtonClickSound ();
	}

	/// <summary>
	/// Plays the options button's click.
	/// </summary>
	public void OptionMenu()
	{
		SoundController.Static.PlayButtonClickSound (); 
	}

	/// <summary>
	/// Switches the steering layout.
	/// </summary>
	public void ControllMenu()
	{
		// Swaps between the two steering layouts and keeps the pref and the four buttons in step.
		// Values other than 1 or 2 change nothing.
		if(PlayerPrefs.GetInt("controll") == 1)
		{
			PlayerPrefs.SetInt ("controll", 2);
			wheelSteerOFF.SetActive (false);
			ArrowSteerOFF.SetActive (true);
			wheelSteerON.SetActive (true);
			ArrowSteerON.SetActive (false); 
		}
		else if(PlayerPrefs.GetInt("controll") == 2)
		{
			PlayerPrefs.SetInt ("controll", 1);
			wheelSteerOFF.SetActive (true);
			ArrowSteerOFF.SetActive (false);
			wheelSteerON.SetActive (false);
			ArrowSteerON.SetActive (true); 
		} 

		SoundController.Static.PlayButtonClickSound (); 
	}

	/// <summary>
	/// Shows the given rival cars.
	/// </summary>
	public void ShowAICars(GameObject [] AICars)
	{
		for(int i=0; i<AICars.Length; i++)
		{
			AICars [i].SetActive (true);
		}
	}

	/// <summary>
	/// Hides the given rival cars.
	/// </summary>
	public void HideAICars(GameObject [] AICars)
	{
		for(int i=0; i<AICars.Length; i++)
		{
			AICars [i].SetActive (false);
		}
	}

	/// <summary>
	/// Fills the complete menu: stars, job-done marks, achievements and rewards.
	/// </summary>
	public void LevelCompleteMenu()
	{ 
		// StarCounter from the finish line drives the star icons. A value above 3 or below 0
		// leaves them untouched.
		if(finishlineObj.StarCounter == 3)
		{
			AllStars[0].SetActive (true);
			AllStars[1].SetActive (true);
			AllStars[2].SetActive (true);
			jobdoneTXTObj[2].gameObject.SetActive (true);
			Jobsdone[2].SetActive (true);
		}
		else if(finishlineObj.StarCounter == 2)
		{
			AllStars[0].SetActive (true);
			AllStars[1].SetActive (true);
			AllStars[2].SetActive (false);
			jobdoneTXTObj[1].gameObject.SetActive (true);
			Jobsdone[1].SetActive (true);
		}
		else if(finishlineObj.StarCounter == 1)
		{
			AllStars[0].SetActive (true);
			AllStars[1].SetActive (false);
			AllStars[2].SetActive (false);
			jobdoneTXTObj[0].gameObject.SetActive (true);
			Jobsdone[0].SetActive (true);
		}
		else if(finishlineObj.StarCounter == 0)
		{
			AllStars[0].SetActive (false);
			AllStars[1].SetActive (false);
			AllStars[2].SetActive (false); 
		}

		if(isEmergencyLevel)
		{
			brustedObj.SetActive (false);
			callansweredObj.SetActive (true);
		}
		else
		{
			brustedObj.SetActive (true);
			callansweredObj.SetActive (false);
		}

		if (PlayerPrefs.GetInt ("ArrivalLevelID") == 0 && Social.localUser.authenticated)
		{
            Social.ReportProgress("ACHIEVEMENT_ID_TUTORIAL", 100.0f, (bool success) =>
            {

            });
        }

		if(PlayerPrefs.GetInt ("ArrivalLevelID") >= 4 && Social.localUser.authenticated)
		{
            Social.ReportProgress("ACHIEVEMENT_ID_BEGINNING", 100.0f, (bool success) =>
            {

            });
        }
		 
		if(PlayerPrefs.GetInt ("ArrivalLevelID") >= 5 && Social.localUser.authenticated) 
		{
            Social.ReportProgress("ACHIEVEMENT_ID_COMPLETE_5", 100.0f, (bool success) =>
            {

            });
        }
		 
		if(PlayerPrefs.GetInt ("Tcoins") >= 5000 && Social.localUser.authenticated) 
		{
            Social.ReportProgress("ACHIEVEMENT_ID_COLLECT_5000", 100.0f, (bool success) =>
            {

            });
        }

		if(PlayerPrefs.GetInt ("Tcoins") >= 10000 && Social.localUser.authenticated) 
		{
            Social.ReportProgress("ACHIEVEMENT_ID_COLLECT_10000", 100.0f, (bool success) =>
            {

            });
        }
		 
		// A full-health finish adds one to life, but only for a signed-in user. The 3x achievement
		// below reads that count.
		if(playerHealth.fillAmount >= 1f && Social.localUser.authenticated) 
		{
			PlayerPrefs.SetInt ("life", PlayerPrefs.GetInt ("life")+1);
            Social.ReportProgress("ACHIEVEMENT_ID_PERFECT_WIN", 100.0f, (bool success) =>
            {

            });
        }
		 
		if(PlayerPrefs.GetInt("ArrivalLevelID") >= 9 && Social.localUser.authenticated) 
		{
            Social.ReportProgress("ACHIEVEMENT_ID_COMPLETE_20", 100.0f, (bool success) =>
            {

            });
        }
		 
		if(PlayerPrefs.GetInt("ArrivalLevelID") >= 11 && Social.localUser.authenticated) 
		{
            Social.ReportProgress("ACHIEVEMENT_ID_WIN_8", 100.0f, (bool success) =>
            {

            });
        }
		 
		if(PlayerPrefs.GetInt("life") >= 3 && Social.localUser.authenticated) 
		{
            Social.ReportProgress("ACHIEVEMENT_ID_PERFECT_WIN_3X", 100.0f, (bool success) =>
            {

            });
        } 

		float rewards = 0;

		if(finishlineObj != null)
		{
			// Seconds here, and every reward line below, need finishlineObj; if it is null,
			// rewards stays 0.
			finishTXT[0].text = string.Empty + (int)(finishlineObj.minutes*60 + finishlineObj.seconds) + " Sec";
			finishTXT[1].text = string.Empty + (int)(playerHealth.fillAmount*100);
			finishTXT[2].text = string.Empty + AIHealth.totalCrashes;
			 
			// Reward text and the amount are only worked out when doublerewardCounter is 0.
			// Otherwise rewards stays 0 and nothing is credited below.
			if(doublerewardCounter == 0)
			{
				finishTXT[3].text = "$" + (int)((finishlineObj.minutes*60 + finishlineObj.seconds)*10);
				rewards = rewards + (finishlineObj.minutes*60 + finishlineObj.seconds)*10;

				if(playerHealth.fillAmount > 0.75f)
				{ 
					finishTXT[4].text = "$" + 500;
					rewards = rewards + 500;
				}
				else if(playerHealth.fillAmount > 0.50f && playerHealth.fillAmount <= 0.75f)
				{ 
					finishTXT[4].text = "$" + 400;
					rewards = rewards + 400;
				}
				else if(playerHealth.fillAmount > 0.25f && playerHealth.fillAmount <= 0.50f)
				{ 
					finishTXT[4].text = "$" + 300;
					rewards = rewards + 300;
				}
				else if(playerHealth.fillAmount > 0.00f && playerHealth.fillAmount <= 0.25f)
				{ 
					finishTXT[4].text = "$" + 100;
					rewards = rewards + 100;
				}
 
				if(PlayerPrefs.GetInt ("ArrivalLevelID") < 10)
				{
					finishTXT[5].text = "$ " + (AIHealth.totalCrashes)*100;
					rewards = rewards + (AIHealth.totalCrashes)*100;
				}
				else if(PlayerPrefs.GetInt ("ArrivalLevelID") >= 10)
				{
					finishTXT[5].text = "$" + (AIHealth.totalCrashes)*200;
					rewards = rewards + (AIHealth.totalCrashes)*200;
				}

				finishTXT[6].text =  "$" + (int)rewards;
			}
		}

		// Coins are only credited in Arrival and Free mode; Checkpoint and Parking finishes add
		// nothing.
		if(playmode == PlayMode.Arrivial)
		{
			PlayerPrefs.SetInt ("Tcoins", PlayerPrefs.GetInt ("Tcoins") + (int)rewards);
		}
		else if(playmode == PlayMode.FreeMode)
		{
			PlayerPrefs.SetInt ("Tcoins", PlayerPrefs.GetInt ("Tcoins") + (int)rewards);
		}

		Debug.Log ("Level Completed Call");
    }
}
