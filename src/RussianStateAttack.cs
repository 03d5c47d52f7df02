/*
 * Walks the boss to the current player and swings when it is in reach and facing them. The
 * stopping range is Weapon.Range × 0.9, so a weapon range of 3 gives 2.7. Once in that range the
 * agent is switched off and the boss turns until it is within 15°. The swing deals damage once,
 * 0.9 s into the attack animation, and only if the player is still inside the full weapon range
 * and within 35°. While walking, a hide timer (6 to 20 s) and a charge timer (3 to 10 s) count
 * down; they live on this single state object, so they carry over between entries and are
 * re-rolled only when they fire.
 */
using UnityEngine;

public class RussianStateAttack : GenericState<Russian>
{
    const float MinHideDelay = 6.0f;
    const float MaxHideDelay = 20.0f;

    const float MinChargeDelay = 3.0f;
    const float MaxChargeDelay = 10.0f;

    /// <summary>
    /// This value serves both as the damage delay in seconds and as the factor that shortens the
    /// approach range.
    /// </summary>
    const float DamageTime = 0.9f;
    const float MaxAttackAngle = 35.0f;

    float attackTimer;
    int attackCounter;

    float attackRange;

    float currentHideDelay;
    float currentChargeDelay;

    public RussianStateAttack()
    {
        ResetHideDelay();
        ResetChargeDelay();
    }

    /// <summary>
    /// The walk animation restarts only if it is not already running.
    /// </summary>
    public void Enter(Russian unit)
    {
        if (!unit.AnimList.IsPlaying(unit.WalkAnim.name))
        {
            unit.SetWalkAnimation(unit.WalkAnimSpeed, false);
            unit.PlayAnimation(unit.WalkAnim.name);
        }

        attackRange = (unit.Weapon.Range * DamageTime);

        // Enable Navmesh
        unit.NavAgent.enabled = true;

        // Setup
        unit.NavAgent.speed = unit.SpeedWalk;
        unit.NavAgent.stoppingDistance = attackRange;
        unit.SetTarget(unit.player.transform.position);
    }

    public void Update(Russian unit)
    {
        UpdateAI(unit);
    }

    void UpdateAI(Russian unit)
    {
        if (unit.AnimList.IsPlaying(unit.AttackAnim.name))
        {
            attackTimer += Time.deltaTime;

            if (attackTimer > DamageTime && attackCounter < 1)
            {
                DealDamage(unit);
            }
        }
        else
        {
            // Vector3.Distance gives the unsquared distance, so it compares directly with
            // attackRange.
            float sqrDistancePlayer = Vector3.Distance(unit.player.transform.position, unit.transform.position);

            if (sqrDistancePlayer < attackRange)
            {
                unit.NavAgent.speed = 0;
                unit.NavAgent.enabled = false;

                if (BaseEnemy.IsFacingPoint(unit.transform, unit.player.transform.position, 15.0f, sqrDistancePlayer))
                {
                    StartAttack(unit);
                }
                else
                {
                    unit.TurnTo(unit.player.transform.position, 5.0f);
                }
            }
            else
            {
                unit.NavAgent.enabled = true;
                unit.NavAgent.speed = unit.SpeedWalk;

                unit.SetWalkAnimation(unit.WalkAnimSpeed, false);

                unit.SetTarget(unit.player.transform.position);

                // Hide is checked first. On the frame it fires, the charge timer does not tick.
                if (UpdateHideDelay(unit))
                {
                    return;
                }
                if (UpdateChargeDelay(unit))
                {
                }
            }
        }
    }

    public void Exit(Russian unit)
    {
    }

    /// <summary>
    /// The charge timer only counts down while the straight navmesh line to the player is clear. It
    /// is frozen, not reset, while that line is blocked.
    /// </summary>
    bool UpdateChargeDelay(Russian unit)
    {
        NavMeshHit hit;
        bool pathInvalid = NavMesh.Raycast(unit.transform.position, unit.player.transform.position, out hit, 1);
        if (pathInvalid)
        {
            return false;
        }

        currentChargeDelay -= Time.deltaTime;
        if (currentChargeDelay <= 0.0f)
        {
            unit.SetAIState(Russian.RussianAIState.Prepare);
            ResetChargeDelay();
            return true;
        }
        return false;
    }

    void ResetChargeDelay()
    {
        currentChargeDelay = UnityEngine.Random.Range(MinChargeDelay, MaxChargeDelay);
    }

    bool UpdateHideDelay(Russian unit)
    {
        currentHideDelay -= Time.deltaTime;
        if (currentHideDelay <= 0.0f)
        {
            unit.SetAIState(Russian.RussianAIState.Hide);
            ResetHideDelay();
            return true;
        }
        return false;
    }

    void ResetHideDelay()
    {
        currentHideDelay = UnityEngine.Random.Range(MinHideDelay, MaxHideDelay);
    }

    void StartAttack(Russian unit)
    {
        if (unit.AnimList.IsPlaying(unit.AttackAnim.name))
        {
            return;
        }

        attackTimer = 0;
        attackCounter = 0;

        unit.PlayAnimation(unit.AttackAnim.name);

        // Walking is queued behind the attack so it resumes afterwards. That state becomes
        // walkAnim so later speed changes reach it.
        AnimationState state = unit.PlayAnimation(unit.WalkAnim.name, AnimationType.CrossFadeQueued);
        unit.walkAnim = state;

        unit.PlaySoundEffect(unit.SndAttack, SoundTypes.Attack, false);
    }

    /// <summary>
    /// The counter is raised before the range check, so a missed swing still uses up the one hit
    /// allowed per attack.
    /// </summary>
    void DealDamage(Russian unit)
    {
        attackCounter++;

        Vector3 playerDistance = unit.transform.position - unit.player.transform.position;
        float sqrDistancePlayer = playerDistance.magnitude;

        if (sqrDistancePlayer < unit.Weapon.Range && BaseEnemy.IsFacingPoint(unit.transform, unit.player.transform.position, MaxAttackAngle, sqrDistancePlayer))
        {
            PlayerDamageInfo info;
            info = new PlayerDamageInfo();
            info.amount = unit.attackDamage;
            info.direction = unit.transform.forward;
            unit.player.SendMessage("TakeDamage", info, SendMessageOptions.DontRequireReceiver);
        }
    }
}
