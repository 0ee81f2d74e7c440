using UnityEngine;

/// <summary>
/// Turns the shadow to face the light source every frame.
/// </summary>
class EnemyShadow : MonoBehaviour {

	public Transform lightSource;
	
	private Transform transform;
	
	// Use this for initialization
	void Start () {
		transform = this.GetComponent<Transform>();
		if (lightSource == null) {
			// Falls back to the level's light source when none is assigned.
			lightSource = Level.lightSource;
		}
	}
	
	// Update is called once per frame
	void Update () {
		transform.LookAt(lightSource);
	}
}
