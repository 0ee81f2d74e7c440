/*
 * Converts between the towers standing on a hex grid and a grid-shaped list of tower type names.
 * SaveState writes one entry per cell, string.Empty where there is no tower, and also stores the
 * list as XML in the state's string. LoadState walks the same rows and columns and creates towers
 * through the shared prototype lookup.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

public class TowerLayoutIO : MonoBehaviour
{
	public void LoadState(TowerLayoutState state, HexGrid grid, bool replaceExisting)
	{
		if(state != null && state.towerTypeByCellIndex != null)
		{
			
			for(int i = 0; i < grid.cells.Count; i++)
			{
				// Rows past the end of the saved list are left alone; each saved row is assumed to
				// have an entry for every cell in the matching grid row.
				if(state.towerTypeByCellIndex.Count > i)
				{
					List<GameObject> cellList = grid.cells[i];
					for(int j = 0; j < cellList.Count; j++)
					{
						if(cellList[j] != null)
						{
							HexCell cell = cellList[j].GetComponent<HexCell>();
							if(state.towerTypeByCellIndex[i][j] != string.Empty )
							{
								if(cell.tower == null)
								{
									// An empty cell indexes the lookup directly, so a type that no
									// factory registered throws KeyNotFoundException here.
									TowerFactoryBase.CreateTowerOfType(
										TowerFactoryBase.prototypeByTowerType[state.towerTypeByCellIndex[i][j]],
										cell,
										transform);
								}
								else if(replaceExisting)
								{							
									// The old tower is deactivated because Destroy waits for the
									// frame to end; if the saved type is not registered, no new
									// tower is made.
									cell.tower.gameObject.active = false;
									GameObject.Destroy(cell.tower.gameObject);
									string type = state.towerTypeByCellIndex[i][j];
									if(TowerFactoryBase.prototypeByTowerType.ContainsKey(type))
									{
										TowerFactoryBase.CreateTowerOfType(
											TowerFactoryBase.prototypeByTowerType[type],
											cell,
											transform);
									}
								}
							}
						}
					}
				}
			}
			
		} 
	}
	
	public void SaveState(ref TowerLayoutState state, HexGrid grid)
	{
		state.towerTypeByCellIndex = new List<List<string>>();
		for(int i = 0; i < grid.cells.Count; i++)
		{
			List<GameObject> cellList = grid.cells[i];
			state.towerTypeByCellIndex.Add(new List<string>(cellList.Count));
						
			for(int j = 0; j < cellList.Count; j++)
			{
				HexCell cell = cellList[j] != null ? cellList[j].GetComponent<HexCell>() : null;
				
				if(cell != null && cell.tower != null )
				{
					state.towerTypeByCellIndex[i].Add(cell.tower.towerType);
				}
				else
				{
					state.towerTypeByCellIndex[i].Add(string.Empty);
				}
			}
		}
		
		XmlSerializer serializer = new XmlSerializer(state.towerTypeByCellIndex.GetType());
		StringWriter stringWriter = new StringWriter();
		serializer.Serialize(stringWriter, state.towerTypeByCellIndex);
		
		state.seriel = stringWriter.ToString();
	}
}
