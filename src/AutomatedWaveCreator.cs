using UnityEngine;
using System.Linq;
using System;
using System.Collections.Generic;

/// <summary>
/// Builds the level's waves once enemy prototypes are known, then gives the waves and timings to
/// level and raises WavesCreated.
/// </summary>
public class AutomatedWaveCreator : MonoBehaviour {

	private System.Random randomNumberGenerator;

	public int generatorSeed = 1;

	// Configuration variables

	public bool isBossLevel;

	public int desiredBossSpacing = 10;

	private int waveCount;

	private float startingDifficulty = 1f;
	private float changeInDifficultyPerWave;
	private float changeInChangeInDifficultyPerWave;
	private float currentDifficulty;
	private float timeBetweenWaves;
	
	public static event AutomatedWaveCreatorEvent WavesCreated;

	public delegate void AutomatedWaveCreatorEvent();

	public static int EASY_WAVE_COUNT = 12;

	public static int NORMAL_WAVE_COUNT = 18;

	public static int HARD_WAVE_COUNT = 24;

	public static int IMPOSSIBLE_WAVE_COUNT = 30;

	public static int BOSS_WAVE_COUNT = 100;

	public static float EASY_DIFFICULTY_SCALING_START = 0.35f;

	public static float NORMAL_DIFFICULTY_SCALING_START = 0.4f;

	public static float HARD_DIFFICULTY_SCALING_START = 0.75f;

	public static float IMPOSSIBLE_DIFFICULTY_SCALING_START = 1.25f;

	public static float EASY_DIFFICULTY_SCALING_INCREASE = 0.15f;

	public static float NORMAL_DIFFICULTY_SCALING_INCREASE = 0.25f;

	public static float HARD_DIFFICULTY_SCALING_INCREASE = 0.4f;

	public static float IMPOSSIBLE_DIFFICULTY_SCALING_INCREASE = 0.6f;

	public static float EASY_DIFFICULTY_STARTING = 0.15f;

	public static float NORMAL_DIFFICULTY_STARTING = 0.35f;

	public static float HARD_DIFFICULTY_STARTING = 0.5f;

	public static float IMPOSSIBLE_DIFFICULTY_STARTING = 1f;


	public static int EASY_TIME_BETWEEN_WAVES = 45;

	public static int NORMAL_TIME_BETWEEN_WAVES = 45;

	public static int HARD_TIME_BETWEEN_WAVES = 40;

	public static int IMPOSSIBLE_TIME_BETWEEN_WAVES = 35;

	private List<EnemyDifficultyMetadata> availableEnemyPrototypes = new List<EnemyDifficultyMetadata>();
	private List<EnemyDifficultyMetadata> availableBossPrototypes= new List<EnemyDifficultyMetadata>();

	// The chance for each enemy prototype to be spawned
	public Dictionary<EnemyDifficultyMetadata, float> spawnChance= new Dictionary<EnemyDifficultyMetadata, float>();

	public Dictionary<EnemyDifficultyMetadata, float> bossSpawnChance= new Dictionary<EnemyDifficultyMetadata, float>();

	private enum DifficultyModificationFactor {
		EnemyHP,
		NumberOfEnemies,
		WaveTiming,
		Reward
	}

	private int maxSubwaves = 4;
	private int minSubwaves = 1;

	private float maxHPFactor = float.MaxValue;
	private float minHPFactor = .01f;

	private float maxNumberFactor = 3;
	private float minNumberFactor = .25f;

	private float maxResourceFactor = 2f;
	private float minResourceFactor = .5f;

	private float timingAdjustQuantity = 5;
	private float maxAdjustTimingFactor = 2f;
	private float minAdjustingTimingFactor = .5f;

	public Level level;

	private bool generated;
	
	// Tracks which wave is currently being generated
	private int waveInProgress;

	// Tracks the last wave spawn timing of the current wave in progress
	private float lastSubwaveTime;
	
