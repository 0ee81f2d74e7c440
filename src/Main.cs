using UnityEngine;

public class Main : MonoBehaviour {

	public void Start() {
		// Builds the grid on this object at start-up; its Start defines the cells.
		gameObject.AddComponent<HexGrid>();
	}
}
