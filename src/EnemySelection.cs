/*
 * Logs the HP of a living enemy passed to its click handler.
 */
using UnityEngine;

public class EnemySelection : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	private void EnemyClickHandler (Enemy enemy, System.EventArgs e) {
		if (!enemy.isDead) {
			Debug.Log(enemy.HP);
		}
	}
}