	// Use this for initialization
	void Start () {
		// A fixed seed means the same generatorSeed produces the same waves on every run.
		randomNumberGenerator= new System.Random(generatorSeed);

		// The difficulty setting picks the wave count, starting difficulty, first per-wave step,
		// step growth and time between waves. A setting not listed here keeps the field defaults
		// (startingDifficulty 1, the others 0).
		switch(TowerGameSettings.difficultSetting) {
		case TowerGameSettings.DifficultySettings.Easy:
			waveCount= EASY_WAVE_COUNT;
			changeInChangeInDifficultyPerWave= EASY_DIFFICULTY_SCALING_INCREASE;
			changeInDifficultyPerWave= EASY_DIFFICULTY_SCALING_START;
			startingDifficulty= EASY_DIFFICULTY_STARTING;
			timeBetweenWaves= EASY_TIME_BETWEEN_WAVES;
			break;

		case TowerGameSettings.DifficultySettings.Normal:
			waveCount= NORMAL_WAVE_COUNT;
			changeInChangeInDifficultyPerWave= NORMAL_DIFFICULTY_SCALING_INCREASE;
			changeInDifficultyPerWave= NORMAL_DIFFICULTY_SCALING_START;
			startingDifficulty= NORMAL_DIFFICULTY_STARTING;
			timeBetweenWaves= NORMAL_TIME_BETWEEN_WAVES;
			break;
		
		case TowerGameSettings.DifficultySettings.Hard:
			waveCount= HARD_WAVE_COUNT;
			changeInChangeInDifficultyPerWave= HARD_DIFFICULTY_SCALING_INCREASE;
			changeInDifficultyPerWave= HARD_DIFFICULTY_SCALING_START;
			startingDifficulty= HARD_DIFFICULTY_STARTING;
			timeBetweenWaves= HARD_TIME_BETWEEN_WAVES;
			break;
		
		case TowerGameSettings.DifficultySettings.Impossible:
			waveCount= IMPOSSIBLE_WAVE_COUNT;
			changeInChangeInDifficultyPerWave= IMPOSSIBLE_DIFFICULTY_SCALING_INCREASE;
			changeInDifficultyPerWave= IMPOSSIBLE_DIFFICULTY_SCALING_START;
			startingDifficulty= IMPOSSIBLE_DIFFICULTY_STARTING;
			timeBetweenWaves= IMPOSSIBLE_TIME_BETWEEN_WAVES;
			break;
		}

		// A boss level overrides only the wave count. The scaling values still come from the
		// difficulty setting.
		if(isBossLevel) {
			waveCount= BOSS_WAVE_COUNT;
		}
	}

	// Update is called once per frame
	void Update () {
		// Waits until the enemy dictionary has entries. The generated flag keeps generation to a
		// single run.
		if(!generated && Level.activeEnemyDictionary != null && Level.activeEnemyDictionary.Count > 0) {
			generated= true;

			// Only non-boss enemies that carry EnemyDifficultyMetadata become candidates for
			// standard waves.
			availableEnemyPrototypes= Level.activeEnemyDictionary.Values
				.ToList().
				Where(enemy => enemy.GetComponent<EnemyDifficultyMetadata>() != null && !enemy.GetComponent<EnemyDifficultyMetadata>().isBoss)
				.Select(enemy => enemy.GetComponent<EnemyDifficultyMetadata>()).ToList();

			// Boss enemies with metadata become the candidates for boss waves.
			availableBossPrototypes= Level.activeEnemyDictionary.Values
				.Where(enemy => enemy.GetComponent<EnemyDifficultyMetadata>() != null && enemy.GetComponent<EnemyDifficultyMetadata>().isBoss)
				.Select(enemy => enemy.GetComponent<EnemyDifficultyMetadata>()).ToList();

			Debug.Log(availableBossPrototypes.Count);

			// Each prototype starts at its own startingSpawnChance. Add throws if the same
			// metadata appears twice.
			foreach(EnemyDifficultyMetadata metadata in availableEnemyPrototypes) {
				spawnChance.Add(metadata, metadata.startingSpawnChance);
			}
			foreach(EnemyDifficultyMetadata metadata in availableBossPrototypes) {
				bossSpawnChance.Add(metadata, metadata.startingSpawnChance);
			}

			Generate();

			this.active= false;
		}

	}

