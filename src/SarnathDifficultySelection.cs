/*
 * Builds a four-entry menu in which each button stores a difficulty in the static game settings
 * and then runs an optional callback that the caller assigns.
 */
using UnityEngine;
using System.Collections.Generic;

public class SarnathDifficultySelection : BaseMenu {

	public delegate void SarnathDifficultySelectionAction();
	
	/// <summary>
	/// The main menu assigns this before enabling the menu; when it is null, a choice only stores
	/// the setting.
	/// </summary>
	public SarnathDifficultySelectionAction SelectionAction;
	
	protected override Dictionary<string, MenuAction> DefineMenu()
	{
		title = "Select Difficulty:";
		Dictionary<string, MenuAction> difficultyMenu = new Dictionary<string, MenuAction>();
		// The null check runs at click time, so a callback assigned after DefineMenu still fires.
		difficultyMenu.Add("Easy",new MenuAction(()=>{TowerGameSettings.difficultSetting = TowerGameSettings.DifficultySettings.Easy; if(SelectionAction != null){SelectionAction();}}));
		difficultyMenu.Add("Normal",new MenuAction(()=>{TowerGameSettings.difficultSetting = TowerGameSettings.DifficultySettings.Normal; if(SelectionAction != null){SelectionAction();}}));
		difficultyMenu.Add("Hard",new MenuAction(()=>{TowerGameSettings.difficultSetting = TowerGameSettings.DifficultySettings.Hard; if(SelectionAction != null){SelectionAction();}}));
		difficultyMenu.Add("Impossible",new MenuAction(()=>{TowerGameSettings.difficultSetting = TowerGameSettings.DifficultySettings.Impossible; if(SelectionAction != null){SelectionAction();}}));
		
		return difficultyMenu;
	}

}
