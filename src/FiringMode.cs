/*
 * Describes one way a tower can fire and applies it by copying its cooldown, area flag, range
 * sphere, spawn point and projectile prefab onto the tower. SetMode raises ModeSet, which
 * TowerModeManager answers by unsetting the previous mode, and then writes its own settings.
 * UnsetMode clears the tower's projectiles and hides the range sphere. SetUpgradePrefabMode
 * carries the choice onto inactive upgrade prototypes.
 */
using UnityEngine;
using System.Collections.Generic;

public class FiringMode : MonoBehaviour {

	public FiringModeEvent ModeSet;
	public enum FiringType { ConeOfEffect, ExpandingSphere, TrackingProjectile };
	public FiringType firingType;
	
	public Texture2D icon;
	
	public Tower tower;
	public ConeOfEffect coneOfEffectPrefab;
	public ExpandingSphereProjectile aoeProjectile;
	public TrackingProjectile projectile;

	public RangeSphere rangeSphere;
	public float coolDown;
	public Transform projectileSpawnPoint;
	public bool isAOE;
	public bool isSet;
	
	public ProjectileBase Projectile {
		get {
			switch(firingType) {
			case FiringType.ConeOfEffect:
				return coneOfEffectPrefab;
			case FiringType.ExpandingSphere:
				return aoeProjectile;
			case FiringType.TrackingProjectile:
				return projectile;
			default:
				return null;
			}
		}
	}
	
	public delegate void FiringModeEvent(FiringMode mode, System.EventArgs e);

	public virtual void SetMode () {
		// ModeSet must go first. Its listener unsets the old mode, which nulls the tower's
		// projectile fields, so raising it after the assignments below would wipe them.
		if(ModeSet != null) {
			ModeSet(this, null);
		}
		if(projectileSpawnPoint != null) {
			tower.projectileSpawnPoint = projectileSpawnPoint;
		}
		if(rangeSphere != null) {
			rangeSphere.gameObject.active = true;
			tower.rangeSphere = rangeSphere;
		}
		tower.coolDown = coolDown;
		tower.isAOE = isAOE;
		
		if(coneOfEffectPrefab != null) {
			tower.coneOfEffectPrefab = coneOfEffectPrefab;
            tower.SetupPersistantProjectiles();
		}
		if(projectile != null) {
			tower.projectile = projectile;
		}
		if(aoeProjectile != null) {
			tower.aoeProjectile = aoeProjectile;
		}
		// Gives the tower an empty enemy list each time a mode is set.
		tower.trackedEnemies = new List<Enemy>();
		
		isSet = true;
		SetUpgradePrefabMode();
	}

	public void SetUpgradePrefabMode () {
		TowerUpgradeLink upgradeLink = tower.GetComponent<TowerUpgradeLink>();
		if(upgradeLink != null) {
			foreach (Tower upgradePrototype in upgradeLink.upgradePrototypes) {
				if(!upgradePrototype.gameObject.active) {
					TowerModeManager upgradePrototypeManager = upgradePrototype.GetComponent<TowerModeManager>();
					if(upgradePrototypeManager != null) {
						foreach(FiringMode mode in upgradePrototypeManager.firingModes) {
							// Modes are matched across prototypes by icon reference. If several
							// modes share the icon, the last one in the list wins.
							if(mode.icon == icon) {
								upgradePrototypeManager.startingModeIndex = upgradePrototypeManager.firingModes.IndexOf(mode);
								upgradePrototypeManager.currentMode = mode;
							}
						}
					}				
				}
			}
		}
	}

	public virtual void UnsetMode () {
		// Cooldown, isAOE and the spawn point are left as they are; the next SetMode overwrites
		// them.
		tower.coneOfEffectPrefab = null;
		tower.aoeProjectile = null;
		tower.projectile = null;
        tower.RemovePersistantProjectiles();
		if(rangeSphere != null) {
			rangeSphere.gameObject.active = false;
		}
		isSet = false;
	}
}
