/*
 * Draws the in-game control panel and turns player choices into cell-click behaviour: picking a
 * seed or hormone button replaces the CellSelection click handler with that action, and Inspect is
 * chained after it so the inspection window follows each click. Start fills three tables keyed by
 * the same action names: preview heights, click handlers and seed button rectangles. OnGUI draws
 * the seed buttons, hormone buttons, level controls and a preview for whichever button the mouse
 * is over, whose key arrives through GUI.tooltip. The hover flag is also given to the inhibitor as
 * a condition.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PlantProtoUI : MonoBehaviour
{
	/// <summary>
	/// Returns a rectangle on demand, so each seed button reads the current layout field every
	/// frame instead of a value captured at Start.
	/// </summary>
	public delegate Rect RectPointer();
	
	private ToolTip tooltip = new ToolTip();
	public GUISkin buttonSkin;
	public CellFunctionLibrary cellFunctionLibrary;
	public TowerFunctionLibrary towerFunctionLibrary;
	public CellSelection cellSelectionController;
	public PlantColliderSelection colliderSelectionController;
	public TowerFactory towerFactory;
	private Dictionary<string, float> heights = new Dictionary<string, float>();
	/// <summary>
	/// Click handlers by button name; the same keys index heights, and the seed keys also index
	/// seedLayouts.
	/// </summary>
	private Dictionary<string, CellSelection.SelectionEvent> actions = new Dictionary<string, CellSelection.SelectionEvent>();
	public Color defaultColor = Color.white;
	public Color selectedColor = Color.green;
	public InspectionSelection inspection;
	public SpawnCell spawnCell;
	public Enemy enemyPrototype;
	public GameActionInhibitor inhibitor;
	public float seedHeight = 450;
	private bool rollOver;
	private string selectedAction;
	private ActionPreviews actionPreviews = new ActionPreviews();
	public Wave wave;
	public Level level;
	public UnobtrusiveMessageManager manager;
	//handles in game pause menu
	public PlantInGameMenu ingameMenu;
	//handles the seed section gui
	public Rect seedLayout;
	public Texture2D seedBackground;
	public GUISkin seedSkin;
	public Rect thornLayout;
	public Rect melonLayout;
	public Rect fireLayout;
	public Rect iceLayout;
	public Rect sporeLayout;
	public Dictionary<string, RectPointer> seedLayouts;
	public Rect seedSelectionLayout;
	public Rect seedSelectionTexture;
	// Use this for initialization
	void Start ()
	{
		//Find a level if you don't have one assigned;
		if(level == null && Level.activeLevels != null && Level.activeLevels.Count > 0)
		{
			level = Level.activeLevels[0];
		}
		//Setup UI preventions
		inhibitor.conditions.Add(() => ToolTipSet());
		// The inhibitor evaluates these conditions later; ToolTipSet reports rollOver, which OnGUI
		// updates on each pass.
		inhibitor.conditions.Add(() =>  manager.MouseIsOverMessage());
			
		
		
		//Setup heights
		heights.Add("Thorn Seed", seedHeight);
		// Heights are preview y positions; for hormones and Inspect they equal the y of their
		// buttons in BuildActionButton, so Auxin's button and its preview both start at 170.
		heights.Add("Fire Seed", seedHeight);
		heights.Add("Ice Seed", seedHeight);
		heights.Add("Melon Seed", seedHeight);
		heights.Add("Spore Seed", seedHeight);
		heights.Add("Gibberellins", 140);
		heights.Add("Auxin", 170);
		heights.Add("Ethylene", 200);
		heights.Add("Inspect", 230);
		
		
		//set Action for the seed
		
		actions.Add("Thorn Seed", cellFunctionLibrary.CreateThornSeedTower);
		actions.Add("Fire Seed", cellFunctionLibrary.CreateSeedTower);
		actions.Add("Ice Seed", cellFunctionLibrary.CreateIceSeedTower);
		actions.Add("Gibberellins", towerFunctionLibrary.ApplyGibberellins);
		actions.Add ("Auxin", towerFunctionLibrary.ApplyAuxins);
		actions.Add("Inspect", inspection.SetActiveInspectionItem);
		actions.Add("Ethylene", towerFunctionLibrary.ApplyEthylene);
		actions.Add("Melon Seed", cellFunctionLibrary.CreateMelonSeedTower);
		actions.Add("Spore Seed", cellFunctionLibrary.CreateSporeSeedTower);
		
		seedLayouts = new Dictionary<string, RectPointer>();
		seedLayouts.Add("Thorn Seed", () => {return thornLayout; });
		seedLayouts.Add("Fire Seed", () => {return fireLayout;});
		seedLayouts.Add("Ice Seed", () => {return iceLayout;});
		seedLayouts.Add("Melon Seed", () => {return melonLayout;});
		seedLayouts.Add("Spore Seed", () => {return sporeLayout;});
		
		// Starts in Inspect mode, but only the name is recorded here; no click handler is set.
		selectedAction = "Inspect";
		
		//Set Action Previews
		actionPreviews.thornPreview.x = thornLayout.xMin;
		actionPreviews.fireSeedPreview.x = fireLayout.xMin;
		actionPreviews.iceSeedPreview.x = iceLayout.xMin;
		actionPreviews.melonPreview.x = melonLayout.xMin;
		actionPreviews.sporePreview.x = sporeLayout.xMin;
		
		foreach(PreviewWindow hormonePreview in actionPreviews.hormonePreviews)
		{
			// Hormone buttons span x 10 to 130, so their previews open at 135, just to the right
			// of that column.
			hormonePreview.x = 135;
		}
	}
	
	void OnGUI()
	{
		// Sentinel value: buttons given "--" or no tooltip leave it unchanged, so any other value
		// names the hovered action.
		GUI.tooltip = "--";
		
		//build the seed section
		GUIContent seedSectionContent = new GUIContent();
		seedSectionContent.image = seedBackground;
		GUI.Label(seedLayout, seedSectionContent);
		GUI.skin = seedSkin;
		foreach(KeyValuePair<string, RectPointer> pair in seedLayouts)
		{
			// A seed whose handler is in the current invocation list is drawn with a clear colour,
			// which hides the selected seed's button over the background.
			if(cellSelectionController.ClickAction != null) foreach(CellSelection.SelectionEvent clickHandler in cellSelectionController.ClickAction.GetInvocationList())
			{
				if(clickHandler == actions[pair.Key])
				{
					GUI.color = Color.clear;
				}
			}
			
			GUIContent seedContent = new GUIContent(string.Empty, pair.Key);
			if (GUI.Button(pair.Value(), seedContent))
			{
				// Assignment drops all earlier handlers; Inspect is then appended so each cell
				// click first plants and then inspects the result.
				cellSelectionController.ClickAction  = actions[pair.Key];
				colliderSelectionController.selectedAction = selectedAction = pair.Key;
				cellSelectionController.ClickAction += actions["Inspect"];
			}
			// The colour is reset so the clear tint does not carry over to the next button.
			GUI.color = defaultColor;
			
		}
		
		//do the menus
		GUI.skin = buttonSkin;
		foreach(KeyValuePair<string, CellSelection.SelectionEvent> pair in actions)
		{
			// Seeds were drawn above with their own layout, so only hormone and Inspect buttons
			// are built here; Inspect is added back only after a hormone, not after itself.
			if(!seedLayouts.Keys.Contains(pair.Key))
				if(BuildActionButton(pair.Key) && pair.Key != "Inspect")
				{
					cellSelectionController.ClickAction += actions["Inspect"];
				}
		}
		
		
		//Do the level control buttons
		if(GUI.Button(new Rect(10, 1, 120, 20), new GUIContent("Start Level", "--")))
		{
			
			level.StartLevel();
		}
		
		if(GUI.Button (new Rect(10 + 130, 1, 120, 20), new GUIContent("Hurry Wave", "--")))
		{
			level.HurryWave();
		}
		
		if(GUI.Button (new Rect(Screen.width - 140, 1, 120, 20), new GUIContent("Menu", "--")))
		{
			ingameMenu.active = true;	
		}
		
		//Do the tool tip
		rollOver = (GUI.tooltip != "--");
		
		
		

		
		// rollOver is true only while a button with a real tooltip is hovered. Such keys draw
		// their preview at heights[key], which for every seed is seedHeight (450 by default); any
		// other value shows the plain tooltip.
		if(actionPreviews.ContainsKey(GUI.tooltip))
		{
			actionPreviews[GUI.tooltip](heights[GUI.tooltip]);
		}
		else
		{
			tooltip.Show();	
		}
		
		
		
		
	}
	
	/// <summary>
	/// Draws one left-column button at heights[action], tinted selectedColor while its handler is
	/// among the click handlers. Returns true only on the frame it is clicked, after making it the
	/// sole handler.
	/// </summary>
	private bool BuildActionButton(string action)
	{
		bool result = false;
		
		
		bool selected = false;
		if(cellSelectionController.ClickAction != null) foreach(CellSelection.SelectionEvent clickHandler in cellSelectionController.ClickAction.GetInvocationList())
		{
			if(clickHandler == actions[action])
			{
				selected = true;	
			}
		}
		if(selected) { GUI.color = selectedColor; }
			
		
		GUIContent content = new GUIContent(action, action);
		if(GUI.Button(new Rect(10, heights[action], 120, 20), content))
		{
			cellSelectionController.ClickAction = actions[action];
			colliderSelectionController.selectedAction = selectedAction = action;
			result = true;
		}
		GUI.color = defaultColor;
		return result;
	}
	
	
	/// <summary>
	/// True only when a cell is selected and that cell holds a tower.
	/// </summary>
	private bool TowerExists
	{
		get {
			bool result =  true;
			if(cellSelectionController.SelectedCell != null)
			{
				HexCell cell = cellSelectionController.SelectedCell.GetComponent<HexCell>();
				if(cell.tower == null)
				{
					result = false;
				}
			}
			else
			{
				result = false;	
			}
			
			return result;
		}
	}
	
	 
	
	
	
	private bool ToolTipSet() { return rollOver; }
}
