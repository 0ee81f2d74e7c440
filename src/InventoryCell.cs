/*
 * Plain class rather than a MonoBehaviour, so Unity never calls its empty Update.
 */
using UnityEngine;

class InventoryCell {
	
	void Update()
	{
	}
}
