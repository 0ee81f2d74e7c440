/*
 * Every spawnCooldown seconds, spawns a weaker enemy at spawnPoint that continues from this
 * enemy's current cell toward the same destination. This object must carry an Enemy and a
 * PathFollower.
 */
using UnityEngine;

public class EnemySpawn : MonoBehaviour {

	public Enemy spawnEnemyPrefab;
	public float elapsed;
	public float spawnCooldown = 3.0f;
	
	public Transform spawnPoint;
	public float spawnHPPercent = .01f;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		elapsed += Time.deltaTime;
		if (elapsed > spawnCooldown) {
			// elapsed is zeroed rather than reduced, so any time past the cooldown is dropped.
			elapsed = 0;
			Spawn();
		}
	}
	
	private void Spawn () {
		Enemy enemy = ((GameObject)GameObject.Instantiate(spawnEnemyPrefab.gameObject)).GetComponent<Enemy>();
		// Example: a parent at 200 HP with 0.01 gives a child of 2 HP. Both fields are set so that
		// Enemy.Start's reset keeps this value.
		enemy.startingHP = enemy.HP = this.GetComponent<Enemy>().HP * spawnHPPercent;
		PathFollower mover = enemy.GetComponent<PathFollower>();
		mover.startCell = this.GetComponent<PathFollower>().currentCell;
		mover.destination = this.GetComponent<PathFollower>().destination;
		enemy.transform.position = spawnPoint.position;
	}
}
