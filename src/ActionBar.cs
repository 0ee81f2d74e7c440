/*
 * Draws a bar of numbered buttons centred along the bottom of the screen and runs a per-slot
 * action when a slot's button is clicked or its key is pressed. A separate hover action runs while
 * the mouse is over a slot. Start pads the slot lists and assigns keys, then sets arraysAreReady.
 * OnGUI and Update wait for that flag before indexing the lists. Both the click path and the key
 * path stamp the slot's entry in lastTimeActionTaken, which LastActionIndex reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActionBar:MonoBehaviour
{
    public    GUISkin actionBarSkin;
            
    public    GUISkin buttonSkin;
    
    public Texture2D defaultIcon;
    public List<Texture2D> icons;
    public List<MenuAction> actions;
    public List<MenuAction> hoverActions;
    public List<KeyCode> keys;
    public bool isGoingToCreateActionNumberLabels;
    public List<float> lastTimeActionTaken;
    private bool arraysAreReady;
    public  Vector2 firstButtonOffset=new Vector2(171.0F,15.0F);
    public    float buttonWidth  =41.0F;
    public    float buttonHeight =41.0F;
    public    float actionBarHeight=60.0F;
    public    float actionBarWidth =800.0F;
    public    int   numberOfButtons=10;
    public   float paddingBetweenButtons=5.5F;
    public    Rect actionBarLayout=new Rect();
    public void Awake()
    {
        // OnGUI then skips the Layout event pass. That suits this class, which places every
        // control with an explicit Rect.
        useGUILayout=false;
    }


public void Start()
{
    // -1 marks a slot that has never fired; it sits below any realtimeSinceStartup stamp.
    lastTimeActionTaken=new List<float>(){-1.0F,-1.0F,-1.0F,-1.0F,-1.0F,
                                      -1.0F,-1.0F,-1.0F,-1.0F,-1.0F};
	if (GetComponent<GUIFixedLayoutList>() != null) {
		// The delegate reads the field each time it is called, so it returns the rect from the
		// latest OnGUI.
		GetComponent<GUIFixedLayoutList>().AddLayout(delegate {
			return actionBarLayout;
		});
	}
	
	// Icons, actions and hover actions without exactly numberOfButtons entries are replaced by that
	// many nulls, so slot indexing in OnGUI and Update stays in range.
	if(icons==null||icons.Count!=numberOfButtons)
	{
		icons=new List<Texture2D>(numberOfButtons);
		for(int i=0;i<numberOfButtons;i++)
		{
			icons.Add(null);
		}
	}
	if(actions==null||actions.Count!=numberOfButtons)
	{
		actions=new List<MenuAction>(numberOfButtons);
		for(int i=0;i<numberOfButtons;i++)
		{
			actions.Add(null);
		}
	}
	if(hoverActions==null||hoverActions.Count!=numberOfButtons)
	{
		hoverActions=new List<MenuAction>(numberOfButtons);
		for(int i=0;i<numberOfButtons;i++)
		{
			hoverActions.Add(null);
		}
	}
	if(keys==null||keys.Count!=numberOfButtons)
	{
		DefineKeys();
	}
	// This is set last, so OnGUI and Update never index lists that have not been sized yet.
	arraysAreReady=true;
}
/// <summary>
/// The number row runs 1 to 9 then 0, so the tenth slot, labelled "10", answers to Alpha0.
/// </summary>
private void DefineKeys(){
    keys= new List<KeyCode>(){KeyCode.Alpha1,
                              KeyCode.Alpha2,
                              KeyCode.Alpha3,
                              KeyCode.Alpha4,
                              KeyCode.Alpha5,
                              KeyCode.Alpha6,
                              KeyCode.Alpha7,
                              KeyCode.Alpha8,
                              KeyCode.Alpha9,
                              KeyCode.Alpha0};
    
}
    public void OnGUI(){
    if(arraysAreReady)
    {
        //*THE GUI*
        actionBarLayout = new Rect(0.5F*(Screen.width-actionBarWidth),     
                    Screen.height-actionBarHeight, actionBarWidth, actionBarHeight);
        GUI.skin=actionBarSkin;
        GUI.Box (actionBarLayout, string.Empty);
        Vector2 cursor =new Vector2(actionBarLayout.xMin+firstButtonOffset.x,
                                    actionBarLayout.yMin+firstButtonOffset.y);
        
        //*Draw Button Boxes*
        for(int i=0;i<numberOfButtons;i++)
        {
            Texture2D buttonIcon=defaultIcon;
            if(icons[i]!=null)
            {
                buttonIcon=icons[i];
            }
            Rect buttonLayout=new Rect(cursor.x,cursor.y,buttonWidth,buttonHeight);
            GUI.skin=buttonSkin;
            if(GUI.Button(buttonLayout,buttonIcon)&&actions[i]!=null)
            {
                actions[i].Invoke();
                lastTimeActionTaken[i]= Time.realtimeSinceStartup;
            }
            // Input.mousePosition has its origin at the bottom-left, while GUI rects have theirs
            // at the top-left, so y is flipped here.
            if(buttonLayout.Contains(new Vector2(Input.mousePosition.x,
                   Screen.height-Input.mousePosition.y))&&hoverActions[i]!=null){
                // This fires on every OnGUI event call while the mouse is over the slot, not once
                // per hover.
                hoverActions[i]();
            }
            GUI.skin=buttonSkin;
            if(isGoingToCreateActionNumberLabels){
                GUI.Label(buttonLayout,(i+1).ToString());
            }
            //increment goes here sinca drawing nor button uses it
            cursor.x+=buttonWidth+paddingBetweenButtons;
        }       
    }
}//end OnGUI
/// <summary>
/// Returns the slot with the latest stamp. For example, {-1, 3.2, 7.5, -1, ...} gives 2. If no slot
/// has fired, every entry is -1 and the result is 0.
/// </summary>
protected int LastActionIndex{
    get {
        return lastTimeActionTaken.IndexOf
            (Mathf.Max(lastTimeActionTaken.ToArray()));
    }
	}//end LastActionIndex

public void Update()
{
    if(arraysAreReady)
    {
        for(int i=0;i<actions.Count;i++)
        {
            if(actions[i]!=null && Input.GetKeyDown(keys[i]))
            {
                actions[i].Invoke();
                lastTimeActionTaken[i]=Time.realtimeSinceStartup;
            }
        }
    }
}

}//end Action Bar
