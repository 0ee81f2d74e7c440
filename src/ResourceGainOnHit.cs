/*
 * Adds gainPerHit to the resource on each hit, within its clamp; BuffPercent scales the gain.
 */
using UnityEngine;

public class ResourceGainOnHit : HitAction {
    public Resource resource;
    public float gainPerHit = 1;

    public override void Action( Enemy enemy ) {
        resource.Quantity += gainPerHit;
    }

    public void BuffPercent( float amount ) {
        gainPerHit *= amount;
    }
}
