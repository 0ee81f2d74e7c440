using UnityEngine;

/// <summary>
/// Holds a reference to an action inhibitor.
/// </summary>
public class TowerSelectionController : MonoBehaviour {

	public GameActionInhibitor actionInhibitor;
	
	// Use this for initialization
	void Start () {
	}
}
