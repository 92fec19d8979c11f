/*
 * Orbits the object around the anchor point, about the speedDir axis.
 */
using UnityEngine;

public class ShipMove : MonoBehaviour
{
    public Vector3 speedDir = new Vector3(0, -0.01f, 0);
    public Vector3 anchor = new Vector3(0, 0, 0);
    
	void Start()
    {
	}
	
	void Update()
    {
        // The angle is Time.deltaTime degrees per frame, so the speed does not depend on frame
        // rate.
        transform.RotateAround(anchor, speedDir, Time.deltaTime);
    }
}
