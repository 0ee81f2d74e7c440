/*
 * Quad damage ability. While it is ready and affordable, it multiplies every library projectile's
 * damage, starts its cooldown and a temporary ambiance, and plays an optional sound. A coroutine
 * undoes the buff after duration seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QuadDamage : TargetedAbility {
    public AudioClip clip;

    public float damageMultiplier = 4f;
    public float duration = 10f;
    public Color ambiantColor = Color.magenta;

    public void Activate() {
        if (resource.Available(cost) && abilityReady) {
            resource.Quantity -= cost;
            foreach (ProjectileBase projectile in SarnathProjectileLibrary.activeLibrary.projectiles) {
                projectile.BuffPercent(damageMultiplier);
            }

            StartCoroutine(RepealQuadDamage());
            cost += costIncreasePerUse;
            elapsed = 0;
            abilityReady = false;
            AmbianceManager.activeAmbianceManager.SetTemporaryAmbiance(ambiantColor, duration);

            // Plays through the shared sound handler's source, replacing whatever clip it held.
            if (SoundController.activeSoundHandler.audio != null && clip != null) {
                SoundController.activeSoundHandler.audio.clip = clip;
                SoundController.activeSoundHandler.audio.Play();
            }
        }
    }

    public IEnumerator RepealQuadDamage() {
        yield return new WaitForSeconds(duration);
        // The inverse is taken when the wait ends. The buff only cancels exactly if
        // damageMultiplier is unchanged over that time: 4 followed by 0.25 gives 1.
        float inverseMultiplier = 1 / damageMultiplier;

        foreach (ProjectileBase projectile in SarnathProjectileLibrary.activeLibrary.projectiles) {
            projectile.BuffPercent(inverseMultiplier);
        }
    }
}
