/*
 * Places seed towers on hex cells for the player: each public handler takes a clicked cell,
 * charges a flat towerCost and asks the factory to build one seed type. All five handlers follow
 * the same order: check money, check that the cell is empty and that CheckBlocking allows it,
 * build, deduct the cost, then call RecalculatePaths from that cell. Their signatures match
 * cell-click events, so they can be hooked straight onto cell selection.
 */
using UnityEngine;
using System;

public class CellFunctionLibrary : CellFunctionLibraryBase {
	public PlantPlayerResourceManager resourceManager;
	public float towerCost = 10;
	private TowerFactory factory;
	
	public void Start()
	{
		// The inherited towerFactory is cast once so the handlers can read the seed prototypes; if
		// the cast fails, the as operator leaves factory null.
		factory = towerFactory as TowerFactory;
		base.Start();
	}
	
	public void CreateThornSeedTower(HexCell cell, EventArgs e)
	{
		// Too little money raises InsufficientResourceAttempt with the cell, while an occupied or
		// blocked cell does nothing: no event and no charge.
		if(!resourceManager.money.Available(towerCost))
		{
			if(InsufficientResourceAttempt != null)
			{
				InsufficientResourceAttempt(cell, null);
			}
		}
		else if(cell.tower == null && CheckBlocking(cell))
		{
			factory.CreateTowerOfType(factory.thornSeedPrototype, cell);
			
			// Money is deducted only after the tower is built; with towerCost 10, money of 35
			// drops to 25.
			resourceManager.money.Quantity -= towerCost;
			
			RecalculatePaths(cell);
		}
	}
	
	public void CreateMelonSeedTower(HexCell cell, EventArgs e)
	{
		if(!resourceManager.money.Available(towerCost))
		{
			if(InsufficientResourceAttempt != null)
			{
				InsufficientResourceAttempt(cell, null);
			}
		}
		else if(cell.tower == null && CheckBlocking(cell))
		{
			factory.CreateTowerOfType(factory.melonSeedPrototype, cell);
			
			resourceManager.money.Quantity -= towerCost;
			
			RecalculatePaths(cell);
		}
	}
	
	public void CreateSporeSeedTower(HexCell cell, EventArgs e)
	{
		if(!resourceManager.money.Available(towerCost))
		{
			if(InsufficientResourceAttempt != null)
			{
				InsufficientResourceAttempt(cell, null);
			}
		}
		else if(cell.tower == null && CheckBlocking(cell))
		{
			factory.CreateTowerOfType(factory.sporeSeedPrototype, cell);
			
			resourceManager.money.Quantity -= towerCost;
			
			RecalculatePaths(cell);
		}
	}
	
	public void CreateSeedTower(HexCell cell, EventArgs e)
	{
		if(!resourceManager.money.Available(towerCost))
		{
			if(InsufficientResourceAttempt != null)
			{
				InsufficientResourceAttempt(cell, null);
			}
		}
		else if(cell.tower == null && CheckBlocking(cell))
		{
			factory.CreateSeedTower(cell);
			
			resourceManager.money.Quantity -= towerCost;
			
			RecalculatePaths(cell);
		}
	}
	
	public void CreateIceSeedTower(HexCell cell, EventArgs e)
	{
		if(!resourceManager.money.Available(towerCost))
		{
			if(InsufficientResourceAttempt != null)
			{
				InsufficientResourceAttempt(cell, null);
			}
		}
		else if(cell.tower == null && CheckBlocking(cell))
		{
			towerFactory.CreateTowerOfType(factory.iceSeedPrototype, cell);
			
			resourceManager.money.Quantity -= towerCost;
			
			RecalculatePaths(cell);
		}
	}
}
