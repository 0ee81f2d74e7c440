/*
 * Keeps the inspection window on whatever the player last clicked: on each cell click it shows the
 * tower's InspectionItem if the cell holds a tower, otherwise the cell's own.
 */
using UnityEngine;

public class InspectionSelection : MonoBehaviour {
	public InspectionWindow inspectionWindow;
	public CellSelection cellSelectionController;
	
	// Use this for initialization
	void Start () {
		cellSelectionController.ClickAction += SetActiveInspectionItem;
	}
	
	public void SetActiveInspectionItem(object sender, System.EventArgs e)
	{
		// When no cell is selected, the active item stays unchanged.
		if(cellSelectionController.SelectedCell != null)
		{
			if (cellSelectionController.SelectedCell.GetComponent<HexCell>().tower != null)
				inspectionWindow.activeItem = cellSelectionController.SelectedCell.GetComponent<HexCell>().tower.gameObject.GetComponent<InspectionItem>();
			else
				inspectionWindow.activeItem = cellSelectionController.SelectedCell.GetComponent<InspectionItem>();
		}
	}
}
