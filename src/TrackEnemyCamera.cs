/*
 * Counts the enemies spawned by one cell and locks onto the fifth. Then, every LateUpdate, it
 * turns to face that enemy and pushes its own rigidbody toward it.
 */
using System;
using UnityEngine;

public class TrackEnemyCamera : MonoBehaviour {
	
	public SpawnCell cell;
	public float distance;
	
	float movementFactor = 5f;
	
	Enemy enemy;
	
	int countAtWhichToLookAtEnemy = 5;
	int counter;
	static SpawnCell.SpawnEvent al;
	
	void Start () {
		cell.SpecificEnemySpawn += HandleEnemySpawn;
		cell.SpecificEnemySpawn += delegate(Enemy enemy, EventArgs e) {
			Debug.Log(enemy);
		};
	}
	
	void HandleEnemySpawn (Enemy enemy, EventArgs e) {
		counter++;
		// Only the exact fifth spawn is picked. Later spawns never change the tracked enemy.
		if(counter == countAtWhichToLookAtEnemy) {
			this.enemy = enemy;
		}
	}
	
	void LateUpdate () {
		if(enemy != null) {
			LookAtEnemy(enemy);
		}
	}
	
	void LookAtEnemy(Enemy enemy) {
		
		transform.LookAt(enemy.transform);
		
		// The direction is normalized, so the force always has magnitude 5 whatever the distance.
		rigidbody.AddForce(movementFactor * 
			(enemy.rigidbody.position - rigidbody.position).normalized);
	}
	
}
