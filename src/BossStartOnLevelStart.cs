/*
 * Spawns the boss prefab when the level starts and keeps a reference to its Enemy. It also adds an
 * alternate win condition that reads that enemy's isDead flag. OnDisable removes only the win
 * condition handler.
 */
using UnityEngine;

public class BossStartOnLevelStart : MonoBehaviour {

	public GameObject bossGroup;
	public Level level;
	
	//Only a single boss
	private Enemy boss;
	
	// Use this for initialization
	void Start () {
		level.LevelStart += InstantiateBoss;
		LevelStatusHandler.AlternateWinCondition += BossDead;
	}
	
	private void InstantiateBoss (Level level, System.EventArgs e) {
		this.boss = ((GameObject)GameObject.Instantiate(bossGroup)).GetComponent<Enemy>();
	}
	
	private bool BossDead () {
		return boss.isDead;
	}
	
	void OnDisable () {
		LevelStatusHandler.AlternateWinCondition -= BossDead;
	}
}
