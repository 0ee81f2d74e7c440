/*
 * When disabled, asks treeManager to put back every hidden or removed tree.
 */
using UnityEngine;

public class TerrainRemoveHandler : MonoBehaviour {

	public TreeManager treeManager;

	void OnDisable () {
		treeManager.ReplaceTrees();
	}

}
