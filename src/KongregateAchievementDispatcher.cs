/*
 * Keeps one dispatcher alive across scene loads and asks the hosting Kongregate page to load its
 * API. Once the page calls back with the user's info, it submits three statistics each time a
 * level is won. Duplicate instances destroy themselves in Awake, and only the surviving one
 * subscribes to LevelStatusHandler.LevelVictory. UserName is static so other components, such as
 * KongregateThankYouList, can read it.
 */
using System;
using UnityEngine;

public class KongregateAchievementDispatcher : MonoBehaviour {
	
	public static KongregateAchievementDispatcher activeDispatcher;
	
	private bool isKongregate = false;
	
	public static string UserName = string.Empty;
	private int userID;
	private string token;
	
	void Awake() {
		if (activeDispatcher == null) {
			// The first instance survives scene loads; any later copy, such as the one in a
			// reloaded scene, is destroyed.
			GameObject.DontDestroyOnLoad(gameObject);
			activeDispatcher = this;
		}
		else {
			GameObject.Destroy(gameObject);
		}
	}
	
	// Use this for initialization
	void Start () {
		if (activeDispatcher == this) {
			// The page is asked to call back OnKongregateAPILoaded on a game object named
			// kongregateIntegration, and only if its support script exists.
			LevelStatusHandler.LevelVictory += VictoryHandler;
			
			// Only load if Application.ExternalEval() is available.
			Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined'){ kongregateUnitySupport.initAPI('kongregateIntegration', 'OnKongregateAPILoaded');};");
		}
	}
	
	void VictoryHandler() {
		// Until OnKongregateAPILoaded has run, victories submit nothing.
		if (isKongregate) {
			
			string difficultySetting = string.Empty;
			
			// get the current difficult setting
			switch(TowerGameSettings.difficultSetting) {
			case TowerGameSettings.DifficultySettings.Easy:
				difficultySetting = "Easy";
				break;
			case TowerGameSettings.DifficultySettings.Normal:
				difficultySetting = "Normal";
				break;
			case TowerGameSettings.DifficultySettings.Hard:
				difficultySetting = "Hard";
				break;
			case TowerGameSettings.DifficultySettings.Impossible:
				difficultySetting = "Impossible";
				break;
			}
			
			// get the current level name
			string levelName = Application.loadedLevelName;
			
			string usingNContinues = "UsingNContinues";
			
			// create different strings
			string beatAnyLevelAtDifficulty = "AnyLevelBeatAtDifficulty" + difficultySetting + usingNContinues;
			// For level desert on Hard, the names are AnyLevelBeatAtDifficultyHardUsingNContinues,
			// BeatdesertUsingNContinues and BeatdesertAtHardUsingNContinues, each sent with the
			// continues used.
			string beatLevel = "Beat" + levelName + usingNContinues;
			string beatLevelAtDifficulty = "Beat" + levelName + "At" + difficultySetting + usingNContinues;
			
			// Sets this users statistics
			Application.ExternalCall("kongregate.stats.submit", beatAnyLevelAtDifficulty, LevelStatusHandler.ContinuesUsed );
			Application.ExternalCall("kongregate.stats.submit", beatLevel, LevelStatusHandler.ContinuesUsed );
			Application.ExternalCall("kongregate.stats.submit", beatLevelAtDifficulty, LevelStatusHandler.ContinuesUsed );
		}
	}
	
	// Called when Kongregate API is done loading.
	void OnKongregateAPILoaded(string userInfoString) {
		isKongregate = true;
		// Expects id|name|token; a non-numeric id makes Convert.ToInt32 throw, and fewer than
		// three parts throw an index error.
		string[] parameters = userInfoString.Split('|');
		userID = Convert.ToInt32(parameters[0]);
		KongregateAchievementDispatcher.UserName = parameters[1];
		token = parameters[2];
	}
}
