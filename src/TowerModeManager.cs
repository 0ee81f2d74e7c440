/*
 * Owns a tower's list of firing modes. Start links each mode to the tower, subscribes to its
 * ModeSet, unsets it and then sets the starting mode. After that, every change passes through
 * HandleModeSet, which unsets the old mode. ToggleMode cycles to the next mode and raises the
 * static ModeSwitch for any manager.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Towers/TowerModeManager")]
public class TowerModeManager : MonoBehaviour {

    public static TowerModeManagerEvent ModeSwitch;
	
	public Tower tower;
	public List<FiringMode> firingModes = new List<FiringMode>();
	
	public int startingModeIndex;
	
	public FiringMode currentMode;
	
	public FiringMode CurrentMode {
		get {
            return currentMode;
		}
	}

    public delegate void TowerModeManagerEvent(TowerModeManager manager, System.EventArgs e);
	// Use this for initialization
	void Start () {
		if(tower == null) {
			if(GetComponent<Tower>() != null) {
				tower = GetComponent<Tower>();
			} else {
				throw new System.Exception("TowerModeManager must be added to or assigned a gameObject with a tower");
			}
		}
		foreach (FiringMode mode in firingModes) {
			mode.tower = tower;
			mode.ModeSet += new FiringMode.FiringModeEvent(HandleModeSet);
			mode.UnsetMode();
		}
		// A negative startingModeIndex passes this check and throws when the list is indexed.
		if(startingModeIndex < firingModes.Count) {
			firingModes[startingModeIndex].SetMode();
			currentMode = firingModes[startingModeIndex];
		}
	}

	public void ToggleMode () {
		int newModeIndex = firingModes.IndexOf(currentMode);
		
		// Cycles forward and wraps, so with three modes index 2 goes to 0. A currentMode missing
		// from the list gives -1 and therefore index 0.
		if(newModeIndex < firingModes.Count-1) {
			newModeIndex ++;
		} else {
			newModeIndex = 0;
		}
		
		startingModeIndex = newModeIndex;
		// On an inactive object, such as an upgrade prototype, the mode is only recorded and
		// passed on, and the tower is left untouched.
		if(gameObject.active) {
			this.firingModes[newModeIndex].SetMode();
		} else {
			currentMode = firingModes[newModeIndex];
			firingModes[newModeIndex].SetUpgradePrefabMode();
		}
		
        if (ModeSwitch != null) {
            ModeSwitch(this, null);
        }
	}

	private void HandleModeSet (FiringMode mode, System.EventArgs e) {
		if(currentMode != null) {
			currentMode.UnsetMode();
		}
		currentMode = mode;
	}
}
