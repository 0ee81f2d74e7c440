/*
 * Takes percentDamage of a living enemy's current HP: at 0.05, 200 becomes 190.
 */
using UnityEngine;

public class CrushingBlowHitAction : HitAction {
    public float percentDamage = 0.05f;

    public override void Action( Enemy enemy ) {
        if ( !enemy.isDead ) {
            enemy.HP *= (1 - percentDamage);
        }
    }

}
