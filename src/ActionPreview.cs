using UnityEngine;

///<Summary>
///A button for the action can activate. Attach this to the gameObject with the icon, or 
///whatever. This allows for proper UI text management in the action menu.
///</Summary>
public class ActionPreview : MonoBehaviour 
{
    private string costLabel="Cost:";
    public string hotkeyLabel="Key:";
    private string costResourceDescription=string.Empty;
    public string hotkey="-";
    public float keyWidth=35.0f;
    /// <summary>
    /// Draws a Cost and Key row: cost on the left, key 95 pixels right, then moves down 15 and back
    /// to the starting x so the caller's column is kept.
    /// </summary>
    public void Draw(ref Vector2 cursor, Tower tower){
      
        TowerGUISkin skin=new TowerGUISkin();
        skin.keyLabelWidth=keyWidth;
        TowerGUISkin old=TowerGUI.skin;
        // Swaps in a skin with a fixed key width and restores the old skin at the end so other
        // callers keep theirs.
        TowerGUI.skin=skin; //force a key lable width

        if(tower.GetComponent<TowerCost>()!=null){
        // Cost is rounded down for display, e.g. 49.9 shows as 49.
        TowerGUI.KeyValueLabels(ref cursor,costLabel,Mathf.Floor(tower.GetComponent<TowerCost>().cost).ToString()+costResourceDescription);
        }
        cursor.x+=95;            
        TowerGUI.KeyValueLabels(ref cursor,hotkeyLabel,hotkey);
        cursor.y+=15;
        cursor.x-=95;
        TowerGUI.skin=old;
    }
    /// <summary>
    /// Same row layout for a targeted ability; its cost is printed as is, without rounding.
    /// </summary>
    public void Draw(ref Vector2 cursor, TargetedAbility ability){
      
        TowerGUISkin skin=new TowerGUISkin();
        skin.keyLabelWidth=keyWidth;
        TowerGUISkin old=TowerGUI.skin;
        TowerGUI.skin=skin; //force a key lable width

        TowerGUI.KeyValueLabels(ref cursor,costLabel,
                                ability.cost.ToString()+costResourceDescription);
        cursor.x+=95;
        TowerGUI.KeyValueLabels(ref cursor,hotkeyLabel,hotkey);
        cursor.y+=15;
        cursor.x-=95;
        TowerGUI.skin=old;
    }

}//end ActionPreview
