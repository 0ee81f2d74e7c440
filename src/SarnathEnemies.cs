/*
 * On Start, maps each enemy type to its inspector prefab and publishes the map as a static field.
 * It also copies the map into Level.activeEnemyDictionary, keyed by each type's integer value.
 * Both are replaced every time Start runs, and empty fields are stored as null entries.
 */
using UnityEngine;
using System.Collections.Generic;


public class SarnathEnemies : MonoBehaviour {
	
	public enum EnemyType {
		Cacaodaemon,
		VampireSquid,
		LittleBoo,
		BigBoo,
		BlackCar,
		Skull,
		NightGaunt,
		FlyingPolyp,
		MegaSkull
	}
	
	public Enemy cacaodaemon, vampireSquid, littleBoo, bigBoo,
		blackCar, skull, nightGaunt, flyingPolyp, megaSkull;
		
	public static Dictionary<EnemyType, Enemy> enemyDictionary;
		
	void Start () {
		Dictionary<EnemyType, Enemy> enemyDict = new Dictionary<EnemyType, Enemy>();
		
		enemyDict.Add(EnemyType.Cacaodaemon, cacaodaemon);
		enemyDict.Add(EnemyType.VampireSquid, vampireSquid);
		enemyDict.Add(EnemyType.LittleBoo, littleBoo);
		enemyDict.Add(EnemyType.BigBoo, bigBoo);
		enemyDict.Add(EnemyType.BlackCar, blackCar);
		enemyDict.Add(EnemyType.Skull, skull);
		enemyDict.Add(EnemyType.NightGaunt, nightGaunt);
		enemyDict.Add(EnemyType.FlyingPolyp, flyingPolyp);
		enemyDict.Add(EnemyType.MegaSkull, megaSkull);

		enemyDictionary = enemyDict;
		
		Level.activeEnemyDictionary = new Dictionary<int, Enemy>();
		
		foreach(KeyValuePair<EnemyType, Enemy> pair in enemyDictionary) {
			// Keys are the enum's order values, so Cacaodaemon is 0 and MegaSkull is 8.
			Level.activeEnemyDictionary.Add ((int) pair.Key, pair.Value);
		}
	}
}
