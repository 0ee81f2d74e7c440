using UnityEngine;
using System.Collections.Generic;

public class LevelStatus : MonoBehaviour 
{
	public Level level;
	public PlayerResourceManager resourceManager;
	public BaseMenu defeatMenu;
	public BaseMenu victoryMenu;
	public List<GameObject> thingsToDisable;
	private bool isDefeated = false;
	private bool isVictory = false;
	private bool ready = false;
	
	void Start()
	{
		if(level == null && Level.activeLevels != null && Level.activeLevels.Count > 0)
		{
			level = Level.activeLevels[0];
		}
		
		if(level != null)
			level.AllWavesComplete += LevelCompleteHandler;
	}
	
	
	void Update()
	{
		
		
		//Check to see if the health resource is available once, only then start
		//checking for defeat. This prevents us from detecting defeat before we spawn.
		if(resourceManager.health.Available(1.0f))
		{
			ready = true;
		}
		
		// Victory already reached blocks defeat; this runs every frame while health is below 1.
		if(ready && level.isStarted && !resourceManager.health.Available(1.0f) && !isVictory)
		{
			defeatMenu.active = true;
			isDefeated = true;
			foreach(GameObject go in thingsToDisable)
			{
				go.active = false;
			}
		}
	}
	
	
	
	void LevelCompleteHandler(Level level, System.EventArgs e)
	{
		// A defeat earlier in play stops the victory screen from appearing.
		if(!isDefeated)
		{
			isVictory = true;
			victoryMenu.active = true;
			foreach(GameObject go in thingsToDisable)
			{
				go.active = false;
			}
		}
	}
}
