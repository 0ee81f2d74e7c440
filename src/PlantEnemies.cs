/*
 * Maps each enemy type to the prefab set on this component. On Start it publishes the map twice:
 * as a static table keyed by type, and as Level's active table keyed by each type's integer value.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlantEnemies : MonoBehaviour {
    public Enemy swarmPrefab;
    public Enemy littleBluePrefab;
    public Enemy bigRedPrefab;
    public Enemy shineDogPrefab;
    public Enemy blueZombiePrefab;

    public static Dictionary<EnemyType, Enemy> enemyDictionary;

	// Use this for initialization
	void Start () {
        Dictionary<EnemyType, Enemy> prefabsByType = new Dictionary<EnemyType, Enemy>();
        prefabsByType.Add(EnemyType.Swarm, swarmPrefab);
        prefabsByType.Add(EnemyType.LittleBlue, littleBluePrefab);
        prefabsByType.Add(EnemyType.BigRed, bigRedPrefab);
        prefabsByType.Add(EnemyType.ShineDog, shineDogPrefab);
        prefabsByType.Add(EnemyType.BlueZombie, blueZombiePrefab);
        enemyDictionary = prefabsByType;
        Level.activeEnemyDictionary = new Dictionary<int, Enemy>();
        foreach (KeyValuePair<EnemyType, Enemy> pair in enemyDictionary) {
            // The integer key is the enum's declared position, so BigRed is 2.
            Level.activeEnemyDictionary.Add((int)pair.Key, pair.Value);
        }
	}

    public enum EnemyType {
        Swarm,
        LittleBlue,
        BigRed,
        ShineDog,
        BlueZombie
    }
}
