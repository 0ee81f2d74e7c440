/*
 * On a double click of a cell, adds a MaxCameraTransition component to the camera's object that
 * targets that cell view's transform. Each double click adds another component.
 */
using UnityEngine;

public class DoubleClickMoveCamera : MonoBehaviour {
	
	public CellSelection cellSelection;
	public MaxCamera maxCamera;
	
	// Use this for initialization
	void Start () {
		cellSelection.DoubleClickAction += HandleDoubleClick;
	}
	
	void HandleDoubleClick (HexCell cell, System.EventArgs e) {
		maxCamera.gameObject.AddComponent<MaxCameraTransition>().targetObject = cell.gameObject.GetComponent<HexCellView>().transform;
	}
	
}
