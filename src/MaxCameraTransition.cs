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
				// No camera exists yet, so pick it up once one finishes Init.
				MaxCamera.CameraReady += delegate(MaxCamera camera, EventArgs e) {
					maxCamera = MaxCamera.activeCamera;
				};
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
	    	Vector3 maxTargetedPosition = maxCamera.TargetedPosition;
			Vector3 focusTargetPosition = targetObject.position;
			
			
			startingOffset = maxTargetedPosition - focusTargetPosition;
		}
		started = true;
	}
	
	void Update () {
		if(maxCamera != null && maxCamera.target != null) {
			// Runs every frame while a camera and target exist, so start values are re-read before
			// each step.
			StartTransition();
		}
		
		if(started) {
			if(targetState != null) {
				elapsed += Time.deltaTime;
				// Ends only once moveTime has passed and the offset matches the target exactly.
				if(elapsed > moveTime && maxCamera.offset.x == targetState.offset.x &&
					maxCamera.offset.y == targetState.offset.y && maxCamera.offset.z == targetState.offset.z) {
					Destroy(this);
					return;
				}
				
				float ratio = elapsed / moveTime;
				
				maxCamera.desiredDistance = Mathf.Lerp(startingDistance, targetState.desiredDistance, ratio);
				maxCamera.xDeg = Mathf.Lerp(startingXDeg, targetState.xDeg, ratio);
				maxCamera.yDeg = Mathf.Lerp(startingYDeg, targetState.yDeg, ratio);

				Vector3 offset = new Vector3(Mathf.Lerp(startingOffset.x, 
					targetState.offset.x, ratio), 
					Mathf.Lerp(startingOffset.y, targetState.offset.y, ratio),
					Mathf.Lerp(startingOffset.z, targetState.offset.z, ratio));

				maxCamera.offset = offset;
				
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
				if(elapsed >= moveTime) {
					Destroy(this);
					return;
				}
				
				float ratio = elapsed / moveTime;
				
				Vector3 offset = new Vector3(Mathf.Lerp(startingOffset.x, 
					targetOffset.x, ratio), 
					Mathf.Lerp(startingOffset.y, targetOffset.y, ratio),
					Mathf.Lerp(startingOffset.z, targetOffset.z, ratio));
				
				maxCamera.offset = offset;
				
				// Same as above: snap to the interpolated offset rather than easing.
				maxCamera.stateSet = true;
			}

		}
	}
	
}
