using UnityEngine;

public class PlayerHealth : Resource {

	// Use this for initialization
	void Start () {
        Quantity = initialQuantity;
	}
}
