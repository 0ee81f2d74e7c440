/*
 * An expanding sphere that slows each enemy it touches, stacking quantity and duration onto an
 * existing slow or adding a new one; BuffPercent scales the slow amount.
 */
using UnityEngine;
using System.Collections;

public class SlowSphereProjectile : ExpandingSphereProjectile {
    public float slowQuantity = 0.5f;
    public float slowDuration = 2;

    public override void ApplyStatusEffect(Enemy enemy) {
        if ( enemy.GetComponent<SlowEffect>() != null ) {
            enemy.GetComponent<SlowEffect>().Stack(slowQuantity, slowDuration);
        } else {
            SlowEffect _slow = enemy.gameObject.AddComponent<SlowEffect>();
            _slow.quantity = slowQuantity;
            _slow.duration = slowDuration;
        }
    }

    public void BuffPercent(float quantity) {
        slowQuantity *= quantity;
    }
}
