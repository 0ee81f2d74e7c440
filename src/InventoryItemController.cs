using UnityEngine;

class InventoryItemController
{
	/// <summary>
	/// Set only from the current mouse position when a cell is clicked.
	/// </summary>
	private Vector3 pickupSpot;		//where the mouse clicked
	
	void Update()
	{
		
	}
	
	void InventoryCellClicked()
	{
		pickupSpot = Input.mousePosition;
	}
}
