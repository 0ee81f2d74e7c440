/*
 * Grows a trigger sphere from the minimum to the maximum radii over duration seconds and, when
 * autodestruct is set, destroys it once that time passes. Each enemy entering the trigger takes
 * base damage and hit actions, then ApplyStatusEffect, which subclasses override.
 */
using UnityEngine;

public class ExpandingSphereProjectile : ProjectileBase {
    public float minRadiusX;
    public float minRadiusY;
    public float maxRadiusX = 5;
    public float maxRadiusY = 5;
    public float duration = 1;
    public bool autodestruct = true;

    private float elapsed;

    private void Start () {
        base.Start();
	}

    void Update() {
        // X radius sets both x and z scale. With radii 0 to 5 and duration 1, at 0.5 seconds the
        // scale is 2.5.
        float currentRadiusX = Mathf.Lerp(minRadiusX, maxRadiusX, elapsed/duration);
        float currentRadiusY = Mathf.Lerp(minRadiusY, maxRadiusY, elapsed/duration);
        transform.localScale = new Vector3(currentRadiusX, currentRadiusY, currentRadiusX);

        elapsed += Time.deltaTime;
        if ( autodestruct && elapsed > duration ) {
            Destroy( gameObject );
        }

    }

    public virtual void ApplyStatusEffect(Enemy enemy) {}

    void CollisionHandler( Collider other, System.EventArgs e) {
        Enemy enemy = other.GetComponent<Enemy>();
        if ( enemy != null ) {
            Damage( enemy );
            ApplyStatusEffect(enemy);
        }
    }

    private void OnTriggerEnter(Collider other) {
        CollisionHandler(other, null);
    }
}