	/// <summary>
	/// Difficulty grows by a step, and the step itself grows by a shrinking amount. On Normal, wave
	/// 0 is at 0.35. The difficulty then moves to 0.75 and the step to 0.65, while the growth falls
	/// to ln(1.25)≈0.223. Wave 1 is at 0.75. The difficulty then moves to 1.4 and the step to
	/// ≈0.873.
	/// </summary>
	private void Generate() {

		currentDifficulty= startingDifficulty;

		// List for generated waves
		List<Wave> waveList= new List<Wave>();

		// List for generated timing
		List<float> timingList= new List<float>();

		int sinceLastBoss= 0;

		bool bossesAvaivable= availableBossPrototypes.Count > 0;

		for(int i = 0; i < waveCount; i++) {

			waveInProgress= i;

			sinceLastBoss++;

				// A boss wave replaces a standard wave every desiredBossSpacing waves and on the
				// final wave, but only when boss prototypes exist.
				if(bossesAvaivable && (sinceLastBoss == desiredBossSpacing || i == waveCount - 1)) {
					// Select a boss wave
					SelectBossWave(ref waveList, ref timingList);
					sinceLastBoss= 0;
				}
				else {
					float waveDifficulty= currentDifficulty;

					// Waves 0, 3, 6 and so on are 25% harder. On Normal, wave 0 becomes 0.35 ×
					// 1.25 = 0.4375.
					if(i % 3 == 0) {
						waveDifficulty*= 1.25f;
					}

					// Select normal wave
					SelectStandardWaveGroup(ref waveList, ref timingList, waveDifficulty);
				}
				

			// Update difficulty parameters
			currentDifficulty+= changeInDifficultyPerWave;
			changeInDifficultyPerWave+= changeInChangeInDifficultyPerWave;

			// ln(1+x) < x for x > 0, so the growth of the step shrinks every wave and tends toward
			// zero.
			changeInChangeInDifficultyPerWave= Mathf.Log(1+ changeInChangeInDifficultyPerWave);



			Debug.Log(currentDifficulty);
		}

		level.waves= waveList;
		level.timing= timingList;

		if(WavesCreated != null) {
			WavesCreated();
		}
	}

	/// <summary>
	/// One group per wave holds one subgroup per active spawn cell. Each subgroup holds 1 to 3
	/// standard waves, because Next(3) returns 0..2.
	/// </summary>
	private void SelectStandardWaveGroup(ref List<Wave> waveList, ref List<float> timingList, float currentDifficulty) {

		GameObject waveGroupObject= new GameObject("WaveGroup:" + waveList.Count);

		//Wave group is parented by the automated wave creator
		waveGroupObject.transform.parent= this.transform;

		WaveGroup waveGroup= waveGroupObject.AddComponent<WaveGroup>();

		List<Wave> subWaveList= new List<Wave>();

		foreach(SpawnCell cell in SpawnCell.activeSpawnCells) {

			// Randomly determine the number of subwaves that will spawn from this cell
			int numberOfSubwaves= minSubwaves + randomNumberGenerator.Next(maxSubwaves - minSubwaves);

			// The cell's share of difficulty is split evenly across its subwaves. For example, 0.9
			// over 3 subwaves gives 0.3 each.
			float subwaveDifficulty= currentDifficulty / Mathf.Max(1, numberOfSubwaves);

			// Reset per cell so each cell's subwaves chain from time 0. CreateStandardWave moves
			// lastSubwaveTime to the last spawn, so the next subwave starts after it.
			lastSubwaveTime= 0f;

			string waveObjectName= "WaveGroup:" + waveList.Count + ":" + SpawnCell.activeSpawnCells.IndexOf(cell);

			GameObject subWaveGroupObject= new GameObject(waveObjectName);

			WaveGroup subWaveGroup= subWaveGroupObject.AddComponent<WaveGroup>();

			List<Wave> subSubWaveList= new List<Wave>();

			for(int i = 0; i < numberOfSubwaves; i++) {

				// Spawn the subsubwave of a base difficulty on the default base cell
				SelectStandardWave(ref subSubWaveList, subwaveDifficulty, lastSubwaveTime);
			}

			// Standard waves are built without a cell, so the cell is assigned to all of them
			// afterwards.
			foreach(Wave wave in subSubWaveList) {
				wave.cell= cell;
			}

			subWaveGroup.waves= subSubWaveList;

			subWaveList.Add(subWaveGroup);

		}

		waveGroup.waves= subWaveList;

		// Add the custom wave to the list of custom modified waves to be returned by the level
		waveList.Add(waveGroup);

		// Add the standard time to the time list
		timingList.Add(timingList.Count * timeBetweenWaves);

	}

