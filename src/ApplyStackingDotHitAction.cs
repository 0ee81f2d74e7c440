/*
 * On a hit, gives the enemy a stacking damage-over-time effect copied from the prototype's
 * settings.
 */
using UnityEngine;
using System.Collections;

public class ApplyStackingDotHitAction : HitAction {
    public StackingDamageOverTimeEffect effectPrototype;

	public override void Action( Enemy enemy ) {
        StackingDamageOverTimeEffect effect = enemy.GetComponent<StackingDamageOverTimeEffect>();
        // An enemy already carrying the effect has the prototype's quantity and duration stacked
        // onto it, so it never gets a second component.
        if ( effect == null ) {
            StackingDamageOverTimeEffect newEffect = enemy.gameObject.AddComponent<StackingDamageOverTimeEffect>();
            newEffect.quantity = effectPrototype.quantity;
            newEffect.maxStack = effectPrototype.maxStack;
            newEffect.duration = effectPrototype.duration;
        } else {
            effect.Stack(effectPrototype.quantity, effectPrototype.duration);
        }
	}
}
