/*
 * Raycasts from the mouse each frame and marks the object selected when a FloatingFruit is hit. A
 * left click then applies ethylene if selectedAction is "Ethylene". OverObject exposes the
 * selected flag to the action inhibitor's conditions.
 */
using UnityEngine;

public class PlantColliderSelection : MonoBehaviour {

	public string selectedAction;
	public GameActionInhibitor actionInhibitor;
	private bool selected = false;
	
	// Use this for initialization
	void Start () {
		actionInhibitor.conditions.Add(OverObject);
	}
	
	// Update is called once per frame
	void Update () {
		// Cleared every frame, so the flag reflects only this frame's raycast.
		selected = false;
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		
		if (Physics.Raycast(ray, out hit, Mathf.Infinity) && 
			hit.collider.GetComponent<FloatingFruit>()) {
			FloatingFruit fruit = hit.collider.GetComponent<FloatingFruit>();
			selected = true;
			if (Input.GetMouseButtonDown(0)) {
				if (selectedAction == "Ethylene") { 
					fruit.ApplyEthylene();
				}
			}
		}
	}
	
	private bool OverObject () {
		return selected;
	}
}
