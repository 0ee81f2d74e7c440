using UnityEngine;

/// <summary>
/// Shows a copy of the tower about to be built on the selected cell. The copy cannot fire, is in
/// preview mode (preview materials, no wall collider) and no cell holds it.
/// </summary>
public class TowerPreviewManager : MonoBehaviour {
	
	public CellSelection cellSelection;
	
	private Tower towerToPreview;
	private Tower preview;
	private TowerMaterialHandler previewMaterials;
	
	public Tower TowerToPreview {
		get {
			return towerToPreview;
		}
		set {
			if(preview != null) {
				Destroy(preview.gameObject);
			}
			preview = null;
			previewMaterials = null;
			towerToPreview = value;
			if(towerToPreview != null) {
				GameObject previewObject = (GameObject)Instantiate(towerToPreview.gameObject);
				preview = previewObject.GetComponent<Tower>();
				preview.canFire = false;
				preview.cell = null;
				previewMaterials = previewObject.GetComponent<TowerMaterialHandler>();
				if(previewMaterials != null) {
					previewMaterials.SetPreviewMode();
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(preview == null) {
			return;
		}
		HexCellView cellView = cellSelection.SelectedCell;
		if(cellView != null && cellView.GetComponent<HexCell>().tower == null) {
			preview.transform.position = cellView.transform.position;
			if(previewMaterials != null) {
				previewMaterials.ShowTower();
			}
		} else if(previewMaterials != null) {
			previewMaterials.HideTower();
		}
	}
}
