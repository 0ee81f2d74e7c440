/*
 * Keeps a running list of live enemies by listening for spawns from any spawn cell and dropping
 * each enemy when it dies. It answers which enemies stand in a hex cell by comparing each enemy's
 * PathFollower current cell with it. The spawn subscription lasts from Start until OnDestroy.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ActiveEnemyCollection : MonoBehaviour {

    public Pathfinder pathFinder;

    public List<Enemy> activeEnemies = new List<Enemy>();

    private void Start() {
        SpawnCell.SpecificEnemySpawnAnywhere += EnemySpawned;
    }

    private void OnDestroy() {
        SpawnCell.SpecificEnemySpawnAnywhere -= EnemySpawned;
    }

    private void EnemySpawned( Enemy enemy, EventArgs e) {
        enemy.Died += EnemyDied;
        activeEnemies.Add( enemy );
    }

    private void EnemyDied( Enemy enemy, EventArgs e) {
        if ( activeEnemies.Contains( enemy ) ) {
            activeEnemies.Remove( enemy );
        } 
    }

    /// <summary>
    /// Scans every active enemy in turn, so the cost grows with the enemy count; each listed enemy
    /// must carry a PathFollower.
    /// </summary>
    public List<Enemy> EnemiesInCell( HexCell cell ) {
        HexCellView hexView = cell.GetComponent<HexCellView>();
        List<Enemy> enemiesInCell = new List<Enemy>();
        foreach ( Enemy enemy in activeEnemies ) {
            if ( enemy.GetComponent<PathFollower>().currentCell == cell ) {
                enemiesInCell.Add( enemy );
            }
        }

        return enemiesInCell;
    }

    public bool CellContainsEnemy( HexCell cell ) {
        return (EnemiesInCell(cell).Count > 0);
    }
}
