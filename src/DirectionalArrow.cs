/*
 * Points its object at the first active ParkingSpot-tagged object, turning only about the vertical
 * axis, since Atan2(x, z) gives the yaw from +z toward +x.
 */
using UnityEngine;

public class DirectionalArrow : MonoBehaviour
{
    public GameObject Target;

    public void Choose()
    {
        Target = GameObject.FindGameObjectsWithTag("ParkingSpot")[0];
        Vector3 diff = Target.transform.position - transform.position;
        transform.eulerAngles = new Vector3(0f, Mathf.Atan2(diff.x, diff.z) * Mathf.Rad2Deg, 0f);
    }
}
