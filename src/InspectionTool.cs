/*
 * Whenever CellSelection reports a selection change, shows the range sphere of the tower on the
 * newly selected cell and hides the one on the previously selected cell.
 */
using UnityEngine;

public class InspectionTool : MonoBehaviour {
	
	public CellSelection cellSelectionController;
	
	// Use this for initialization
	void Start () {
		// Plain assignment replaces any other SelectionChange handler instead of adding to it. The
		// object parameter accepts the HexCell through delegate contravariance.
		cellSelectionController.SelectionChange = Inspect;
	}
	
	private void Inspect(object sender, System.EventArgs e) {
		HexCellView cellView = cellSelectionController.SelectedCell;
		if (cellView != null) {
			SetRangeVisibility(cellView, true);
		}
		// The old cell is hidden after the new one is shown; SelectionChange fires only when the
		// two differ.
		cellView = cellSelectionController.OldSelection;
		if (cellView != null) {
			SetRangeVisibility(cellView, false);
		}
	}
	
	private void SetRangeVisibility(HexCellView cellView, bool visible) {
		if (cellView != null && 
		    cellView.GetComponent<HexCell>().tower != null &&
		    cellView.GetComponent<HexCell>().tower.rangeSphere != null) {
				cellView.GetComponent<HexCell>().tower.rangeSphere.Visible = visible;
		}
	}
}
