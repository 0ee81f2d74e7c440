/*
 * Shows the end-of-level menu, offering Next Level only when a later scene exists. Below it
 * appears either the continues count or, for a run with no continues, the trophy matching the
 * chosen difficulty.
 */
using UnityEngine;
using System.Collections.Generic;

public class SarnathVictoryMenu : VictoryMenu {
	
	#region layouts
	public Rect continuesUsedLabelLayout;
	
	public Rect ContinuesUsedLabelLayout{
		get{ 
			if(nextLevelAvailable){
				return continuesUsedLabelLayout;
			}
			else{
				// Without Next Level the menu is one row shorter, so the label moves up one row;
				// for example, a button height of 40 plus padding of 10 lifts it by 50 pixels.
				return new Rect(continuesUsedLabelLayout.x - 0f, continuesUsedLabelLayout.y - (buttonHeight + verticalPadding ), continuesUsedLabelLayout.width , continuesUsedLabelLayout.height);
			}
		}
	}
	public Rect trophyAwardedLayout;
	#endregion
	
	/// <summary>
	/// Stays false unless DefineMenu finds a later scene; the label layout reads it.
	/// </summary>
	private bool nextLevelAvailable;
	
	public GUISkin trophySkin;
	
	public GUIStyle continueTrophyStyle;
	
	public Texture2D bronze, silver, gold, diamond;
	
	protected override Dictionary<string, MenuAction> DefineMenu()
	{
		Dictionary<string, MenuAction>  victoryMenu = new Dictionary<string, MenuAction>();
		// Scene indices run from 0 to levelCount − 1; with 5 scenes, scene 3 gets Next Level and
		// scene 4 does not.
		if(Application.loadedLevel < Application.levelCount - 1){
			nextLevelAvailable = true;
			victoryMenu.Add("Next Level",new MenuAction( ()=> {Application.LoadLevel(Application.loadedLevel + 1);}));
		}
		victoryMenu.Add("Return to Level Select", new MenuAction(()=> {Application.LoadLevel(mainMenuName);}));
		
		title = string.Empty;
		return victoryMenu;
	}
	
	public void OnGUI()
	{
		base.OnGUI();
		if(LevelStatusHandler.ContinuesUsed > 0){
			GUI.Label(ContinuesUsedLabelLayout, ContinueString, continueTrophyStyle);
		}
		else{
			string difficultyString = string.Empty;
			Texture2D trophyToShow = null;
			// An unmatched setting leaves an empty trophy name and no image.
			switch(TowerGameSettings.difficultSetting){
			case TowerGameSettings.DifficultySettings.Easy: difficultyString = "Bronze"; trophyToShow = bronze; break;
			case TowerGameSettings.DifficultySettings.Normal: difficultyString = "Silver"; trophyToShow = silver; break;
			case TowerGameSettings.DifficultySettings.Hard: difficultyString = "Gold"; trophyToShow = gold; break;
			case TowerGameSettings.DifficultySettings.Impossible: difficultyString = "Diamond"; trophyToShow = diamond; break;
			}
			GUI.Label(ContinuesUsedLabelLayout,difficultyString + " Trophy Awarded!",continueTrophyStyle);
			// The skin changes after the text label is drawn, so only the trophy image uses the
			// trophy skin.
			GUI.skin = trophySkin;
			GUIContent trophyContent = new GUIContent();
			trophyContent.image = trophyToShow;
			GUI.Label(trophyAwardedLayout,trophyContent);
		}
	}
	
	private string ContinueString{
		get{
			return "Continues used: " + LevelStatusHandler.ContinuesUsed;
		}
	}
}
