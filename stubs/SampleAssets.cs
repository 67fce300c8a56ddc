// Stand-in for Unity's Sample Assets (car and camera rig): the members the game's scripts call, switched on and off, with no driving, sound or camera motion.
using UnityEngine;

public class CarController : MonoBehaviour { }

public class CarUserControl : MonoBehaviour { }

public class CarAudio : MonoBehaviour { }

public class Wheel : MonoBehaviour { }

public class AutoCam : MonoBehaviour
{
    public Transform Target;

    public void SetTarget(Transform newTarget)
    {
        Target = newTarget;
    }
}

public class ProtectCameraFromWallClip : MonoBehaviour
{
    public float originalDist;
}
