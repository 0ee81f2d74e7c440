/*
 * Builds a tower on an empty hex cell when the player can pay and CheckBlocking passes. It charges
 * the prototype's TowerCost and raises that prototype's price, then recomputes paths and rebuilds
 * the road along activePath.
 */
using UnityEngine;

public class DiffusionCellFunctionLibrary : CellFunctionLibraryBase
{
    public RoadBuilder builder;
    public TreeManager treeManager;
    /// <summary>
    /// Multiplier applied to a prototype's cost after each purchase, so 100 becomes 115 and then
    /// 132.25.
    /// </summary>
    static public float costIncreasePerTower = 1.15f;

    private TowerCost towerCost;

    public void BuildTowerOfType(Tower tower, HexCell cell)
    {
        if (cell.tower == null && CheckCost(tower) && CheckBlocking(cell))
        {
            towerCost = tower.GetComponent<TowerCost>();

            if (treeManager != null)
            {
                treeManager.RemoveTreesInCellView(cell.GetComponent<HexCellView>());
            }

            GameObject newTower = towerFactory.CreateTowerOfType(tower, cell);
            // A tower without a TowerCost is free and its price does not rise.
            if (towerCost != null)
            {
                // Points the new tower at the prototype's cost record. The deduction and the price
                // rise act on the prototype, so the next build of this type costs more.
                newTower.GetComponent<TowerCost>().prototypeCost = towerCost;
                towerCost.resource.Quantity -= towerCost.cost;
                towerCost.cost *= costIncreasePerTower;
            }
            RecalculatePaths(cell);
            builder.BuildRoad(activePath);
        }
    }

    private bool CheckCost(Tower tower)
    {
        bool available = true;

        if (tower.GetComponent<TowerCost>() != null)
        {
            TowerCost tc = tower.GetComponent<TowerCost>();

            if (!tc.resource.Available(tc.cost))
            {
                available = false;
            }
        }

        // Raised, with null arguments, only when the affordability check fails.
        if (!available && InsufficientResourceAttempt != null)
        {
            InsufficientResourceAttempt(null, null);
        }

        return available;
    }
}
