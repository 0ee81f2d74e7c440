/*
 * Tracks which hex cell lies under the mouse each frame, tints it through color tokens, and raises
 * selection-change, click and double-click events. Update first caches the cell views of all grids
 * and calls FindSelectedCell. It then swaps the old selection's token for a new one and calls
 * DispatchEvents, which compares the new selection with the previous frame's and reads the mouse
 * button state. FindSelectedCell projects the mouse onto the terrain or the orbital plane and
 * tests the old cell, then its neighbors, then every cell. The clickTime and downTime timers are
 * shared by DispatchEvents and the two Check methods.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CellSelection : MonoBehaviour {
	
	/// <summary>
	/// Handlers receive the HexCell behind the selected view; every dispatch in this class passes
	/// null as the event args.
	/// </summary>
	public delegate void SelectionEvent (HexCell cell, System.EventArgs e);	

	public SelectionEvent ClickAction;
	public SelectionEvent DoubleClickAction;
	public SelectionEvent SelectionChange;
	public List<HexGrid> hexGrids = new List<HexGrid>();
	public HexGrid hexGrid;
	public CellColorHandler colorHandler;
	
	public Color selectedColor = new Color(.5f, .25f, .1f, .5f);
	public Color neighborColor = new Color(.1f, .75f, .25f, .5f);
	private Dictionary<HexCellView, CellColorToken> colorDictionary = new Dictionary<HexCellView, CellColorToken>();
	private List<HexCellView> cells;

	public HexCellView selectedCell = null;
	
	private HexCellView oldSelection;
	
	/// <summary>
	/// wasUp pairs each press with a release: it turns false on a press over a cell and true again
	/// on the next release.
	/// </summary>
	private bool wasUp = true;
	private float clickTime = 0;
	private HexCell previousClickCell = null;
	private float downTime = 0 ;
	private HexCell previousDownCell = null;
	/// <summary>
	/// Both thresholds are in seconds. The click threshold is measured from press to release, and
	/// the double-click threshold from one release to the next.
	/// </summary>
	private float clickThreshold = .85f;
	private float doubleClickThreshold = .85f;
	/// <summary>
	/// When true, cell vertices are tested as world positions; when false, the mouse point is first
	/// made relative to the cell's transform (see CheckCell).
	/// </summary>
	public bool managedOutlines = true;
	
	void Start () {
		// An empty grid list falls back to the globally active grids; the assigned hexGrid is then
		// added only if it is not already listed.
		if ((hexGrid == null && hexGrids == null) || hexGrids.Count == 0) {
			if (HexGrid.activeGrids != null && HexGrid.activeGrids.Count > 0) {
				hexGrids = HexGrid.activeGrids;
			}
		}
		if (hexGrid != null && !hexGrids.Contains(hexGrid)) {
			hexGrids.Add(hexGrid);
		}
	}
	
	public HexCellView SelectedCell {
		get { return selectedCell; }
	}
	
	public HexCellView OldSelection {
		get { return oldSelection; }
	}
	
	// Update is called once per frame
	void Update () {		
		// Captured before FindSelectedCell overwrites selectedCell, so token removal and
		// SelectionChange below can compare this frame with the last.
		oldSelection = selectedCell;
		// Cell views are gathered once and reused; the list is rebuilt only while it is null or
		// empty.
		if (cells == null || cells.Count == 0) {
			if (hexGrids != null && hexGrids.Count > 0) {
				cells = hexGrids.SelectMany((HexGrid grid) => grid.cellViews).ToList();
			}
		}
		FindSelectedCell();
		//Remove unnecessary color tokens
		if (oldSelection != null && colorDictionary.ContainsKey(oldSelection)) {
			if (colorHandler != null) {
				colorHandler.RemoveCellColorToken(colorDictionary[oldSelection]);
			}
			colorDictionary.Remove(oldSelection);
			foreach (HexCell cell in oldSelection.GetComponent<HexCell>().neighbors) {
				if (colorDictionary.ContainsKey(cell.GetComponent<HexCellView>())) {
					if (colorHandler != null) {
						colorHandler.RemoveCellColorToken(colorDictionary[cell.GetComponent<HexCellView>()]);
					}
					colorDictionary.Remove(cell.GetComponent<HexCellView>());
				}
			}
		}
		
		if (selectedCell != null) {
			CellColorToken newColorToken = new CellColorToken();
			newColorToken.priority = (int)CellColorHandler.PriorityType.Selection;
			newColorToken.color = selectedColor;
			newColorToken.cellView = selectedCell;
			colorDictionary.Add(selectedCell, newColorToken);
			if (colorHandler != null) {
				colorHandler.SetCellColoFromToken(newColorToken);
			}
		}
		
		DispatchEvents();
	}
	
	private void DispatchEvents() {
		HexCell cell = null;
		if (selectedCell != null) {
			cell = selectedCell.GetComponent<HexCell>();
		}
		if (selectedCell != oldSelection) {
			if (SelectionChange != null) {
				SelectionChange(cell, null);
			}
		}
		// A press is recorded only over a cell, but the release is checked wherever it happens, so
		// cell may be null there. Both timers advance after the checks: a release zeroes
		// clickTime, and a press zeroes downTime.
		if (wasUp && Input.GetMouseButtonDown(0) && selectedCell != null) {
			wasUp = false;
			previousDownCell = cell;
			downTime = 0;
		} else if (!wasUp && Input.GetMouseButtonUp(0)) {
			wasUp = true;
			CheckForClick(cell);
			CheckForDoubleClick(cell);
			previousClickCell = cell;
			clickTime = 0;
		}
		clickTime += Time.deltaTime;
		downTime += Time.deltaTime;
	}
	
	private void CheckForClick(HexCell cell) {
		// Example: press on cell A, then release on A 0.4 s later; 0.4 < 0.85, so ClickAction
		// fires. A release on cell B raises nothing.
		if (cell == previousDownCell && downTime < clickThreshold) {
			Debug.Log(cell.index);
			if (ClickAction != null) {
				ClickAction(cell, null);
			}
		}
	}
	
	private void CheckForDoubleClick(HexCell cell) {
		// previousClickCell is updated only after this check, so a second release on the same cell
		// within 0.85 s of the first fires DoubleClickAction. That second release also passes the
		// click check.
		if (cell == previousClickCell && clickTime < doubleClickThreshold) {
			if (DoubleClickAction != null) {
				DoubleClickAction(cell, null);
			}
		}
	}
	
	/// <summary>
	/// orbitalPoint is the mouse projected into the world. previousOrbitalPoint lets the search be
	/// skipped while that point stays the same.
	/// </summary>
	private Vector3 orbitalPoint;
	private Vector3 previousOrbitalPoint;
	
	private void FindSelectedCell() {
		if (Terrain.activeTerrain != null) {
			RaycastHit terrainHit;
			Ray terrainRay = Camera.main.ScreenPointToRay(Input.mousePosition);
			// The hit point on the terrain collider becomes the mouse's world point.
			Terrain.activeTerrain.collider.Raycast(terrainRay, out terrainHit, Mathf.Infinity);
			orbitalPoint = terrainHit.point;
		} else {
			orbitalPoint = SGeometry.OribitalPlanePoint(Input.mousePosition);
		}
		// Grid bounds are two-dimensional over x and z, so the point's height is ignored.
		bool inBounds = hexGrids.Any((HexGrid grid) => grid.bounds.Contains(new Vector2(orbitalPoint.x, orbitalPoint.z)));
		bool overScreen = Input.mousePosition.x >= 0 && 
				Input.mousePosition.x <= Screen.width && 
				Input.mousePosition.y >= 0 && 
				Input.mousePosition.y <= Screen.height;
		if (!inBounds || !overScreen) {
			selectedCell = null;
		}
		if (inBounds && overScreen) {
	        // The search runs only when nothing is selected or the mouse point has moved.
	        if (selectedCell == null || previousOrbitalPoint != orbitalPoint) {
		        //Reset if we've left the current cell
		        if (selectedCell != null && !CheckCell(selectedCell)) {
		        	HexCellView previousCell = selectedCell;
		        	selectedCell = null;
		        	//Check neighbors
		        	for (int i = 0; selectedCell == null && 
				                    i < previousCell.GetComponent<HexCell>().neighbors.Count; i++) {
		        		HexCellView cell = previousCell.GetComponent<HexCell>().neighbors[i].GetComponent<HexCellView>();
		        		if (CheckCell(cell)) {
		        			selectedCell = cell;
		        		}
		        	}
		        }
		        // Linear scan over all cached views; the loop stops at the first cell that
		        // contains the point.
		        for (int i = 0; selectedCell == null && i < cells.Count; i++) {
		        	HexCellView cell = cells[i];
	                if (CheckCell(cell)) {
		        		selectedCell = cell;
		        	}
		        }
	        }
		}
        previousOrbitalPoint = orbitalPoint;
	}
	
	private bool CheckCell(HexCellView cell) {
		if (managedOutlines) {
			return SGeometry.PointInPoly(orbitalPoint, cell.verticies);
		} else {
			return SGeometry.PointInPoly(orbitalPoint - cell.gameObject.transform.position, cell.verticies);
		}
	}
}
