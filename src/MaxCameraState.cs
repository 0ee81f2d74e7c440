/*
 * Holds the saved view that MaxCamera writes each frame and copies back through its State setter.
 */
using UnityEngine;

public class MaxCameraState : MonoBehaviour {

	public float desiredDistance;

	public Vector3 offset;
	
	public float xDeg;
	public float yDeg;
	
}
