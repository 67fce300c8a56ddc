/*
 * Camera-move flags plus the pivot's start angles; tests expect GotoStartBack, then GotoBack, to
 * turn on during play.
 */
using UnityEngine;

public class HUD_CameraScript : MonoBehaviour
{
    public bool GotoStartBack;
    public bool GotoBack;
    public bool GotoFront;
    public bool GotoLeft;
    public bool GotoRight;
    public bool GotoTop;
    public bool GotoTrailerView;
    public Vector3 StartCamPosition;
}
