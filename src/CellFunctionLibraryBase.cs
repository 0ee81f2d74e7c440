/*
 * Decides whether a hex cell may take a tower and, once it does, commits the result. CheckBlocking
 * copies the pathfinder's valid-path set, drops paths through the cell, then tests in order that
 * every spawn cell still reaches its base with the cell impassable, that no enemy stands in the
 * cell, and that no enemy whose path crosses the cell loses its route. RecalculatePaths belongs
 * after a successful CheckBlocking, since it installs the copy CheckBlocking built and reroutes
 * the affected enemies.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class CellFunctionLibraryBase : MonoBehaviour {
    public CellUserAction BlockingActionAttempt;
    public CellUserAction InsufficientResourceAttempt;
    public ActiveEnemyCollection enemyCollection;
    public List<SpawnCell> spawnCells;
    public TowerFactoryBase towerFactory;

    /// <summary>
    /// Set by KeepsMainPathOpen to the last spawn path found; a failed search leaves it as it was.
    /// </summary>
    protected List<HexCell> activePath;

    /// <summary>
    /// Working copy built by CheckBlocking and read by the path tests and RecalculatePaths; null
    /// until CheckBlocking first runs.
    /// </summary>
    private ValidPathSet tempValidPaths;


    public void Start() {
        // With no spawn cells assigned in the inspector, the shared static list is used.
        if ( spawnCells == null || spawnCells.Count == 0) {
            spawnCells = SpawnCell.activeSpawnCells;
        }
    }

    public virtual bool CheckBlocking(HexCell cell) {
        bool success = true;

        if ( spawnCells == null || spawnCells.Count == 0 ) {
            spawnCells = SpawnCell.activeSpawnCells;
        }

        tempValidPaths = towerFactory.pathfinder.validPaths.Duplicate();
        tempValidPaths.InvalidatePathsWithCell( cell );

        //the cell cannot contain an enemy
        if ( !KeepsMainPathOpen(cell) ) { success = false; }
        if ( success && !CheckEnemyPosition( cell ) ) { success = false; }

        if ( success && PlacingTowerInCellWouldBlockPath( cell ) ) { success = false; }

        // The callback fires once whichever test failed, with a null EventArgs.
        if ( !success && BlockingActionAttempt != null ) { BlockingActionAttempt(cell, null); }
        return success;
    }

    public bool KeepsMainPathOpen(HexCell cell) {
        bool success = true;
        //try  placing the tower
        int spawnIndex = 0;
        bool cellPassable = cell.isPassable;
        // The cell is made impassable only for the searches and restored afterwards, so the grid
        // is unchanged on return.
        cell.isPassable = false;
        
        while ( success && spawnIndex < spawnCells.Count ) {
            SpawnCell spawnCell = spawnCells[spawnIndex];
            List<HexCell> path = towerFactory.pathfinder.FindPathFrom(spawnCell, spawnCell.baseCell, tempValidPaths);
            if ( path == null ) { 
                success = false;  
            } else {
                activePath = path;
            }

            spawnIndex ++;
        }
        cell.isPassable = cellPassable;
        
        return success;
    }

    public bool PlacingTowerInCellWouldBlockPath( HexCell cell ) {
        //enemies whose paths currently contain cell
        List<Enemy> enemies = EnemiesWhosePathContainsCell( cell );
        foreach ( Enemy enemy in enemies) {
            bool cellPassable = cell.isPassable;
            cell.isPassable = false;
            List<HexCell> path = towerFactory.pathfinder.FindPathFrom( 
                                    enemy.GetComponent<PathFollower>().currentCell, 
                                    spawnCells[0].baseCell , tempValidPaths);
            cell.isPassable = cellPassable;

            if ( path == null ) {
                // Returns at the first enemy left without a path.
                return true;
            }
        }

        return false;

    }

    public List<Enemy> EnemiesWhosePathContainsCell( HexCell cell ) {
        List<Enemy> enemyList = new List<Enemy>();
        foreach (Enemy enemy in enemyCollection.activeEnemies ) {
            List<HexCell> path = enemy.GetComponent<PathFollower>().Path;
            if ( path != null && path.Contains( cell ) ) {
                enemyList.Add( enemy );
            }
        }

        return enemyList;
    }

    protected bool CheckEnemyPosition( HexCell cell ) {
        return !enemyCollection.CellContainsEnemy( cell );
    }

    public void RecalculatePaths( HexCell cell ) {
        towerFactory.pathfinder.validPaths = tempValidPaths;
        foreach ( Enemy enemy in EnemiesWhosePathContainsCell( cell ) ) {
            enemy.GetComponent<PathFollower>().RecalculatePath();
        }
    }
}
