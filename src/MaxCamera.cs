/*
 * Orbit camera that circles a target transform at a distance, shifted by a pan offset. Update adds
 * the pan velocities to the offset and applies the bounds, FixedUpdate slows those velocities with
 * drag, and LateUpdate reads keys and mouse, smooths rotation and zoom, places the camera and can
 * lift it above the terrain. A MaxCameraState component holds the distance, angles and offset.
 * Assigning State copies these values and sets stateSet, so that the next LateUpdate snaps to them
 * and ignores scroll input. Init runs on both Start and OnEnable, registers the static
 * activeCamera and raises CameraReady.
 */
using UnityEngine;
using System;

public class MaxCamera : MonoBehaviour
{
	
	public delegate void MaxCameraEvent (MaxCamera camera, System.EventArgs e);
	/// <summary>
	/// Raised at the end of every Init, with null event args.
	/// </summary>
	public static MaxCameraEvent CameraReady;
	
	public float distance = 5.0f;
	
	public float maxDistance = 2000f;	
													
	public float minDistance = 0.6f;	

	public static MaxCamera activeCamera;

	public Transform target;
	public float xDeg, yDeg;
	
	//Distance management
	private float currentDistance;		//set at runtime in Init
	public float desiredDistance;	//set to current distance in Init unless a state has been set
	public float xSpeed = 2000;		
	public float ySpeed = 2000;
	public int yMinLimit = -80;
	public int yMaxLimit = 80;
	public int zoomRate = 150;
	public float zoomDampening = 5.0f;

	//Rotation management
	private Quaternion currentRotation;
	private Quaternion desiredRotation;
	private Quaternion rotation;
	private Vector3 position;

	
	//Translation management
	public Vector3 offset;	// offset w/r/t how target handles position
	private Vector3 keyInducedOffsetVelocity;
	public Vector3 offsetVelocity;	// implementing the inertial scroll
	/// <summary>
	/// These are the fractions of velocity removed on each physics step. A value of 0.15 keeps 85%
	/// of the speed per step.
	/// </summary>
	public float mouseDownTranslateDrag = 0.15f;
	public float mouseUpTranslateDrag = 0.05f;
	public float baseTranslateRate = 0.075f;
	public float variableTranslateRate = 0.3f;
	public bool isFixedAboveTerrain;
	public float heightAboveTerrain = 5f;
	public Vector3 Axis {
		get {return axis;}
	}
	public Vector3 OtherAxis {
		get {return otherAxis;}
	}
	/// <summary>
	/// Recalculated every LateUpdate. axis is the flat unit vector from the look-at point toward
	/// the camera, and otherAxis is that vector turned 90 degrees in the XZ plane.
	/// </summary>
	private Vector3 axis, otherAxis;	// useful axes vis-a-vis actions		
	
	private MaxCameraState state;
	/// <summary>
	/// Stays true for exactly one LateUpdate, which clears it at its end.
	/// </summary>
	public bool stateSet = false;
	
	public CameraBounds boundsChecker;
	
	/// <summary>
	/// Set by the MoveX methods and cleared in every LateUpdate, so a caller has to call them every
	/// frame to keep the camera moving.
	/// </summary>
	private bool moveUp, moveLeft, moveRight, moveDown;
	
	void Start(){
		Init();
	}
	
	void OnEnable () {
		Init();
	}
	
