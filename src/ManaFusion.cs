/*
 * Spends mana to raise mana's maximum for good, then makes each later use cost more.
 */
using UnityEngine;

public class ManaFusion : TargetedAbility {
    public Resource mana;
    public float maxValueIncrease = 100f;

    public void Activate() {
        if (mana.Available(cost)) {
            mana.Quantity -= cost;
            mana.maxQuantity += maxValueIncrease;
            cost += costIncreasePerUse;
        }
    }
}
