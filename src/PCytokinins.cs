using UnityEngine;

public class PCytokinins : PHormone {
	
	// Use this for initialization
	void Start () {
		// Starts at 0 within 0 to 100, so a stem does not branch until this is raised.
		hormoneName = "Cytokinins";
		minValue = 0.0f;
		maxValue = 100.0f;
		currentValue = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
