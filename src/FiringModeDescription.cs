/*
 * Holds a firing mode's display name and hover text, plus explosions whose damage the attributes
 * window adds to the mode's total.
 */
using UnityEngine;
using System.Collections.Generic;

public class FiringModeDescription:MonoBehaviour
{
				public FiringMode firingMode;
				public string userFacingName="Wizards Fire";
    public string hoverDescription="A short ranged stream of flame "
    +"which incinerates everything in its path.";
    public List<ExpandingSphereProjectile> explosions;


}//end Firing mode description
