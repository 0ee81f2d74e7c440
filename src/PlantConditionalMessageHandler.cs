/*
 * Shows a message when a hormone is applied to an empty cell. On that event it counts occupied
 * cells across all active grids and picks one of two message texts. It then closes the message
 * through the inherited delayed-close coroutine. Start runs base.Start before subscribing to
 * towerFunctions.
 */
using UnityEngine;
using System.Linq;

public class PlantConditionalMessageHandler : CondtionalMessageHandler {

	public string horomoneOnEmptyCellMessageHead = "Hormones must be applied to plants or seeds.";
	public string horomoneOnEmptyCellMessageHeadAlt = "Please place seeds prior to adding hormones.";
	public string horomoneOnEmptyCellMessageBody = "Plant hormones have no effect on empty terrain. Please place a seed";
	public string horomoneOnEmptyCellMessageBodyAlt = "Prior to adding plant hormones, we need to add plants! Please select a seed and place one or more seeds prior to attempting to add hormones.";

	public void Start(){
		base.Start();
		towerFunctions.HormoneOnEmptyCellAttempt += HomroneOnEmptyCellHandler;
	}
	
	private void HomroneOnEmptyCellHandler(Tower tower, System.EventArgs e) {
		// Flattens the grids into their hexCells collections, each of which is iterated below as a
		// list of cells.
		var cells = HexGrid.activeGrids.SelectMany(grid => grid.hexCells).ToList();
		int planted = 0;

		foreach(var hexCellList in cells){
			foreach(HexCell cell in hexCellList){
				if (cell.tower != null){
					planted++;
				}
			}		
		}
		// More than one occupied cell picks the first text pair; zero or one picks the alternate
		// pair.
		if (planted > 1){
			StartCoroutine(DelayedMessageClose(manager.AddMessage(horomoneOnEmptyCellMessageHead, horomoneOnEmptyCellMessageBody, false)));
		} else {
			StartCoroutine(DelayedMessageClose(manager.AddMessage(horomoneOnEmptyCellMessageHeadAlt, horomoneOnEmptyCellMessageBodyAlt, false)));
		}
	}
}
