/*
 * Builds a small scene for the car game and advances it frame by frame. Build creates the settings
 * object, a player holding MainCarScript and Save_score with a nested camera rig, the UI labels,
 * three parking spots, a truck with a trailer, two AI cars and four waypoints. It then stores the
 * cars, the forklift and the level's coins under Resources paths, which takes them out of the
 * scene. Play then runs the stub engine in fixed 0.02 s frames, and every lookup by name elsewhere
 * depends on the names given here.
 */
using UnityEngine;

public static class Level
{
    public static MainCarScript Build(int lvl, int car)
    {
        GameSettings settings = new GameObject("GAME_SETTINGS").AddComponent<GameSettings>();
        settings.Traffic = true;
        // The tests expect the starting vehicle to stand on parking_spot_<lvl>_2 with that spot's
        // yaw.
        settings.StartAtSpot = 2;
        settings.StartAsVehicle = new StartVehicle[10];
        for (int n = 0; n < settings.StartAsVehicle.Length; n++)
        {
            settings.StartAsVehicle[n] = new StartVehicle();
            // Entry 1 gets {3}, entry 2 gets {2} and every other entry {1}; the tests expect level
            // 1 to start in a car, level 2 in the forklift and level 3 in the truck.
            settings.StartAsVehicle[n].v = new int[] { n == 1 ? 3 : n == 2 ? 2 : 1 };
        }

        GameObject player = new GameObject("Player");
        MainCarScript mcs = player.AddComponent<MainCarScript>();
        mcs.saves = player.AddComponent<Save_score>();
        mcs.saves.current_lvl = lvl;
        mcs.saves.SelectedCar = car;
        mcs.saves.PlayArea = 1;
        mcs.saves.Money = 500;
        // Program and the tests find the rig by this exact name under the player; the tests expect
        // the inner Pivot's local angles to equal StartCamPosition.
        GameObject rig = Child(player, "Car Camera Rig1");
        rig.AddComponent<ProtectCameraFromWallClip>();
        rig.AddComponent<AutoCam>();
        Child(Child(rig, "Pivot"), "Pivot");

        new GameObject("UI Root").AddComponent<HUD_CameraScript>().StartCamPosition = new Vector3(20f, 180f, 0f);
        new GameObject("MoneyLabel").AddComponent<UILabel>();
        new GameObject("LevelLabel").AddComponent<UILabel>();
        new GameObject("CollectedStarsLabel").AddComponent<UILabel>();
        new GameObject("NGUI_LoadingUP").AddComponent<LoadingScreen>();
        // Unrotated, this camera looks along +z from z = -20, and the AI cars and waypoints below
        // are placed in front of or behind it.
        Tagged("Main Camera", "Untagged", new Vector3(0f, 5f, -20f)).AddComponent<Camera>();

        for (int n = 1; n <= 3; n++)
        {
            GameObject spot = Tagged("parking_spot_" + lvl + "_" + n, "ParkingSpot", new Vector3(n * 10f - 20f, 0f, 20f));
            // The yaw steps through 90, 180 and 270 degrees for n = 1, 2, 3.
            spot.transform.eulerAngles = new Vector3(0f, n * 90f, 0f);
            // The tests expect HIT2 of a shown spot to be enabled and HIT1 of the start spot to be
            // disabled.
            Child(spot, "HIT1").AddComponent<BoxCollider>();
            Child(spot, "HIT2").AddComponent<BoxCollider>();
        }

        Vehicle("Truck_1", new Vector3(30f, 0f, 5f));
        // The trailer gets wheels and a body but no driving components.
        GameObject trailer = Wheels("Trailer_1", new Vector3(30f, 0f, -7f));
        GameObject ramp = Child(Child(trailer, "CarTransporter"), "Ramp");
        ramp.AddComponent<MeshRenderer>();
        Child(ramp, "Platform");
        Child(ramp, "TrailerBody");

        // AI_1 stands in front of the main camera and AI_2 behind it; the traffic tests expect
        // only AI_2 to be moved.
        Tagged("AI_1", "AI", new Vector3(5f, 0f, 40f)).AddComponent<CarAI_Basic>().gameObject.AddComponent<MeshRenderer>();
        Tagged("AI_2", "AI", new Vector3(-40f, 0f, -40f)).AddComponent<CarAI_Basic>().gameObject.AddComponent<MeshRenderer>();
        // WP_1 lies ahead of the camera and WP_2 and WP_3 behind it. WP_4 sits at the camera's own
        // depth, short of its 0.3 near plane. The tests expect AI_2 to go to WP_2 and to stay put
        // when WP_2 is off.
        Tagged("WP_1", "Waypoint", new Vector3(0f, 0f, 60f)).AddComponent<MeshRenderer>();
        Tagged("WP_2", "Waypoint", new Vector3(0f, 0f, -60f)).AddComponent<MeshRenderer>().transform.eulerAngles = new Vector3(0f, 90f, 0f);
        Tagged("WP_3", "Waypoint", new Vector3(0f, 0f, -150f)).AddComponent<MeshRenderer>();
        Tagged("WP_4", "Waypoint", new Vector3(30f, 0f, -20f)).AddComponent<MeshRenderer>();

        for (int n = 1; n <= 3; n++)
        {
            // Store takes each vehicle out of the scene, so a car appears only as a copy named
            // Car_n(Clone) made from this path, which is the name Program and the tests look for.
            Resources.Store("Cars/Car_" + n, Vehicle("Car_" + n, new Vector3()));
        }
        Resources.Store("Cars/ForkLift_1", Vehicle("ForkLift_1", new Vector3()));
        // These three Coin-tagged children are what the tests count as 3 stars; the asset folder
        // stays Level_1 whatever lvl is.
        GameObject levelObjects = new GameObject("LevelObjects_" + lvl);
        for (int n = 1; n <= 3; n++)
        {
            Child(levelObjects, "Coin_" + n).tag = "Coin";
        }
        Resources.Store("Levels/Level_1/LevelObjects_" + lvl, levelObjects);
        return mcs;
    }

