/*
 * Adds a debug menu with two entries: one saves the level's tower layout through its layout IO for
 * the level's grid, and the other loads it back.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("HexTower/DebugMenu")]
public class DebugMenu : BaseMenu {

	public Level level;
	
	protected override Dictionary<string, MenuAction> DefineMenu () {
		return new Dictionary<string, MenuAction>() {
			{"Save Layout", new MenuAction(() => level.layoutIO.SaveState(ref level.towerLayout, level.grid))},
			{"Load Layout", new MenuAction(() => level.layoutIO.LoadState(level.towerLayout, level.grid, true))}
		};
	}
}
