/*
 * Fruit that, when ethylene is applied, adds one to its linked resource and destroys itself, but
 * only while that resource is below its maximum.
 */
using UnityEngine;

public class FloatingFruit : MonoBehaviour {
	
	public delegate void FloatingFruitEvent();
	
	public FruitType fruitType;
	
	public bool hasBeenHarvested = false;
	
	public Resource resource;
	
	public enum FruitType {
		Apple
	};
	
	public void ApplyEthylene(){
		if (this.resource != null && this.resource.Quantity < this.resource.maxQuantity){
			hasBeenHarvested = true;
			if (resource != null){
				resource.Quantity++;
			}
			Destroy(this);
			Destroy(this.gameObject);
		}
	}
}
