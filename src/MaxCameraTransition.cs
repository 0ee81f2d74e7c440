using System;
using UnityEngine;

/// <summary>
/// Over moveTime seconds, moves the active camera either to targetState or onto targetObject, then
/// removes this component.
/// </summary>
public class MaxCameraTransition : MonoBehaviour {
	
	public float moveTime = 0.5f;	// seconds
	public Transform targetObject;
	
	MaxCamera maxCamera;
	float elapsed = 0f;
	
	Vector3 targetOffset = new Vector3(0f, 0f);
	Vector3 startingPosition;
	
	bool isDestroyed = false;
	
	public MaxCameraState targetState;
	
	float startingXDeg;
	float startingYDeg;
	float startingDistance;
	Vector3 startingOffset;
	
	bool started = false; 
	
	bool firstUpdate = true;
	
	void Start () {
		if(maxCamera == null) {
			if(MaxCamera.activeCamera != null) {
				maxCamera = MaxCamera.activeCamera;
			}
			else {
				// No camera exists yet, so pick it up once one finishes Init, then stop listening.
				MaxCamera.MaxCameraEvent ready = null;
				ready = delegate(MaxCamera camera, EventArgs e) {
					maxCamera = MaxCamera.activeCamera;
					MaxCamera.CameraReady -= ready;
				};
				MaxCamera.CameraReady += ready;
			}
		}
	}
	
	void StartTransition() {
	    if (targetState != null) {
			startingXDeg = maxCamera.xDeg;
			startingYDeg = maxCamera.yDeg;
			startingDistance = maxCamera.desiredDistance;
			startingOffset = maxCamera.offset;
		}
		else { // no target state, so just focus on the targetObject
			startingOffset = maxCamera.TargetedPosition - targetObject.position;
		}
		started = true;
	}
	
	void Update () {
		if(!started && maxCamera != null && maxCamera.target != null) {
			// Start values are read once, in the first frame with a camera and target.
			StartTransition();
		}
		
		if(started) {
			if(targetState != null) {
				elapsed += Time.deltaTime;
				// Ends in the frame after the one that passed moveTime and wrote the target values.
				if(elapsed - Time.deltaTime > moveTime) {
					Destroy(this);
					return;
				}
				
				float ratio = elapsed / moveTime;
				
				maxCamera.desiredDistance = Mathf.Lerp(startingDistance, targetState.desiredDistance, ratio);
				maxCamera.xDeg = Mathf.Lerp(startingXDeg, targetState.xDeg, ratio);
				maxCamera.yDeg = Mathf.Lerp(startingYDeg, targetState.yDeg, ratio);

				maxCamera.offset = new Vector3(Mathf.Lerp(startingOffset.x, 
					targetState.offset.x, ratio), 
					Mathf.Lerp(startingOffset.y, targetState.offset.y, ratio),
					Mathf.Lerp(startingOffset.z, targetState.offset.z, ratio));
				
				// stateSet makes the camera snap to these values this frame instead of easing.
				maxCamera.stateSet = true;
			}
			else {
				// Switch the camera's target once; the offset then eases to zero so the view
				// settles on targetObject.
				if(firstUpdate) {
					maxCamera.target = targetObject;
					firstUpdate = false;
				}
				
				elapsed += Time.deltaTime;
				// As above: the frame that reaches moveTime still writes the zero offset.
				if(elapsed - Time.deltaTime >= moveTime) {
					Destroy(this);
					return;
				}
				
				float ratio = elapsed / moveTime;
				
				maxCamera.offset = new Vector3(Mathf.Lerp(startingOffset.x, 
					targetOffset.x, ratio), 
					Mathf.Lerp(startingOffset.y, targetOffset.y, ratio),
					Mathf.Lerp(startingOffset.z, targetOffset.z, ratio));
				
				// Same as above: snap to the interpolated offset rather than easing.
				maxCamera.stateSet = true;
			}

		}
	}
	
}
