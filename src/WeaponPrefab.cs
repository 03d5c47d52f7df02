/*
 * Describes a weapon prefab and forwards its animations, projectile and muzzle effects from a
 * serializable Shared block. On Awake each instance makes sure a static pool, keyed by projectile
 * prefab, holds at least ProjectileQueueSize projectile instances. Projectiles are created over
 * the network when connected and locally otherwise. GetProjectile hands out the first inactive
 * instance from a prefab's pool. A static count of live weapons clears the whole pool table when
 * the last weapon is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class WeaponPrefab : MonoBehaviour {
    [System.Serializable]
    public class Shared {
        public AnimationClip[] attackAnimations;
        public Animation weaponAnimations;
        public WeaponProjectile projectile;
        public ParticleRenderer muzzleEffect1;
        public ParticleRenderer muzzleEffect2;
    }

    public AnimationClip[] attackAnimations {
        get { return shared.attackAnimations; }
    }
    public Animation weaponAnimations {
        get { return shared.weaponAnimations; }
    }

    public WeaponStats weaponStats;
    public SkinnedMeshRenderer handMesh;

    public Shared shared;

    public WeaponProjectile Projectile {
        get { return shared.projectile; }
    }

    public ParticleRenderer MussleEffect1 {
        get { return shared.muzzleEffect1; }
    }
    public ParticleRenderer MussleEffect2 {
        get { return shared.muzzleEffect2; }
    }

    /// <summary>
    /// Shared by all weapons. Two weapons with the same projectile prefab use one array, grown to
    /// the larger of their queue sizes.
    /// </summary>
    static Dictionary<WeaponProjectile, WeaponProjectile[]> projectiles = new Dictionary<WeaponProjectile, WeaponProjectile[]>();
    public int ProjectileQueueSize;

    public AudioClip SndFire, SndReload, SndMeleeHit, SndMeleeThud, SndMeleeMiss;
    
    public UITexture WeaponTexture;
    public UITexture CrosshairTexture;
    public PickUp ammoDrop;
    public GameObject LowPolly;

    static int liveWeapons = 0;

    void Awake () {
        liveWeapons++;
        InitializeProjectiles();
    }

    void InitializeProjectiles() {
        // Nothing is pooled without a projectile prefab or with a queue size of zero.
        if(!Projectile || ProjectileQueueSize == 0)
            return;

        WeaponProjectile[] projs;
        if(projectiles.TryGetValue(shared.projectile, out projs)) {
            // The pool only grows. A 4-slot array with queue size 6 is resized to 6 and slots 4
            // and 5 are filled; queue size 3 leaves it unchanged.
            if (projs.Length < ProjectileQueueSize) {
                int offset = projs.Length;
                int toAdd = ProjectileQueueSize - offset;
                System.Array.Resize(ref projs, projs.Length + toAdd);
                // Array.Resize creates a new array, so the dictionary entry must be replaced with
                // it.
                projectiles[shared.projectile] = projs;
                for (int i = 0; i < toAdd; i++) {
                    GameObject newProj = null;
                    if(ConnectionController.IsConnected) {
                        // Network instances here start at the origin; the new-pool branch below
                        // uses the prefab's own position and rotation instead.
                        newProj = ((Transform)Network.Instantiate(Projectile.transform, Vector3.zero, Quaternion.identity, 0)).gameObject;
                    }
                    else {
                        newProj = Instantiate(Projectile.gameObject) as GameObject;
                    }

                    // Stops early; any slots not yet filled stay null in the array already stored.
                    if(newProj == null) {
                        return;
                    }
                    projs[offset + i] = newProj.GetComponent<WeaponProjectile>();
                }
            }
        }
        else {
            projs = new WeaponProjectile[ProjectileQueueSize];

            for(int i = 0; i < ProjectileQueueSize; i++) {
                GameObject newProj = null;
                if(ConnectionController.IsConnected) {
                    newProj = ((Transform)Network.Instantiate(Projectile.transform, Projectile.transform.position, Projectile.transform.rotation, 0)).gameObject;
                } else {
                    newProj = Instantiate(Projectile.gameObject) as GameObject;
                }

                // Stops before the Add, so no pool is stored for this prefab and a later Awake
                // tries again.
                if(newProj == null) {
                    return;
                }
                projs[i] = newProj.GetComponent<WeaponProjectile>();
            }

            // Keyed by the projectile prefab, the same key used in TryGetValue.
            projectiles.Add(Projectile, projs);
        }
    }

    void OnDestroy() {
        // Empties the whole shared pool, for every weapon, when the last instance is destroyed.
        liveWeapons--;
        // Clearing drops only the dictionary's references; it does not destroy the projectile
        // objects.
        if(liveWeapons <= 0) {
            liveWeapons = 0;
            DestroyProjectiles();
        }
    }

    /// <summary>
    /// Returns the first pooled projectile whose object is not active. Returns null if the prefab
    /// has no pool or none qualifies.
    /// </summary>
    public static WeaponProjectile GetProjectile(WeaponProjectile prefab) {
        WeaponProjectile[] projs;
        if(projectiles.TryGetValue(prefab, out projs)) {
            foreach(WeaponProjectile proj in projs) {
                if(!proj.gameObject.IsActive()) {
                    return proj;
                }
            }
        }

        return null;
    }

    public static void DestroyProjectiles() {
        projectiles.Clear();
    }

    internal int UseCount = 0;
}
