/*
 * Supplies BaseMenu with the pause menu's three button labels and their click delegates, which
 * BaseMenu draws in a box.
 */
using System.Collections.Generic;
using UnityEngine;

public class PauseMenu : BaseMenu
{
	protected override Dictionary<string, MenuAction> DefineMenu() {
		Dictionary<string, MenuAction> myActions = new Dictionary<string, MenuAction>();
		
		myActions.Add("Restart Level", delegate() {
			
		} );
		
		myActions.Add("End Mission", delegate() {
		} );
		
		myActions.Add("Continue", delegate() {
		} );
		
		return myActions;
	}
}
