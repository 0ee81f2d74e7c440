using UnityEngine;

/// <summary>
/// Shows damage, range and cooldown for a tower's current firing mode, with damage including the
/// mode's extra explosions.
/// </summary>
public class TowerAttributesWindow : MonoBehaviour {
    private Tower tower;
    private string modeTitle; //draw something here if certain descriptors are available
    public GUISkin skin;
    public string damageLabel="Damage:";
    public string rangeLabel="Range:";
    public string coolDownLabel="Cooldown:";
    public string typeDescription="Type:"; //not currently  used
    
    public string modeLabel="Mode:";
    private float netDamage;
    private float range;
    private float coolDown;
    private bool isPrototype;
    
    ///<Summary>
    ///use this to set the towers active in this menu, so that the damage max ability can be set properly.
    ///</Summary>
    public Tower ActiveTower{
        get {
            return this.tower;
        }//end get
        set {
            this.tower=value;
            
        }//end set
    }//end ActiveTower
    

    private bool showModeTitle;
    /// <Summary>
    /// Called at the start of each Draw.
    /// </Summary>
    private void GatherTowerStats()
    {
        //baseCalc
        netDamage=range=coolDown=0;
        showModeTitle=false;
        if(tower.GetComponent<TowerModeManager>()!=null)
        {
            FiringMode mode= tower.GetComponent<TowerModeManager>().CurrentMode;
            if(mode!=null){
                // Net damage is the projectile's damage plus each explosion's, e.g. 10 + 4 + 4 =
                // 18.00.
                netDamage+=mode.Projectile.damageToDeal;
                range=mode.rangeSphere.range;
                coolDown=mode.coolDown;
                
                FiringModeDescription modeDescription=mode.GetComponent<FiringModeDescription>();
                if(modeDescription!=null)
                {
                    showModeTitle=true;//turn on that GUI stuff
                    modeTitle = modeDescription.userFacingName;
                    foreach(ExpandingSphereProjectile explosion in modeDescription.explosions)
                    {
                            netDamage+=explosion.damageToDeal;
                    }
                }
            }//end if there is a current mode
        }//end if the Tower has a mode master
    }//end get stats
    
    
	public void Draw(ref Vector2 cursor, Tower tower)
			{
        ActiveTower=tower;
        Draw(ref cursor);
	}
    
	/// <summary>
	/// Each row moves the cursor down 15 pixels; the mode row appears only when the mode has a
	/// description.
	/// </summary>
	public void Draw(ref Vector2 cursor)
			{
        GatherTowerStats();
        GUI.skin=skin;
        if(showModeTitle)
        {
            TowerGUI.KeyValueLabels(ref cursor,modeLabel,modeTitle);
            cursor.y+=15;
        }
        TowerGUI.KeyValueLabels(ref cursor,damageLabel,string.Format("{0:0.00}",netDamage));
        cursor.y+=15;
        TowerGUI.KeyValueLabels(ref cursor,rangeLabel,range.ToString());
        cursor.y+=15;
        TowerGUI.KeyValueLabels(ref cursor,coolDownLabel,coolDown.ToString());
        cursor.y+=15;
	}
}
