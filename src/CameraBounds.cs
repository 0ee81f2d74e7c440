/*
 * Keeps a MaxCamera's look-at point inside a world-space box on the X and Z axes. Start resolves
 * the camera from the inspector or from the same GameObject, and throws if neither has one.
 * MaxCamera calls ConstrainCamera from its own Update whenever this component is set as its
 * boundsChecker.
 */
using UnityEngine;

public class CameraBounds : MonoBehaviour {
	
	public MaxCamera camera;
	
	public Vector3 validMins;
	
	public Vector3 validMaxs;
	
	public Vector3 minValues = new Vector3(-10f, 0f, -10f);
	
	public Vector3 maxValues = new Vector3(50f, 0f, 50f);
	
	private string NO_CAMERA_ERROR = "CameraBounds script needs to either be assigned a MaxCamera, or be added to a GameObject with a MaxCamera present";
	
	void Start () {
		if(camera == null) {
			if(GetComponent<MaxCamera>() != null) {
				camera = GetComponent<MaxCamera>();
			}
			else {
				throw new System.Exception(NO_CAMERA_ERROR);
			}
		}
	}
	
	/// <summary>
	/// The bounds are world coordinates, but the camera stores an offset from its target, so the
	/// bounds are shifted by the target position. For example, minValues.x -10 with the target at x
	/// 5 gives validMins.x -15.
	/// </summary>
	public void ConstrainCamera() {
		validMins = minValues - camera.target.position;
		validMaxs = maxValues - camera.target.position;
		
		// Only X and Z are clamped, and Y is left alone. Each clamped value is written both to the
		// camera and to its state component, so that both hold the constrained offset.
		MaxCameraState cameraState = camera.State;
		
		if(cameraState.offset.x < validMins.x || cameraState.offset.x > validMaxs.x
			|| cameraState.offset.z < validMins.z || cameraState.offset.z > validMaxs.z) {
			
			camera.offset.x =  cameraState.offset.x = Mathf.Clamp(cameraState.offset.x, validMins.x, validMaxs.x);
			camera.offset.z = cameraState.offset.z = Mathf.Clamp(cameraState.offset.z, validMins.z, validMaxs.z);
			
		}
		
	}
}
