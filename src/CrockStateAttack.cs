/*
 * Implements the boss's chase-and-melee state. Enter sets the walk animation and aims the nav
 * agent at the current target, stopping at 90% of weapon range. Each Update does one of three
 * things: advances a running Attack swing and deals its damage once, walks toward the player, or
 * stops and turns until facing within 15 degrees and then swings. While walking it counts down a
 * bat spawn timer and, when charging is enabled, a charge timer that switches the boss to Charge.
 */
using UnityEngine;
using System;
public class CrockStateAttack : GenericState<Crock>
{
    #region Consts

    private const float MinBatSpawnDelay = 5.0f;
    private const float MaxBatSpawnDelay = 10.0f;
    private const bool MoveBackWhenTurning = false;
    // delay until what frame that should pass before impact damage is dealt.
    private const float DamageTime = 0.5f;
    private const float MaxAttackAngle = 35f;

    #endregion

    #region Fields

    /// <summary>
    /// Seconds since the current swing started; attackCounter limits damage to one hit per swing.
    /// </summary>
    private float attackTimer = 0.0f;
    private int attackCounter = 0;

    private float attackRange = (float)0f;

    /// <summary>
    /// Static, so every instance of this state shares the bat countdown, and each constructor
    /// restarts it.
    /// </summary>
    public static float currentBatSpawnDelay = 0;
    private float MinChargeDelay = 0f;
    private float MaxChargeDelay = 0f;
    private float currentChargeDelay = 0;

    #endregion

    public CrockStateAttack(float _MinChargeDelay, float _MaxChargeDelay)
    {
        MinChargeDelay = _MinChargeDelay;
        MaxChargeDelay = _MaxChargeDelay;
        ResetChargeDelay();
        ResetBatSpawnDelay();
    }

    #region GenericStateMachine implementation

    public void Enter(Crock unit)
    {
        unit.AnimList["Walk"].speed = unit.WalkAnimSpeed;
        unit.PlayAnimation("Walk", AnimationType.Play);
        // Attacks begin a little inside weapon reach, e.g. Range 3 gives 2.7, while DealDamage
        // accepts the full range.
        attackRange = unit.Weapon.Range * 0.9f;

        unit.NavAgent.enabled = true;
        unit.NavAgent.speed = unit.SpeedWalk;

        unit.SetWalkAnimation(unit.WalkAnimSpeed, false);
        unit.NavAgent.stoppingDistance = attackRange;
        unit.SetTarget(unit.player.transform.position);
    }

    public void Update(Crock unit)
    {
        UpdateAI(unit);
    }

    private void UpdateAI(Crock unit)
    {
        if (unit.AnimList.IsPlaying("Attack"))
        {
            attackTimer += Time.deltaTime;

            // Damage lands once, after more than 0.5 s of the swing.
            if (attackTimer > DamageTime && attackCounter < 1)
                DealDamage(unit);
        }
        else
        {
            // stop and attack

            float distance = Vector3.Distance(unit.player.transform.position, unit.transform.position);

            if (distance < attackRange)
            {
                // In range, the agent is stopped and disabled so TurnTo can rotate the boss in
                // place.
                unit.NavAgent.speed = 0f;
                unit.NavAgent.enabled = false;
                if (BaseEnemy.IsFacingPoint(unit.transform, unit.player.transform.position, 15, distance))
                {
                    StartAttack(unit);
                }
                else
                    unit.TurnTo(unit.player.transform.position, 5);
            }
            else
            {
                unit.NavAgent.enabled = true;
                unit.NavAgent.speed = unit.SpeedWalk;

                unit.SetWalkAnimation(unit.WalkAnimSpeed, false);
                unit.SetTarget(unit.player.transform.position);

                // Bat and charge timers only count down while walking, not while swinging or
                // turning.
                UpdateBatSpawnDelay(unit);
                if (unit.EnableCharging)
                    UpdateChargeDelay(unit);
            }
        } 
    }

    public void Exit(Crock unit)
    {
    }

    private void UpdateBatSpawnDelay(Crock unit)
    {
        currentBatSpawnDelay -= Time.deltaTime;

        // When no bat is free the timer stays expired, so a bat spawns as soon as one becomes
        // inactive. The delay is then redrawn between 5 and 10 s.
        if (currentBatSpawnDelay <= 0)
        {
            if (unit.CanSpawnBat())
            {
                unit.SpawnBat();
                ResetBatSpawnDelay();
            }
        }
    }

    private void ResetBatSpawnDelay()
    {
        currentBatSpawnDelay = UnityEngine.Random.Range(MinBatSpawnDelay, MaxBatSpawnDelay);
    }

    private bool UpdateChargeDelay(Crock unit)
    {
        NavMeshHit hit;
        bool playerView = NavMesh.Raycast(unit.transform.position, unit.player.transform.position, out hit, 1);
        // While the navmesh line to the player is blocked, the charge countdown pauses instead of
        // running.
        if (playerView)
        {
            return false;
        }

        currentChargeDelay -= Time.deltaTime;
        if (currentChargeDelay <= 0)
        {
            unit.SetAIState(CrockAIState.Charge);
            ResetChargeDelay();
            return true;
        }

        return false;
    }

    private void ResetChargeDelay()
    {
        currentChargeDelay = UnityEngine.Random.Range(MinChargeDelay, MaxChargeDelay);
    }

    /// <summary>
    /// Starts the animation for attack, once. Looping while turning to predator face.
    /// </summary>
    private void StartAttack(Crock unit)
    {
        if (unit.AnimList.IsPlaying("Attack"))
            return;

        attackTimer = 0.0f;
        attackCounter = 0;

        unit.PlayAnimation("Attack", AnimationType.Play);
        // Walk is queued to fade in after Attack and becomes the clip that SetWalkAnimation
        // drives.
        unit.walkAnim = unit.PlayAnimation("Walk", AnimationType.CrossFadeQueued);
        unit.SetWalkAnimation(unit.WalkAnimSpeed, false);
        unit.PlaySoundEffect(unit.SndAttack, SoundTypes.Attack, false);
    }

    private void DealDamage(Crock unit)
    {
        attackCounter++;

        Vector3 diff = (unit.transform.position - unit.player.transform.position);
        float distance = diff.magnitude;

        // The hit needs the player within full weapon range and within 35 degrees of facing,
        // checked at impact time rather than when the swing starts.
        if (distance < unit.Weapon.Range && BaseEnemy.IsFacingPoint(unit.transform, unit.player.transform.position, MaxAttackAngle, distance))
        {
            PlayerDamageInfo playerDamageInfo = new PlayerDamageInfo();
            playerDamageInfo.amount = unit.attackDamage;
            playerDamageInfo.direction = unit.transform.forward;

            unit.player.SendMessage("TakeDamage", playerDamageInfo, SendMessageOptions.DontRequireReceiver);
        }
    }


    #endregion
}
