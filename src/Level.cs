using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Runs the level's waves either by the clock against timing, or one after another as each wave
/// completes.
/// </summary>
[AddComponentMenu("HexTower/Levels/Level")]
public class Level : MonoBehaviour {
	
	public static Dictionary<int, Enemy> activeEnemyDictionary;

	public LevelStatusEvent LevelStart;

	public static LevelStatusEvent WaveComplete;

	public LevelStatusEvent AllWavesComplete;

	public List<Wave> waves; // List of serially ascending waves in the level

	public List<float> timing; // List serially ascending timings (when, in seconds, they are to start) for the waves of the level
	
	private int waveCount;

	private bool inProgress;

	private DateTime startTime;

	public HexGrid grid;

	public Vector2 baseIndex;

	public bool isStarted;

	public bool isUsingAutomatedWaveGeneration;

	private bool wavesGenerated;

	private bool isInitialized;
	
	private bool baseReady;

	public bool createsBase= true;

	public bool engineReady= true;
	
	public TowerLayoutIO layoutIO;

	public TowerLayoutState towerLayout;
	
	private Dictionary<Wave, bool> waveComplete= new Dictionary<Wave, bool>();

	public bool showRoads= true;

	// Use this for initialization
	void Start () {
		RoadBuilder.showRoads= showRoads;

		// With automated generation, initialisation waits for the static WavesCreated event.
		// Otherwise waves count as ready at once.
		if(isUsingAutomatedWaveGeneration) {
			AutomatedWaveCreator.WavesCreated += WavesCreatedHandler;
		}
		else {
			wavesGenerated= true;
		}
	}

	private void WavesCreatedHandler() {
		wavesGenerated = true;
	}

	void Init() {

		isInitialized = true;
	}
	
	public static List<Level> activeLevels= new List<Level>();

	// Update is called once per frame
	void Update () {
		if(!isInitialized && wavesGenerated) {
			Init();
		}

		// The base needs an initialised level, a ready engine and a registered prototype. The
		// check repeats every frame until the grid cell exists.
		if(isInitialized && !baseReady && engineReady && baseType != null && TowerFactoryBase.prototypeByTowerType.ContainsKey(baseType)) {

			CreateBase();
		}
		
		// Handle the incrimentation of waves when the subsequent wave should not wait for the completion of the first
		if(!waitForWaveCompletion && inProgress) {
			
			elapsedTime+= Time.deltaTime;
			
			// waveCount indexes the next wave to start. Once every timing has passed, the clock
			// stops and waveCount stays at the last wave.
			if(waveCount < timing.Count) {
				if(elapsedTime > timing[waveCount]) {
					StartNextWave();
				}
			}
			else {
				inProgress= false;
			}
		}
	}

	private float elapsedTime;

	public float ElapsedTime {
		get { return elapsedTime; }
	}

	public float NextTimingInQue {
		get {
			return timing[waveCount];
		}
	}

	public int WaveCount {
		get { 
			return waveCount;
		}
	}

	public Wave CurrentWaveInQue {
		get {
			if(waveCount > 0) {
				return waves[waveCount - 1];
			}

			return NextWaveInQue;
		}
	}

	public float CurrentTimingInQue {
		get {
			return timing[waveCount - 1];
		}
	}
	
	public Wave NextWaveInQue {
		get {
			return waves[waveCount];
		}
	}

	public bool IsPreviousWaveComplete {
		get {

			// Relies on waveComplete having been filled by StartLevel.
			return waveCount == 0 || waveComplete[waves[(waveCount - 1)]];
		}
	}

	private Wave nextWave;

	/// <summary>
	/// Moves the clock to the next wave's timing so the next Update starts that wave.
	/// </summary>
	public void HurryWave() {
		if(waveCount < timing.Count) {
			elapsedTime= timing[waveCount];
		}
	}
	
	private bool allComplete;

	// Wave complete handlier
	private void WaveCompleteHandler(Wave wave, System.EventArgs e) {
		waveComplete[wave]= true;

		// All waves count as complete only when every registered wave has reported.
		allComplete= true;
		
		foreach(KeyValuePair<Wave, bool> keyValuePair in waveComplete) {
			if(keyValuePair.Value == false) {
				allComplete= false;
			}
		}
		
		if(!allComplete && WaveComplete != null) {
			WaveComplete(this, null);
		}

		if(allComplete && AllWavesComplete != null) {
			AllWavesComplete(this, null);
		}
		
		if(allComplete == false && waitForWaveCompletion) {
			StartNextWave();
		}
	}

	public void StartLevel() {

		if(!isStarted) {
			isStarted= true;
			inProgress= true;
			elapsedTime= 0;
			waveCount= 0;
			
			foreach(Wave wave in waves) {
				waveComplete.Add(wave, false);
				wave.WaveComplete+= WaveCompleteHandler;
			}

			StartNextWave();

			if(LevelStart != null) {
				LevelStart(this, null);
			}
		}
	}

	public string baseType;

	private void CreateBase() {

		// baseReady is set, and the saved towers loaded, only once the base cell exists.
		if(grid.cells != null && grid.cells[(int)baseIndex.x][(int)baseIndex.y] != null) {
			if(createsBase) {
				HexCell baseCell= grid.cells[(int)baseIndex.x][(int)baseIndex.y].GetComponent<HexCell>();

				GameObject baseTower= TowerFactoryBase.CreateTowerOfType(TowerFactoryBase.prototypeByTowerType[this.baseType], baseCell, transform);
				
				// Register the base cell as reachable from all spawn cells
				foreach(Wave wave in this.waves) {
					foreach(SpawnCell cell in wave.Cells) {
						cell.baseCell= baseCell;
					}
				}
			}

			baseReady= true;

			LoadTowers();
		}
	}

	private void LoadTowers() {
		layoutIO= gameObject.AddComponent<TowerLayoutIO>();
		
		layoutIO.LoadState(towerLayout, grid, true);
	}

	public bool waitForWaveCompletion= false;

	public static Transform lightSource;

	private void StartNextWave() {

		if(!allComplete) { // We don't want the level to keep trying to run waves when all of its waves have completed

			// In wait mode a wave starts only after the previous one completes.
			// WaveCompleteHandler calls this again when that happens.
			if(!waitForWaveCompletion || IsPreviousWaveComplete) {
				waves[waveCount].StartWave();
				waveCount++;
			}
		}
	}

	/// <summary>
	/// Resets the static collections so the next level starts empty.
	/// </summary>
	private void OnDisable() {
		activeEnemyDictionary = new Dictionary<int, Enemy>();
		activeLevels= new List<Level>();
	}

	private void OnDestroy() {
		AutomatedWaveCreator.WavesCreated -= WavesCreatedHandler;
	}
}
