/*
 * Builds a wave's timing by listening to spawns on the wave's cell. Each spawn of the wave's
 * prototype appends the seconds since the first such spawn, and that first spawn is stored as 0.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WaveCreator : MonoBehaviour {
	
	public Wave wave;
	
	private DateTime startTime;
	
	// Use this for initialization
	void Start () {
		wave.cell.EnemySpawn+= EnemySpawnHandler;
	}

	private void EnemySpawnHandler(Enemy enemyPrototype, System.EventArgs e) {
		if(enemyPrototype == wave.enemyPrototype) {
			if(wave.timing == null || wave.timing.Count == 0) {
				startTime= System.DateTime.Now;
				wave.timing= new List<float>();
				wave.timing.Add(0);
			}
			else {
				TimeSpan diff= System.DateTime.Now.Subtract(startTime);
				float timeInterval= (float)diff.TotalSeconds;
				wave.timing.Add(timeInterval);
			}
		}
	}
}
