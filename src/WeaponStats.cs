/*
 * Serializable weapon stats with plain getters. Static lookups give scope field of view and
 * per-category ammo. Other methods turn Accuracy and Category into accuracy-impact numbers for the
 * GUI on a tenth scale.
 */
using UnityEngine;
using System;


[Serializable]
public class WeaponStats {
    public string Name;
    public WeaponCategory Category;
    public float Range = 0f;
    public float Recoil = 0f;
    public float CriticalChance = 0f;
    public float CriticalDamage = 2f;
    public float PenetrationFalloff = 0.0f; // How much damage is lost for each target penetrated
    public float Accuracy = 0;
    public float ReloadTime = 0f;
    public int Damage = 0;
    public int AmmoSize = 0;
    public int AmmoMax = 0;
    public int FirerateDelay = 0;
    public int AttackSeqLen = 0;
    public int AmmoCost = 0; // Ammo usage per fire
    public int Bullets = 0;
    public bool Automatic = false;
    public bool AllowAutoFire = true;
    public bool Silent = false;
    public bool Penetration = false;
    public float PushbackForce = 0;
    public WeaponUpgradeLevelSet[] UpgradeLevels;
    public WeaponScope Aim = WeaponScope.NoZoom;
    public ReloadType ReloadType;

    public string GetName() {
        return Name;
    }

    public float GetRange(){
        return Range;
    }
    public float GetRecoil(){
        return Recoil;
    }
    public int GetDamage(){
        return Damage;
    }

    public int GetAmmoSize(){
        return AmmoSize;
    }

    public int GetAmmoMax(){
        return AmmoMax;
    }
    public int GetAttackSeqLen(){
        return AttackSeqLen;
    }
    public bool IsMelee() {
        return Category == WeaponCategory.Melee;
    }
    public bool IsSilent(){
        return Silent;
    }
    public bool IsAutomatic(){
        return Automatic;
    }


    /// <summary>
    /// Each zoom step halves the value from 45: X2 gives 22.5, X3 11.25 and X4 5.625. Unlisted
    /// scopes fall back to 45.
    /// </summary>
    public static float GetFovAmount(WeaponScope scopeType){
        switch(scopeType)
        {
            case(WeaponScope.NoZoom):
                return 45f;
            case(WeaponScope.X2):
                return 22.5f;
            case(WeaponScope.X3):
                return 11.25f;
            case(WeaponScope.X4):
                return 5.625f;
            default:
                return 45f;
        }
    }

    /// <summary>
    /// Start ammo equals the category maximum.
    /// </summary>
    public static int GetStartAmmo(WeaponCategory category) {
        return GetMaxAmmo(category);
    }

    /// <summary>
    /// Rocket launchers get 1; Melee and any other unlisted category get 120.
    /// </summary>
    public static int GetMaxAmmo(WeaponCategory category) {
        switch(category) {
        case (WeaponCategory.Pistol):
        case (WeaponCategory.Revolver):
        case (WeaponCategory.Shotgun):
        case (WeaponCategory.Rifle):
            return 50;
        case (WeaponCategory.SMG):
        case (WeaponCategory.AssaultRifle):
        case (WeaponCategory.Misc):
            return 150;
        case(WeaponCategory.RocketLauncher):
            return 1;
        default:
            return 120;
        }
    }

    // Accuracy impact on gui
    public float MinAccuracyImpact() {
        // Negative Accuracy counts as 0 before the penalty. For example, an SMG with Accuracy 4
        // gives (4 + 6) * 0.1 = 1.0. Rifle and Misc fall through every branch with no penalty.
        float accuracy = Mathf.Max(0f, Accuracy);
        // Pistol penalty
        if(Category == WeaponCategory.Pistol || Category == WeaponCategory.Revolver || Category == WeaponCategory.Shotgun) {
            accuracy += 9f;
        }
        // SMG penalty
        else if(Category == WeaponCategory.SMG) {
            accuracy += 6f;
        }
        // Assault rile penalty
        else if(Category == WeaponCategory.AssaultRifle) {
            accuracy += 3f;
        }
        // Rocket penalty
        else if(Category == WeaponCategory.RocketLauncher) {
            accuracy += 15f;
        }

        return accuracy * 0.1f;
    }

    // Accuracy impact on gui
    public float MaxAccuracyImpact() {
        // The floor is 30 rather than 0. A pistol with Accuracy 10 gives (30 + 9) * 0.1 = 3.9, so
        // any pistol's maximum is at least 3.9.
        float accuracy = Mathf.Max(30f, Accuracy);
        // Pistol penalty
        if(Category == WeaponCategory.Pistol || Category == WeaponCategory.Revolver || Category == WeaponCategory.Shotgun) {
            accuracy += 9f;
        }
        // SMG penalty
        else if(Category == WeaponCategory.SMG) {
            accuracy += 6f;
        }
        // Assault rile penalty
        else if(Category == WeaponCategory.AssaultRifle) {
            accuracy += 3f;
        }
        // Rocket penalty
        else if(Category == WeaponCategory.RocketLauncher) {
            accuracy += 15f;
        }

        return accuracy * 0.1f;
    }

    public float FireAccuracyImpact() {
        // Depends on Category only. The result is 2.5 for pistol types and rifles, 3.0 for
        // rockets, 1.5 for assault rifles, 0.5 for SMGs and 2.0 otherwise.
        float accuracy = 20f;
        // Pistol penalty
        if(Category == WeaponCategory.Pistol || Category == WeaponCategory.Revolver || Category == WeaponCategory.Shotgun || Category == WeaponCategory.Rifle) {
            accuracy += 5f;
        }
        // Rocket penalty
        else if(Category == WeaponCategory.RocketLauncher) {
            accuracy += 10f;
        }
        // Assault rile bonus
        else if(Category == WeaponCategory.AssaultRifle) {
            accuracy -= 5f;
        }
        // SMG bonus
        else if(Category == WeaponCategory.SMG) {
            accuracy -= 15f;
        }

        return accuracy * 0.1f;
    }

    public float AccuracyStabilizationRate() {
        // Depends on Category only. The result is 1.0 for rifles, 1.5 for assault rifles, 0.5 for
        // rocket launchers and 2.0 for all others.
        float rate = 20f;
        if(Category == WeaponCategory.Rifle) {
            rate -= 10f;
        }
        else if(Category == WeaponCategory.AssaultRifle) {
            rate -= 5f;
        }
        else if(Category == WeaponCategory.RocketLauncher) {
            rate -= 15f;
        }

        return rate * 0.1f;
    }
}
