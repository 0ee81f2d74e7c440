/*
 * A level is unlocked when it is marked as a starting level or when any neighbor has a saved
 * PlayerPrefs key.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LinkedLevelMetadata : LevelMetadata {

	public bool isStartingLevel;

	public List<LinkedLevelMetadata> neighbors;

	public bool Unlocked {
		get { return isStartingLevel || NeighborComplete; }
	}

	private bool NeighborComplete {
		get {
			bool complete= false;

			if(neighbors != null) {
				foreach(LinkedLevelMetadata metadata in neighbors) {
						for(int i = 0; i < 4; i++) {
							// Each key is a digit from 0 to 3 before the neighbor's name, so
							// neighbor "Forest" is checked as "0Forest" through "3Forest".
							String key= i.ToString() + metadata.levelName;
							
							if(PlayerPrefs.HasKey(key)) {
								complete= true;
							}
						}
				}
			}

			return complete;
		}
	}
}
