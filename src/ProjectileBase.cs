/*
 * Base for damaging projectiles: Start spawns a copy of the optional detonation effect at its
 * position, and Damage runs every hit action before dealing damageToDeal.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProjectileBase : MonoBehaviour {
    public float damageToDeal = 5.0f;
    public Detonator detonation;
    public List<HitAction> hitActions = new List<HitAction>();

    public void Start() {
        if ( detonation != null ) {
            Detonator explosion = ((GameObject)Instantiate( detonation.gameObject ) ).
                GetComponent<Detonator>();
            explosion.transform.position = transform.position;
            // Triggered by hand only when the copy will not explode on its own.
            if ( !explosion.explodeOnStart)  explosion.Explode();
        }
    }

    public void Damage( Enemy enemy ) {
        foreach (HitAction action in hitActions) {
            action.Action( enemy );
        }
        enemy.DealDamage( damageToDeal );
    } 

    /// <summary>
    /// Multiplies the damage, so 1.2 turns 5 into 6.
    /// </summary>
    public void BuffPercent( float amount ) {
        damageToDeal *= amount;
    }
}
