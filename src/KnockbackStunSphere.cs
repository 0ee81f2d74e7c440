/*
 * An expanding sphere that stuns each enemy it touches, stacking onto any existing stun, and
 * pushes it back against its path direction.
 */
using UnityEngine;
using System.Collections;

public class KnockbackStunSphere : ExpandingSphereProjectile {
    public float stunDuration = 0.5f;
    public float knockbackForce = 500;
    public float stunTorque = 500;

    public override void ApplyStatusEffect(Enemy enemy) {
        if ( enemy != null && enemy.GetComponent<StunEffect>() != null ) {
            enemy.GetComponent<StunEffect>().Stack(stunTorque, stunDuration);
        } else if ( enemy != null ) {
            StunEffect _stun = enemy.gameObject.AddComponent<StunEffect>();
            _stun.duration = stunDuration;
            _stun.quantity = stunTorque;
        }

        if ( enemy != null ) {
            PathFollower pathFollower = enemy.GetComponent<PathFollower>();
            if ( pathFollower != null ) {
                Vector3 currentDirection = pathFollower.Direction;
                Vector3 xzDirection = new Vector3( currentDirection.x, 0, currentDirection.z );

                // Force lies flat in XZ and is scaled by a quarter of the mass: knockbackForce 500
                // on a mass-2 body gives 250, opposite the path direction.
                enemy.rigidbody.AddForce( xzDirection.normalized * -knockbackForce * enemy.rigidbody.mass * .25f );
            }
        }
    }

}
