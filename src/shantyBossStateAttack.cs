/*
 * Runs the boss's ranged attack. While the target is out of range or not visible, the boss walks
 * toward it on the NavMesh. Once in range and facing it, the boss plays Fire_prepare and then
 * Fire, shooting hitscan rays at the weapon's rate. Ammo and both throw timers are static, so
 * every instance shares them and they persist between visits to this state. An empty clip switches
 * to Reload, an expired grenade timer while firing switches to Grenade, and an expired smoke timer
 * while chasing switches to Smoke. Melee range always takes priority.
 */
using System;
using UnityEngine;

public class ShantyBossStateAttack : GenericState<ShantyBoss>
{
    private const float MinThrowDelay = 5.0f;
    private const float MaxThrowDelay = 9.0f;
    private const float MaxAttackAngle = 35f;
    private const float FireCooldown = 1.5f;
    public const int ClipSize = 20;

    private float attackTimer;
    private float attackRange;

    /// <summary>
    /// Set once Fire_prepare has played with the target visible; StartAttack then goes straight to
    /// Fire.
    /// </summary>
    private bool prepared;
    private bool hasSeenPlayer;
    /// <summary>
    /// Seconds spent firing without sight or range. Above FireCooldown (1.5 s) firing ends, and
    /// during Fire_prepare it shrinks again while the target is visible.
    /// </summary>
    private float fireFallOff;
    internal static int currentAmmo;
    public static float currentSmokeDelay;
    public static float currentGrenadeDelay;

    /// <summary>
    /// Each new instance refills the shared clip and rerolls both throw timers.
    /// </summary>
    public ShantyBossStateAttack()
    {
        currentAmmo = ClipSize;
        ResetThrowDelay();
    }

    public void Enter(ShantyBoss unit)
    {
        unit.AnimList["Walk"].speed = unit.WalkAnimSpeed;
        unit.PlayAnimation("Walk", AnimationType.Play, 0f);
        // Example: weapon range 20 gives an attack range of 18, so firing starts a little inside
        // the weapon's reach.
        attackRange = unit.Weapon.Range * 0.9f;
        unit.NavAgent.enabled = true;
        unit.NavAgent.speed = unit.SpeedWalk;

        unit.SetWalkAnimation(unit.WalkAnimSpeed);

        unit.SetTarget(unit.player.transform.position);

        hasSeenPlayer = false;
        prepared = false;
    }

    public void Update(ShantyBoss unit)
    {
        UpdateAI(unit);
    }

    /// <summary>
    /// The branch follows the animation that is playing: preparing, firing, or neither (chasing or
    /// lining up).
    /// </summary>
    void UpdateAI(ShantyBoss unit)
    {
        float dist = Vector3.Distance(unit.player.transform.position, unit.transform.position);
        if (dist < unit.MeleeRange)
        {
            unit.SetAIState(ShantyBossAIState.AttackMelee);
        }
        else if (unit.AnimList.IsPlaying("Fire_prepare"))
        {
            if (!unit.canSeePlayer)
            {
                fireFallOff += Time.deltaTime;
                if (fireFallOff > FireCooldown)
                {
                    ExitFire(unit,true);
                }                
            }
            else
            {
                if(fireFallOff > 0)
                {
                    fireFallOff -= Time.deltaTime;
                }
                prepared = true;
            }
        }
        else if (unit.AnimList.IsPlaying("Fire"))
        {
            // The timer counts milliseconds to match FirerateDelay. Subtracting keeps the
            // remainder: with a delay of 100, a frame that reaches 120 fires and carries 20. At
            // most one shot fires per frame.
            attackTimer += Time.deltaTime * 1000.0f;

            if (attackTimer > unit.Weapon.FirerateDelay)
            {
                Fire(unit);
                attackTimer -= unit.Weapon.FirerateDelay;
            }

            unit.TurnTo(unit.player.transform.position,0.3f);

            if (!unit.canSeePlayer || dist > attackRange)
            {
                fireFallOff += Time.deltaTime;
                if (fireFallOff > FireCooldown)
                {
                    ExitFire(unit, true);
                }
            }
            else if(UpdateGrenadeDelay(unit))
            {
                unit.SetAIState(ShantyBossAIState.Grenade);
                ResetThrowDelay();
            }
        }
        else
        {
            // Stays true once the target has been seen during this visit to the state, and gates
            // the smoke throw.
            hasSeenPlayer |= unit.canSeePlayer;

            // The agent stops and the boss turns until it faces the target within 15 degrees, and
            // only then starts the attack.
            if (prepared || (unit.canSeePlayer && dist < attackRange))
            {                                
                unit.NavAgent.speed = 0;
                unit.NavAgent.enabled = false;
                if (BaseEnemy.IsFacingPoint(unit.transform,unit.player.transform.position,15f,dist))
                {
                    StartAttack(unit);
                }
                else
                {
                    unit.TurnTo(unit.player.transform.position, 5);
                }                
            }
            else
            {                
                unit.NavAgent.enabled = true;
                unit.NavAgent.speed = unit.SpeedWalk;

                unit.SetWalkAnimation(unit.WalkAnimSpeed);

                unit.SetTarget(unit.player.transform.position);

                // The smoke timer only runs down while chasing, after the target has been seen.
                if (hasSeenPlayer && UpdateSmokeDelay(unit))
                {
                    unit.SetAIState(ShantyBossAIState.Smoke);
                    ResetThrowDelay();
                }
            }
        }
    }

