/*
 * Spawns towers from prototypes assigned in the inspector. It also registers them by tower type in
 * the shared static lookup used for loading layouts. Each Create method instantiates one prototype
 * and passes it through SetValues, which links it to its cell, places it and may parent it.
 * SetValues then focuses the inspection window on the tower when it carries an InspectionItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class TowerFactory : TowerFactoryBase
{
	public Tower basePrototype;
	public Tower seedPrototype;
	public Tower towerPrototype;
	public Tower stemPrototype;
	public Tower fireBigTreePrototype;
	public Tower iceSeedPrototype;
	public Tower iceStemPrototype;
	public Tower iceTreePrototype;
	public Tower iceBigTreePrototype;
	public Tower thornSeedPrototype;
	public Tower thornStemPrototype;
	public Tower thornTreePrototype;
	public Tower thornBigTreePrototype;
	public Tower melonSeedPrototype;
	public Tower melonStemPrototype;
	public Tower melonTreePrototype;
	public Tower melonBigTreePrototype;
	public Tower sporeSeedPrototype;
	public Tower sporeStemPrototype;
	public Tower sporeTreePrototype;
	public Tower sporeBigTreePrototype;
	public Tower hedgePrototype;

	
	public InspectionWindow inspectionWindow;
	
	// Use this for initialization
	void Start()
	{		
		// Null slots are skipped, and when two prototypes share a towerType the first one listed
		// keeps the key; because the lookup is static, types already added by another factory are
		// kept.
		List<Tower> prototypes = new List<Tower>{basePrototype, seedPrototype, towerPrototype, stemPrototype, fireBigTreePrototype, 
												iceSeedPrototype, iceStemPrototype, iceTreePrototype, iceBigTreePrototype,
												thornSeedPrototype, thornStemPrototype, thornTreePrototype, thornBigTreePrototype,
												melonSeedPrototype, melonStemPrototype, melonTreePrototype, melonBigTreePrototype,
												sporeSeedPrototype, sporeStemPrototype, sporeTreePrototype, sporeBigTreePrototype};
		foreach(Tower prototype in prototypes)
		{
			if(prototype != null && !prototypeByTowerType.ContainsKey(prototype.towerType))
			{
				prototypeByTowerType.Add(prototype.towerType, prototype);
			}
		}
	}
	
	public GameObject CreateBase(HexCell cell)
	{	
		// Each Create method reads its prototype's gameObject directly, so that prototype must be
		// assigned.
		GameObject towerGameObject = (GameObject)Instantiate(basePrototype.gameObject);
		SetValues(towerGameObject, cell);		
		return towerGameObject;
	}
	
	public GameObject CreateSeedTower(HexCell cell)
	{	
		GameObject towerGameObject = (GameObject)Instantiate(seedPrototype.gameObject);
		SetValues(towerGameObject, cell);		
		return towerGameObject;
	}
	
	public GameObject CreateStemTower(HexCell cell)
	{	
		GameObject towerGameObject = (GameObject)Instantiate(stemPrototype.gameObject);
		SetValues(towerGameObject, cell);		
		return towerGameObject;
	}
	
	public GameObject CreateTower(HexCell cell)
	{
		GameObject towerGameObject = (GameObject)Instantiate(towerPrototype.gameObject);
		SetValues(towerGameObject, cell);
		return towerGameObject;
	}
	
	protected override void SetValues(GameObject towerGameObject, HexCell cell)
	{
		// The base call runs first so the tower is placed and linked to its cell before the window
		// shows it.
		base.SetValues(towerGameObject, cell);
		
		if(inspectionWindow != null && towerGameObject.GetComponent<InspectionItem>() != null)
		{
			inspectionWindow.activeItem = towerGameObject.GetComponent<InspectionItem>();
		}
	}
}
