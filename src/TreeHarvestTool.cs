/*
 * Hides the trees in the newly selected cell and shows the trees of the previously hidden cell
 * again. Clicking a cell removes its trees through treeManager.
 */
using UnityEngine;

public class TreeHarvestTool : MonoBehaviour {

    public TreeManager treeManager;
    public CellSelection cellSelection;
    public HexCellView hiddenCell;

    void Start() {
        cellSelection.SelectionChange += HideTree;
        cellSelection.ClickAction += RemoveTree;
    }

    void HideTree(HexCell cell, System.EventArgs e) {
        if (hiddenCell != null) {
            treeManager.ShowTreesInCellView(hiddenCell);
            hiddenCell = null;
        }
        if (cell != null) {
            hiddenCell = cell.GetComponent<HexCellView>();
            treeManager.HideTreesInCellView(hiddenCell);
        }
    }

    void RemoveTree(HexCell cell, System.EventArgs e) {
        if (cell != null) {
            // After a removal, the next selection change calls ShowTreesInCellView on this cell,
            // which does nothing because the cell's entry is gone.
            hiddenCell = cell.GetComponent<HexCellView>();
            treeManager.RemoveTreesInCellView(hiddenCell);
        }
    }
}