	// Select wave attributes that don't corispond directly to enemy strength
	// Make it so that it the same wave either grows in size or gets stronger
	// Wave HP bonus, number and range
	private void SelectStandardWave(ref List<Wave> waveList, float difficulty, float timingOffset) {

		// Picks the prototype with the highest accumulated chance. Every chance grows by a random
		// fraction of its per-wave increase, and the chosen one drops to 0, so the choices rotate.
		// With no prototypes, indexing [0] throws.
		float denominator = 0;

		Dictionary<EnemyDifficultyMetadata, float> specialModChances= new Dictionary<EnemyDifficultyMetadata, float>();		
		foreach(EnemyDifficultyMetadata mod in availableEnemyPrototypes) {
			
			// Accumulate the denominator
			denominator+= spawnChance[mod];
			
			specialModChances.Add(mod, spawnChance[mod]);
			
			// Update the spawn chance of the mod after adding it for the current mod for the next round
			spawnChance[mod]+= mod.spawnChanceIncreasePerWave * (float)randomNumberGenerator.NextDouble();
		}

		specialModChances.OrderBy(keyvaluepair => keyvaluepair.Key);

		// The comparison is strict, so on a tie the prototype that comes first in enumeration
		// order is kept.
		EnemyDifficultyMetadata selectedPrototype= specialModChances.Keys.ToList()[0];

		foreach(KeyValuePair<EnemyDifficultyMetadata, float> keyValuePair in specialModChances) {
			if(keyValuePair.Value > specialModChances[selectedPrototype]) {
				selectedPrototype= keyValuePair.Key;
			}
		}

		spawnChance[selectedPrototype]= 0;

		waveList.Add(CreateStandardWave(selectedPrototype, difficulty, timingOffset));
	}

