using UnityEngine;

//Responsible for holding enemy difficulty info that persists across waves
//such as how likely the enemy is to spawn.
public class EnemyDifficultyMetadata : MonoBehaviour {
	
	public float startingSpawnChance = 0;
	public bool isBoss;
	/// <summary>
	/// Spawn chance added per wave on top of startingSpawnChance.
	/// </summary>
	public float spawnChanceIncreasePerWave = .15f;
	public float defaultSpacing = .35f;
	public float spacingMaxDeviation = .05f;
	public float defaultNumberPerWave = 15;
	public float defaultDifficultyRating = 1;
}
