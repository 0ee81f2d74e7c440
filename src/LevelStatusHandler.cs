/*
 * Watches one level for its end and drives the victory, defeat and continue screens. Start picks
 * the level, subscribes to its all-waves-complete event and wires the continue sequence's
 * countdown and continue events. Each frame, Update tests an optional static win condition and the
 * player's health. Empty health either freezes time and opens the continue sequence or goes
 * straight to Defeat. Victory saves the fewest continues used, then raises the static LevelVictory
 * event.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class LevelStatusHandler : MonoBehaviour 
{
	public delegate void LevelStatusEvent();
	public static LevelStatusEvent LevelVictory = null;
	public delegate bool LevelCondition();
	public static LevelCondition AlternateWinCondition;
	
	public static int ContinuesUsed;
	
	public Level level;
	public PlayerResourceManager resourceManager;
	public BaseMenu defeatMenu;
	public BaseMenu victoryMenu;
	
	public ContinueSequence continueSequence;
	
	public List<GameObject> thingsToDisable;
	
	public static bool isDefeated;
	public static bool isVictorious;
	
	public bool userActionPending;
	
	void Start () 
	{
		// The flags and counter are static, so they must be cleared here or an earlier play of the
		// scene would leave them set.
		Reset();
		if(level == null && Level.activeLevels != null && Level.activeLevels.Count > 0)
		{
			level = Level.activeLevels[0];
		}
		if(level != null)
		{
			level.AllWavesComplete += LevelCompleteHandler;
		}
		
		if(continueSequence != null)
		{
			continueSequence.enabled = false;
			continueSequence.CountDownComplete += Defeat;
			continueSequence.ContinueUsed += ContinueUsed;
		}
	}
	
	void Reset()
	{
		ContinuesUsed = 0;
		isDefeated = false;
		isVictorious = false;
		userActionPending = false;
	}
	
	void Update()
	{
		if(level != null)
		{
			// Checked every frame until the level is won.
			if(!isVictorious && level.isStarted && AlternateWinCondition != null && AlternateWinCondition())
			{
				LevelCompleteHandler(level, null);
			}
			// userActionPending stops this from firing again each frame while the continue
			// countdown runs; health that cannot supply 1 counts as empty.
			if(!isDefeated && !userActionPending && level.isStarted && resourceManager.health != null && !resourceManager.health.Available(1.0f))
			{				
				userActionPending = true;
				if(continueSequence != null)
				{
					// Time stays frozen for the countdown; ContinueUsed and Defeat both set it
					// back to 1.
					Time.timeScale = 0;
					continueSequence.enabled = true;
				}			
				else
				{
					Defeat();
				}
			}
		}
	}
	
	void ContinueUsed()
	{
		userActionPending = false;
		Time.timeScale = 1;
		// The refill is added to what remains rather than set.
		resourceManager.health.Quantity += resourceManager.health.maxQuantity;
		ContinuesUsed += 1;
		continueSequence.enabled = false;
	}
	
	void Defeat()
	{
		userActionPending = false;
		if(continueSequence != null)
		{
			continueSequence.enabled = false;
		}
		Time.timeScale = 1;
		defeatMenu.active = true;		
		isDefeated = true;
		
		foreach(GameObject thing in thingsToDisable)
		{
			thing.active = false;
		}
		
		if(SoundController.activeSoundHandler != null)
		{
			SoundController.activeSoundHandler.StopMusic();	
		}
	}
	
	void LevelCompleteHandler(Level level, EventArgs e)
	{
		victoryMenu.active = true;
		isVictorious = true;
		
		SaveCompletionInfo();
		
		if(LevelVictory != null)
		{
			LevelVictory();
		}	
		
		foreach(GameObject thing in thingsToDisable)
		{
			thing.active = false;
		}
	}
	
	public static string LevelNameDifficultyString
	{
		get
		{
			string difficultIndex = ((int)TowerGameSettings.difficultSetting).ToString();
			string levelName = Application.loadedLevelName; 
			
			// For example, difficulty 2 in a scene named Forest gives the key 2Forest.
			return difficultIndex + levelName;
		}
	}
	
	void SaveCompletionInfo()
	{
		// Overwrites only when no value exists or the stored count is higher, so the lowest
		// continue count is the one kept.
		if(!PlayerPrefs.HasKey(LevelNameDifficultyString) || PlayerPrefs.GetInt(LevelNameDifficultyString) > ContinuesUsed)
		{
			PlayerPrefs.SetInt(LevelNameDifficultyString, ContinuesUsed);
		}
	}
}