	// Modifies the HP, number, timing and resource drops of a wave that was templated from an enemy
	private Wave CreateStandardWave(EnemyDifficultyMetadata data, float waveDifficulty, float timingOffset) {
		
		// Create wave game object
		GameObject standardWaveObject= new GameObject("wave: " + waveInProgress);

		// Determine wave parameters
		float defaultDifficulty= data.defaultDifficultyRating;

		float HPModFactor= 1;
		float numberModFactor= 1;
		float resourceModFactor= 1;
		float timingModFactor= 1;

		int continuityCheck= 0;

		// Each pass pushes one factor toward the target, capped at that factor's min or max. A
		// pass that can absorb the whole remainder sets defaultDifficulty to waveDifficulty
		// exactly, which is what ends the loop. Example: with default 1 and target 1.5, Number
		// gives 0.5 < 3 − 1, so numberModFactor becomes 1.5 and the loop stops.
		while(defaultDifficulty != waveDifficulty) {
			// Randomly select a modifier to adust the difficuty of the wave
			DifficultyModificationFactor modifier= (DifficultyModificationFactor)randomNumberGenerator.Next(4);

			if(++continuityCheck > 10) {
				modifier= DifficultyModificationFactor.EnemyHP;
			}

			if(defaultDifficulty < waveDifficulty) {

				// The remaining change in difficulty
				float wavediffRemaining= waveDifficulty - defaultDifficulty;

				switch(modifier) {
				case DifficultyModificationFactor.EnemyHP:

					// If the change in HP required exceeds the remaining change in modifier value
					if(wavediffRemaining < maxHPFactor - HPModFactor) {
						// maxHPFactor is float.MaxValue, so an upward HP pass always absorbs the
						// whole remainder.
						HPModFactor+= wavediffRemaining;

						// Set the wave diff remaining to be 0
						defaultDifficulty= waveDifficulty;
					}
					else {
						defaultDifficulty+= maxHPFactor - HPModFactor;
						HPModFactor= maxHPFactor;
					}
					break;
				
				case DifficultyModificationFactor.NumberOfEnemies:
					if(wavediffRemaining < maxNumberFactor - numberModFactor) {
						numberModFactor+= wavediffRemaining;

						// Set the wave diff remaining to be 0
						defaultDifficulty= waveDifficulty;
					}
					else {
						defaultDifficulty+= maxNumberFactor - numberModFactor;
						numberModFactor= maxNumberFactor;
					}
					break;

				case DifficultyModificationFactor.Reward:
					if(wavediffRemaining < maxResourceFactor - resourceModFactor) {
						resourceModFactor+= wavediffRemaining;

						// Set the wave diff remaining to be 0
						defaultDifficulty= waveDifficulty;
					}
					else {
						defaultDifficulty+= maxResourceFactor - resourceModFactor;
						resourceModFactor= maxResourceFactor;
					}
					break;

				case DifficultyModificationFactor.WaveTiming:

					// Don't use the timing modification when the wave is the first of the level
					if(waveInProgress != 0) {

						if(wavediffRemaining < maxAdjustTimingFactor - timingModFactor) {
							timingModFactor+= wavediffRemaining;

							// Set the wave diff remaining to be 0
							defaultDifficulty= waveDifficulty;
						}
						else {
							defaultDifficulty+= maxAdjustTimingFactor - timingModFactor;
							timingModFactor= maxAdjustTimingFactor;
						}
					}
					break;
				}
				
			}
			else {

				// The remaining change in difficulty
				float wavediffRemaining= defaultDifficulty - waveDifficulty;

				switch(modifier) {
				case DifficultyModificationFactor.EnemyHP:

					// If the change in HP required exceeds the remaining change in modifier value
					if(wavediffRemaining < HPModFactor - minHPFactor) {
						// HP can drop no lower than 0.01.
						HPModFactor-= wavediffRemaining;

						// Set the wave diff remaining to be 0
						defaultDifficulty= waveDifficulty;
					}
					else {
						// Past ten passes only HP is tried, so at its floor the wave is as easy as
						// it can be made and the remainder is dropped.
						defaultDifficulty= continuityCheck > 10 ? waveDifficulty : defaultDifficulty - (HPModFactor - minHPFactor);
						HPModFactor= minHPFactor;
					}
					break;
				
				case DifficultyModificationFactor.NumberOfEnemies:
					if(wavediffRemaining < numberModFactor - minNumberFactor) {
						numberModFactor-= wavediffRemaining;

						// Set the wave diff remaining to be 0
						defaultDifficulty= waveDifficulty;
					}
					else {
						defaultDifficulty-= numberModFactor - minNumberFactor;
						numberModFactor= minNumberFactor;
					}
					break;

				case DifficultyModificationFactor.Reward:
					if(wavediffRemaining < resourceModFactor - minResourceFactor) {
						resourceModFactor-= wavediffRemaining;
						
						// Set the wave diff remaining to be 0
						defaultDifficulty= waveDifficulty;
					}
					else {
						defaultDifficulty-= resourceModFactor - minResourceFactor;
						resourceModFactor= minResourceFactor;
					}
					break;

				case DifficultyModificationFactor.WaveTiming:
					if(waveInProgress != 0) {
						
						if(wavediffRemaining < timingModFactor - minAdjustingTimingFactor) {
							timingModFactor-= wavediffRemaining;
							
							// Set the wave diff remaining to be 0
							defaultDifficulty= waveDifficulty;
						}
						else {
							defaultDifficulty-= timingModFactor - minAdjustingTimingFactor;
							timingModFactor= minAdjustingTimingFactor;
						}
					}
					break;
				}
			}
		}

		// Create standard wave
		Wave standardWave= standardWaveObject.AddComponent<Wave>();
		
		// Set HP bonus of wave
		standardWave.enemyPrototype= data.GetComponent<Enemy>();
		standardWave.HPBonus= HPModFactor;
		
		// Set resource drop bonus of wave
		
		// Scales the resource modifier according to both the change in HP and the difference between the current resource modifier and the compenstion up to the minimum resource modifier
		float totalModifier= HPModFactor / Mathf.Max(minResourceFactor, resourceModFactor) + 1;

		standardWave.resourceBonus= Mathf.Log(totalModifier, 1.7f);

		// Set spawn timing of wave
		standardWave.timing= new List<float>();

		// Start spawning the wave after the 
		float spawnTime= timingOffset;
		
		// Enemy count is ceil(defaultNumberPerWave × numberModFactor), for example 4 × 1.5 = 6.
		// Gaps between spawns fall in [defaultSpacing, defaultSpacing + spacingMaxDeviation).
		for(int q = 0; q < Mathf.Ceil(data.defaultNumberPerWave * numberModFactor); q++) {
			
			standardWave.timing.Add(spawnTime);
			
			// Calculate what the average spacing should be given the max timing modification factor
			// Designers should then set the average spacing closer to the lower limit
			spawnTime+= data.defaultSpacing + (float)randomNumberGenerator.NextDouble() * data.spacingMaxDeviation;
		}
		
		// Set the spawn offset to be the last spawn timing
		lastSubwaveTime= spawnTime;
		
		standardWaveObject.transform.parent= this.transform;

		// Return the standard wave with associated modification factors
		return standardWave;
	}

