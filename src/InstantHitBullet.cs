/*
 * Damages its target as soon as it starts, then, until it self-destructs after
 * timeBeforeDestruction seconds, faces a marker that follows the target while it lives; the marker
 * is removed when disabled.
 */
using UnityEngine;
using System.Collections;

public class InstantHitBullet : TrackingProjectile {
    public float timeBeforeDestruction = .5f;
    private GameObject targetMarker;

    private void Start() {
        Damage( target );

        targetMarker = new GameObject("bulletTarget");
        targetMarker.transform.position = target.transform.position;

        StartCoroutine( SelfDestruct() );
    }
    private void OnDisable () {
        Destroy(targetMarker.gameObject);
    }

    private IEnumerator SelfDestruct() {
        yield return new WaitForSeconds( timeBeforeDestruction );
        Destroy( gameObject );
    }

    private void FixedUpdate() {
        if ( !target.isDead ) {
            targetMarker.transform.position = target.transform.position;
        }
        // After the target dies the marker keeps its last position, so the aim stays fixed.
        transform.LookAt( targetMarker.transform );
    }
}
