/*
 * Builds the level-select menu from the level list, adds Quit outside the web player, and overlays
 * trophy and lock icons on the rows. Hovering an unlocked entry previews it in the description
 * screen. Clicking it locks the preview, enables the difficulty menu and wires that menu's
 * callback to start loading. Loading sets up a background loader and destroys this component.
 */
using UnityEngine;
using System.Collections.Generic;

public class SarnathMainMenu : BaseMenu {
	public SarnathDifficultySelection difficultyMenu;
	public SceneLoadButton creditsButton;
	public Texture2D stonehengeLevelLoadTexture;
	public LevelList levelList;
	public LevelLoadWithBackground loaderWithBackground;
	public TutorialSequence tutorialSequence;
	public SarnathLevelDescriptionScreen levelDescriptionScreen;
	/// <summary>
	/// True from a click until Back; while it is set, hover previews are ignored and the
	/// description stays open.
	/// </summary>
	private bool levelSelected = false;
	/// <summary>
	/// Set by a hover preview and cleared by the next OnGUI; if it is not set again, the following
	/// OnGUI hides the description.
	/// </summary>
	private bool hover = false;
	
	public Texture2D lockedTexture;
	public GUISkin lockSkin;
	public Vector2 lockSize = new Vector2(22f, 22f);
	public Vector2 lockPadding = new Vector2(35f, 35f);
	
	public Vector2 trophyPadding = new Vector2(25f, 25f);
	
	protected override Dictionary<string, MenuAction> DefineMenu()
	{
		Dictionary<string, MenuAction> mainMenu = new Dictionary<string, MenuAction>();
		buttonSkins = new Dictionary<string, GUISkin>();
		hoverActions = new Dictionary<string, HoverAction>();
		foreach(LinkedLevelMetadata level in levelList.levels){
			if(level.Unlocked){
				// The difficulty flow hangs on the level's LoadAction event, and the button itself
				// only calls level.Load.
				level.LoadAction+= ShowDetailsForLevelNonHover;
				// Dictionary.Add throws if two levels share a user-facing name.
				mainMenu.Add(level.userFacingLevelName, new MenuAction(level.Load));
				hoverActions.Add(level.userFacingLevelName, ShowDetailsForLevelByUserFacingName);
				buttonSkins.Add(level.userFacingLevelName, skin);
			}
			else{
				// Locked levels still get a button, with the lock skin and no action, so row
				// indices match levelList order for the overlays in OnGUI.
				mainMenu.Add(level.userFacingLevelName, new MenuAction(DoNothing));
				buttonSkins.Add(level.userFacingLevelName, lockSkin);
			}
		}
		
		if(!Application.isWebPlayer){
			mainMenu.Add("Quit",new MenuAction(Application.Quit));
			buttonSkins.Add("Quit", skin);
		}
		
		
		return mainMenu;
	}
	
	private void DoNothing(){}
	
	/// <summary>
	/// Matches by display name, so if several levels share a name, the last match is the one left
	/// shown.
	/// </summary>
	public void ShowDetailsForLevelByUserFacingName(string levelString, System.EventArgs e)
	{
		foreach(LevelMetadata metadata in levelList.levels){
			if(metadata.userFacingLevelName == levelString){
				// Hover previews hide the Back button.
				ShowDetailsForLevel(metadata, null, false);
			}
		}
	}
	