	public void Init () {
		activeCamera = this;
		// A state found on this GameObject is applied through the State setter. A cached state, as
		// when OnEnable runs after Start, is applied again.
		if(state == null) {
			//see if we have one on this gameobject
			if(GetComponent<MaxCameraState>() != null) {
				state = GetComponent<MaxCameraState>();
				State = state;
			}
			else {
				state = gameObject.AddComponent<MaxCameraState>();
			}
		}
		else {
			State = state;
		}
		// Without a target, an empty GameObject is created `distance` units in front of the camera
		// to act as the target.
		if(target == null) {
			GameObject go = new GameObject("Cam Target");
            go.transform.position = transform.position + transform.forward * distance;
            target = go.transform;
		}

	    // Runs only when no state was applied, reading the starting distance and angles from the
	    // current transform.
	    if (!stateSet)
	    {
	    	distance = Vector3.Distance(transform.position, target.position);
	        currentDistance = distance;
	        desiredDistance = distance;

        	//be sure to grab the current rotations as starting points.
	        position = transform.position;
	        rotation = transform.rotation;
	        currentRotation = transform.rotation;
	        desiredRotation = transform.rotation;

	        // Vector3.Angle is unsigned, so the sign comes from which way right and forward lean.
	        xDeg = Vector3.Angle(Vector3.right, transform.right) * -Mathf.Sign(transform.right.z);
	        yDeg = ClampAngle(Vector3.Angle(Vector3.up, transform.up) * -Mathf.Sign(transform.forward.y), yMinLimit, yMaxLimit);	
	        // A state added above is still empty; fill it so the next Init keeps this view.
	        state.desiredDistance = desiredDistance;
	        state.xDeg = xDeg;
	        state.yDeg = yDeg;
		}
					
		if(CameraReady != null) {
			CameraReady(this, null);
		}
		
	}
	
	float CameraDeltaTime {
		get {
			// Camera motion is divided by timeScale when timeScale is above 1, so speeding up the
			// game does not speed up the camera. For example, smoothDeltaTime 0.02 at timeScale 2
			// gives 0.01. The result is capped at 0.25.
			return Mathf.Min(Time.smoothDeltaTime / Mathf.Max(1.0f, Time.timeScale), 0.25f);
		}
	}
	
	// ratio from 0 - 1 of how zoomed in / out this camera is
	public float ZoomPercent {
		get {
			// Example: with min 0.6, max 2000 and current 100.6, the result is 100 / 1999.4, about
			// 0.05. A state that sets a distance outside the range can push this outside 0 to 1.
			return (currentDistance - minDistance) / (maxDistance - minDistance);
		}
	}
			
	void LateUpdate ()
	{
		Vector3 modifiedTargetPosition = target.position + offset;
		
		axis = transform.position - modifiedTargetPosition;
		axis.y = 0f;
		axis.Normalize();
		otherAxis = new Vector3(-axis.z, 0f, axis.x);
		
		// Panning speeds up as the camera zooms out. For example, at ZoomPercent 0.5 the rate is
		// 0.075 + 0.3 × 0.5 = 0.225, and holding LeftShift doubles it.
		float translateRate = baseTranslateRate + variableTranslateRate * ZoomPercent;
		float shiftTranslateRate = 1f;
		if(Input.GetKey(KeyCode.LeftShift))
			shiftTranslateRate = 2f;
		
		
		//handle translating the camera
		if(Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W) || moveUp) {
			// Keys feed a velocity, not the offset itself. Update turns that velocity into offset
			// movement and FixedUpdate slows it, which gives panning its inertia.
			keyInducedOffsetVelocity -= axis * translateRate * shiftTranslateRate * CameraDeltaTime;
		}
		
