using UnityEngine;

public class PAbscisicAcid : PHormone {
	
	// Use this for initialization
	void Start () {
		// Starts at 20 within 0 to 100; it is subtracted from auxins to slow growth.
		hormoneName = "Abscisic Acid";
		minValue = 0.0f;
		maxValue = 100.0f;
		currentValue = 20.0f;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
