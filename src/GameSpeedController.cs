/*
 * Controls game speed through Time.timeScale. ToggleSpeed switches between normal and double
 * speed. TogglePause stores the current scale, stops time and shows the in-game menu, then a
 * coroutine puts the stored scale back once the menu is hidden.
 */
using UnityEngine;
using System.Collections;

public class GameSpeedController : MonoBehaviour {
	
	public SarnathInGameMenu inGameMenu;
	
	public Level level;
	
	float previousTimeScale = 1f;
	
	public void Start () {
		if(level == null) {
			level = Level.activeLevels[0];
		}
	}
	
	public void ToggleSpeed () {
		// Only exact values of 1 and 2 swap. Any other scale, such as 0 while paused, is left
		// unchanged.
		if(Time.timeScale == 2f) {
			Time.timeScale = 1f;
		}
		else {
			if(Time.timeScale == 1f) {
				Time.timeScale = 2f;
			}
		}
	}
	
	public void TogglePause () {
		if(Time.timeScale > 0f) {
			previousTimeScale = Time.timeScale;
			Time.timeScale = 0f;
			
			inGameMenu.gameObject.active = true;
			 
			StartCoroutine(Resume());
		}
		else {
			inGameMenu.gameObject.active = false;
		}
	}
	
	/// <summary>
	/// Checks at the end of each frame, which still happens while timeScale is 0, and restores the
	/// saved speed as soon as the menu is no longer active.
	/// </summary>
	IEnumerator Resume() {
		while(inGameMenu.active) {
			yield return new WaitForEndOfFrame();
		}
		
		Time.timeScale = previousTimeScale;
	}
}
