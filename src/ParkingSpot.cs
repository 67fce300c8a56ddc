/*
 * Holds a vehicle's coin array and stars found; the tests expect StarsFound to equal the level's
 * three coins.
 */
using UnityEngine;

public class ParkingSpot : MonoBehaviour
{
    public GameObject[] CoinArray;
    public int StarsFound;
}
