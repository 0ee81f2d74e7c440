/*
 * Applies plant hormones to towers, either growing a tower one stage by replacing it with the next
 * stage's prototype or removing it. Each hormone has a HexCell entry, which raises
 * HormoneOnEmptyCellAttempt on an empty cell and otherwise passes the cell's tower to the Tower
 * entry. Tower entries store the tower and its cell in the shared tower and cell fields before
 * DeleteTower or CreateStemTower run, because those helpers read only the fields. Start publishes
 * the instance as activeLibrary and raises the static TowerFunctionLibraryReady event.
 */
using UnityEngine;
using System;

// An object attached to this object will be an Action Library for Tower Functions and any Tower effect specialization.
public class TowerFunctionLibrary : MonoBehaviour {
	/// <summary>
	/// Static, so listeners can subscribe before any instance has started.
	/// </summary>
	public static TowerFunctionLibraryEvent TowerFunctionLibraryReady;
	public static TowerFunctionLibrary activeLibrary;
	public PlantPlayerResourceManager resourceManager;
	public TowerFactory towerFactory;
	/// <summary>
	/// With the default prices, seed to stem costs 25 and stem to tree and tree to big tree cost 50
	/// each, so seed to big tree totals 125.
	/// </summary>
	public float gibberellinsCost = 25;
	public float auxinsCost = 50;
	/// <summary>
	/// Working state for the helpers, overwritten by each hormone call, so it only reflects the
	/// most recent one.
	/// </summary>
	private Tower tower;
	private HexCell cell;
	
	public delegate void TowerFunctionLibraryEvent(TowerFunctionLibrary towerFunctionLibrary, System.EventArgs e);
	public delegate void TowerUserAction(Tower tower, System.EventArgs e);
	
	public event TowerUserAction AuxinsApplied;
	public event TowerUserAction GibberellinsApplied;
	public event TowerUserAction InsufficientResourceAttempt;
	public event TowerUserAction HormoneOnEmptyCellAttempt;
	public event TowerUserAction InvalidHormoneAttempt;
	public event TowerUserAction AuxinsOnFullyGrownPlantAttempt;
	
	void Start()
	{
		activeLibrary = this;
		if(TowerFunctionLibraryReady != null)
		{
			TowerFunctionLibraryReady(this, null);	
		}
	}
	
	private void CreateTower()
	{
		// Builds a tower through the factory, moves it to the cell's world position and records it
		// on the cell.
		GameObject towerObject = towerFactory.CreateTower(cell);
		towerObject.transform.localPosition = cell.gameObject.transform.position;
		cell.tower = towerObject.GetComponent<Tower>();

	}
	
	public void ApplyEthylene(HexCell cell, EventArgs e)
	{
		if(cell.tower != null)
		{
			ApplyEthylene(cell.tower, e);	
		} 
		else
		{
			// On an empty cell the event carries a null tower.
			if(HormoneOnEmptyCellAttempt != null) HormoneOnEmptyCellAttempt(null, null);
		}
	}
	
	/// <summary>
	/// Removes the tower outright, with no money check or deduction.
	/// </summary>
	public void ApplyEthylene(Tower tower, EventArgs e)
	{
		this.tower = tower;
		cell = tower.cell;
		DeleteTower();
	}
	
	private void DeleteTower()
	{
		// Deactivation stops its components at once, while Destroy itself takes effect at the end
		// of the frame.
		tower.gameObject.active = false;
		GameObject.Destroy(tower.gameObject);
	}
	
	
	private void CreateStemTower()
	{
		GameObject towerObject = towerFactory.CreateStemTower(cell);
		towerObject.transform.localPosition = cell.gameObject.transform.position;
		cell.tower = towerObject.GetComponent<Tower>();
	}
	
	public void ApplyGibberellins(HexCell cell, EventArgs e)
	{
		if(cell.tower != null)
		{
			ApplyGibberellins(cell.tower, e);	
		} 
		else
		{
			if(HormoneOnEmptyCellAttempt != null) HormoneOnEmptyCellAttempt(null, null);
		}
	}
	
