/*
 * Drives one level's start and vehicle handling: it reads the level's start vehicle from
 * GAME_SETTINGS, spawns or finds that vehicle, loads the level prefab, counts coins, and sets up
 * parking spots and the camera. A coroutine runs these steps in a fixed order with short waits,
 * then leaves the game paused with StartSwitch on until StartCarFunction hands control to the
 * player. At any time SwitchCarMode turns off the car, truck and forklift it does not want and
 * turns on the one it does, and TempCar always follows the driven vehicle for the camera. While
 * traffic is on, AI cars out of view are moved every ten seconds to nearby unseen waypoints.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainCarScript : MonoBehaviour
{
    /// <summary>
    /// Shared save data: level number, play area, selected car, money, stars, pause flag and
    /// counters are all read or written through it.
    /// </summary>
    public Save_score saves;
    /// <summary>
    /// Parking count within the level; it picks the column of the start-vehicle table and the
    /// number of the next spot to show.
    /// </summary>
    public int TimesParked;
    /// <summary>
    /// 1 drives the car, 2 the truck and 3 the forklift; CameraFunction sets the camera distance
    /// from this value.
    /// </summary>
    public int CarMode = 1;

    public bool ActivateFlashBack;

    [HideInInspector]
    public bool FlashBackCrash;
    [HideInInspector]
    public bool FlashBackDrive;
    [HideInInspector]
    public bool FBD;

    /// <summary>
    /// The four Has flags are set only when an object with the matching scene name is found, and
    /// they decide which vehicles SwitchCarMode touches.
    /// </summary>
    [HideInInspector]
    public bool HasCar;
    [HideInInspector]
    public bool HasTrailer;
    [HideInInspector]
    public bool HasTruck;
    [HideInInspector]
    public bool HasForkLift;

    public Texture2D APzero;

    [HideInInspector]
    public GameObject[] ParkingSpotArray;
    [HideInInspector]
    public GameObject LevelObjects;
    GameObject GameSettings;
    [HideInInspector]
    public GameObject TempCar;
    GameObject TempCarMCS;
    [HideInInspector]
    public GameObject TempTruck;
    [HideInInspector]
    public GameObject TempTrailer;
    [HideInInspector]
    public GameObject TempForkLift;
    [HideInInspector]
    public GameObject TempLevel;

    bool GameHasTraffic;
    /// <summary>
    /// Starts at 8 rather than 0, so the first traffic check comes after about two seconds of
    /// accumulated time instead of ten.
    /// </summary>
    float TrafficCheckTimer = 8f;
    GameObject[] AI_Car_List;
    GameObject[] WaypointList;

    Plane[] planes;

    float SecToStart;
    public bool StartSwitch;
    bool StartAsCar;
    bool StartAsTruck;
    bool StartAsForkLift;

    void FixedUpdate()
    {
		// Space cycles car and truck; in forklift mode it calls SwitchCarMode(3) again, which
		// re-enables the forklift.
		if(Input.GetKeyDown(KeyCode.Space))
		{
			Debug.Log("SWITCHING CAR MODE");
			if(CarMode == 1)
			{
				SwitchCarMode(2);
			}
			else if(CarMode == 2)
			{
				SwitchCarMode(1);
			}
			else if(CarMode == 3)
			{
				SwitchCarMode(3);
			}
		}

        if (GameHasTraffic)
        {
            // Inside FixedUpdate, Time.deltaTime gives the fixed step, so this timer counts
            // physics time.
            TrafficCheckTimer += Time.deltaTime;
            if (TrafficCheckTimer > 10f)
            {
                TrafficCheckTimer = 0f;
                StartCoroutine(CheckTraffic());
            }
        }

        // After StartAFTERCOROUTINE sets StartSwitch, the start view is held for two seconds and
        // then HUD_CameraScript is told to swing behind the vehicle.
        if (StartSwitch)
        {
            SecToStart += Time.deltaTime;
            if (SecToStart > 2f)
            {
                
                HUD_CameraScript hcs = GameObject.Find("UI Root").GetComponent<HUD_CameraScript>();
                hcs.GotoStartBack = true;
                if (CarMode == 1 || (StartAsForkLift && !StartAsTruck))
                {
                    // Shrinks the start distance of 25 by 0.5 per fixed step until it clamps at 7;
                    // from 25 that takes 36 steps. Truck starts keep the far view.
                    transform.Find("Car Camera Rig1").GetComponent< ProtectCameraFromWallClip>().originalDist -= 0.5f;
                    if (transform.Find("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist < 7f)
                    {
                        transform.Find("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 7f;
                    }
                }
            }
        }
    }


    void Start()
    {

        // Runs before GameSettings is assigned below, which is why CheckToStartAsVehicle looks up
        // GAME_SETTINGS itself when the field is null.
        CheckToStartAsVehicle();

        saves.FlashBackUsed = false;
        saves.StarsCollected = 0;

        // Clears the stored flashback flag and the per-level star and flashback counters so each
        // level starts fresh.
        PlayerPrefs.SetInt("ActivateFlashBack", 0);

        GameSettings = GameObject.Find("GAME_SETTINGS");


        LevelObjects = GameObject.Find("LevelObjects");
        // FindGameObjectsWithTag returns only active objects, so spots must be active here to be
        // collected at all.
        ParkingSpotArray = GameObject.FindGameObjectsWithTag("ParkingSpot");
        GameHasTraffic = GameSettings.GetComponent<GameSettings>().Traffic;
        // Spawning waits on the coroutine; the fields it fills are unset until it finishes.
        StartCoroutine(StartGame());


    }

    /// <summary>
    /// Final part of the start sequence, run at the end of StartGame: pauses the game, fills the
    /// HUD, records the level in the save, and finds whichever vehicles the scene holds.
    /// </summary>
    void StartAFTERCOROUTINE()
    {
        
        // Stays paused until StartCarFunction clears it.
        saves.Pause = true;
        GameObject MoneyLabel = GameObject.Find("MoneyLabel");
        MoneyLabel.GetComponent<UILabel>().text = "" + saves.Money;
        GameObject LevelLabel = GameObject.Find("LevelLabel");
        // Pads one-digit levels: level 7 shows "07", level 12 shows "12".
        if (saves.current_lvl < 10) LevelLabel.GetComponent<UILabel>().text = "0" + saves.current_lvl; else LevelLabel.GetComponent<UILabel>().text = "" + saves.current_lvl;

        saves.TotalLevelsPlayed += 1;
        saves.save_on_android();
        // Clones spawned from Resources get "(Clone)" added to their name, so the car and forklift
        // are found by that name, while the truck and trailer are found by their plain scene
        // names.
        if (GameObject.Find("Car_" + saves.SelectedCar + "(Clone)") != null)
        {
            HasCar = true;
            TempCarMCS = GameObject.Find("Car_" + saves.SelectedCar + "(Clone)");
        }
        if (GameObject.Find("Trailer_1") != null)
        {
            HasTrailer = true;
            TempTrailer = GameObject.Find("Trailer_1");
        }
        if (GameObject.Find("Truck_1") != null)
        {
            HasTruck = true;
            TempTruck = GameObject.Find("Truck_1");
        }
        if (GameObject.Find("ForkLift_1(Clone)") != null)
        {
            HasForkLift = true;
            TempForkLift = GameObject.Find("ForkLift_1(Clone)");
        }


        // Waypoints are gathered here, so CheckTraffic has its list only after the start sequence.
        WaypointList = GameObject.FindGameObjectsWithTag("Waypoint");


        // "Start" clears the HUD view flags, aims at the start vehicle and puts the camera 25
        // units out at the HUD's start angle.
        CameraFunction("Start");

    }

    /// <summary>
    /// Moves off-screen AI cars to waypoints near the player that are also off-screen, so respawns
    /// happen out of view.
    /// </summary>
    IEnumerator CheckTraffic()
    {
        List<GameObject> InRangeList = new List<GameObject>();
        // The frustum of the main camera is taken once per run and reused for every waypoint and
        // AI car.
        planes = GeometryUtility.CalculateFrustumPlanes(GameObject.Find("Main Camera").GetComponent<Camera>());
        foreach (GameObject wp in WaypointList)
        {
            Vector3 diff = wp.transform.position - TempCar.transform.position;
            Vector3 diff2 = HasTrailer ? wp.transform.position - TempTrailer.transform.position : new Vector3(0f, 0f, 0f);
            // Squared distances skip a square root: 15000 is about 122 units and 700 about 26
            // units.
            float curDistance = diff.sqrMagnitude;
            float curDistance2 = diff2.sqrMagnitude;
            // A waypoint counts if it lies within about 122 units of the vehicle and, when a
            // trailer exists, more than about 26 units from it. For example, a waypoint 100 units
            // away (10000) passes, but one 20 units from the trailer (400) is dropped.
            if (curDistance < 15000f && (!HasTrailer || curDistance2 > 700f))
            {
                // Waypoints the camera can see are skipped, so a car never appears in view.
                if (GeometryUtility.TestPlanesAABB(planes, wp.renderer.bounds)) continue;
                InRangeList.Add(wp);
            }
        }
        if (InRangeList.Count > 0)
        {
            foreach (GameObject ai in AI_Car_List)
            {
                // Stops moving cars once every in-range waypoint has been used; the rest of the
                // list loops without yielding.
                if (InRangeList.Count > 0)
                {
                    if (!GeometryUtility.TestPlanesAABB(planes, ai.renderer.bounds))
                    {
                        // Picks a random waypoint and removes it after use, so no two cars land on
                        // the same one in a single pass.
                        int ran = Random.Range(0, InRangeList.Count);
                        // Resets the AI's driving state so it starts fresh from the new waypoint,
                        // not from where it crashed or was turning.
                        ai.GetComponent<CarAI_Basic>().enabled = true;
                        ai.GetComponent<CarAI_Basic>().Crashed = false;
                        ai.GetComponent<CarAI_Basic>().Turning = false;
                        ai.GetComponent<CarAI_Basic>().TurnedAmmount = 0;
                        ai.GetComponent<CarAI_Basic>().dirNum = 0;
                        ai.GetComponent<CarAI_Basic>().TakeWP = false;
                        ai.GetComponent<CarAI_Basic>().tmp = InRangeList[ran].transform.rotation.eulerAngles;
                        ai.transform.position = InRangeList[ran].transform.position;
                        // Faces the car 180 degrees from the waypoint's yaw.
                        ai.transform.rotation = Quaternion.Euler(0f, InRangeList[ran].transform.eulerAngles.y + 180f, 0f);
                        InRangeList.RemoveAt(ran);
                    }

                    // Yields one frame per AI car while waypoints remain, spreading the moves over
                    // several frames.
                    yield return null;
                }
            }
        }
    }





	public void ShowParkingSpot()
    {
        // Shows the spot named "parking_spot_<level>_<TimesParked+1>"; on level 4 with nothing
        // parked yet that is "parking_spot_4_1". Both HIT colliders are re-enabled along with the
        // object.
        for (int x = 0; x < ParkingSpotArray.Length; x++)
        {
            if (ParkingSpotArray[x].name == "parking_spot_" + saves.current_lvl + "_" + (TimesParked + 1))
            {
                ParkingSpotArray[x].transform.Find("HIT1").GetComponent<BoxCollider>().enabled = true;
                ParkingSpotArray[x].transform.Find("HIT2").GetComponent<BoxCollider>().enabled = true;
                ParkingSpotArray[x].SetActive(true);
            }
        }
    }
    public void HideParkingSpots()
    {
        // Does nothing when MakeSpotsVisible is set, which leaves every spot and collider as it
        // is.
        if (GameSettings != null)
        {
            if (!GameSettings.GetComponent<GameSettings>().MakeSpotsVisible)
            {
                for (int x = 0; x < ParkingSpotArray.Length; x++)
                {
                    ParkingSpotArray[x].transform.Find("HIT1").GetComponent<BoxCollider>().enabled = false;
                    ParkingSpotArray[x].transform.Find("HIT2").GetComponent<BoxCollider>().enabled = false;
                    ParkingSpotArray[x].SetActive(false);
                }
            }
        }
    }

    public void AddLevelObjects()
    {
        Debug.Log("Levels/Level_" + saves.PlayArea + "/LevelObjects_" + saves.current_lvl);
        // The prefab path is made from play area and level, e.g. Levels/Level_2/LevelObjects_5,
        // and the instance is placed at the world origin.
        TempLevel = (GameObject)Instantiate(Resources.Load("Levels/Level_" + saves.PlayArea + "/LevelObjects_" + saves.current_lvl, typeof(GameObject)));
        TempLevel.transform.position = new Vector3(0f, 0f, 0f);
        if (Application.loadedLevelName == "GameLevel2")
        {
        }
    }

    /// <summary>
    /// Start sequence. The frame waits and delays let spawned objects settle before later lookups
    /// find them by name or tag.
    /// </summary>
    IEnumerator StartGame()
    {
        // Waits one frame so the scene's Start methods run before vehicles are spawned.
        yield return null;
        if (StartAsCar)
        {
            // At most one of the three start flags is set, since CheckToStartAsVehicle tests one
            // table value against 1, 2 and 3.
            TempCar = (GameObject)Instantiate(Resources.Load("Cars/Car_" + saves.SelectedCar, typeof(GameObject)));
        }
        if (StartAsForkLift)
        {
            TempCar = (GameObject)Instantiate(Resources.Load("Cars/ForkLift_1", typeof(GameObject)));
        }

        // The truck already sits in the scene and keeps its place; a spawned car or forklift is
        // moved to the level's start spot.
        if (StartAsTruck)
        {
            TempCar = GameObject.Find("Truck_1");
        }
        else
        {
            SetCarPosition();
        }
        yield return new WaitForSeconds(1f);
        TempCarMCS = GameObject.Find("Car_" + saves.SelectedCar + "(Clone)");
        yield return null;
        AI_Car_List = GameObject.FindGameObjectsWithTag("AI");
        yield return null;
        AddLevelObjects();
        yield return new WaitForSeconds(0.25f);
        // Runs after AddLevelObjects, so Coin-tagged objects brought in by the level prefab are
        // counted as the stars to collect.
        TempCar.GetComponent<ParkingSpot>().CoinArray = GameObject.FindGameObjectsWithTag("Coin");
        saves.TotalStars = TempCar.GetComponent<ParkingSpot>().CoinArray.Length;
        TempCar.GetComponent<ParkingSpot>().StarsFound = TempCar.GetComponent<ParkingSpot>().CoinArray.Length;
        GameObject CollectedStarsLabel = GameObject.Find("CollectedStarsLabel");
        CollectedStarsLabel.GetComponent<UILabel>().text = saves.StarsCollected + "/" + TempCar.GetComponent<ParkingSpot>().CoinArray.Length;
        yield return null;
        // Hides every spot first, then shows only the next one for this level, unless settings
        // keep all spots visible.
        HideParkingSpots();
        yield return null;
        ShowParkingSpot();
        StartSwitch = true;
        StartAFTERCOROUTINE();
        GameObject.Find("NGUI_LoadingUP").GetComponent<LoadingScreen>().OpenClose(1);
    }

    /// <summary>
    /// Moves TempCar to the start spot named from the level and GameSettings.StartAtSpot, copying
    /// only the spot's yaw and keeping the vehicle's own pitch and roll.
    /// </summary>
    void SetCarPosition()
    {
        TempCar.transform.position = GameObject.Find("parking_spot_" + saves.current_lvl + "_" + GameSettings.GetComponent<GameSettings>().StartAtSpot).transform.position;
        Vector3 eulerCar = TempCar.transform.rotation.eulerAngles;
        eulerCar.y = GameObject.Find("parking_spot_" + saves.current_lvl + "_" + GameSettings.GetComponent<GameSettings>().StartAtSpot).transform.rotation.eulerAngles.y;
        TempCar.transform.eulerAngles = eulerCar;
    }

    /// <summary>
    /// CarMode is stored first even when the branch below is skipped, for example mode 2 with no
    /// truck; then no vehicle is toggled but the camera distance still follows the new mode.
    /// </summary>
    public void SwitchCarMode(int num)
    {
        CarMode = num;

        // The other vehicles are turned off before the chosen one is turned on, so the last
        // TempCar assignment is the vehicle being driven.
        if (CarMode == 1)
        {
            if (HasTruck)
            {
                TruckFunction(false);
            }
            if (HasForkLift)
            {
                ForkLiftFunction(false);
            }
            if (HasCar)
            {
                CarFunction(true);
            }
        }
        else if (CarMode == 2 && HasTruck)
        {
            if (HasCar)
            {
                CarFunction(false);
            }
            if (HasForkLift)
            {
                ForkLiftFunction(false);
            }
            if (HasTruck)
            {
                TruckFunction(true);
            }
        }
        else if (CarMode == 3 && HasForkLift)
        {
            if (HasCar)
            {
                CarFunction(false);
            }
            if (HasTruck)
            {
                TruckFunction(false);
            }
            if (HasForkLift)
            {
                ForkLiftFunction(true);
            }
        }

        // Lets the arrow pick its target again after the vehicle changes.
        GameObject.Find("Arrow").GetComponent<DirectionalArrow>().Choose();
    }

    /// <summary>
    /// Turns driving of the player's car on or off. The car is found again by name each call
    /// instead of trusting the stored field.
    /// </summary>
    public void CarFunction(bool SET)
    {
        TempCar = GameObject.Find("Car_" + saves.SelectedCar + "(Clone)");

        if (SET)
        {
            // Unparents the car, which TruckFunction may have placed under the trailer, and gives
            // it a Rigidbody again so it can drive.
            TempCar.transform.parent = null;
            if (TempCar.GetComponent<Rigidbody>() == null)
            {
                TempCar.AddComponent<Rigidbody>();
            }
            CameraFunction("Back");
        }
        else
        {
            // Without a Rigidbody the car is moved only through its transform, which lets it ride
            // as a child of the trailer.
            Destroy(TempCar.GetComponent<Rigidbody>());
        }
        // Wheel colliders, wheel scripts, arrow, control, audio and parking logic are all switched
        // together to match SET.
        TempCar.transform.Find("Wheel Hub Back Left").GetComponent<WheelCollider>().enabled = SET;
        TempCar.transform.Find("Wheel Hub Back Right").GetComponent<WheelCollider>().enabled = SET;
        TempCar.transform.Find("Wheel Hub Front Left").GetComponent<WheelCollider>().enabled = SET;
        TempCar.transform.Find("Wheel Hub Front Right").GetComponent<WheelCollider>().enabled = SET;
        TempCar.transform.Find("Wheel Hub Back Left").GetComponent<Wheel>().enabled = SET;
        TempCar.transform.Find("Wheel Hub Back Right").GetComponent<Wheel>().enabled = SET;
        TempCar.transform.Find("Wheel Hub Front Left").GetComponent<Wheel>().enabled = SET;
        TempCar.transform.Find("Wheel Hub Front Right").GetComponent<Wheel>().enabled = SET;
        TempCar.transform.Find("Arrow").GetComponent<MeshRenderer>().enabled = SET;
        TempCar.GetComponent<CarController>().enabled = SET;
        TempCar.GetComponent<CarUserControl>().enabled = SET;
        TempCar.GetComponent<CarAudio>().enabled = SET;
        TempCar.GetComponent<ParkingSpot>().enabled = SET;
        
    }
    /// <summary>
    /// Same on/off pattern as CarFunction but for the forklift; turning it on also makes it TempCar
    /// so the camera and traffic checks follow it.
    /// </summary>
    public void ForkLiftFunction(bool SET)
    {
        TempForkLift = GameObject.Find("ForkLift_1(Clone)");

        if (SET)
        {
            TempForkLift.transform.parent = null;
            if (TempForkLift.GetComponent<Rigidbody>() == null)
            {
                TempForkLift.AddComponent<Rigidbody>();
            }
            TempCar = TempForkLift;
            CameraFunction("Back");
            
        }
        else
        {
            Destroy(TempForkLift.GetComponent<Rigidbody>());
        }
        TempForkLift.transform.Find("Wheel Hub Back Left").GetComponent<WheelCollider>().enabled = SET;
        TempForkLift.transform.Find("Wheel Hub Back Right").GetComponent<WheelCollider>().enabled = SET;
        TempForkLift.transform.Find("Wheel Hub Front Left").GetComponent<WheelCollider>().enabled = SET;
        TempForkLift.transform.Find("Wheel Hub Front Right").GetComponent<WheelCollider>().enabled = SET;
        TempForkLift.transform.Find("Wheel Hub Back Left").GetComponent<Wheel>().enabled = SET;
        TempForkLift.transform.Find("Wheel Hub Back Right").GetComponent<Wheel>().enabled = SET;
        TempForkLift.transform.Find("Wheel Hub Front Left").GetComponent<Wheel>().enabled = SET;
        TempForkLift.transform.Find("Wheel Hub Front Right").GetComponent<Wheel>().enabled = SET;
        TempForkLift.transform.Find("Arrow").GetComponent<MeshRenderer>().enabled = SET;
        TempForkLift.GetComponent<CarController>().enabled = SET;
        TempForkLift.GetComponent<CarUserControl>().enabled = SET;
        TempForkLift.GetComponent<CarAudio>().enabled = SET;
        TempForkLift.GetComponent<ParkingSpot>().enabled = SET;
        
    }
    /// <summary>
    /// Turns the truck on or off and rebuilds the trailer's state to match. Truck and trailer are
    /// found again by name on each call.
    /// </summary>
    public void TruckFunction(bool SET)
    {
        if (GameObject.Find("Trailer_1") != null)
        {
            HasTrailer = true;
            TempTrailer = GameObject.Find("Trailer_1");
        }

        if (GameObject.Find("Truck_1") != null)
        {
            HasTruck = true;
            TempTruck = GameObject.Find("Truck_1");
        }
        if (SET)
        {
            // The car, if present, is parented to the trailer so it is carried along while the
            // truck drives.
            TempCar = TempTruck;
            if (HasCar)
            {
                TempCarMCS.transform.parent = TempTrailer.transform;
            }
            CameraFunction("Back");
        }
        TempTruck.GetComponent<CarController>().enabled = SET;
        TempTruck.GetComponent<CarUserControl>().enabled = SET;
        TempTruck.GetComponent<CarAudio>().enabled = SET;
        TempTruck.GetComponent<ParkingSpot>().enabled = SET;
        
        TempTruck.transform.Find("Wheel Hub Back Left").GetComponent<WheelCollider>().enabled = SET;
        TempTruck.transform.Find("Wheel Hub Back Right").GetComponent<WheelCollider>().enabled = SET;
        TempTruck.transform.Find("Wheel Hub Front Left").GetComponent<WheelCollider>().enabled = SET;
        TempTruck.transform.Find("Wheel Hub Front Right").GetComponent<WheelCollider>().enabled = SET;
        TempTruck.transform.Find("Wheel Hub Back Left").GetComponent<Wheel>().enabled = SET;
        TempTruck.transform.Find("Wheel Hub Back Right").GetComponent<Wheel>().enabled = SET;
        TempTruck.transform.Find("Wheel Hub Front Left").GetComponent<Wheel>().enabled = SET;
        TempTruck.transform.Find("Wheel Hub Front Right").GetComponent<Wheel>().enabled = SET;
        // An idle truck is kinematic, and below its position X/Z and rotation are frozen, so it
        // stays where it was left.
        TempTruck.GetComponent<Rigidbody>().isKinematic = !SET;
        TempTruck.transform.Find("Arrow").GetComponent<MeshRenderer>().enabled = SET;
        if (SET)
        {
            // Hinges the trailer to the truck before the trailer's physics is unlocked below.
            AttachTrailer();
        }
        if (HasTrailer)
        {
            TempTrailer.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            TempTrailer.GetComponent<Rigidbody>().isKinematic = !SET;
            // Ramp, platform and body are shown only while the truck is idle and hidden while it
            // drives.
            TempTrailer.transform.Find("CarTransporter").Find("Ramp").GetComponent<MeshRenderer>().enabled = !SET;
            TempTrailer.transform.Find("CarTransporter").Find("Ramp").Find("Platform").gameObject.SetActive(!SET);
            TempTrailer.transform.Find("CarTransporter").Find("Ramp").Find("TrailerBody").gameObject.SetActive(!SET);
            TempTrailer.transform.Find("Wheel Hub Back Left").GetComponent<WheelCollider>().enabled = SET;
            TempTrailer.transform.Find("Wheel Hub Back Right").GetComponent<WheelCollider>().enabled = SET;
            // The trailer's front wheels stay off in both states; only the back wheels follow SET.
            TempTrailer.transform.Find("Wheel Hub Front Left").GetComponent<WheelCollider>().enabled = false;
            TempTrailer.transform.Find("Wheel Hub Front Right").GetComponent<WheelCollider>().enabled = false;
            TempTrailer.transform.Find("Wheel Hub Back Left").GetComponent<Wheel>().enabled = SET;
            TempTrailer.transform.Find("Wheel Hub Back Right").GetComponent<Wheel>().enabled = SET;
            TempTrailer.transform.Find("Wheel Hub Front Left").GetComponent<Wheel>().enabled = false;
            TempTrailer.transform.Find("Wheel Hub Front Right").GetComponent<Wheel>().enabled = false;
        }
        if (SET)
        {
            TempTruck.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        }
        else
        {
            TempTruck.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        }
    }

    /// <summary>
    /// Sets camera distance from CarMode (7 car, 25 truck, 9 forklift), targets TempCar, then
    /// applies the view named by dir; other dir values change only distance and target.
    /// </summary>
    public void CameraFunction(string dir, bool FirstSet = false)
    {
        if (CarMode == 1)
        {
            transform.Find("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 7f;
        }
        if (CarMode == 2)
        {
            transform.Find("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 25f;
        }
        if (CarMode == 3)
        {
            transform.Find("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 9f;
        }

        transform.Find("Car Camera Rig1").GetComponent<AutoCam>().SetTarget(TempCar.transform);

        // On the first setup the start vehicle wins over TempCar: a truck start uses 25 units, a
        // forklift start 9.
        if (FirstSet && StartAsTruck)
        {
            transform.Find("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 25f;
            transform.Find("Car Camera Rig1").GetComponent<AutoCam>().SetTarget(TempTruck.transform);
        }

        if (FirstSet && StartAsForkLift)
        {
            transform.Find("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 9f;
            transform.Find("Car Camera Rig1").GetComponent<AutoCam>().SetTarget(TempForkLift.transform);
        }

        if (dir == "Back")
        {
            HUD_CameraScript hcs = GameObject.Find("UI Root").GetComponent<HUD_CameraScript>();
            hcs.GotoBack = true;
            hcs.GotoFront = false;
            hcs.GotoLeft = false;
            hcs.GotoRight = false;
            hcs.GotoTop = false;
            hcs.GotoTrailerView = false;
        }
        if (dir == "Front")
        {
            HUD_CameraScript hcs = GameObject.Find("UI Root").GetComponent<HUD_CameraScript>();
            hcs.GotoBack = false;
            hcs.GotoFront = true;
            hcs.GotoLeft = false;
            hcs.GotoRight = false;
            hcs.GotoTop = false;
            hcs.GotoTrailerView = false;
        }
        if (dir == "None")
        {
            HUD_CameraScript hcs = GameObject.Find("UI Root").GetComponent<HUD_CameraScript>();
            hcs.GotoBack = false;
            hcs.GotoFront = false;
            hcs.GotoLeft = false;
            hcs.GotoRight = false;
            hcs.GotoTop = false;
            hcs.GotoTrailerView = false;
        }
        if (dir == "Start")
        {
            // Calls itself with "None" and FirstSet so all view flags clear and the start target
            // is applied, then sets the wide start distance and pivot angles.
            CameraFunction("None", true);
            transform.Find("Car Camera Rig1").GetComponent<ProtectCameraFromWallClip>().originalDist = 25f;
            transform.Find("Car Camera Rig1").Find("Pivot").Find("Pivot").localEulerAngles = GameObject.Find("UI Root").GetComponent<HUD_CameraScript>().StartCamPosition;
            
        }
    }

    /// <summary>
    /// Joins the trailer to the truck's Rigidbody with a hinge about the vertical axis, limited to
    /// 90 degrees each way, with spring and damper of 1. TempTrailer must already be set by
    /// TruckFunction or StartAFTERCOROUTINE.
    /// </summary>
    public void AttachTrailer()
    {
        if (TempTruck == null)
        {
            TempTruck = GameObject.Find("Truck_1");
        }
        if (GameObject.Find("Trailer_1") != null)
        {
            HasTrailer = true;
        }
        if (HasTrailer)
        {
            JointSpring spring = new JointSpring();
            spring.spring = 1f;
            spring.damper = 1f;

            JointLimits limits = new JointLimits();
            limits.min = -90f;
            limits.max = 90f;

            // Reuses an existing hinge, so repeated calls never stack joints.
            if (TempTrailer.GetComponent<HingeJoint>() == null)
            {
                TempTrailer.AddComponent<HingeJoint>();
            }
            TempTrailer.GetComponent<HingeJoint>().connectedBody = TempTruck.rigidbody;
            TempTrailer.GetComponent<HingeJoint>().axis = new Vector3(0,1,0);
            TempTrailer.GetComponent<HingeJoint>().useSpring = true;
            TempTrailer.GetComponent<HingeJoint>().spring = spring;
            TempTrailer.GetComponent<HingeJoint>().useLimits = true;
            TempTrailer.GetComponent<HingeJoint>().limits = limits;
        }
    }


    public void CheckToStartAsVehicle()
    {
        if (GameSettings == null)
        {
            GameSettings = GameObject.Find("GAME_SETTINGS");
        }
        // Rows are levels from 1 and columns are parkings: level 3 with TimesParked 0 reads
        // StartAsVehicle[2].v[0]; 1 means car, 2 truck, 3 forklift, and any other value sets no
        // flag.
        if (GameSettings.GetComponent<GameSettings>().StartAsVehicle[saves.current_lvl - 1].v[TimesParked] == 1)
        {
            StartAsCar = true;
        }
        if (GameSettings.GetComponent<GameSettings>().StartAsVehicle[saves.current_lvl - 1].v[TimesParked] == 2)
        {
            StartAsTruck = true;
        }
        if (GameSettings.GetComponent<GameSettings>().StartAsVehicle[saves.current_lvl - 1].v[TimesParked] == 3)
        {
            StartAsForkLift = true;
        }
    }

    /// <summary>
    /// Ends the start view: stops the zoom in FixedUpdate, clears the HUD start flag, enters the
    /// mode of the start vehicle and lifts the pause set in StartAFTERCOROUTINE.
    /// </summary>
    public void StartCarFunction()
    {
        SecToStart = 0;
        StartSwitch = false;
        HUD_CameraScript hcs = GameObject.Find("UI Root").GetComponent<HUD_CameraScript>();
        hcs.GotoStartBack = false;
        if (StartAsTruck)
        {
            SwitchCarMode(2);
        }
        else if (StartAsForkLift)
        {
            SwitchCarMode(3);
        }
        else
        {
            SwitchCarMode(1);
        }
        saves.Pause = false;
    }


}
