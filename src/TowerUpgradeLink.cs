/*
 * Replaces a tower with an upgrade prototype on the same cell, keeping its rotation and charging
 * the upgrade's cost.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("HexTower/Tower/TowerUpgradeLink")]
public class TowerUpgradeLink : MonoBehaviour 
{
	public Tower tower;	
	public List<Tower> upgradePrototypes;
	
	// Use this for initialization
	void Start ()
	{	
		
	}
	
	public Tower Upgrade()
	{
		if(upgradePrototypes != null && upgradePrototypes.Count > 0)
		{
			return Upgrade(upgradePrototypes[0]);
		}
		return null;
	} 
	
	Tower Upgrade(Tower chosenUpgrade)
	{		
		TowerCost upgradeCost = chosenUpgrade.GetComponent<TowerCost>();
		Tower upgraded = null;
		// A prototype without a TowerCost upgrades for free; an unaffordable one returns null and
		// leaves the old tower in place.
		if(upgradeCost == null || (upgradeCost != null && upgradeCost.CanPurchase))
		{
			HexCell towerCell = tower.cell;
			Quaternion rotation = tower.transform.rotation;
			// The cell and rotation are read first because Delete clears the cell's tower
			// reference.
			tower.Delete();
			upgraded = TowerFactoryBase.CreateTowerOfType(chosenUpgrade, towerCell, null).GetComponent<Tower>();
			upgraded.transform.rotation = rotation;
			if(upgradeCost != null)
			{
				upgradeCost.Purchase();
			}
		}
		return upgraded;
	}
}
