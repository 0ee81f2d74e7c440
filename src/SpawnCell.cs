/*
 * Spawns enemies from prototypes at this cell's position, points their path follower from this
 * cell to baseCell, and raises spawn events for listeners.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnCell : HexCell {

	public static List<SpawnCell> activeSpawnCells = new List<SpawnCell>();
	public delegate void SpawnEvent(Enemy enemyType, System.EventArgs e);
	public static SpawnEvent EnemySpawnAnywhere;
	public static SpawnEvent SpecificEnemySpawnAnywhere;
	public SpawnEvent EnemySpawn;
	public SpawnEvent SpecificEnemySpawn;

	public HexCell baseCell;
	
	// Use this for initialization
	void Start () {

	}
	
   public Enemy Spawn(Enemy enemyPrototype){
	   GameObject enemy = GameObject.Instantiate(enemyPrototype.gameObject) as GameObject;
	   enemy.transform.localPosition = this.gameObject.transform.position;

	   if(enemy.GetComponent<PathFollower>() != null){
	   		enemy.GetComponent<PathFollower>().startCell = this;
	   		enemy.GetComponent<PathFollower>().destination = baseCell;
	   }

	   // The static events fire for spawns at any cell and the instance events for this cell only.
	   // The plain events receive the prototype, while the Specific ones receive the new instance.
	   if(EnemySpawnAnywhere != null) EnemySpawnAnywhere(enemyPrototype, null);
	   if(SpecificEnemySpawnAnywhere != null) SpecificEnemySpawnAnywhere(enemy.GetComponent<Enemy>(), null);
	   if(EnemySpawn != null) EnemySpawn(enemyPrototype, null);
	   if(SpecificEnemySpawn != null) SpecificEnemySpawn(enemy.GetComponent<Enemy>(), null);

	   return enemy.GetComponent<Enemy>();
   }
}
