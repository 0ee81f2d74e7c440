/*
 * Fills prototypeByTowerType in Start with the five assigned prototypes, keyed by their towerType.
 * Two prototypes sharing a towerType make the initializer throw, and so does an unassigned
 * prototype when its towerType is read.
 */
using UnityEngine;
using System.Collections.Generic;

public class DiffusionTowerFactory : TowerFactoryBase
{
    public Tower churchTower, watchTower, wizardTower, housesTower;
    public Tower stoneHenge;

    void Start()
    {
        prototypeByTowerType = new Dictionary<string, Tower>
        {
            {churchTower.towerType, churchTower},
            {watchTower.towerType, watchTower},
            {wizardTower.towerType, wizardTower},
            {housesTower.towerType, housesTower},
            {stoneHenge.towerType, stoneHenge}
        };
        
    }

}
