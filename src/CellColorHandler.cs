/*
 * Decides each frame which managed hex cell views are shown and in what color, from color tokens
 * that other code adds and removes. Tokens are kept in a list per cell view. A view with at least
 * one token is made visible and painted with its highest-priority token's color, and a view with
 * none is hidden. The managed views come from the grid list, falling back to every active grid,
 * and are gathered lazily.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class CellColorHandler : MonoBehaviour {

	

	public enum TransitionType { Solid, Pulsing }
	public enum PriorityType { Status, Selection }

	public HexGrid managedGrid;
	private List<HexCellView> managedCells;

	
	public List<HexGrid> managedGrids = new List<HexGrid>();

	private Dictionary<HexCellView, List<CellColorToken>> activeTokens = new Dictionary<HexCellView, List<CellColorToken>>();

	// Use this for initialization
	void Start () {
		// With no single grid and no grid list, this component manages HexGrid.activeGrids,
		// sharing that same list object.
		if (managedGrid == null) {
			if(managedGrids == null || managedGrids.Count == 0){
				managedGrids = HexGrid.activeGrids;
			}
		}

		if(!managedGrids.Contains(managedGrid) && managedGrid != null){
			managedGrids.Add(managedGrid);
		}
	}

	private List<HexCellView> ManagedCells{

		get{
			// The list is gathered again while it is empty, so grids whose cell views are not yet
			// filled in get read on a later frame.
			if(managedCells == null || managedCells.Count == 0){
				if(managedGrids != null && managedGrids.Count > 0){
					managedCells = managedGrids.SelectMany( grid => grid.cellViews ).ToList();
				}
			}
			return managedCells;
		}
	}
	
	public void SetCellColoFromToken(CellColorToken cellColorToken){
		
		if(!activeTokens.ContainsKey(cellColorToken.cellView)){
			activeTokens.Add(cellColorToken.cellView, new List<CellColorToken>());
		}

		activeTokens[cellColorToken.cellView].Add(cellColorToken);
	}
	
	public void RemoveCellColorToken(CellColorToken cellColorToken){
		if(activeTokens.ContainsKey(cellColorToken.cellView)){
			if(activeTokens[cellColorToken.cellView] != null){
				activeTokens[cellColorToken.cellView].Remove(cellColorToken);
			}
		}
	}
	
	void Update () {
		List<HexCellView> managedCells = ManagedCells;
		if(managedCells != null && managedCells.Count != 0){
			foreach(HexCellView cellView in managedCells){
				if(activeTokens.ContainsKey(cellView) && activeTokens[cellView].Count > 0){
					cellView.Visible = true;

					CellColorToken topToken = activeTokens[cellView][0];
					// Strict greater-than keeps the earliest added token when priorities tie.
					for(int i=1; i < activeTokens[cellView].Count; i++){
						if(activeTokens[cellView][i].priority > topToken.priority){
							topToken = activeTokens[cellView][i];
						}
					}

					cellView.material.color = topToken.color;
					
				} else {
					cellView.Visible = false;
				}
			}
		}
	}
}
