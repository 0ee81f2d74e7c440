using UnityEngine;

/// <summary>
/// Holds the tower to inspect; its Draw has no body.
/// </summary>
public class UpgradeWindow : MonoBehaviour 
{
    //This gameObject is only here so the SarnathTowerGUI can draw these values
    public Tower inspectedTower;
	private void Draw () {
	}
}
