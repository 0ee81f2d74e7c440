/*
 * Fires a projectile at a clicked cell when the resource can cover the cost, the cooldown is over
 * and the cell holds no tower. Each use deducts the cost, raises the next cost and restarts the
 * cooldown. Update raises TargetedAbilityReady once when the cooldown ends.
 */
using UnityEngine;

public class TargetedAbility : MonoBehaviour {
	
	public delegate void TargetedAbilityEvent (TargetedAbility ability, System.EventArgs args);
	public TargetedAbilityEvent TargetedAbilityReady;
	
	public ProjectileBase projectile;
	public Resource resource;
	public float cost;
	
	public float elapsed;
	public float coolDown = 1.5f;
	public float costIncreasePerUse;
	protected bool abilityReady = true;
	
	// Use this for initialization
	public void Start () {
		elapsed = coolDown;
	}
	
	// Update is called once per frame
	public void Update () {
		elapsed += Time.deltaTime;
		// The abilityReady check makes the ready event fire once per cooldown. Example: with
		// coolDown 1.5, readiness returns on the first frame more than 1.5 s after a use.
		if (elapsed > coolDown & !abilityReady) {
			abilityReady = true;
			if (TargetedAbilityReady != null) {
				TargetedAbilityReady(this, null);
			}
		}
	}

	public void HandleCellClick (HexCell cell, System.EventArgs e) {
		if (resource.Available(cost) &&
			abilityReady &&
			cell.tower == null) {
			resource.Quantity -= cost;
			GameObject particle = (GameObject)GameObject.Instantiate(projectile.gameObject);
			particle.transform.position = cell.transform.position;
			elapsed = 0;
			// Example: cost 10 with an increase of 5 charges 10, then 15, then 20.
			cost += costIncreasePerUse;
			abilityReady = false;
		}
	}
}