    public void Exit(ShantyBoss unit)
    {
        ExitFire(unit, false);
    }

    /// <summary>
    /// Does nothing unless prepared, so a new attack must play Fire_prepare again after this.
    /// </summary>
    void ExitFire(ShantyBoss unit, bool startWalk)
    {
        if (prepared)
        {
            unit.SetFireEffectVisibility(false);
            if (startWalk)
            {
                unit.PlayAnimation("Walk", AnimationType.Play, 0f);
            }
            unit.PlaySoundEffect(unit.SndWindDown, SoundTypes.FireEnd, true);
            prepared = false;
        }  
    }

    bool UpdateSmokeDelay(ShantyBoss unit)
    {
        currentSmokeDelay -= Time.deltaTime;

        if (currentSmokeDelay <= 0)
        {
            return true;
        }
        return false;
    }

    bool UpdateGrenadeDelay(ShantyBoss unit)
    {
        currentGrenadeDelay -= Time.deltaTime;

        if (currentGrenadeDelay <= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Smoke waits 5 to 9 seconds and grenade 2.5 to 4.5 seconds; either throw resets both timers.
    /// </summary>
    void ResetThrowDelay()
    {
        currentSmokeDelay = UnityEngine.Random.Range(MinThrowDelay, MaxThrowDelay);
        currentGrenadeDelay = UnityEngine.Random.Range(2.5f, 4.5f);
    }

    private void StartAttack(ShantyBoss unit)
    {
        // Does nothing while either fire animation is still playing.
        if (unit.AnimList.IsPlaying("Fire") || unit.AnimList.IsPlaying("Fire_prepare"))
        {
            return;
        }

        // Reset fire falloff duration
        fireFallOff = 0;

        if (prepared)
        {
            attackTimer = 0;
            unit.PlayAnimation("Fire", AnimationType.Play, 0f);
            // With an empty clip, Fire still plays silently without effects, and the first Fire
            // call then switches to Reload.
            if (currentAmmo > 0)
            {
                unit.PlaySoundEffect(unit.SndFire, SoundTypes.Fire, true);
                unit.SetFireEffectVisibility(true);
            }
        }
        else
        {
            unit.PlayAnimation("Fire_prepare", AnimationType.CrossFade, 0f);
            unit.PlaySoundEffect(unit.SndWindUp, SoundTypes.FireStart, true);
        }
    }

    private void Fire(ShantyBoss unit)
    {
        // With ClipSize 20, twenty shots fire and the twenty-first call switches to Reload without
        // shooting.
        if (currentAmmo > 0)
        {
            currentAmmo--;
        }
        else
        {
            unit.SetAIState(ShantyBossAIState.Reload);
            return;
        }

        Transform t = unit.transform;

        Vector3 origo = t.position + unit.transform.up * unit.EyeHeight;

        // The integer Range gives -3 to 2 degrees of spread. It turns the boss itself, and TurnTo
        // then steers it back toward the target.
        t.Rotate(Vector3.up, UnityEngine.Random.Range(-3, 3), Space.World);

        float distance = unit.Weapon.Range;
        Vector3 hitPos = t.position + unit.transform.up * unit.EyeHeight + t.forward * distance;
        int layerMask = unit.FireMask.value;
        RaycastHit hit = new RaycastHit();
        if (Physics.Linecast(origo, hitPos, out hit, layerMask))
        {
            hitPos = hit.point;

            // A hit on layer 8 damages unit.player, whatever collider was hit, and raises the
            // smoke-walk threat level.
            if (hit.collider.gameObject.layer == 8)
            {
                PlayerDamageInfo damageInfo = new PlayerDamageInfo();
                damageInfo.amount = unit.attackDamage;
                damageInfo.direction = unit.transform.forward;
                unit.player.SendMessage("TakeDamage", damageInfo, SendMessageOptions.DontRequireReceiver);

                ShantyBossStateSmokeWalk.myThreatLevel++;
            }
            else
            {
                unit.PlayRandomSoundAtPos(unit.SndBulletHit, hitPos);
            }
        }
        else
        {
            unit.PlayRandomSoundAtPos(unit.SndBulletHit, hitPos);
        }

        unit.FirePath.SetPosition(0, origo);
        unit.FirePath.SetPosition(1, hitPos);
        // Resetting the shared widths to 0.1 restarts the fade that Update runs.
        unit.FirePath.SetWidth(unit.startWidth = 0.1f, unit.endWidth = 0.1f);
        unit.FirePath.renderer.enabled = true;
    }
}
