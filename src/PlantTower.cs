/*
 * Turns chosen parts toward the tower's current target around a vertical axis. A child helper
 * object is placed at the target's x and z but at each part's own height, so LookAt yaws the part
 * without tilting it.
 */
using UnityEngine;
using System.Collections.Generic;
public class PlantTower : MonoBehaviour {

	public GrowthStage growthStage;
	
	public FloatingFruit floatingFruitPrototype;
	public Transform floatingFruitSpawnPoint;
	
	public FloatingFruit activeFruit;
	
	private GameObject target;
	public List<Transform> partsThatLookAtEnemy = new List<Transform>();
	// Update is called once per frame
	void Update () {
		// Needs a Tower component on the same object; it is looked up again every frame.
		Tower tower = GetComponent<Tower>();
		
		if (tower.currentTarget != null){
			if (target == null){
				target = new GameObject("tempTarget");
				target.transform.parent = transform;
			}
			foreach (Transform part in partsThatLookAtEnemy){
				target.transform.position = new Vector3(tower.currentTarget.transform.position.x,part.position.y,tower.currentTarget.transform.position.z);
				part.LookAt(target.transform);
			}
		}
	}
}
