/*
 * Holds a level's display data. Load raises LoadAction with itself and null event arguments, and
 * does nothing when there is no subscriber.
 */
using UnityEngine;
using System;

public class LevelMetadata : MonoBehaviour {
	
	public LevelMetadataAction LoadAction;

	public Texture2D icon;

	public String levelName;

	public String userFacingLevelName;
	
	public String levelDescription;

	public String levelDifficultyDescription;
	
	public delegate void LevelMetadataAction(LevelMetadata metadata, System.EventArgs e);
	
	public void Load() {
		if(LoadAction != null) {
			LoadAction(this, null);
		}
	}
}
