/*
 * Steers a rigidbody across hex cells toward a destination cell along a path from the Pathfinder.
 * Each FixedUpdate asks for a path when none is held, pushes toward the next cell at hover height,
 * and turns toward it over several steps. It advances currentCell once the object is over the next
 * cell, and raises ArriveAtDestination a single time on reaching the destination. RecalculatePath
 * drops the path so that a new one is asked for from currentCell; this happens whenever the next
 * cell gains a tower. An Enemy on the same object receives the remaining-distance estimate each
 * step and disables this follower through its Died event.
 */
using UnityEngine;
using System.Collections.Generic;

public class PathFollower : MonoBehaviour {

	public PathEvent ArriveAtDestination;
	
	public Pathfinder pathfinder;
	
	private List<HexCell> path = null;
	
	public HexCell destination;
	public HexCell startCell;
	/* The length of the path squared - used to roughly estimate time to destination */
	private float estimatedDistanceRemainingSquared = 0;
	
	Transform transform;
	Rigidbody rigidbody;
	
	private int currentCellIndex = 0;
	public float hoverHeight = 4;
	public float forwardThrust = 2;
	public float thrust = 10;
	/// <summary>
	/// Fraction from 0 to 1 of the turn from startRotation to targetRotation. At 0.05 per step, a
	/// turn takes 20 physics steps.
	/// </summary>
	private float percentRotation = 0;
	public bool canMove = true;
	public bool controlRotation = true;
	
	HexCell nextCell;
	public HexCell currentCell;
	
	private List<HexCell> lastValid;
	
	private float rotationCount;
	private Quaternion startRotation;
	private Quaternion targetRotation;
	public float percentRotationPerUpdate = .05f;

	private bool atDestination;
	
	private bool colorTargetCell;
	
	private bool isDead = false;
	// Use this for initialization
	void Start () {
		transform = this.GetComponent<Transform>();
		rigidbody = this.GetComponent<Rigidbody>();
		if (gameObject.GetComponent<Enemy>() != null) {
			gameObject.GetComponent<Enemy>().Died += (Enemy enemy, System.EventArgs e) => DeathHandler();
		}
		// EnemySpawn sets startCell before this runs, so spawned enemies start from their parent's
		// cell.
		currentCell = startCell;
	}
	
	/// <summary>
	/// Disabling the component stops FixedUpdate, so the body is no longer steered after death.
	/// </summary>
	private void DeathHandler () {
		thrust = 0;
		forwardThrust = .25f;
		hoverHeight = 0;
		controlRotation = false;
		isDead = true;
		enabled = false;
	}
	
	private bool OverCell (HexCell target) {
		HexCellView cellView = target.gameObject.GetComponent<HexCellView>();
		Vector3[] newVerts = new Vector3[cellView.verticies.Length];
		Vector3 modifier = new Vector3();
		// Cells that assign their own vertices store them relative to the cell, so they are
		// shifted by the cell position before the point-in-polygon test.
		if (cellView.assignOwnVerticies) {
			modifier = cellView.transform.position;
		}
		for (int i = 0; i < newVerts.Length; i++) {
			newVerts[i] = cellView.verticies[i] + modifier;
		}
		return SGeometry.PointInPoly(this.transform.position, newVerts);
	}
	
	public void RecalculatePath () {
		// The current path is kept in lastValid and cleared, so the next FixedUpdate asks for a
		// new path from currentCell.
		this.lastValid = this.path;
		this.path = null;
	}
	// Update is called once per frame
	void FixedUpdate () {
		if (destination != null && path == null && !atDestination) {
			// The estimated squared distance is written through the ref argument.
			path = pathfinder.FindPathFrom(currentCell, destination, pathfinder.validPaths, ref estimatedDistanceRemainingSquared);
			// With no way the path stays null and is looked for again next step.
			if (path != null) {
				// path[1] is the first step after the current cell; a path of the current cell
				// alone, already the destination, steps onto that cell.
				nextCell = path[Mathf.Min(1, path.Count - 1)];
				startRotation = transform.rotation;
				// Looking at the next cell and then restoring the old rotation captures the facing
				// rotation without turning yet; the turn is lerped below.
				transform.LookAt(nextCell.transform);
				targetRotation = transform.rotation;
				transform.rotation = startRotation;
				percentRotation = 0;
			}
		}
		if (path != null && path.Count > 0 && !atDestination) {
			if (OverCell (nextCell)) {
				// atDestination excludes later steps from this block, so the arrival event fires a
				// single time.
				if (nextCell == destination) {
					estimatedDistanceRemainingSquared = 0;
					if (!atDestination && ArriveAtDestination != null) {
						ArriveAtDestination(gameObject, null);	
					}
					atDestination = true;
				} else {
					// Example: if the two cell centers are 3 units apart, 9 is subtracted.
					estimatedDistanceRemainingSquared -= (nextCell.transform.position - currentCell.transform.position).sqrMagnitude;
					currentCell = nextCell;
					// The clamp keeps the last path cell when the next index would run past the
					// end.
					nextCell = path[Mathf.Clamp(path.IndexOf(nextCell) + 1, 0, path.Count - 1)];
					RecalculateTargetRotation();
				}
			}
			HexCell targetCell = nextCell;
			if (colorTargetCell) {
				targetCell.gameObject.renderer.material.color = new Color(.5f, 1, 1, .1f);
			}
			Vector3 targetPos = targetCell.transform.position + new Vector3(0, hoverHeight, 0);
			if (canMove) {
				// Two forces act here: one pulls toward the point hoverHeight above the target
				// cell, scaled by thrust, and one pushes along the current facing, scaled by
				// forwardThrust.
				rigidbody.AddForce((targetPos - rigidbody.position).normalized * thrust);
				rigidbody.AddForce(transform.forward * forwardThrust);
				percentRotation += percentRotationPerUpdate;
			}
			if (canMove && controlRotation) {
				transform.rotation = Quaternion.Lerp(startRotation, targetRotation, percentRotation);
			}
			// Once a turn completes, the aim is recomputed from the current rotation, so the
			// object keeps tracking nextCell.
			if (percentRotation >= 1) {
				RecalculateTargetRotation();
			}
			// A tower on the next cell, unless that cell is the destination, forces a new path on
			// the next step.
			if (nextCell.tower != null && nextCell != destination && !atDestination) {
				RecalculatePath();
			}
		}
		// The squared distance, not a time, is written into estimatedTimeToTarget.
		if (GetComponent<Enemy>() != null) GetComponent<Enemy>().estimatedTimeToTarget = estimatedDistanceRemainingSquared;
	}
	
	private void RecalculateTargetRotation () {
		startRotation = transform.rotation;
		transform.LookAt(nextCell.transform);
		targetRotation = transform.rotation;
		percentRotation = 0;
	}
	
	public Vector3 Direction {
		// Vector from the body to the point hoverHeight above nextCell; nextCell must already be
		// set.
		get {return nextCell.transform.position + new Vector3(0, hoverHeight, 0) - rigidbody.position;}
	}
	
	public float EstimatedDistanceRemainingSquared {
		get { return estimatedDistanceRemainingSquared; }
	}
	
	public List<HexCell> Path {
		get { return path; }
	}
}
