/*
 * Scene options: traffic, showing every parking spot, the start spot, and start-vehicle codes per
 * entry.
 */
using UnityEngine;

[System.Serializable]
public class StartVehicle
{
    public int[] v;
}

public class GameSettings : MonoBehaviour
{
    public bool Traffic;
    public bool MakeSpotsVisible;
    public int StartAtSpot;
    public StartVehicle[] StartAsVehicle;
}
