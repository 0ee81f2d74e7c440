/*
 * Spawns copies of one enemy prototype at one cell, one per timing entry, with each entry counted
 * in seconds after StartWave. Each spawned enemy has its HP and resource drop scaled. Once the
 * deaths of its own spawns reach the timing count, the wave raises WaveComplete and removes this
 * component.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("HexTower/Levels/Wave")]
public class Wave : MonoBehaviour {

	public WaveEvent WaveComplete;

	public WaveEvent WaveStart;

	public SpawnCell cell;

	public Enemy enemyPrototype;

	public List<float> timing= new List<float>();

	private bool inProgress;

	public bool hasEnemiesRemaining= true;

	private int spawnCount;

	private int deathCount;

	public float HPBonus= 1;

	public float resourceBonus= 1;

	private int EnemiesInWave {
		get { return timing.Count; }
	}

	private float elapsed;

	/// <summary>
	/// When no prototype was assigned, falls back to the EnemyWaveLink on the same object and
	/// caches the result.
	/// </summary>
	public virtual Enemy EnemyPrototype {
		get { 
			 if(enemyPrototype == null) {
				enemyPrototype= GetComponent<EnemyWaveLink>().EnemyPrototype();
			}

			return enemyPrototype;
		}
	}

	public virtual List<SpawnCell> Cells {
		get {
			List<SpawnCell> cells= new List<SpawnCell>();

			cells.Add(cell);

			return cells;
		}
		set {
			cell= value[0];
		}
	}

	public virtual void StartWave() {
		if(enemyPrototype == null) {
			enemyPrototype= GetComponent<EnemyWaveLink>().EnemyPrototype();
		}
		inProgress= true;
		elapsed= 0;
		spawnCount= 0;
		
		if(WaveStart != null) {
			WaveStart(this, null);
		}
	}
	
	// Event hanlder for enemy death
	private void EnemyDeathHandler(Enemy enemy, System.EventArgs e) {
		deathCount++;
	}

	// Update is called once per frame
	public virtual void Update () {
		if(inProgress) {
			elapsed+= Time.deltaTime;

			if(spawnCount < timing.Count) {
				// At most one enemy spawns per frame, in list order, so the timing list should
				// ascend. With [0, 1.5], the second enemy spawns once 1.5 s have elapsed.
				if(elapsed > timing[spawnCount]) {
					Enemy enemy= cell.Spawn(enemyPrototype);

					// Add handler to register as complete when the enemy dies
					enemy.Died += EnemyDeathHandler;

					enemy.startingHP*= HPBonus;
					enemy.HP*= HPBonus;
					
					EnemyResourceContents resources= enemy.GetComponent<EnemyResourceContents>();
					if(resources != null) {
						resources.quantity*= resourceBonus;
					}

					spawnCount++;
				}
			}
			else {
				spawnCount= 0;
				inProgress= false;
			}
		}

		// This check runs whether or not the wave is spawning, so an empty timing list completes
		// on the first Update.
		if(deathCount >= EnemiesInWave) {
			if(WaveComplete != null) {
				WaveComplete(this, null);
			}

			Destroy(this);
		}
	}
}
