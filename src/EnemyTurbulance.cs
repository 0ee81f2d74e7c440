using UnityEngine;

/// <summary>
/// Adds random force and torque each physics step.
/// </summary>
public class EnemyTurbulance : MonoBehaviour {

	Rigidbody rigidbody;
	
	public float quantity = 10;
	public float torqueQuantity = 25;
	
	// Use this for initialization
	void Start () {
		rigidbody = this.GetComponent<Rigidbody>();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
		// Random.insideUnitSphere has length at most 1, so force is at most quantity.
		rigidbody.AddForce(Random.insideUnitSphere * quantity);
		if (torqueQuantity > 0) {
			rigidbody.AddTorque(Random.insideUnitSphere * torqueQuantity);
		}
	}
}
