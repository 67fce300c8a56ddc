/*
 * Holds per-car traffic state only; the traffic test sets Crashed and expects it cleared once the
 * car is moved.
 */
using UnityEngine;

public class CarAI_Basic : MonoBehaviour
{
    public bool Crashed;
    public bool Turning;
    public float TurnedAmmount;
    public int dirNum;
    public bool TakeWP;
    public Vector3 tmp;
}
