using UnityEngine;

public class PGibberellins : PHormone {
	
	// Use this for initialization
	void Start () {
		// Starts at 25 within 0 to 100; the messenger does not read this value.
		hormoneName = "Gibberellins";
		minValue = 0.0f;
		maxValue = 100.0f;
		currentValue = 25.0f;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
