/*
 * Arms a click-to-drop attack tied to a resource icon. Selecting the icon starts a short coroutine
 * that installs DeployAppleAttack as the cell selection's click action. Update marks the resource
 * selected while that handler is installed. A click spawns a projectile copy on the clicked cell
 * if one unit is available.
 */
using UnityEngine;
using System.Collections;

public class AppleAttackController : MonoBehaviour {
	public ProjectileBase appleAttackPrototype;
	
	public Resource resource;
	
	public CellSelection cellSelection;
	
	// Use this for initialization
	void Start () {
		resource.IconSelect += this.SetAppleAttack;
	}
	
	void SetAppleAttack(Resource resource, System.EventArgs e){
		StartCoroutine(ArmAttack());
	}
	
	IEnumerator ArmAttack(){
		yield return new WaitForSeconds(0.05f);
		cellSelection.ClickAction = this.DeployAppleAttack;
	}
	
	// Update is called once per frame
	void Update () {
		bool isSelected = false;
		if (cellSelection.ClickAction != null)
		foreach (CellSelection.SelectionEvent clickHandler in cellSelection.ClickAction.GetInvocationList()){
			// Delegates compare equal when they wrap the same method on the same target, so this
			// newly built delegate matches any installed DeployAppleAttack handler.
			if (clickHandler == new CellSelection.SelectionEvent(this.DeployAppleAttack)){
				isSelected = true;
			}
		}
		resource.selected = isSelected;
	}
	
	void DeployAppleAttack(HexCell cell, System.EventArgs e){
		if (resource.Available(1f)){
			ProjectileBase proj = ((GameObject)Instantiate(appleAttackPrototype.gameObject)).GetComponent<ProjectileBase>();
			proj.transform.position = cell.transform.position;
			resource.Quantity -= 1f;
		}
	}
}
