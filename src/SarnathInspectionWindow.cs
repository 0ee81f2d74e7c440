using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Tower or ability inspector. The original spawns a copy of itself, used as the side window that
/// previews a tower's first upgrade.
/// </summary>
public class SarnathInspectionWindow : MonoBehaviour 
{
				public Vector2 cursorStart=new Vector2(35.0f,35.0f);
				public Vector2 boxSize=new Vector2(300f,100f);
				public Vector2 buttonSize=new Vector2(25.0f,25.0f);
				
				public GUISkin skin;
				public GUISkin modeSkin;
				//Fixed extra dialoge box for targeted abilities as well
				public Rect standardBox;
				
				public bool isOriginal=true;//do not change fflayout of accompanying window
    public Rect upgradeButtonLayout=new Rect(10,35,50,25);
    public Rect deleteButtonLayout=new Rect(117,35,100,25);
          


   
    /// <summary>
    /// Towers currently selected; replacing them through the property updates range spheres and
    /// highlight materials.
    /// </summary>
    private List<Tower> inspectedTowers=new List<Tower>();
				private SarnathInspectionWindow upgradeWindow;
    
           public TargetedAbility inspectedAbility;
           public Enemy inspectedEnemy;
           
           public Rect layout;
           private Vector2 cursor;
           public float startX;
           public bool preview;
           
           //using this so I know which Ability to fire when hotkey is pressed.
           //I could always just add a few condition checks to see if space is pressed, ect;
           //but status menu tips need to know the delegate to run, and that delegate can be run in an
           //action bar as well as the inspectionWindow.
           private string hotkey; 
           
           public InspectionWindowAction InvalidUpgradeAttempt;
           
