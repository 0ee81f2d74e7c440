/*
 * Offers Retry, which reloads the current level asynchronously, and End, which loads the scene
 * named by mainMenuName.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefeatMenu : BaseMenu {
	
	public string mainMenuName = "mainMenu";
	
	void Start() {
		if( GetComponent<GUIFixedLayoutList>() != null )
			{
			// The delegate reads layout when called, so it returns the rect BaseMenu recomputed on
			// its latest OnGUI.
			GetComponent<GUIFixedLayoutList>().AddLayout( delegate() {
					return layout;
				} );
			}
	}
	
	protected override Dictionary<string, MenuAction> DefineMenu() {
		Dictionary<string, MenuAction> myActions = new Dictionary<string, MenuAction>();
		
		myActions.Add("Retry", delegate() {
			Application.LoadLevelAsync(Application.loadedLevelName);
		} );
		
		myActions.Add("End", delegate() {
			Application.LoadLevelAsync(mainMenuName);
		} );
		
		return myActions;
	}
	
	
}
