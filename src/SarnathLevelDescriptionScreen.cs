/*
 * Draws a box describing one level on every GUI pass, using whatever metadata has been assigned:
 * title, icon, description, complexity text and earned trophies. The owning menu sets metadata and
 * enables or disables this component. Back disables it and then runs the assigned return action.
 * Trophies are read from player preferences keyed by trophy index and level name.
 */
using UnityEngine;

public class SarnathLevelDescriptionScreen : MonoBehaviour {
	
	
	public LevelMetadata metadata;
	
	public GUISkin skin;
	
	public Rect layout;
	public Rect descriptionLayout;
	public Rect levelComplexityLayout;
	public Rect margins;
	public Rect iconLayout;
	public Rect backButtonLayout;
	public Rect trophyBoxLayout;
	
	public MenuAction ReturnToLevelSelectAction;
	
	public bool isBackButtonShown = true;
	
	#region trophyBox
	public Rect trophyStartLocation;
	public float padding;
	
	public Texture2D trophyBox;
	public Texture2D bronze, silver, gold, diamond;
	
	private int trophiesShown;
	#endregion
	
	private FormattedLabel formattedLabel;
	
	void Start () {
		
	}
	
	void OnGUI () {
		GUI.skin = skin;
		
		Rect insideBoxRect = new Rect(layout.xMin + margins.xMin, layout.yMin + margins.yMin, layout.width - (margins.xMin + margins.width), layout.width - (margins.yMin + margins.height ) );
		
		// Metadata must be assigned before this component is enabled; a null metadata throws here.
		GUI.Box(layout, metadata.userFacingLevelName);
		DrawWindow();
		
		if(isBackButtonShown && GUI.Button(backButtonLayout, "Back")){
			ReturnToLevelSelect();
		}
	}
	
	public void DrawWindow()
	{
		GUIContent iconContent = new GUIContent();
		iconContent.image = metadata.icon;
		GUI.Label(iconLayout,iconContent);
		GUI.Label(descriptionLayout, metadata.levelDescription);
		
		GUIContent trophyContent = new GUIContent();
		trophyContent.image = trophyBox;
		GUI.Label(trophyBoxLayout, trophyContent);
		GUI.Label(levelComplexityLayout,LevelComplexityString);
		ShowTrophies();
	}
	
	public void ReturnToLevelSelect(){
		// Disabled before the action runs, so the action can enable it again.
		enabled = false;
		if(ReturnToLevelSelectAction != null){
			ReturnToLevelSelectAction();
		}
	}
	
	private string LevelComplexityString{
		get{
			return "Level Complexity: " + metadata.levelDifficultyDescription;	
		}
	}
	
	
	#region trophy showing code
	private void ShowTrophies()
	{
		trophiesShown = 0;
		string levelname = metadata.levelName;
		Rect trophyLocation = trophyStartLocation;
		for(int i = 0; i <= 3; i++){
			string key = i.ToString() + levelname;
			// Indices 0 to 3 map to bronze, silver, gold and diamond, and a trophy counts as
			// earned only when its key exists and holds 0; for example, key "2" plus the level
			// name storing 0 shows gold.
			if(PlayerPrefs.HasKey(key) && PlayerPrefs.GetInt(key) == 0){
				trophiesShown++;
				Texture2D trophyToShow = null;
				switch(i){
				case 0: trophyToShow = bronze; break;
				case 1: trophyToShow = silver; break;
				case 2: trophyToShow = gold; break;
				case 3: trophyToShow = diamond; break;
				}
				
				GUIContent trophyContent = new GUIContent();
				trophyContent.image = trophyToShow;
				GUI.Label(trophyLocation, trophyContent);
				// Only shown trophies advance the slot, by width plus padding, so missing ones
				// leave no gap.
				trophyLocation = new Rect(trophyLocation.xMin + trophyLocation.width + padding, trophyLocation.yMin, trophyLocation.width, trophyLocation.height);
			}
		}
	}
	#endregion
}