	public void ShowDetailsForLevelNonHover(LevelMetadata level, System.EventArgs e)
	{
		enabled = false;
		difficultyMenu.enabled = true;
		// Players with no tutorial flag, or a flag other than 1, get the tutorial enabled before
		// loading starts.
		difficultyMenu.SelectionAction = ()=> { if(!PlayerPrefs.HasKey("HasSeenTutorial") || PlayerPrefs.GetInt("HasSeenTutorial") != 1 ){tutorialSequence.enabled = true;} LoadLevel(level, e);}; 
		// Chained after the load callback, so it runs second and hides the difficulty menu, the
		// credits button and the description screen.
		difficultyMenu.SelectionAction+= ()=> {difficultyMenu.active = false; creditsButton.gameObject.active = false; levelDescriptionScreen.gameObject.active = false;};
		ShowDetailsForLevel(level, e);
		// Back restores this menu, disables the difficulty menu and clears the selection so
		// hovering works again.
		levelDescriptionScreen.ReturnToLevelSelectAction = ()=> {enabled = true; difficultyMenu.enabled = false; levelSelected = false;  };
		levelDescriptionScreen.isBackButtonShown = true;
		levelSelected = true;
	}
	
	
	public void ShowDetailsForLevel(LevelMetadata level, System.EventArgs e, bool showBackButton){
		// Ignored while a level is selected, so hovering cannot replace the clicked level's
		// details.
		if(!levelSelected){
			levelDescriptionScreen.isBackButtonShown = showBackButton;
			ShowDetailsForLevel(level, e);
			hover = true;
		}
	}
	
	public void ShowDetailsForLevel(LevelMetadata level, System.EventArgs e){
		levelDescriptionScreen.enabled = true;
		levelDescriptionScreen.metadata = level;
	}
	
	public void Start(){
		difficultyMenu.enabled = false;
		levelDescriptionScreen.enabled = false;
		if(PlayerPrefs.HasKey("Quality")){
			// Reapplies the quality level saved by the quality menu before the base Start runs.
			QualitySettings.currentLevel = (QualityLevel)PlayerPrefs.GetInt("Quality");
		}
		base.Start();
	}
	
	public void OnGUI()
	{
		base.OnGUI();
		int levelNumber = 0;
		foreach(LinkedLevelMetadata level in levelList.levels){
			Texture2D trophyForLevel = TrophyManager.FindBestTrophyForLevel(level.levelName, TrophyManager.TrophyGraphicSize.Small);
			if(trophyForLevel != null){
				
				// Row y is top + topOffset + trophyPadding.y + index × (buttonHeight +
				// verticalPadding); for example, row 2 with a button height of 40 and padding of
				// 10 sits 100 pixels below row 0.
				Rect trophyLayout = new Rect(left + padding + trophyPadding.x , top + topOffset + trophyPadding.y + levelNumber * (buttonHeight + verticalPadding), TrophyManager.defaultSmallTrophySize.x, TrophyManager.defaultSmallTrophySize.y);
				GUIContent trophyContent = new GUIContent();
				trophyContent.image = trophyForLevel;
				
				GUI.Label(trophyLayout,trophyContent);
			}
			if(!level.Unlocked){
				// The lock sits to the right of the button column, offset further by lockPadding.
				Rect lockLayout = new Rect(left + width + padding * 2 + lockPadding.x, top + topOffset + trophyPadding.y + levelNumber * (buttonHeight + verticalPadding) + lockPadding.y, lockSize.x, lockSize.y);
				GUIContent lockContent = new GUIContent();
				lockContent.image = lockedTexture;
				GUI.Label(lockLayout,lockContent);
			}
			levelNumber++;
		}
		
		// Without a click, a preview lasts one pass past its setting: this pass clears hover, and
		// the next one hides the screen unless hover was set again.
		if(!levelSelected){
			if(!hover){
				levelDescriptionScreen.enabled = false;
				levelDescriptionScreen.metadata = null;
			}
					
			if(hover){
				hover = false;
			}
		}
	}
	
	#region level loading
	private void LoadLevel(LevelMetadata level, System.EventArgs e){
		LoadLevel(level.levelName, stonehengeLevelLoadTexture);
		
	}
				
	private void LoadLevel(string levelName, Texture2D background){
		LevelLoadWithBackground loader;
		if(loaderWithBackground == null){
			loader = gameObject.AddComponent<LevelLoadWithBackground>();
		}
		else{
			// A given loader template is cloned; otherwise a plain loader is added to this
			// GameObject.
			loader = ((GameObject)Instantiate(loaderWithBackground.gameObject)).GetComponent<LevelLoadWithBackground>();
		}
		loader.background = background;
		loader.skin = skin;
		loader.levelName = levelName;
		// Only this component is destroyed, so a loader added to the same GameObject keeps
		// running.
		Destroy(this);
	}
	#endregion
}
