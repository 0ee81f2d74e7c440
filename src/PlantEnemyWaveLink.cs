/*
 * Supplies a wave's enemy prototype from PlantEnemies' table, using the type chosen here.
 */
using UnityEngine;

public class PlantEnemyWaveLink : EnemyWaveLink {

    public PlantEnemies.EnemyType enemyType;

    // Use this for initialization
    public void Start() {
        base.Start();
    }

    public override Enemy EnemyPrototype() {
        return GetComponent<Wave>().enemyPrototype = PlantEnemies.enemyDictionary[enemyType];
    }
}
