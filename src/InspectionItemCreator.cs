/*
 * Gives each hex cell of every active grid a CellInspectionItem whose settings are taken from a
 * prototype. Start caches the grid list, and the first Update adds the items once, guarded by a
 * flag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InspectionItemCreator : MonoBehaviour {

  public CellInspectionItem cellInspectionPrototype;

  private List<HexGrid> hexGrids;

  void Start() {
    hexGrids = HexGrid.activeGrids;
  }

  private bool itemsCreated;

  // Update is called once per frame
  void Update() {
    // Waiting for Update means this runs after the Start calls of objects present at scene load.
    // The flag stops later frames from adding a second component.
    if (!itemsCreated) {
      AddInspectionItems();
      itemsCreated = true;
    }
  }

  /**
   * Adds a cell inspection item to every hex cell.
   */
  private void AddInspectionItems()
  {
    // Flattens the grids into one list of cell columns. The inner loop walks each column and skips
    // empty slots.
    var cells = hexGrids.SelectMany(grid => grid.cells).ToList();

    foreach (var column in cells) 
	{
      foreach (var cell in column) 
	  {
        if (cell != null) 
		{
          var cellItem = cell.AddComponent<CellInspectionItem>();
          cellItem.inspectionCameraPositionOffset =
            cellInspectionPrototype.inspectionCameraPositionOffset;
          cellItem.target = cell.transform;
          cellItem.labels = cellInspectionPrototype.labels;
          cellItem.values = cellInspectionPrototype.values;
          cellItem.icons = cellInspectionPrototype.icons;
          cellItem.library = cellInspectionPrototype.library;
        }
      }
    }
  }
}
