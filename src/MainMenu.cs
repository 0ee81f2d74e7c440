/*
 * Lists the playable levels as buttons, and adds Quit only outside the web player.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainMenu : BaseMenu {
	
	
	protected override Dictionary<string, MenuAction> DefineMenu() {
		
		Dictionary<string, MenuAction> mainMenuBaseActions = new Dictionary<string, MenuAction>();
		
		mainMenuBaseActions.Add("Tutorial", delegate() {
			LoadLevel("tuorialMod");
		} );
		
		mainMenuBaseActions.Add("The Farm", delegate() {
			LoadLevel("gameIntro");
		} );
		
		mainMenuBaseActions.Add("An Oasis", delegate() {
			LoadLevel("desert");
		} );
		
		mainMenuBaseActions.Add("Boss Battle", delegate() {
			LoadLevel("BossBattle");
		} );
		
		if (!Application.isWebPlayer) {
			mainMenuBaseActions.Add("Quit", delegate() {
				Application.Quit();
			} );
		}
		
		return mainMenuBaseActions;
	}
	
	/// <summary>
	/// Hands the level name to a new LevelLoadProgressBar, which shows streaming progress and loads
	/// the level once it can. It then destroys this menu component so its buttons stop drawing.
	/// </summary>
	private void LoadLevel(string levelName) {
		LevelLoadProgressBar loader = gameObject.AddComponent<LevelLoadProgressBar>();
		
		loader.levelName = levelName;
		
		Destroy(this);
	}
}
