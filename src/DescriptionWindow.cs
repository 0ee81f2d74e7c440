using UnityEngine;

///<Summary>
///A generic popup description window to accompany a buildmenu.
///
///</Summary>
///

public class DescriptionWindow:MonoBehaviour
{
	public GUISkin skin;
	public Rect layout=new Rect();
    public float width=200.0f;
    public float height=100.0f;
    public Vector2 inset=new Vector2(20.0F,20.0F);

    /// <summary>
    /// Set by Draw during a GUI pass; if no Draw happened, the next OnGUI resets layout to an empty
    /// rect so the window's area stops claiming clicks.
    /// </summary>
    private bool drawn=false; //Reset layout to 0 for clicking in the game's space
	// Use this for initialization
    public void Awake()
    {
        useGUILayout=false;
    }
	void Start () {
        if(GetComponent<GUIFixedLayoutList>()!=null)
        {
           GetComponent<GUIFixedLayoutList>()
            .AddLayout(delegate { return layout; }); 
        }
	}//end start
    ///<Summary>
    ///Draws the description for a Firing mode. That description should be 
    ///owned by the object (or be a component of some...)
    ///</Summary>
    public void Draw(Vector2 cursor, FiringModeDescription description)
    {
        Draw(cursor,description.userFacingName+"\n"+description.hoverDescription);
    }
	public void OnGUI()
	{
        if(!drawn)
        {
		    // Layout is cleared only if nothing drew since the last OnGUI.
		    layout=new Rect();//reset your layout first
        }
        drawn=false;//then clear your draw flag at the begining of the frame.
	}
    public void Draw(Vector2 cursor, TowerDescription description)
    {
        Draw(cursor,description.toolTip);
    }
    public void Draw(Vector2 cursor, string description)
    {
        // The box fills layout; the label sits inside, inset on every side, e.g. 200x100 with
        // inset 20 gives a 160x60 text area.
        layout=new Rect(cursor.x,cursor.y,
                        width,height); 
        //draw a skinned box.
        Rect inner = new Rect(cursor.x+inset.x,cursor.y+inset.y,
                              width-inset.x*2,height-inset.y*2);
        GUI.skin=skin;
        GUI.Box(layout,string.Empty);
        GUI.Label(inner,description);
        drawn=true;
    }

}//end Description Window
