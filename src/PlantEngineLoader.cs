/*
 * Additively loads the named engine scene at start, flags every active level as engine-ready and
 * activates the listed objects. It then destroys its own game object, so it runs once.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("HexTower/Engine/PlantEngineLoader")]
public class PlantEngineLoader : MonoBehaviour {
	
	public List<GameObject> objectsToActivate;
	
	public string engineLevelName = "PlantGameEngine";
	
	// Use this for initialization
	void Start () {
	    Application.LoadLevelAdditive(engineLevelName);
		foreach (Level level in Level.activeLevels){
			level.engineReady = true;
		}
		foreach (GameObject objectToActivate in objectsToActivate){
			objectToActivate.active = true;
		}
		Destroy(this.gameObject);
	}
}