           //For resetting ranges
           public static bool isRangeShownOnInspect=true;
           /// <summary>
           /// Last tower box drawn, kept so MouseWasOver can be checked outside the GUI pass.
           /// </summary>
           private Rect previousLayout;
           private void Start(){
                            if(GetComponent<GUIFixedLayoutList>()!=null){
                                        GetComponent<GUIFixedLayoutList>()
                                          .AddLayout(delegate{return layout;});    
                            }
                            if(isOriginal)
                            {
                                // The copy runs Start as well; setting isOriginal false keeps it
                                // from spawning yet another copy.
                                GameObject inspectionCopy=(GameObject)Instantiate(this.gameObject);
                                upgradeWindow=inspectionCopy.GetComponent<SarnathInspectionWindow>();
                                upgradeWindow.isOriginal=false;
                            }
           }//end Start
    public List<Tower> InspectedTowers
    {
        get {
            return inspectedTowers;   
        }//end get
        set{
            // Setting towers clears any inspected ability, so only one kind of inspection is
            // shown.
            inspectedAbility=null;//no two windows open at once
            //Clean up old state
            foreach(Tower t in inspectedTowers)
            {
                // Old selection goes back to its standard material and hidden range before the new
                // list is taken.
                TowerMaterialHandler materialHandler=t.GetComponent<TowerMaterialHandler>();
                if(t.rangeSphere!=null)
                {
                    t.rangeSphere.Visible=false;
                }
                if(materialHandler!=null)
                {
                    materialHandler.SetStandardMode();
                }
            }
            //Change the value
            inspectedTowers=value;
            //add new towers
            foreach(Tower t in inspectedTowers)
            {
                TowerMaterialHandler materialHandler=t.GetComponent<TowerMaterialHandler>();
                // New selection is highlighted; its range sphere is shown only while
                // isRangeShownOnInspect is set.
                if(isRangeShownOnInspect
                   &&t.rangeSphere!=null)
                {
                    t.rangeSphere.Visible=true;
                }
                if(materialHandler!=null)
                {
                    materialHandler.SetSelectedMode();
                }
            }

        }//end set
    }//end InspectedTowers
    public bool MouseWasOver{
        get{
            
            Vector2 Mouse=new Vector2(Input.mousePosition.x,
                                      Screen.height-Input.mousePosition.y);
            return previousLayout.Contains(Mouse);
        }
    }
    /// <summary>
    /// Draws the ability once in preview mode, then clears preview and towers so nothing stays
    /// selected afterwards.
    /// </summary>
    public void PreviewAbility(TargetedAbility ability, string hotkey){
        preview=true;
        inspectedAbility=ability;
        this.hotkey=hotkey;
     Draw();
        preview=false;
        InspectedTowers= new List<Tower>();
    }//end PreviewAbility
    /// <summary>
    /// The prefab is selected only for the duration of one Draw, then the selection is emptied so
    /// its range and highlight are turned back off.
    /// </summary>
    public void PreviewTower(Tower towerPrefab, string hotkey){
        preview=true;
        InspectedTowers= new List<Tower>(){towerPrefab};
        this.hotkey=hotkey;
     Draw(); //Draw the tower
     preview=false; //Unset preview flag
     InspectedTowers= new List<Tower>(); //do not show a towers range, ect.
    }//end PreviewTower

private void Draw ()
{
    //Draw towers
    if (InspectedTowers.Count==1) {
    Tower t=InspectedTowers[0];
    
    // Box sits 65 pixels above the screen bottom plus its own height, at x = startX.
    layout = new Rect (startX, Screen.height-(65+boxSize.y),
                    boxSize.x,boxSize.y);
    previousLayout=layout;
				// The cursor starts at cursorStart inside the box; every row drawn below advances
				// it.
				cursor = new Vector2 (layout.xMin, layout.yMin);
    cursor+=cursorStart;
				GUI.skin = skin;
    GUI.Box(layout,t.towerType);
    if(preview&&GetComponent<ActionPreview>()!=null)
					{
        //Draw cost, key
        ActionPreview actionPreview=GetComponent<ActionPreview>();
        actionPreview.hotkey=hotkey;
        actionPreview.Draw(ref cursor,t);
        cursor.y+=5;
        }
				//Only show these things not on a preview
				if (!preview&&t.GetComponent<TowerUpgradeLink>()!=null) {
            ShowUpgradeButton (t);
				}
    TowerDescription description=t.GetComponent<TowerDescription>();
    // A non-empty replacement text is drawn instead of the mode toolbar and stats.
    if(description!=null && description.modeAndAttributeReplacementText
       !=string.Empty)
    {
        GUI.Label(new Rect(cursor.x-5,cursor.y,boxSize.x-10,boxSize.y-10),description.modeAndAttributeReplacementText);
    }
    else
    {
        ListModes();
        if(GetComponent<TowerAttributesWindow>()!=null)
				{
            TowerAttributesWindow attributes=GetComponent<TowerAttributesWindow>();
            attributes.skin=skin;
            attributes.Draw(ref cursor,t);
				}
    }
				//Only show this not on preview.
				if (!preview && t.isSalvageable) {
            ShowDeleteButton (t);
				}
           
    }//end Draw Tower
    else if(InspectedTowers.Count>1)
    {
    }
    else //If you're drawing abilities
    {
        if(inspectedAbility!=null)
        {
        layout = new Rect (startX, Screen.height-(65+boxSize.y),
                 boxSize.x,boxSize.y);
        cursor = new Vector2 (layout.xMin, layout.yMin);
        cursor+=cursorStart;
        GUI.skin = skin;
        GUI.Box(layout,inspectedAbility.GetComponent<TargetedActionDescription>().userFacingName);
        //Show the title and the preview for it.
        if(preview&&GetComponent<ActionPreview>()!=null)
					{
        //Draw cost, key
        ActionPreview actionPreview=GetComponent<ActionPreview>();
        actionPreview.hotkey=hotkey;
        actionPreview.Draw(ref cursor,inspectedAbility);
        cursor.y+=5;
        }
        TowerDescription description=inspectedAbility.GetComponent<TargetedActionDescription>();
        if(description!=null&&description.modeAndAttributeReplacementText
           !=string.Empty)
        {
            GUI.Label(new Rect(cursor.x-5,cursor.y,
                               160,layout.height-20),
                      description.modeAndAttributeReplacementText);
        }
        }//Untargeted ability (drawn externally)
        else{
            // Nothing to show: an empty layout keeps this window from claiming screen space.
            layout=new Rect(0,0,0,0);
        }
    }
    
}//end Draw
 private void ShowUpgradeButton (Tower tower)
    {

        Rect buttonLayout = upgradeButtonLayout;
        
        // Button x is measured from the box's left edge and y upward from its bottom edge; e.g.
        // default (10,35) on a 100-high box sits 35 above the bottom.
        Rect adaptedLayout=new Rect(layout.xMin+buttonLayout.x,
                        layout.yMin+layout.height-buttonLayout.yMin,
                        buttonLayout.width, 
                        buttonLayout.height);
        Vector2 Mouse=new Vector2(Input.mousePosition.x,
                                  Screen.height-Input.mousePosition.y);
        //Show the tower's upgraded attributes in the sarnath inspection window, by using the new
        //Draw(Preview) command of the sarnath inspection window
        if(adaptedLayout.Contains(Mouse))
        {
            // The upgrade preview is placed directly to the right of this box.
            upgradeWindow.startX=startX+boxSize.x;
            // Hovering previews only the first upgrade prototype.
            upgradeWindow.PreviewTower(tower.GetComponent<TowerUpgradeLink>().upgradePrototypes[0],"U");
                       
        }
        if (GUI.Button (adaptedLayout, "Upgrade")) {
            UpgradeInspectedTower(tower);
        }
    }//end ShowUpgradeButton
public void UpgradeInspectedTower(Tower tower)
{
														// A null result means the upgrade did not happen;
														// the caller is told through InvalidUpgradeAttempt
														// if one is set.
														Tower upgradedTower = tower.GetComponent<TowerUpgradeLink> ().Upgrade ();
    if(upgradedTower!=null)
    {
		        // Assigns the field directly, so the setter's range and material changes are not
		        // applied.
		        inspectedTowers = new List<Tower>(){upgradedTower};
    }
				else if(InvalidUpgradeAttempt!=null)
				{
					InvalidUpgradeAttempt();
    }
}//end UpgradeSelected tower
    private void ShowDeleteButton(Tower tower)
    {
				    Rect buttonLayout=deleteButtonLayout;
				    // Both offsets are measured back from the right and bottom edges of the box.
				    Rect adaptedLayout=new Rect(layout.x+layout.width-buttonLayout.xMin,
				                    layout.y+layout.height-buttonLayout.yMin,
				                    buttonLayout.width, 
				                    buttonLayout.height);
        
        string text="Salvage";
        TowerCost cost=tower.GetComponent<TowerCost>();
        if (cost != null)
            text += " for " + Mathf.Floor(cost.RefundAmount);
        if (GUI.Button (adaptedLayout,
                        text)) {
            if (cost != null) {
                // Refund happens before deletion, and the selection is cleared first so the setter
                // still has a tower to reset.
                cost.Refund ();
            }
            InspectedTowers= new List<Tower>();
            tower.Delete ();
        }
    }//end ShowDeleteButton
    private void Update () {
        CheckKeyboardInput ();
    }//end Update
    private void CheckKeyboardInput ()
    {
        
        // U upgrades the first selected tower, matching the "U" key shown on the upgrade preview.
        if (Input.GetKeyDown (KeyCode.U)) {
            if (InspectedTowers != null && InspectedTowers.Count > 0 && InspectedTowers [0] != null && 
                InspectedTowers [0].GetComponent<TowerUpgradeLink> () != null) {
																UpgradeInspectedTower (InspectedTowers [0]);
            } //end if you can upgrade
        }//end if pressed U
    } //end Check Keyboard Input
   private void OnGUI(){
   
    Draw();
   }//end OnGUI
   private void ListModes(){
   
        GUI.skin=modeSkin;
        TowerModeManager modeManager = InspectedTowers[0].GetComponent<TowerModeManager> ();
    if (modeManager != null) {
        float margin = GUI.skin.button.margin.left;
        // Toolbar width is one button plus left margin per mode, so the hover rects below line up
        // with its buttons.
        Rect toolbarLayout = new Rect (cursor.x, cursor.y, modeManager.firingModes.Count * (buttonSize.x + margin), buttonSize.y);
        int index=modeManager.firingModes.IndexOf(modeManager.CurrentMode);
        int selected = GUI.Toolbar(toolbarLayout,index,
                                    modeManager.firingModes.Select(mode=>mode.icon).ToArray());
        if(selected!=index)
        {
            // A live tower changes mode normally; an inactive prefab in the preview copy only
            // records the mode and applies upgrade-prefab settings.
            if(modeManager.gameObject.active)
            {
                //if this is an aniamted transition in the game, it should be fired on Update()
                modeManager.firingModes[selected].SetMode();
            }
            else
            {
                //if this is a preview window, it does not belong in the tower manager. 
                //I'd like to use the .SetMode() logic here, but there's nothing to put on Update()
                //of the currentMode, since its just being used as a prefab.
                modeManager.currentMode=modeManager.firingModes[selected];
                modeManager.firingModes[selected].SetUpgradePrefabMode();
            }
        }
        
        DescriptionWindow description=GetComponent<DescriptionWindow>();
        if(description!=null)
        {
            //get the cursor locations, then check for a description for the mode
            Rect[] buttonLayouts=new Rect[modeManager.firingModes.Count];
            for(int i=0;i<modeManager.firingModes.Count;i++)
            {
                // Same spacing as the toolbar, so button i's rect matches the toolbar's i-th cell.
                buttonLayouts[i]=new Rect(cursor.x+i*(buttonSize.x+margin),cursor.y,buttonSize.x,buttonSize.y);
                Vector2 Mouse=new Vector2(Input.mousePosition.x,
                                          Screen.height-Input.mousePosition.y);
                if(buttonLayouts[i].Contains(Mouse))
                {
                    FiringModeDescription mode=modeManager.firingModes[i].GetComponent<FiringModeDescription>();
                    if(mode!=null)
                    {
                        // The mode description opens at the inspection box's top-right corner.
                        description.Draw(DescriptionCursor,mode);
                    }                    
                }
                    
            }
        }
    }
     cursor.y+=buttonSize.y;
     GUI.skin=skin;
   }//end ListMode

   private Vector2 DescriptionCursor{
    get {
        return new Vector2(layout.xMax,layout.yMin);
    }
   }
   public delegate void InspectionWindowAction();
}//end SarnathInspectionWindow
