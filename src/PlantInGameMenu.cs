/*
 * In-game pause menu that offers resume, restart and return to the main menu; it is drawn without
 * a title and registers its layout with a fixed layout list when one is on the same object.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlantInGameMenu : BaseMenu {
	
	public void Start()
	{
		base.Start();
		title = string.Empty;
		if(gameObject.GetComponent<GUIFixedLayoutList>() != null)
			gameObject.GetComponent<GUIFixedLayoutList>().AddLayout(() => {return layout;});
	}
	
	protected override Dictionary<string, MenuAction> DefineMenu ()
	{
		Dictionary<string, MenuAction> result = new Dictionary<string, MenuAction>();
		result.Add("Resume Game", () => { gameObject.active = false; });
		// Time.timeScale persists across scene loads, so it is reset to 1 before reloading.
		result.Add("Restart Level", () => { Time.timeScale = 1; Application.LoadLevel(Application.loadedLevelName); });
		result.Add("Return to Menu", () => { Time.timeScale = 1; Application.LoadLevelAsync("MainMenu");  });
		
		return result;
	}
}
