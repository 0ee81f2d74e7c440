/*
 * Keeps the three tiers of each projectile family so that an upgrade can buff a whole family at
 * once. Start groups the inspector-assigned tiers into one list per family plus a combined
 * projectiles list, then publishes the instance as activeLibrary. Each Upgrade method calls
 * BuffPercent with the same amount on every tier of its family.
 */
using System.Collections.Generic;
using UnityEngine;

public class SarnathProjectileLibrary : MonoBehaviour {

    public static SarnathProjectileLibrary activeLibrary;

    //level one projectiles
    public ProjectileBase standardI, sniperI, wizardFireI, meteorI, meteorExplosionI;
    public SlowSphereProjectile holyNovaSlowI;
    public ResourceGainOnHit manaFontResourceGainI;

    //level-two projectiles
    public ProjectileBase standardII, sniperII, wizardFireII, meteorII, meteorExplosionII;
    public SlowSphereProjectile holyNovaSlowII;
    public ResourceGainOnHit manaFontResourceGainII;

    //level-three projectiles
    public ProjectileBase standardIII, sniperIII, wizardFireIII, meteorIII, meteorExplosionIII;
    public SlowSphereProjectile holyNovaSlowIII;
    public ResourceGainOnHit manaFontResourceGainIII;

    public List<ProjectileBase> standard, sniper, wizardFire, meteor, meteorExplosion;
    public List<SlowSphereProjectile> holyNovaSlow;
    public List<ResourceGainOnHit> manaFontResourceGain;

    public List<ProjectileBase> projectiles;

    /// <summary>
    /// The Upgrade methods need these lists, so they need Start to have run. activeLibrary is set
    /// last, after the lists exist.
    /// </summary>
    private void Start() {
        standard = new List<ProjectileBase> {
          standardI, standardII, standardIII
        };
        sniper = new List<ProjectileBase> {
          sniperI, sniperII, sniperIII
        };
        wizardFire = new List<ProjectileBase> {
          wizardFireI, wizardFireII, wizardFireIII
        };
        meteor = new List<ProjectileBase> {
          meteorI, meteorII, meteorIII
        };
        meteorExplosion = new List<ProjectileBase> {
          meteorExplosionI, meteorExplosionII, meteorExplosionIII
        };
        holyNovaSlow = new List<SlowSphereProjectile> {
          holyNovaSlowI, holyNovaSlowII, holyNovaSlowIII
        };
        manaFontResourceGain = new List<ResourceGainOnHit> {
          manaFontResourceGainI, manaFontResourceGainII, manaFontResourceGainIII
        };

        // Holds eighteen entries: the six ProjectileBase families, each in tier order. The mana
        // font resource-gain tiers are kept only in manaFontResourceGain.
        projectiles = new List<ProjectileBase> {
            standardI, standardII, standardIII,
            sniperI, sniperII, sniperIII,
            wizardFireI, wizardFireII, wizardFireIII,
            meteorI, meteorII, meteorIII, meteorExplosionI, meteorExplosionII, meteorExplosionIII,
            holyNovaSlowI, holyNovaSlowII, holyNovaSlowIII
        };
        activeLibrary = this;
    }

    public void UpgradeStandard(float amount) {
        foreach (ProjectileBase p in standard) {
            // Tiers I, II and III get the same percentage.
            p.BuffPercent(amount);
        }
    }

    public void UpgradeSniper(float amount) {
        foreach (ProjectileBase p in sniper) {
            p.BuffPercent(amount);
        }
    }

    public void UpgradeWizardFire(float amount) {
        foreach (ProjectileBase p in wizardFire) {
            p.BuffPercent(amount);
        }
    }

    /// <summary>
    /// A meteor upgrade also buffs the three meteorExplosion tiers by the same amount.
    /// </summary>
    public void UpgradeMeteor(float amount) {
        foreach (ProjectileBase p in meteor) {
            p.BuffPercent(amount);
        }
        foreach (ProjectileBase p in meteorExplosion) {
            p.BuffPercent(amount);
        }
    }

    public void UpgradeHolyNovaSlow(float amount) {
        foreach (SlowSphereProjectile p in holyNovaSlow) {
            p.BuffPercent(amount);
        }
    }

    public void UpgradeManaFontDrain(float amount) {
        foreach (ResourceGainOnHit p in manaFontResourceGain) {
            p.BuffPercent(amount);
        }
    }
}
