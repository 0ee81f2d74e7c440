/*
 * Inspection entry for a hex cell whose two click actions pass the HexCell on the same GameObject
 * to the cell library, placing a seed tower or an ice seed tower.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class CellInspectionItem : InspectionItem {
	public CellFunctionLibrary library;
	
	void Start()
	{
		actions = new List<ClickAction>();
		actions.Add (new ClickAction(CreateSeedTower));
		actions.Add(new ClickAction(CreateIceSeedTower));
	}
	
	void CreateIceSeedTower(InspectionItem sender, EventArgs e)
	{
		library.CreateIceSeedTower(this.gameObject.GetComponent<HexCell>(), null);
	}
	
	void CreateSeedTower(InspectionItem sender, EventArgs e)
	{
		library.CreateSeedTower(gameObject.GetComponent<HexCell>(), null);
	}
}