		if(Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A) || moveLeft) {
			keyInducedOffsetVelocity -= otherAxis * translateRate * shiftTranslateRate * CameraDeltaTime;
		}
		
		if(Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D) || moveRight) {
			keyInducedOffsetVelocity += otherAxis * translateRate * shiftTranslateRate * CameraDeltaTime;
		}
		
		if(Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S) || moveDown) {	
			keyInducedOffsetVelocity += axis * translateRate * shiftTranslateRate * CameraDeltaTime;
		}
		
		moveUp = moveLeft = moveRight = moveDown = false;
		
		//handle rotation
		if(Input.GetMouseButton(1) || 
			(Input.GetMouseButton(0) && (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)))) {
			// The right mouse button, or shift with the left button, orbits the camera. Pitch is
			// clamped to the range yMinLimit to yMaxLimit.
			xDeg += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
			yDeg -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
			yDeg = ClampAngle(yDeg, yMinLimit, yMaxLimit);
		}
		desiredRotation = Quaternion.Euler(yDeg, xDeg, 0);
		currentRotation = transform.rotation;
		
		// The gap closes by about CameraDeltaTime × zoomDampening each frame, for example 0.02 × 5
		// = 10% per frame.
		rotation = Quaternion.Lerp(currentRotation, desiredRotation, CameraDeltaTime * zoomDampening);
		
		if(stateSet)
			rotation = desiredRotation;
		
		transform.rotation = rotation;

		//handle zoom
		if(!stateSet) {
			// The zoom step grows with the current distance. For example, a scroll of 0.1 with dt
			// 0.02, rate 150 and distance 10 moves the camera 3 units.
			desiredDistance -= Input.GetAxis("Mouse ScrollWheel") * CameraDeltaTime * zoomRate * Mathf.Abs(desiredDistance);
			desiredDistance = Mathf.Clamp(desiredDistance, minDistance, maxDistance);
		}
		
		currentDistance = Mathf.Lerp(currentDistance, desiredDistance, CameraDeltaTime * zoomDampening);
		
		if(stateSet)
			currentDistance = desiredDistance;
		
		//calculate position based on the new currentDistance 
		position = target.position + offset - (rotation * Vector3.forward * currentDistance);
		
		transform.position = position;

		if(isFixedAboveTerrain) {
			Terrain t = Terrain.activeTerrain;
			if(t != null) {
				float minHeightNeeded = heightAboveTerrain;
				float terrainHeight = t.SampleHeight(transform.position);
				// Only Y is raised, to heightAboveTerrain above the sampled ground height. X and Z
				// are kept as they were.
				if(transform.position.y < t.transform.position.y + terrainHeight + minHeightNeeded) {
					transform.position = new Vector3(position.x, t.transform.position.y + terrainHeight + minHeightNeeded, position.z);
				}
			}
		}
		
		stateSet = false;
		
		// Mirrors this frame's values into the state, so that a later Init restores this view.
		state.desiredDistance = desiredDistance;
		state.xDeg = xDeg;
		state.yDeg = yDeg;
	}

	bool MovementKeyDown {
		get {
			// Only physical keys count here. The MoveX flags are ignored.
			return Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.W) ||
				Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.A) ||
				Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.D) ||
				Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.S);
		}
	}
	
	void FixedUpdate () {
		if(Input.GetMouseButton(0))
			offsetVelocity *= 1f - mouseDownTranslateDrag;
		else
			offsetVelocity *= 1f - mouseUpTranslateDrag;
		
		// The two drag values are swapped for key panning. While a key is held the lighter drag
		// (0.05) applies, so speed builds up, and on release the heavier one (0.15) applies, so
		// the camera stops sooner.
		if(MovementKeyDown)
			keyInducedOffsetVelocity *= 1f - mouseUpTranslateDrag;
		else
			keyInducedOffsetVelocity *= 1f - mouseDownTranslateDrag;
	}
	
	void Update () {
		// Runs before LateUpdate, so the offset clamped by the bounds checker is the one used to
		// place the camera.
		offset += offsetVelocity * CameraDeltaTime;
		offset += keyInducedOffsetVelocity * CameraDeltaTime;
		
		state.offset = offset;
		
		if(boundsChecker != null)
			boundsChecker.ConstrainCamera();
	}
	
	public void MoveUp () {
		moveUp = true;
	}
	
	public void MoveLeft () {
		moveLeft = true;
	}
	
	public void MoveRight () {
		moveRight = true;
	}
	
	public void MoveDown () {
		moveDown = true;
	}
	
	public Vector3 TargetedPosition {
		get {
			return target.transform.position + offset;
		}
	}

	static float ClampAngle (float angle, float min, float max) {
		// Wraps the angle by 360 at most once, then clamps it. For example, -370 becomes -10,
		// which falls inside -80 to 80.
		if (angle < -360) 
			angle += 360;
		
		if (angle > 360) 
			angle -= 360;
		
		return Mathf.Clamp (angle, min, max);
	}

	public MaxCameraState State {
		get {
			return state;
		}
		// Copies the values into this camera but keeps the cached state reference. Setting
		// stateSet makes the next LateUpdate skip smoothing and zoom input.
		set {
			desiredDistance = value.desiredDistance;
			xDeg = value.xDeg;
			yDeg = value.yDeg;
			offset = value.offset;
			stateSet = true;
		}
	}
	
	public void OnDisable() {
		// target is kept, so the next Init reuses it rather than creating another "Cam Target".
		if(activeCamera == this) {
			activeCamera = null;
		}
	}
}