	public void ApplyGibberellins(Tower tower, EventArgs e)
	{
		
		if(resourceManager.money.Available(gibberellinsCost))
		{
			this.tower = tower;
			cell = tower.cell;
			//if the plant is still a seed, destroy it and replace with stem
			if(tower.gameObject.GetComponent<PlantTower>() != null && tower.gameObject.GetComponent<PlantTower>().growthStage == GrowthStage.seed)
			{
				// The old tower is destroyed before its towerType is compared; the reads still
				// work because Destroy only completes at the end of the frame.
				DeleteTower();
				if(tower.towerType == towerFactory.iceSeedPrototype.towerType)
				{
					towerFactory.CreateTowerOfType(towerFactory.iceStemPrototype, cell);
				}
				
				else if(tower.towerType == towerFactory.thornSeedPrototype.towerType)
				{
					towerFactory.CreateTowerOfType(towerFactory.thornStemPrototype, cell);
				}
				else if(tower.towerType == towerFactory.melonSeedPrototype.towerType)
				{
					towerFactory.CreateTowerOfType(towerFactory.melonStemPrototype, cell);
				}
				else if(tower.towerType == towerFactory.sporeSeedPrototype.towerType)
				{
					towerFactory.CreateTowerOfType(towerFactory.sporeStemPrototype, cell);
				}
				else
				{
					// Types outside the four seed families fall back to the generic stem, which
					// CreateStemTower also stores in cell.tower.
					CreateStemTower();
				}
				if(GibberellinsApplied != null)
				{
					GibberellinsApplied(tower, null);
				}
				
			}
			// if this is a big tree, let it potentially make a fruit
			else if(tower.gameObject.GetComponent<PlantTower>() != null && tower.gameObject.GetComponent<PlantTower>().growthStage == GrowthStage.bigTree)
			{
				// A big tree gets a floating fruit at its spawn point only if it has a fruit
				// prototype and no unharvested fruit, so this path never gives a tree a second
				// unharvested fruit.
				PlantTower plantTower = tower.GetComponent<PlantTower>();
				if(plantTower.floatingFruitPrototype != null)
				{
					if(plantTower.activeFruit == null || plantTower.activeFruit.hasBeenHarvested)
					{
						FloatingFruit activeFruit = ((GameObject)GameObject.Instantiate(plantTower.floatingFruitPrototype.gameObject)).GetComponent<FloatingFruit>();
					
						activeFruit.transform.parent = plantTower.transform;
						activeFruit.transform.position = plantTower.floatingFruitSpawnPoint.position;
				
						plantTower.activeFruit = activeFruit;
					}
					
				}
			}
			// Charged whenever money is available, whatever the growth stage, including stages
			// that change nothing.
			resourceManager.money.Quantity -= gibberellinsCost;
		}
		else
		{
			// The event carries the tower even when the call came through the cell overload.
			if(InsufficientResourceAttempt != null) InsufficientResourceAttempt(tower, null);
		}
	}
	
	public void ApplyAuxins(HexCell cell, EventArgs e)
	{
		if(cell.tower != null)
		{
			ApplyAuxins(cell.tower, e);	
		} 
		else
		{
			if(HormoneOnEmptyCellAttempt != null) HormoneOnEmptyCellAttempt(null, null);
		}
	}
	
	
	public void ApplyAuxins(Tower tower, EventArgs e)
	{
		if(resourceManager.money.Available(auxinsCost))
		{
			this.tower = tower;
			cell = tower.cell;
			
			// Towers without a PlantTower skip every stage change but are still charged and still
			// raise AuxinsApplied.
			if(tower.gameObject.GetComponent<PlantTower>() != null)
			{
				// if this is a stem, make it into a tree
				if(tower.gameObject.GetComponent<PlantTower>().growthStage == GrowthStage.stem)
				{
					DeleteTower();
					if(tower.towerType == towerFactory.iceStemPrototype.towerType)
					{
						towerFactory.CreateTowerOfType(towerFactory.iceTreePrototype, cell);
					}
					
					else if(tower.towerType == towerFactory.thornStemPrototype.towerType)
					{
						towerFactory.CreateTowerOfType(towerFactory.thornTreePrototype, cell);
					}
					else if(tower.towerType == towerFactory.melonStemPrototype.towerType)
					{
						towerFactory.CreateTowerOfType(towerFactory.melonTreePrototype, cell);
					}
					else if(tower.towerType == towerFactory.sporeStemPrototype.towerType)
					{
						towerFactory.CreateTowerOfType(towerFactory.sporeTreePrototype, cell);
					}
					else if(tower.towerType == towerFactory.stemPrototype.towerType)
					{
						// The generic stem grows into the base tower prototype, which the tree
						// branch below turns into the fire big tree.
						towerFactory.CreateTowerOfType(towerFactory.towerPrototype, cell);
					}
					
				}
				// If this is a tree, make it into a big tree
				else if(tower.gameObject.GetComponent<PlantTower>().growthStage == GrowthStage.tree)
				{
					DeleteTower();
					if(tower.towerType == towerFactory.iceTreePrototype.towerType)
					{
						towerFactory.CreateTowerOfType(towerFactory.iceBigTreePrototype, cell);
					}
					else if(tower.towerType == towerFactory.thornTreePrototype.towerType)
					{
						towerFactory.CreateTowerOfType(towerFactory.thornBigTreePrototype, cell);
					}
					else if(tower.towerType == towerFactory.melonTreePrototype.towerType)
					{
						towerFactory.CreateTowerOfType(towerFactory.melonBigTreePrototype, cell);
					}
					else if(tower.towerType == towerFactory.sporeTreePrototype.towerType)
					{
						towerFactory.CreateTowerOfType(towerFactory.sporeBigTreePrototype, cell);
					}
					else if(tower.towerType == towerFactory.towerPrototype.towerType)
					{
						towerFactory.CreateTowerOfType(towerFactory.fireBigTreePrototype, cell);
					}
				}
			}
			resourceManager.money.Quantity -= auxinsCost;
			
			if(AuxinsApplied != null)
			{
				// Raised on every paid call, not only when a stage changed.
				AuxinsApplied(tower, null);
			}
		}
		else
		{
			if(InsufficientResourceAttempt != null ) InsufficientResourceAttempt(tower, null);
		}
	}
}
