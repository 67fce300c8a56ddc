/*
 * Console driver: builds the level from two integer arguments (level, then car) and replays
 * commands read line by line until input ends. "space" presses Space and runs one frame, "start"
 * calls StartCarFunction, "wait s" plays s seconds, and any other word does nothing. After every
 * line Show prints the labels, shown spots, loading screen, driven vehicles, camera distance and
 * target, pause state and each AI car's position.
 */
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        MainCarScript mcs = Level.Build(int.Parse(args[0]), int.Parse(args[1]));
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ');
            if (words[0] == "space")
            {
                Input.Press(KeyCode.Space);
                Level.Play(0.02f);
            }
            if (words[0] == "start") mcs.StartCarFunction();
            if (words[0] == "wait") Level.Play(float.Parse(words[1]));
            Show(mcs);
        }
    }

    static void Show(MainCarScript mcs)
    {
        Transform rig = mcs.transform.Find("Car Camera Rig1");
        Transform target = rig.GetComponent<AutoCam>().Target;
        // Cars and the forklift exist only as copies from Resources, hence (Clone); the truck is
        // built straight into the scene.
        string[] vehicles = { "Car_" + mcs.saves.SelectedCar + "(Clone)", "Truck_1", "ForkLift_1(Clone)" };
        Console.WriteLine("money " + Label("MoneyLabel") + ", level " + Label("LevelLabel") + ", stars " + Label("CollectedStarsLabel")
            + ", spot shown: " + string.Join(" ", GameObject.FindGameObjectsWithTag("ParkingSpot").Select(s => s.name))
            + ", loading screen " + (GameObject.Find("NGUI_LoadingUP").GetComponent<LoadingScreen>().Opened ? "open" : "closed"));
        Console.WriteLine("driving " + string.Join(" ", vehicles.Select(GameObject.Find).Where(v => v != null && v.GetComponent<CarUserControl>().enabled).Select(v => v.name))
            + ", camera " + rig.GetComponent<ProtectCameraFromWallClip>().originalDist + " on " + (target == null ? "nothing" : target.gameObject.name)
            + ", " + (mcs.saves.Pause ? "paused" : "running"));
        Console.WriteLine(string.Join(", ", GameObject.FindGameObjectsWithTag("AI").Select(ai => ai.name + " at " + ai.transform.position)));
    }

    static string Label(string name)
    {
        return GameObject.Find(name).GetComponent<UILabel>().text;
    }
}
