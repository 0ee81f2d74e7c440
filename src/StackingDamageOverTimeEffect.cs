using UnityEngine;

/// <summary>
/// Deals quantity damage per second for each stack through Enemy.DealDamage until duration runs
/// out or the enemy dies, then removes itself. One not on an enemy is a prototype and never ticks.
/// </summary>
public class StackingDamageOverTimeEffect : MonoBehaviour {
    public float quantity;
    public int maxStack = 1;
    public float duration;

    private int stacks = 1;
    private float elapsed;
    private Enemy enemy;

    // Use this for initialization
    void Start () {
        enemy = GetComponent<Enemy>();
        if ( enemy == null ) {
            enabled = false;
        }
    }

    /// <summary>
    /// Adds a stack, up to maxStack, and starts the time over.
    /// </summary>
    public void Stack (float quantity, float duration) {
        stacks = Mathf.Min( stacks + 1, maxStack );
        this.quantity = quantity;
        this.duration = duration;
        elapsed = 0;
    }

    // Update is called once per frame
    void Update () {
        if ( enemy.isDead || elapsed >= duration ) {
            Destroy( this );
            return;
        }
        float time = Mathf.Min( Time.deltaTime, duration - elapsed );
        elapsed += time;
        enemy.DealDamage( quantity * stacks * time );
    }
}