    /// <summary>
    /// Starting the counter half a step in keeps float drift from adding or dropping a frame: 0.02
    /// gives 1 frame, 1.5 gives 75 and 2.1 gives 105.
    /// </summary>
    public static void Play(float seconds)
    {
        for (float t = 0.01f; t < seconds; t += 0.02f)
        {
            Engine.Frame(0.02f);
        }
    }

    static GameObject Vehicle(string name, Vector3 position)
    {
        GameObject vehicle = Wheels(name, position);
        vehicle.AddComponent<CarController>();
        // No vehicle takes input until this is switched on; Program counts a vehicle as driven
        // only while it is enabled.
        vehicle.AddComponent<CarUserControl>().enabled = false;
        vehicle.AddComponent<CarAudio>();
        vehicle.AddComponent<ParkingSpot>();
        GameObject arrow = Child(vehicle, "Arrow");
        arrow.AddComponent<MeshRenderer>();
        arrow.AddComponent<DirectionalArrow>();
        return vehicle;
    }

    static GameObject Wheels(string name, Vector3 position)
    {
        GameObject body = Tagged(name, "Untagged", position);
        body.AddComponent<Rigidbody>();
        foreach (string hub in new string[] { "Back Left", "Back Right", "Front Left", "Front Right" })
        {
            GameObject wheel = Child(body, "Wheel Hub " + hub);
            wheel.AddComponent<WheelCollider>();
            wheel.AddComponent<Wheel>();
        }
        return body;
    }

    static GameObject Tagged(string name, string tag, Vector3 position)
    {
        GameObject thing = new GameObject(name);
        thing.tag = tag;
        thing.transform.position = position;
        return thing;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        // The stub's parent setter keeps the world position, which would leave the new child at
        // minus the parent's position locally; zeroing it puts the child on its parent.
        child.transform.localPosition = new Vector3();
        return child;
    }
}