	/// <summary>
	/// A boss wave is shaped like a standard group: one subgroup per active spawn cell, each holding
	/// one wave of a single boss. The boss is picked by accumulated chance, as in SelectStandardWave.
	/// </summary>
	private void SelectBossWave(ref List<Wave> waveList, ref List<float> timingList) {
		EnemyDifficultyMetadata selectedBoss= availableBossPrototypes[0];
		foreach(EnemyDifficultyMetadata boss in availableBossPrototypes) {
			if(bossSpawnChance[boss] > bossSpawnChance[selectedBoss]) {
				selectedBoss= boss;
			}
			bossSpawnChance[boss]+= boss.spawnChanceIncreasePerWave * (float)randomNumberGenerator.NextDouble();
		}
		bossSpawnChance[selectedBoss]= 0;

		GameObject waveGroupObject= new GameObject("BossWaveGroup:" + waveList.Count);
		waveGroupObject.transform.parent= this.transform;
		WaveGroup waveGroup= waveGroupObject.AddComponent<WaveGroup>();
		waveGroup.waves= new List<Wave>();

		foreach(SpawnCell cell in SpawnCell.activeSpawnCells) {
			GameObject bossWaveObject= new GameObject("boss wave: " + waveInProgress);
			bossWaveObject.transform.parent= this.transform;
			Wave bossWave= bossWaveObject.AddComponent<Wave>();
			bossWave.enemyPrototype= selectedBoss.GetComponent<Enemy>();
			bossWave.cell= cell;
			bossWave.timing= new List<float> { 0 };

			WaveGroup subWaveGroup= new GameObject("BossWaveGroup:" + waveList.Count + ":" + SpawnCell.activeSpawnCells.IndexOf(cell)).AddComponent<WaveGroup>();
			subWaveGroup.waves= new List<Wave> { bossWave };
			waveGroup.waves.Add(subWaveGroup);
		}

		waveList.Add(waveGroup);
		timingList.Add(timingList.Count * timeBetweenWaves);
	}
}
