/*
 * Shared tower creation: instantiates a prototype, links tower and cell to each other and moves
 * the tower to the cell's local position. The static overload takes an explicit parent, and the
 * instance overload uses the factory when isAssigningFactoryAsParent is set. The static
 * type-to-prototype dictionary is shared by every factory and by layout loading.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class TowerFactoryBase : MonoBehaviour 
{
    public Pathfinder pathfinder;
	
    public static Dictionary<string, Tower> prototypeByTowerType = new Dictionary<string, Tower>();
	
	public bool isAssigningFactoryAsParent = true;
	
	public static GameObject CreateTowerOfType(Tower prototype, HexCell cell, Transform parent)
	{
		// Accessing prototype.gameObject throws first if prototype itself is null.
		if(prototype.gameObject != null)
		{
			GameObject towerGameObject = (GameObject)Instantiate(prototype.gameObject);		
			cell.tower = towerGameObject.GetComponent<Tower>();
      		towerGameObject.GetComponent<Tower>().cell = cell;
			towerGameObject.transform.position = cell.transform.localPosition;
			if(parent != null)
			{
				towerGameObject.transform.parent = parent;
			}
			return towerGameObject;
		}
		return null;
	}
	
	public GameObject CreateTowerOfType(Tower prototype, HexCell cell)
	{
		if(isAssigningFactoryAsParent)
		{
			return CreateTowerOfType(prototype, cell, transform);
		} 
		else 
		{
			return CreateTowerOfType(prototype, cell, null);
		}
	}
	
	public Dictionary<string, Tower> PrototypeByTowerType {get{return prototypeByTowerType;}}
	
	public void DeleteTower(Tower tower)
	{
		// Destroy takes effect only at the end of the frame, so the object is deactivated first to
		// drop it from the scene at once.
		tower.gameObject.active = false;
		Destroy(tower.gameObject);
	}	
	
	protected virtual void SetValues(GameObject towerGameObject, HexCell cell)
	{
		cell.tower = towerGameObject.GetComponent<Tower>();
      	towerGameObject.GetComponent<Tower>().cell = cell;
		towerGameObject.transform.position = cell.transform.localPosition;
		
		if(isAssigningFactoryAsParent)
		{
			towerGameObject.transform.parent = transform;
		}
	}
	
	public void OnDisable()
	{		
		// Replacing the dictionary drops every registration, so lookups find nothing until
		// prototypes are registered again.
		prototypeByTowerType = new Dictionary<string, Tower>();
	}
}
