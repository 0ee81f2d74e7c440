/*
 * Resolves this wave's enemy prefab from the static SarnathEnemies map, which must already be
 * built.
 */
using UnityEngine;

public class SarnathEnemyWaveLink : EnemyWaveLink {
	
	public SarnathEnemies.EnemyType enemyType;
	
	public void Start() {
		base.Start();
	}
	
	public override Enemy EnemyPrototype() {
		return SarnathEnemies.enemyDictionary[enemyType];
	}
	
}
