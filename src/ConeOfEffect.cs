/*
 * Runs a tower's area attack: while the tower can fire and has a target, the emitters are on and
 * the cone faces the target. Trigger enter and exit keep a list of enemies inside, each added once
 * and dropped when it leaves, dies or is destroyed. Pulse damages every enemy on that list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ConeOfEffect : ProjectileBase {
    public Tower tower;

    public List<ParticleEmitter> emitters;
    public List<Enemy> enemiesInArea = new List<Enemy>();

    private void Start() {

    }

    private void Update() {
        if ( tower.canFire && tower.currentTarget != null ) {
            foreach ( ParticleEmitter emitter in emitters ) {
                emitter.emit = true;
            }
            transform.LookAt( tower.currentTarget.transform );
        } else {
            foreach ( ParticleEmitter emitter in emitters) {
                emitter.emit = false;
            }
        }

    }

    private void OnTriggerEnter( Collider other ) {
        if ( other.rigidbody != null && other.rigidbody.gameObject.GetComponent<Enemy>() != null ) {
            Enemy enemy = other.rigidbody.gameObject.GetComponent<Enemy>();
            if (!enemiesInArea.Contains( enemy ) ) {
                enemiesInArea.Add(enemy);
                enemy.Died += RemoveFromAreaList;
                enemy.Destroyed += RemoveFromAreaList;
            }
        }
    }
    /// <summary>
    /// Unsubscribes only when the enemy is listed, so a second exit, or a death after leaving, does
    /// nothing.
    /// </summary>
    private void RemoveFromAreaList( Enemy enemy, EventArgs e) {
        if ( enemiesInArea.Contains(enemy) ) {
            enemy.Died -= RemoveFromAreaList;
            enemy.Destroyed -= RemoveFromAreaList;
            enemiesInArea.Remove(enemy);
        }
    }

    private void OnDestroy() {
        // Enemies still in the cone when it goes, with its tower or its mode, are let go.
        foreach ( Enemy enemy in enemiesInArea.ToArray() ) {
            RemoveFromAreaList( enemy, null );
        }
    }

    public void Pulse() {
        // A copy is walked so RemoveFromAreaList, if raised during Damage, does not change the
        // collection under the loop.
        Enemy[] enemiesCopy = new Enemy[ enemiesInArea.Count ];
        enemiesInArea.CopyTo( enemiesCopy );

        foreach ( Enemy enemy in enemiesCopy ) {
            Damage( enemy );
        }
    }
    private void OnTriggerExit( Collider other) {
        if ( other.rigidbody != null && other.rigidbody.gameObject.GetComponent<Enemy>() != null ) {
            Enemy enemy = other.rigidbody.gameObject.GetComponent<Enemy>();
            RemoveFromAreaList( enemy, null);
        }
    }
}
