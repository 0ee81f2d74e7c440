/*
 * Drives a scripted tutorial. Start takes the camera, tower function library and message manager
 * from their active instances, or waits for their ready events, and Update calls AllReady once all
 * three are present. AllReady fills four narrated messages with texts and hooks conditions and
 * actions onto them. The welcome message shows first. The gibberellins message stays up until five
 * applications. The success message follows once waves[1] completes. The auxins message waits for
 * the camera transition to begin and stays until five auxin applications. Flags and counters in
 * fields feed those conditions.
 */
using UnityEngine;
using System.Collections.Generic;
public class TutorialMessages : MonoBehaviour {
	
	public string gibberellinsHead = "Add Gibberellins to Five Seeds";
	public string gibberellinsBody = "Notice how the plant stem fires on incoming ships? If we're going to defeat the next wave, that plant will need some help. Select Gibberellins from the action menu, and watch how gibberellins effect dormant seeds.";
	
	public string introHead = "Welcome!";
	public string introBody = "Ah, you got here in the nick of time! We’ve been holding the line fairly well, but they’ve got reinforcement on the way, and if we’re going to survive we’re going to need guidance!";
	
	public string firstWaveSuccessHead = "Wave Complete";
	public string firstWaveSuccessBody = "Those things didn’t stand a chance. Gibberellins help seeds ‘wake up’ from dormancy and encourage plant cells to elongate.";
	
	public string auxinsHead = "Add Auxins to Five Stems";
	public string auxinsBody = "A few stems in the back row want to get involved. If they’re going to grow long enough to support the front lines, your going to need to supply them with some auxins. Remember auxins make cells longer, and help plants shoot further!";

	public Level level;

	#region Managers
	public MaxCamera maxCamera;
	public MaxCameraState startingState;
	public MaxCameraState secondCameraState;
	
	public UnobtrusiveMessageManager manager;
	
	public TowerFunctionLibrary towerFunctionLibrary;
	#endregion

	#region Commands
	public NarratedMessage welcomeMessage;

	public NarratedMessage gibberellinsMessage;

	public NarratedMessage firstWaveSuccessMessage;

	public NarratedMessage auxinsMessage;
	#endregion
	
	#region Logistics
	/// <summary>
	/// Only welcomeMessage and auxinsMessage get entries; WelcomeComplete reads the welcome entry.
	/// </summary>
	Dictionary<ConditionalMessage, bool> stepComplete = new Dictionary<ConditionalMessage, bool>();

	bool started = false;
	/// <summary>
	/// The ready handlers are stored so OnDestroy can remove the same anonymous delegates; removing
	/// a null delegate does nothing.
	/// </summary>
	MaxCamera.MaxCameraEvent cameraReady;
	TowerFunctionLibrary.TowerFunctionLibraryEvent libraryReady;
	UnobtrusiveMessageManager.UnobtrusiveMessageManagerEvent managerReady;
	void Start(){	
		if (maxCamera == null){
			if (MaxCamera.activeCamera == null){
				// Stores the handler in cameraReady and subscribes it in one expression.
				MaxCamera.CameraReady += cameraReady = delegate(MaxCamera camera, System.EventArgs e) {
					this.maxCamera = camera;
				};
			} else {
				maxCamera = MaxCamera.activeCamera;
			}
		}

		
		if (towerFunctionLibrary == null){
			if (TowerFunctionLibrary.activeLibrary == null){
				TowerFunctionLibrary.TowerFunctionLibraryReady += libraryReady = delegate(TowerFunctionLibrary library, System.EventArgs e) {
					this.towerFunctionLibrary = library;
				};
			} else {
				towerFunctionLibrary = TowerFunctionLibrary.activeLibrary;
			}
		}
		
		if (manager == null){
			if (UnobtrusiveMessageManager.activeUnobtrusiveMessageManager == null){
				UnobtrusiveMessageManager.UnobtrusiveMessageManagerReady += managerReady = delegate(UnobtrusiveMessageManager newManager, System.EventArgs e) {
					this.manager = newManager;
				};
			} else {
				manager = UnobtrusiveMessageManager.activeUnobtrusiveMessageManager;
			}
		}
		

	}

	void OnDestroy(){
		// The events are static, so the handlers must be removed here or they keep referencing
		// this destroyed component.
		MaxCamera.CameraReady -= cameraReady;
		TowerFunctionLibrary.TowerFunctionLibraryReady -= libraryReady;
		UnobtrusiveMessageManager.UnobtrusiveMessageManagerReady -= managerReady;
	}
	
	/// <summary>
	/// Fills any still-missing reference from the static active instances and leaves already-set
	/// ones alone.
	/// </summary>
	void CameraReadyHandler(MaxCamera camera, System.EventArgs e){
		if (manager == null && UnobtrusiveMessageManager.activeUnobtrusiveMessageManager != null){
			manager = UnobtrusiveMessageManager.activeUnobtrusiveMessageManager;
		}
		if (towerFunctionLibrary == null && TowerFunctionLibrary.activeLibrary != null){
			towerFunctionLibrary = TowerFunctionLibrary.activeLibrary;
		}
		if (maxCamera == null && MaxCamera.activeCamera != null){
			maxCamera = MaxCamera.activeCamera;
		}
	}
	
