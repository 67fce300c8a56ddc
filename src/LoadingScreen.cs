/*
 * Records whether the loading screen is open: OpenClose(1) opens it, and any other value closes
 * it.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour
{
    public bool Opened;

    public void OpenClose(int open)
    {
        Opened = open == 1;
    }
}
