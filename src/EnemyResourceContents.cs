/*
 * Adds quantity to a resource when the Enemy on the same object dies. No resource is added if that
 * enemy reached and damaged the base first.
 */
using UnityEngine;

public class EnemyResourceContents : MonoBehaviour {
	
	public Resource resource;
	public float quantity;
	public bool isAddedOnDeath = true;

	void Start () {
		Enemy enemy = this.gameObject.GetComponent<Enemy>();
		if (enemy != null && isAddedOnDeath) {
			enemy.Died += AddResource;
		} 
	}
	
	private void AddResource (Enemy enemy, System.EventArgs e) {
		if (enemy != null && !enemy.hasDamagedBase) {
			resource.Quantity += this.quantity;
		}
	}
}
