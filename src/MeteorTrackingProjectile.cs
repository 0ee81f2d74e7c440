/*
 * Launches a meteor upward and away from its target, then pulls it toward the target each physics
 * step. On any collision it damages a struck enemy, spawns the explosion prefab and destroys
 * itself, whether or not it hit an enemy.
 */
using UnityEngine;

public class MeteorTrackingProjectile : TrackingProjectile {
    public float initalVelocityTowardsEnemy;
    public GameObject explosionPrefab;
    public float initialVerticalVelocity = 15;
    public float blastRadius = 25;
    /// <summary>
    /// Keeps the last direction to the target, so once the target is gone the meteor keeps being
    /// pushed the same way.
    /// </summary>
    private Vector3 lastValidDirection = new Vector3(); 

	// Use this for initialization
	public void Start () {
	    if ( rigidbody != null ) {
            // Away from the target plus straight up: with initialVerticalVelocity 15 and zero
            // speed toward the enemy, it simply rises at 15.
            rigidbody.velocity = ((transform.position - target.transform.position).normalized * initalVelocityTowardsEnemy) +
                    initialVerticalVelocity*Vector3.up;
        }
	}

	// Update is called once per frame
	private void Update () {
	    if ( target != null ) {
            transform.LookAt( target.transform );
        }
	}

    private void FixedUpdate() {
        
        if ( target != null ) {
            lastValidDirection = (target.gameObject.transform.position - this.transform.position).normalized;
        } 
        rigidbody.AddForce( lastValidDirection * forcePerUpdate );
    }

    public void OnCollisionEnter( Collision collision ) {
        if (collision.rigidbody != null && collision.rigidbody.gameObject.GetComponent<Enemy>() != null) {
            collision.rigidbody.gameObject.GetComponent<Enemy>().DealDamage( damageToDeal );
        }
        Explode();

        if ( target != null ) {
            // Removes the TargetDestroyed handler before the object goes.
            target.Destroyed -= TargetDestroyed;
        }
        Destroy(gameObject);
    }

    public void Explode() {
        GameObject explosion = (GameObject)Instantiate( explosionPrefab );
        explosion.transform.position = transform.position;
    }
}
