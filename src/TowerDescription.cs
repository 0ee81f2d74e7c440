using UnityEngine;

///Summary:
///The default description for a tower.
public class TowerDescription:MonoBehaviour
{
	/// <summary>
	/// Name and tooltip shown for a tower; a non-empty replacement text is shown instead of mode
	/// and attribute listings.
	/// </summary>
	public string userFacingName="Alchemist's Tower";
    public string toolTip="Focuses on damaging area of effect attacks, near and far";
    public string modeAndAttributeReplacementText=string.Empty;

}//end Tower Description
