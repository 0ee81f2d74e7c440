using UnityEngine;

public class Main : MonoBehaviour {

	public void Start() {
		// Builds the grid and defines its cells at start-up.
		HexGrid grid= new HexGrid();

		grid.DefineCells();
	}
}
