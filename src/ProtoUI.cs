/*
 * Draws debug buttons: "Ship" spawns the enemy prototype at once, while the others set the
 * selection controller's click action to a handler that builds on whatever cell is selected when
 * it fires. Each builder acts only on a selected cell with no tower; a new base also becomes the
 * spawn cell's base.
 */
using UnityEngine;

public class ProtoUI : MonoBehaviour {

    public CellSelection cellSelectionController;

    public TowerFactory towerFactory;

    public SpawnCell spawnCell;

    public Enemy enemyPrototype;

    // Use this for initialization
    void Start () {
	
	}

    void OnGUI() {
        if (GUI.Button(new Rect(10, 10, 120, 20), new GUIContent("Tower", "Creates a new tower")))
        {
            // Replaces any earlier action, so the last button pressed decides what the next
            // selection builds.
            cellSelectionController.ClickAction = new CellSelection.SelectionEvent(CreateTower);
        }
        if (GUI.Button(new Rect(10, 40, 120, 20), "Ship"))
        {
            spawnCell.Spawn(enemyPrototype);
        }
        if (GUI.Button(new Rect(10, 70, 120, 20), "Base")) {
            cellSelectionController.ClickAction = new CellSelection.SelectionEvent(CreateBase);
        }
        if (GUI.Button(new Rect(10, 100, 120, 20), "Seed Tower")) {
            cellSelectionController.ClickAction = new CellSelection.SelectionEvent(CreateSeedTower);
        }
    }

    void CreateBase(object sender, System.EventArgs e) {
        if (cellSelectionController.SelectedCell != null) {
            HexCell cell = cellSelectionController.SelectedCell.GetComponent<HexCell>();

            if (cell.tower == null) {
                towerFactory.CreateBase(cell);
                spawnCell.baseCell = cell;
            }
        }
    }

    void CreateTower(object sender, System.EventArgs e) {
        if (cellSelectionController.SelectedCell != null) {
            HexCell cell = cellSelectionController.SelectedCell.GetComponent<HexCell>();

            if (cell.tower == null) {
                towerFactory.CreateTower(cell);
            }
        }
    }

    void CreateSeedTower(object sender, System.EventArgs e) {
        if (cellSelectionController.SelectedCell != null) {
            HexCell cell = cellSelectionController.SelectedCell.GetComponent<HexCell>();

            if (cell.tower == null) {
                towerFactory.CreateSeedTower(cell);
            }
        }
    }
}
