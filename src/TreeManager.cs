/*
 * Lets other code hide, show or remove the terrain trees standing in a hex cell. On the first
 * Update where a terrain exists and the grid has cell views, each tree is assigned to a cell.
 * Later calls rebuild the terrain's treeInstances array from a copy with that cell's trees taken
 * out or added back. ReplaceTrees runs at most once and puts every indexed and removed tree back
 * on disable.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TreeManager : MonoBehaviour {

    public HexGrid grid;
    bool treesIndexed;
    public bool treesReplaced;
    public Terrain activeTerrain;
    /// <summary>
    /// Trees that lie in no cell are not indexed, so hide and show never affect them.
    /// </summary>
    public Dictionary<HexCellView, List<TreeInstance>> treesByCellView = new Dictionary<HexCellView, List<TreeInstance>>();
    public List<TreeInstance> removedTrees = new List<TreeInstance>();

	// Use this for initialization
	void Start () {
        if (activeTerrain == null) {
            activeTerrain = Terrain.activeTerrain;
        }
        if (grid == null) {
            grid = HexGrid.activeGrids[0];
        }
	}
	
	// Update is called once per frame
	void Update () {
        if ((activeTerrain != null) && !treesIndexed && grid.cellViews.Count > 0) {
            IndexTreesByCellView();
            treesIndexed = true;
        }
	}

    public void HideTreesInCellView(HexCellView cellView) {
        if (treesByCellView.ContainsKey(cellView)) {
            List<TreeInstance> treeList = new List<TreeInstance>(activeTerrain.terrainData.treeInstances);
            foreach(TreeInstance tree in treesByCellView[cellView]) {
                // TreeInstance is a struct, so Remove matches by value and drops the first equal
                // entry.
                treeList.Remove(tree);
            }
            activeTerrain.terrainData.treeInstances = treeList.ToArray();
        }
    }

    public void HideTreesInCellViews(List<HexCellView> cellViews) {
        foreach (HexCellView cellView in cellViews) {
            HideTreesInCellView(cellView);
        }
    }

    public void RemoveTreesInCellView(HexCellView cellView) {
        if (treesByCellView.ContainsKey(cellView)) {
            List<TreeInstance> treeList = new List<TreeInstance>(activeTerrain.terrainData.treeInstances);
            foreach (TreeInstance tree in treesByCellView[cellView]) {
                treeList.Remove(tree);
                removedTrees.Add(tree);
            }
            // Once the entry is dropped, later hide and show calls for this cell do nothing; only
            // ReplaceTrees brings these trees back.
            treesByCellView.Remove(cellView);
            activeTerrain.terrainData.treeInstances = treeList.ToArray();
        }
    }

    public void ShowTreesInCellView(HexCellView cellView) {
        if (treesByCellView.ContainsKey(cellView)) {
            List<TreeInstance> treeList = new List<TreeInstance>(activeTerrain.terrainData.treeInstances);
            foreach(TreeInstance tree in treesByCellView[cellView]) {
                // Adds the trees without checking for duplicates, so each call pairs with an
                // earlier HideTreesInCellView for the same cell.
                treeList.Add(tree);
            }
            activeTerrain.terrainData.treeInstances = treeList.ToArray();
        }
    }

    public void ShowTreesInCellViews(List<HexCellView> cellViews) {
        foreach (HexCellView cellView in cellViews) {
            ShowTreesInCellView(cellView);
        }
    }

    void IndexTreesByCellView() {
        float maxRange = 2000f;
        Vector3 terrainOriginPoint = Terrain.activeTerrain.transform.position;
        List<TreeInstance> treeList = new List<TreeInstance>();
        
        treeList.AddRange(activeTerrain.terrainData.treeInstances);
        foreach (TreeInstance tree in treeList) {
            bool cellFound = false;
            int i = 0;
            // Maps the tree's normalized position to world X and Z with a fixed 2000-unit span.
            // For example, x 0.25 with a terrain origin x of -1000 gives 500 - 1000 = -500.
            Vector3 treeVector = new Vector3((tree.position.x * maxRange) + terrainOriginPoint.x, 0, (tree.position.z * maxRange) + terrainOriginPoint.z);
            // Stops at the first cell whose vertices contain the point, so each tree belongs to at
            // most one cell.
            while (!cellFound && i < grid.cellViews.Count) {
                HexCellView cell = grid.cellViews[i];
                if (SGeometry.PointInPoly(treeVector, cell.verticies)) {
                    cellFound = true;
                    if (!treesByCellView.ContainsKey(cell)) {
                        treesByCellView.Add(cell, new List<TreeInstance>());
                    }
                    treesByCellView[cell].Add(tree);
                }
                i++;
            }
        }
    }

    public void ReplaceTrees() {
        if (!treesReplaced) {
            List<TreeInstance> treeList = new List<TreeInstance>(activeTerrain.terrainData.treeInstances);
            foreach (KeyValuePair<HexCellView, List<TreeInstance>> kvp in treesByCellView) {
                foreach (TreeInstance tree in kvp.Value) {
                    // The Contains checks skip trees still on the terrain, so each hidden tree is
                    // added back once.
                    if (!treeList.Contains(tree)) {
                        treeList.Add(tree);
                    }
                }
            }
            foreach (TreeInstance tree in removedTrees) {
                if (!treeList.Contains(tree)) {
                    treeList.Add(tree);
                }
            }
            activeTerrain.terrainData.treeInstances = treeList.ToArray();
            // Later calls do nothing, including the one from OnDisable after a
            // TerrainRemoveHandler has already run.
            treesReplaced = true;
        }
    }

    void OnDisable() {
        ReplaceTrees();
    }
}
