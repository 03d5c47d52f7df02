/*
 * Drives the boss rat's chase-and-melee behaviour. On entry it sets the navigation agent to walk
 * toward the player and stop at 90% of the weapon range. Each Update then does one of three
 * things: it waits out a playing attack animation to apply a single damage check, it stops and
 * turns to start an attack when the player is in range, or it keeps chasing. While chasing, a
 * countdown rolled between the min and max roar delays can hand control to the Roar state.
 * StartAttack and the per-frame damage check share the attack timer and counter, so each swing
 * deals damage at most once.
 */
using System;
using UnityEngine;

public class BossRatStateAttack : RatState, GenericState<BossRat>
{
    //----------------------------------------
    // IMPLEMENT STATE
    //----------------------------------------
    public void Enter(BossRat unit)
    {
        unit.m_animList[c_animWalk].speed = unit.m_stats.walkAnimSpeed;
        unit.PlayAnimation(c_animWalk);

        // Using 90% of the weapon range makes the rat stop slightly inside its reach. For example,
        // a range of 4 gives 3.6, so the later DealDamage check against the full range of 4 still
        // has some slack.
        m_attackRange = unit.m_weapon.Range * 0.9f;
        unit.m_navAgent.enabled = true;
        unit.m_navAgent.speed = unit.m_stats.walkSpeed;
        unit.SetWalkAnimation( unit.m_stats.walkAnimSpeed );
        unit.m_navAgent.stoppingDistance = m_attackRange;
        unit.SetTarget(unit.m_player.transform.position);

        // Rerolled on every entry, so each return from Hit or Roar starts a fresh roar countdown.
        m_timeToRoar = UnityEngine.Random.Range(m_minRoarDelay, m_maxRoarDelay);
    }

    public void Update(BossRat unit)
    {
        UpdateAI(unit);
    }

    private void UpdateAI(BossRat unit)
    {
        if( unit.m_animList.IsPlaying(c_animAttack) )
        {
            // The timer grows only while the attack animation plays. Once it passes 0.5 s, and
            // only while the counter is still 0, DealDamage runs; it increments the counter, so it
            // fires once per swing.
            if( (m_attackTimer += Time.deltaTime) > c_damageTime && m_attackCounter < 1 )
            {
                DealDamage(unit);
            }
        }
        else
        {
            // Straight-line world distance to the player, used for the range, roar-distance and
            // facing checks below.
            float distToPlayerSqr = Vector3.Distance(unit.m_player.transform.position, unit.transform.position);

            if( distToPlayerSqr < m_attackRange )
            {
                //in attack range - enter attack mode and turn to player
                unit.m_navAgent.speed = 0;
                if( BaseEnemy.IsFacingPoint(unit.transform, unit.m_player.transform.position, 15, distToPlayerSqr) )
                {
                    StartAttack(unit);
                }
                else
                {
                    unit.TurnTo( unit.m_player.transform.position , 10);
                }
            }
            else
            {
                //chase player
                unit.m_navAgent.enabled = true;
                unit.m_navAgent.speed   = unit.m_stats.walkSpeed;
                unit.SetWalkAnimation( unit.m_stats.walkAnimSpeed );
                unit.SetTarget(unit.m_player.transform.position);

                // The roar countdown only ticks in the chase branch, so time spent attacking in
                // range does not bring the roar closer.
                var isRoarTime   = ((m_timeToRoar -= Time.deltaTime) < 0);
                var isRoarDist = distToPlayerSqr > 8;

                // Once expired, the timer stays negative. The roar then fires on the first chasing
                // frame where the player is more than 8 units away and passes the facing check
                // with tolerance 10; otherwise the rat turns toward the player.
                if( isRoarTime && isRoarDist )
                {
                    if( BaseEnemy.IsFacingPoint(unit.transform, unit.m_player.transform.position, 10, distToPlayerSqr) )
                    {
                        unit.SetAIState(BossRatAIState.Roar);
                    }
                    else
                    {
                        unit.TurnTo( unit.m_player.transform.position , 10);
                    }
                }
            }
        }

    }

    public void Exit(BossRat unit)
    {
    }

    //======================================================================

    const float c_damageTime      = 0.5f;
    const float c_maxAttackAngle  = 35f;

    float m_attackTimer;
    float m_attackRange;

    private readonly float m_minRoarDelay;
    private readonly float m_maxRoarDelay;
    private          float m_timeToRoar = float.MaxValue;

    private int m_attackCounter;

    /// <summary>
    /// Replaces the float.MaxValue initializer, so a real countdown exists even before Enter runs.
    /// </summary>
    public BossRatStateAttack(float minRoarDelay, float maxRoarDelay)
    {
        m_minRoarDelay = minRoarDelay;
        m_maxRoarDelay = maxRoarDelay;
        m_timeToRoar   = UnityEngine.Random.Range(minRoarDelay, maxRoarDelay);
    }

    private void StartAttack(BossRat unit)
    {
        // Stops a running swing from being restarted, which would reset the timer and counter and
        // allow a second hit.
        if (!unit.m_animList.IsPlaying(c_animAttack))
        {
            m_attackTimer   = 0;
            m_attackCounter = 0;

            unit.PlayAnimation( c_animAttack );
            // Queues walk behind the attack so the walk cycle resumes when the swing ends. The
            // returned animation state is kept in m_walkAnim.
            unit.m_walkAnim = unit.PlayAnimation( c_animWalk, AnimationType.CrossFadeQueued );
            unit.SetWalkAnimation( unit.m_stats.walkAnimSpeed );
            unit.PlaySoundEffect( unit.m_sounds.attack, SoundTypes.Attack );
        }
    }

    private void DealDamage(BossRat unit)
    {
        m_attackCounter++;

        Vector3 diff = unit.transform.position - unit.m_player.transform.position;
        float distSqr = diff.magnitude;
        // The player must still be within the full weapon range and within 35 of facing when the
        // hit lands, so stepping away during the first 0.5 s avoids the damage.
        if( distSqr < unit.m_weapon.Range &&  BaseEnemy.IsFacingPoint(unit.transform, unit.m_player.transform.position, c_maxAttackAngle, distSqr))
        {
            var info = new PlayerDamageInfo();
            info.amount = unit.m_attackDamage;
            info.direction = unit.transform.forward;
            unit.m_player.SendMessage("TakeDamage", info, SendMessageOptions.DontRequireReceiver);
        }
    }
}
