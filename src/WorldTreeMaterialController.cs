using UnityEngine;

public class WorldTreeMaterialController : MonoBehaviour {
	
	public Resource health;
	public Material material;
	// Update is called once per frame
	void Update () {
		// Blend is health as a fraction, for example 30 of 100 gives 0.3. maxQuantity must not be
		// zero.
		material.SetFloat("_Blend",health.Quantity/health.maxQuantity);
	}
}
