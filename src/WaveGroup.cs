/*
 * Runs several waves as one. StartWave starts each child, and the group raises its own
 * WaveComplete and removes itself once every child has reported completion.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveGroup : Wave {
	
	public List<Wave> waves;
	
	private List<Wave> incompleteWaveList= new List<Wave>();
	
	// Use this for initialization
	void Start () {
		// Children are tracked only from Start, so the list must be filled before then. An empty
		// list completes on the first Update.
		foreach(Wave wave in waves) {
			incompleteWaveList.Add(wave);
			wave.WaveComplete+= HandleSubwaveComplete;
		}
	}
	
	private void HandleSubwaveComplete(Wave wave, System.EventArgs e) {
		incompleteWaveList.Remove(wave);
	}

	public override void StartWave() {
		foreach(Wave wave in waves) {
			wave.StartWave();
		}
	}

	public override Enemy EnemyPrototype {
		get {
			return waves[0].EnemyPrototype;
		}
	}

	public override List<SpawnCell> Cells {
		get {
			List<SpawnCell> cells= new List<SpawnCell>();

			foreach(Wave wave in waves) {
				foreach(SpawnCell spawnCell in wave.Cells) {
					cells.Add(spawnCell);
				}
			}

			return cells;
		}
		set {
			foreach(Wave wave in waves) {
				wave.Cells= value;
			}
		}
	}


	// Update is called once per frame
	public override void Update () {

		// Overrides Wave.Update without calling it, so the group never spawns enemies itself.
		if(incompleteWaveList.Count == 0) {
			if(WaveComplete != null) {
				WaveComplete(this, null);
			}
			
			Destroy(this);
		}
	}
}
