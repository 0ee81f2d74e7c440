/*
 * Base for extra effects a projectile applies to each enemy it damages.
 */
using UnityEngine;

public abstract class HitAction : MonoBehaviour {
    public abstract void Action( Enemy enemy );
}
