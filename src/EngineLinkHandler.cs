/*
 * Copies the scene's assigned spawn cells, grids, levels and light source into shared static
 * fields in Awake, ahead of any Start that reads them.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("HexTower/Engine/EngineLinkHandler")]
public class EngineLinkHandler : MonoBehaviour {
    public List<SpawnCell> spawnCells;
    public List<HexGrid> hexGrids;
    public List<Level> levels;
    public Transform lightSource;

    void Awake() {
        SpawnCell.activeSpawnCells = spawnCells;
        HexGrid.activeGrids = hexGrids;
        Level.activeLevels = levels;
        Level.lightSource = lightSource;
    }
}
