using UnityEngine;
using System.Collections.Generic;

public class SarnathInGameMenu : BaseMenu {

	public SarnathQualityMenu qualityMenu;
	
	public void Start()
	{
		base.Start();
		// Cleared after base.Start so the pause menu shows no title.
		title = string.Empty;
		
		if(GetComponent<GUIFixedLayoutList>() != null){
			// The lambda returns the current layout each time it is called, so later layout
			// changes are still seen.
			GetComponent<GUIFixedLayoutList>().AddLayout(()=> {return layout;});
		}
		
	}
	
	protected override Dictionary<string, MenuAction> DefineMenu()
	{
		Dictionary<string, MenuAction> inGameMenu = new Dictionary<string, MenuAction>();
		inGameMenu.Add("Resume Game",new MenuAction( ()=>{gameObject.active = false;}));
		inGameMenu.Add("Quality Settings", new MenuAction ( OpenQualityMenu ) );
		inGameMenu.Add("Quick Guide",new MenuAction( ()=>{TutorialSequence.activeSequence.enabled = true;} ));
		// Reset the time scale before loading, otherwise the new scene starts paused.
		inGameMenu.Add("Restart Level",new MenuAction( ()=> {Time.timeScale = 1f; Application.LoadLevel(Application.loadedLevelName);} ));
		inGameMenu.Add("Return to Menu",new MenuAction( () => {Time.timeScale = 1f; Hide(); Application.LoadLevelAsync("SarnathMainMenu");}));
		return inGameMenu;
	}
	
	public void OnGUI()
	{
		// Game time stays frozen for as long as this menu draws; every exit that leaves the scene
		// sets the time scale back to 1 first, and the asynchronous one hides the menu too.
		Time.timeScale = 0f;
		base.OnGUI();
	}
	
	private void OpenQualityMenu()
	{
		Hide();
		qualityMenu.menuToReturnTo = this;
		qualityMenu.gameObject.active = true;
	}
	
}