	/// <summary>
	/// Update's started check makes this run once; that matters because stepComplete.Add throws on
	/// a repeated key.
	/// </summary>
	void AllReady(){
		started = true;
		// Applications before AllReady are not counted.
		towerFunctionLibrary.GibberellinsApplied += IncrementGibberellinsCount;
		towerFunctionLibrary.AuxinsApplied += IncrementAuxinsCount;
		
		// Index 1 is the second entry of level.waves, so the level must have at least two waves.
		level.waves[1].WaveComplete += delegate(Wave wave, System.EventArgs args) {
			firstWaveComplete = true;
		};
		
		stepComplete.Add(this.welcomeMessage, false);
		this.welcomeMessage.head = introHead;
		this.welcomeMessage.body = introBody;
		this.welcomeMessage.addMessage.Condition += delegate {
			return true;
		};
		// Both actions run when the welcome message is added, in subscription order: camera state
		// first, then level start.
		this.welcomeMessage.addMessage.Action += delegate {
			maxCamera.State = startingState;
		};
		this.welcomeMessage.addMessage.Action += delegate {
			level.StartLevel();
		};
		this.welcomeMessage.removeMessage.Action += delegate {
			stepComplete[this.welcomeMessage] = true;
		};
		////first step
		this.gibberellinsMessage.head = this.gibberellinsHead;
		this.gibberellinsMessage.body = this.gibberellinsBody;
		// Shown only after the welcome message is removed, because that removal sets its entry to
		// true.
		this.gibberellinsMessage.addMessage.Condition += WelcomeComplete;
		// Removed once the counter reaches five; removal stops counting and hurries the wave.
		this.gibberellinsMessage.removeMessage.Condition += GibberellinsCountMet;
		this.gibberellinsMessage.removeMessage.Action += delegate {
			this.towerFunctionLibrary.GibberellinsApplied -= IncrementGibberellinsCount;
		};
		this.gibberellinsMessage.removeMessage.Action += delegate {
			this.level.HurryWave();
		};
		
		//success message
		this.firstWaveSuccessMessage.head = this.firstWaveSuccessHead;
		this.firstWaveSuccessMessage.body = this.firstWaveSuccessBody;
		this.firstWaveSuccessMessage.addMessage.Condition += delegate {
			return firstWaveComplete;
		};
		// Dismissing this message adds a camera transition and sets cameraTransitionStarted, which
		// gates the auxins message.
		this.firstWaveSuccessMessage.removeMessage.Action += BuildCameraTransition;
		
		//second step
		this.auxinsMessage.head = this.auxinsHead;
		this.auxinsMessage.body = this.auxinsBody;
		this.auxinsMessage.addMessage.Condition += delegate {
			return cameraTransitionStarted;
		};
		// The wave is hurried both when the auxins message appears and when it is removed.
		this.auxinsMessage.addMessage.Action += delegate {
			this.level.HurryWave();
		};
		this.auxinsMessage.removeMessage.Condition += AuxinsCountMet;
		this.auxinsMessage.removeMessage.Action += delegate {
			stepComplete[this.auxinsMessage] = true;
		};
		this.auxinsMessage.removeMessage.Action += delegate {
			this.level.HurryWave();
		};
	}
	
	void Update () {
		// Polls each frame because the three references can arrive through ready events in any
		// order.
		if (!started && manager != null && towerFunctionLibrary != null && maxCamera != null){
			AllReady();
		}
	}
	#endregion
	
	#region message display conditions
	
	private bool WelcomeComplete(){
		return stepComplete[welcomeMessage];
	}

	bool firstWaveComplete = false;
	bool cameraTransitionStarted = false;
	
	void BuildCameraTransition(){
		MaxCameraTransition transition = this.maxCamera.gameObject.AddComponent<MaxCameraTransition>();
		transition.moveTime = 1.5f;
		transition.targetState = secondCameraState;
		this.cameraTransitionStarted = true;
	}

	int auxinsCount;
	/// <summary>
	/// Counts events rather than towers, so repeat applications to one tower count again.
	/// </summary>
	void IncrementGibberellinsCount(Tower tower, System.EventArgs e) {
		gibberellinsCount++;
	}

	void IncrementAuxinsCount(Tower tower, System.EventArgs e) {
		auxinsCount++;
	}
	
	/// <summary>
	/// Five or more applications lets the auxins message be removed.
	/// </summary>
	bool AuxinsCountMet(){
		if (auxinsCount >= 5) {
			return true;
		}
		return false;
	}
	
	int gibberellinsCount;
	bool GibberellinsCountMet(){
		if (gibberellinsCount >= 5) {
			return true;
		}
		return false;
	}
	#endregion
}
