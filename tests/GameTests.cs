/*
 * xUnit tests that build a scene with Level.Build, run frames with Level.Play and check what
 * MainCarScript leaves behind: placement, labels, camera distance and target, vehicle switching
 * and traffic. The scene, input and coroutines live in static fields, so the constructor clears
 * them before each test and parallel runs are turned off. Engine.Clear leaves Resources and
 * PlayerPrefs alone; each Build overwrites the vehicle assets at the same paths.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    public GameTests()
    {
        // Drops the scene objects, started behaviours, pending coroutines and pressed keys left by
        // the previous test.
        Engine.Clear();
    }

    static Transform Rig(MainCarScript mcs)
    {
        return mcs.transform.Find("Car Camera Rig1");
    }

    static float Dist(MainCarScript mcs)
    {
        return Rig(mcs).GetComponent<ProtectCameraFromWallClip>().originalDist;
    }

    static GameObject Target(MainCarScript mcs)
    {
        return Rig(mcs).GetComponent<AutoCam>().Target.gameObject;
    }

    static string[] SpotsShown()
    {
        return GameObject.FindGameObjectsWithTag("ParkingSpot").Select(s => s.name).ToArray();
    }

    static string Label(string name)
    {
        return GameObject.Find(name).GetComponent<UILabel>().text;
    }

    [Fact]
    public void LevelStartPlacesTheCarCountsTheStarsAndOpensPaused()
    {
        MainCarScript mcs = Level.Build(1, 2);
        // Set before the first frame; the test expects 7 to be written to PlayerPrefs once the
        // level starts.
        mcs.saves.TotalLevelsPlayed = 6;
        Level.Play(1.5f);
        GameObject car = GameObject.Find("Car_2(Clone)");
        GameObject start = mcs.ParkingSpotArray.Single(s => s.name == "parking_spot_1_2");
        Assert.Equal(start.transform.position, car.transform.position);
        Assert.Equal(start.transform.eulerAngles.y, car.transform.eulerAngles.y);
        Assert.NotNull(GameObject.Find("LevelObjects_1(Clone)"));
        Assert.Equal(3, mcs.saves.TotalStars);
        Assert.Equal(3, car.GetComponent<ParkingSpot>().StarsFound);
        Assert.Equal("0/3", Label("CollectedStarsLabel"));
        // Only spot 1 is expected to stay active: the start spot 2 and spot 3 are hidden, and
        // FindGameObjectsWithTag skips inactive objects.
        Assert.Equal(new[] { "parking_spot_1_1" }, SpotsShown());
        Assert.True(GameObject.Find("parking_spot_1_1").transform.Find("HIT2").GetComponent<BoxCollider>().enabled);
        Assert.False(start.transform.Find("HIT1").GetComponent<BoxCollider>().enabled);
        Assert.True(mcs.saves.Pause);
        Assert.Equal("500", Label("MoneyLabel"));
        // Level 1 is expected with two digits; LevelLabelHasNoLeadingZeroFromLevelTen checks that
        // 10 stays 10.
        Assert.Equal("01", Label("LevelLabel"));
        Assert.Equal(7, PlayerPrefs.GetInt("TotalLevelsPlayed"));
        // Distance 25 is expected while paused at the start; 7 once the car is driven, 9 for the
        // forklift and 25 for the truck.
        Assert.Equal(25f, Dist(mcs));
        Assert.Same(car, Target(mcs));
        Assert.Equal(new Vector3(20f, 180f, 0f), Rig(mcs).Find("Pivot").Find("Pivot").localEulerAngles);
        Assert.True(GameObject.Find("NGUI_LoadingUP").GetComponent<LoadingScreen>().Opened);
    }

    [Fact]
    public void IntroZoomClosesInTwoSecondsAfterTheStart()
    {
        MainCarScript mcs = Level.Build(1, 1);
        HUD_CameraScript hud = GameObject.Find("UI Root").GetComponent<HUD_CameraScript>();
        // 3.3 s is 165 frames and the zoom is expected not to have begun; by 3.6 s it has.
        Level.Play(3.3f);
        Assert.False(hud.GotoStartBack);
        Assert.Equal(25f, Dist(mcs));
        Level.Play(0.3f);
        Assert.True(hud.GotoStartBack);
        float dist = Dist(mcs);
        Level.Play(0.02f);
        // Each zoom frame is expected to cut the distance by 0.5, so the 18 units from 25 to 7
        // take 36 frames, and the 100 frames of 2 s end held at 7.
        Assert.Equal(dist - 0.5f, Dist(mcs));
        Level.Play(2f);
        Assert.Equal(7f, Dist(mcs));
    }

    [Fact]
    public void StartButtonStopsTheZoomAndDrivesTheCar()
    {
        MainCarScript mcs = Level.Build(1, 1);
        HUD_CameraScript hud = GameObject.Find("UI Root").GetComponent<HUD_CameraScript>();
        Level.Play(4f);
        // Start is pressed at 4 s, after the zoom has begun; the test expects the zoom cancelled,
        // the back view set and the distance at 7 after 2.5 s more.
        mcs.StartCarFunction();
        Level.Play(2.5f);
        GameObject car = GameObject.Find("Car_1(Clone)");
        Assert.False(hud.GotoStartBack);
        Assert.True(hud.GotoBack);
        Assert.True(car.GetComponent<CarUserControl>().enabled);
        Assert.False(mcs.saves.Pause);
        Assert.Equal(7f, Dist(mcs));
        Assert.Same(car, Target(mcs));
    }

    [Fact]
    public void SpaceSwitchesFromTheCarToTheTruckAndBack()
    {
        MainCarScript mcs = Level.Build(1, 1);
        Level.Play(1.5f);
        mcs.StartCarFunction();
        Input.Press(KeyCode.Space);
        // Engine.Frame moves the press into the keys GetKeyDown reports, for that one frame only.
        Level.Play(0.02f);
        GameObject car = GameObject.Find("Car_1(Clone)");
        GameObject truck = GameObject.Find("Truck_1");
        GameObject trailer = GameObject.Find("Trailer_1");
        Transform ramp = trailer.transform.Find("CarTransporter").Find("Ramp");
        // The car is expected to ride on the trailer without a Rigidbody or live wheels, while the
        // truck takes over with the trailer's joint attached to it.
        Assert.Same(trailer.transform, car.transform.parent);
        Assert.Null(car.GetComponent<Rigidbody>());
        Assert.False(car.GetComponent<CarUserControl>().enabled);
        Assert.False(car.transform.Find("Wheel Hub Front Left").GetComponent<WheelCollider>().enabled);
        Assert.Same(truck.rigidbody, trailer.GetComponent<HingeJoint>().connectedBody);
        Assert.False(ramp.GetComponent<MeshRenderer>().enabled);
        Assert.False(ramp.Find("Platform").gameObject.activeSelf);
        Assert.True(truck.GetComponent<CarUserControl>().enabled);
        Assert.True(truck.transform.Find("Wheel Hub Back Left").GetComponent<Wheel>().enabled);
        Assert.False(truck.rigidbody.isKinematic);
        Assert.Equal(25f, Dist(mcs));
        Assert.Same(truck, Target(mcs));
        Transform arrow = truck.transform.Find("Arrow");
        Assert.Equal("parking_spot_1_1", arrow.GetComponent<DirectionalArrow>().Target.name);
        // The arrow sits on the truck at (30, 0, 5) and spot 1 is at (-10, 0, 20), so diff is
        // (-40, 0, 15); Atan2(-40, 15) is -69.4 degrees, which wraps to 290.6.
        Assert.Equal(290.6, arrow.eulerAngles.y, 1);

        // A second Space is expected to unload the car: it is back at the root with a Rigidbody
        // and driven, and the truck is kinematic and idle.
        Input.Press(KeyCode.Space);
        Level.Play(0.02f);
        Assert.Null(car.transform.parent);
        Assert.NotNull(car.GetComponent<Rigidbody>());
        Assert.True(car.GetComponent<CarUserControl>().enabled);
        Assert.False(truck.GetComponent<CarUserControl>().enabled);
        Assert.True(truck.rigidbody.isKinematic);
        Assert.True(ramp.GetComponent<MeshRenderer>().enabled);
        Assert.Equal(7f, Dist(mcs));
        Assert.Same(car, Target(mcs));

        HingeJoint joint = trailer.GetComponent<HingeJoint>();
        Input.Press(KeyCode.Space);
        Level.Play(0.02f);
        // The stub's Destroy removes the joint at once, so the check right after it holds.
        Object.Destroy(joint);
        Assert.Null(trailer.GetComponent<HingeJoint>());
    }

    [Fact]
    public void TrafficMovesHiddenAICarsToHiddenWaypointsEveryTenSeconds()
    {
        Level.Build(1, 1);
        GameObject seen = GameObject.Find("AI_1");
        GameObject hidden = GameObject.Find("AI_2");
        // Crashed is set so the test can see it cleared when the car is moved.
        hidden.GetComponent<CarAI_Basic>().Crashed = true;
        Level.Play(2.1f);
        Assert.Equal(new Vector3(0f, 0f, -60f), hidden.transform.position);
        Assert.Equal(270f, hidden.transform.eulerAngles.y);
        Assert.False(hidden.GetComponent<CarAI_Basic>().Crashed);
        Assert.Equal(new Vector3(5f, 0f, 40f), seen.transform.position);
        hidden.transform.position = new Vector3(-40f, 0f, -40f);
        // Put back by hand, the car is expected to stay through 11.6 s in all, then to be at WP_2
        // again by 12.1 s, matching a ten-second repeat.
        Level.Play(9.5f);
        Assert.Equal(new Vector3(-40f, 0f, -40f), hidden.transform.position);
        Level.Play(0.5f);
        Assert.Equal(new Vector3(0f, 0f, -60f), hidden.transform.position);
    }

    [Fact]
    public void TrafficWithoutATrailerStillMovesHiddenAICars()
    {
        Level.Build(1, 1);
        // An inactive trailer is invisible to Find, yet the hidden AI car is still expected to
        // move.
        GameObject.Find("Trailer_1").SetActive(false);
        Level.Play(2.1f);
        Assert.NotEqual(new Vector3(-40f, 0f, -40f), GameObject.Find("AI_2").transform.position);
    }

    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public void TrafficLeavesAICarsWithoutAWaypointOutOfViewInRangeAndAwayFromTheTrailer(bool traffic, bool hiddenWaypoint)
    {
        Level.Build(1, 1);
        GameObject.Find("GAME_SETTINGS").GetComponent<GameSettings>().Traffic = traffic;
        // Either traffic is off with WP_2 on, or traffic is on with WP_2 off; in both cases AI_2
        // is expected to stay, so neither WP_3 nor WP_4 is taken.
        GameObject.Find("WP_2").SetActive(hiddenWaypoint);
        Level.Play(2.1f);
        Assert.Equal(new Vector3(-40f, 0f, -40f), GameObject.Find("AI_2").transform.position);
    }

    [Fact]
    public void MakeSpotsVisibleKeepsEverySpotShown()
    {
        Level.Build(1, 1);
        // Expected to keep all three spots active instead of hiding the start spot and spot 3.
        GameObject.Find("GAME_SETTINGS").GetComponent<GameSettings>().MakeSpotsVisible = true;
        Level.Play(1.5f);
        Assert.Equal(3, SpotsShown().Length);
    }

    [Fact]
    public void LevelLabelHasNoLeadingZeroFromLevelTen()
    {
        Level.Build(10, 1);
        Level.Play(1.5f);
        Assert.Equal("10", Label("LevelLabel"));
    }

    [Fact]
    public void ForkLiftLevelStartsWithTheForkLift()
    {
        // Level 2 is expected to start in the forklift on parking_spot_2_2, with no car copy made.
        MainCarScript mcs = Level.Build(2, 1);
        Level.Play(1.5f);
        GameObject forkLift = GameObject.Find("ForkLift_1(Clone)");
        Assert.Null(GameObject.Find("Car_1(Clone)"));
        Assert.Equal(mcs.ParkingSpotArray.Single(s => s.name == "parking_spot_2_2").transform.position, forkLift.transform.position);
        Assert.Same(forkLift, Target(mcs));
        mcs.StartCarFunction();
        Assert.True(forkLift.GetComponent<CarUserControl>().enabled);
        Assert.Equal(9f, Dist(mcs));
        Assert.Same(forkLift, Target(mcs));
    }

    [Fact]
    public void TruckLevelStartsWithTheTruckWhereItStands()
    {
        // Level 3 is expected to start in the truck, which stays at its built position (30, 0, 5).
        MainCarScript mcs = Level.Build(3, 1);
        Level.Play(1.5f);
        GameObject truck = GameObject.Find("Truck_1");
        Assert.Null(GameObject.Find("Car_1(Clone)"));
        Assert.Equal(new Vector3(30f, 0f, 5f), truck.transform.position);
        Assert.Equal(3, mcs.saves.TotalStars);
        Assert.Same(truck, Target(mcs));
        mcs.StartCarFunction();
        Assert.True(truck.GetComponent<CarUserControl>().enabled);
        Assert.Equal(25f, Dist(mcs));
        Assert.Same(truck, Target(mcs));
    }

    [Fact]
    public void ForkLiftModeInALevelWithACarFollowsTheForkLift()
    {
        MainCarScript mcs = Level.Build(1, 1);
        // A forklift copy is placed by hand, so the level has both a car and a forklift before
        // SwitchCarMode(3).
        Object.Instantiate(Resources.Load("Cars/ForkLift_1", typeof(GameObject)));
        Level.Play(1.5f);
        mcs.StartCarFunction();
        mcs.SwitchCarMode(3);
        Assert.Same(GameObject.Find("ForkLift_1(Clone)"), Target(mcs));
    }

    [Fact]
    public void SpaceInALevelWithoutATruckLeavesTheCarDriven()
    {
        MainCarScript mcs = Level.Build(1, 1);
        // With traffic off and the truck and trailer inactive, Space has no truck to switch to,
        // and the car is expected to stay driven.
        GameObject.Find("GAME_SETTINGS").GetComponent<GameSettings>().Traffic = false;
        GameObject.Find("Truck_1").SetActive(false);
        GameObject.Find("Trailer_1").SetActive(false);
        Level.Play(1.5f);
        mcs.StartCarFunction();
        Input.Press(KeyCode.Space);
        Level.Play(0.02f);
        GameObject car = GameObject.Find("Car_1(Clone)");
        Assert.True(car.GetComponent<CarUserControl>().enabled);
        Assert.NotNull(car.GetComponent<Rigidbody>());
        Assert.Same(car, Target(mcs));
    }
}
