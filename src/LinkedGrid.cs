/*
 * Builds a hex grid, then joins listed outside cells to cells inside it, pairing externalCells[i]
 * with the cell at linkedCellIndex[i] in both directions.
 */
using UnityEngine;
using System.Collections.Generic;

class LinkedGrid : HexGrid {


	public List<HexCell> externalCells;
	public List<Vector2> linkedCellIndex;


	// Use this for initialization
	void Start () {
		DefineCells();
		LinkCells();
	}

	protected void LinkCells(){
		for(int i =0; i < externalCells.Count; i++){
			Vector2 cellIndex = linkedCellIndex[i];
			HexCell linkedCell = cells[(int)cellIndex.x][(int)cellIndex.y].gameObject.GetComponent<HexCell>();
			externalCells[i].neighbors.Add(linkedCell);
			linkedCell.neighbors.Add(externalCells[i]);
		}
	}

}
