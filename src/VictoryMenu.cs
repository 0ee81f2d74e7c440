/*
 * Shows a Congrats box whose Next Level button loads the following scene and whose End button
 * loads mainMenuName.
 */
using System.Collections.Generic;
using UnityEngine;

public class VictoryMenu : BaseMenu {
	
	public string mainMenuName = "mainMenu";
	
	protected override Dictionary<string, MenuAction> DefineMenu() {
		title = "Congrats!";
		Dictionary<string, MenuAction> myActions = new Dictionary<string, MenuAction>();
		
		myActions.Add("Next Level", delegate() {
			// Loads by build index, for example from scene 3 to scene 4.
			Application.LoadLevel(Application.loadedLevel + 1);
		} );
		
		myActions.Add("End", delegate() {
			Application.LoadLevel(mainMenuName);
		} );
		
		return myActions;
	}
}
