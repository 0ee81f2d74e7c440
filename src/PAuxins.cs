using UnityEngine;

public class PAuxins : PHormone {
	
	// Use this for initialization
	void Start () {
		// Starts high at 90 within 0 to 100, so growth begins fast.
		hormoneName = "Auxins";
		minValue = 0.0f;
		maxValue = 100.0f;
		currentValue = 90.0f;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
