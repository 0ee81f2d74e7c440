/*
 * Homes on a target by adding force toward it each physics step and destroys itself when the
 * target is destroyed or lost. On trigger or collision contact with any enemy, not just the
 * target, it damages that enemy, unhooks from the target's Destroyed event and destroys itself.
 */
using UnityEngine;

public class TrackingProjectile : ProjectileBase {
    public Enemy target;
    private Transform targetTransform;
    /// <summary>
    /// These hide the Component members of the same names and stay null until Start fills them.
    /// </summary>
    private Transform transform;
    private Rigidbody rigidbody;
    public float forcePerUpdate = 55f;

    public void Start() {
        base.Start();
        // With no target it never subscribes, and FixedUpdate destroys it on the first physics
        // step.
        if ( target != null ) {
            target.Destroyed += TargetDestroyed;
            targetTransform = target.transform;
        }
        transform = GetComponent<Transform>();
        rigidbody = GetComponent<Rigidbody>();
    }

    public void TargetDestroyed( object sender, System.EventArgs e ) {
        target = null;
        Destroy( gameObject );
    }

    private void FixedUpdate() {
        if ( target != null ) {
            rigidbody.AddForce( (targetTransform.position - transform.position).normalized * forcePerUpdate );
        } else {
            Debug.Log("target null");
            Destroy( gameObject );
        }
    }

    public void OnTriggerEnter( Collider other) {
        if ( other.rigidbody != null && other.rigidbody.gameObject.GetComponent<Enemy>() != null ) {
            if ( target != null ) {
                // Unhooked first so the destroyed projectile is no longer called when the target
                // goes.
                target.Destroyed -= TargetDestroyed;
            }
            Damage( other.rigidbody.gameObject.GetComponent<Enemy>() ); 
            Destroy( gameObject );
        }
    }

    public void OnCollisionEnter( Collision collision ) {
        if ( collision.rigidbody != null && collision.rigidbody.gameObject.GetComponent<Enemy>() != null ) {
            if ( target != null ) {
                target.Destroyed -= TargetDestroyed;
            }
            Damage( collision.rigidbody.gameObject.GetComponent<Enemy>() );
            Destroy( gameObject );
        }
    }
}
