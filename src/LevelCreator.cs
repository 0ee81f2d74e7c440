/*
 * Builds a level's wave schedule by appending each listed wave to level.waves as it starts, with
 * its start time in seconds after the first recorded start.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LevelCreator : MonoBehaviour {
	
	public List<Wave> waveTypes;

	public Level level;

	private DateTime startTime;

	// Use this for initialization
	void Start () {
		foreach(Wave wave in waveTypes) {
			wave.WaveStart+= WaveStartHandler;
		}
	}

	private void WaveStartHandler(Wave wave, EventArgs e) {
		// The first start resets timing to [0]. A wave starting 12.5 s later is stored as 12.5.
		if(level.timing == null || level.timing.Count == 0) {
			startTime= System.DateTime.Now;
			level.timing= new List<float>();
			level.timing.Add(0);
			level.waves.Add(wave);
		}
		else {
			TimeSpan diff= System.DateTime.Now.Subtract(startTime);
			float timeInterval= (float)diff.TotalSeconds;
			level.timing.Add(timeInterval);
			level.waves.Add(wave);
		}
	}
}
