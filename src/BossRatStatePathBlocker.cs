/*
 * Makes the boss rat attack a blocking object instead of the player. While unit.m_blocker exists
 * and is active, Update walks toward it, stops and turns once within 3.5 times the stats attack
 * range, then plays an attack whose damage is applied once, 0.5 s into the animation. Damage sent
 * to the blocker is scaled by the network multiplier and carries the rat's destructive power. When
 * the blocker is missing or inactive, the rat returns to the Attack state.
 */
using UnityEngine;

public class BossRatStatePathBlocker : RatState, GenericState<BossRat>
{
    public void Enter(BossRat unit)
    {
        
    }

    public void Update(BossRat unit)
    {
        UpdateAi(unit);
    }

    public void Exit(BossRat enemy)
    {
        
    }

    //==========================================================================

    const float c_damageTime      = 0.5f;

    float m_attackTimer;
    int m_attackCounter;

    private void UpdateAi(BossRat rat)
    {
        // Checked first every frame, so a destroyed or deactivated blocker ends the state before
        // any of its transforms are read.
        if (rat.m_blocker == null || !rat.m_blocker.activeSelf )
        {
            rat.SetAIState(BossRatAIState.Attack);
            return;
        }

        if( rat.m_animList.IsPlaying(c_animAttack) )
        {
            if( (m_attackTimer += UnityEngine.Time.deltaTime) > c_damageTime && m_attackCounter < 1 )
            {
                DealDamage(rat);
            }
        }
        else
        {
            float distToBlocker = UnityEngine.Vector3.Distance(rat.m_blocker.transform.position, rat.transform.position);

            // Example: with an attack range of 2, the rat stops and turns once it is under 7 units
            // from the blocker.
            if (distToBlocker < rat.m_stats.attackRange * 3.5f)
            {
                //in attack range - enter attack mode and turn to blocker
                rat.m_navAgent.speed = 0;
                if( BaseEnemy.IsFacingPoint(rat.transform, rat.m_blocker.transform.position, 15, distToBlocker) )
                {
                    StartAttack(rat);
                }
                else
                {
                    rat.TurnTo( rat.m_blocker.transform.position , 10);
                }
            }
            else
            {
                //move to blocker
                rat.m_navAgent.enabled    = true;
                rat.m_navAgent.speed      = rat.m_stats.walkSpeed;
                // Fetches the walk animation state from the list when none has been stored yet, so
                // the speed assignment below has a target.
                if(rat.m_walkAnim == null )
                {
                    rat.m_walkAnim = rat.m_animList[c_animWalk];
                }
                rat.m_walkAnim.speed   = rat.m_stats.walkSpeed;
                rat.SetTarget(rat.m_blocker.transform.position);
            }
        }
    }

    private void StartAttack(BossRat unit)
    {
        if (!unit.m_animList.IsPlaying(c_animAttack))
        {
            m_attackTimer   = 0;
            m_attackCounter = 0;
            unit.PlayAnimation( c_animAttack, AnimationType.CrossFade );
            unit.m_walkAnim = unit.PlayAnimation( c_animWalk, AnimationType.CrossFadeQueued );
            unit.m_walkAnim.speed = unit.m_stats.walkAnimSpeed;
            unit.SetWalkAnimation( unit.m_stats.walkAnimSpeed );
            unit.PlaySoundEffect( unit.m_sounds.attack, SoundTypes.Attack );
        }
    }

    private void DealDamage(BossRat unit)
    {
        m_attackCounter++;

        var diff = unit.transform.position - unit.m_blocker.transform.position;
        float distSqr = diff.magnitude;
        // This hit reaches further than the player attack, allowing 1.5 times the weapon range and
        // 25 of facing. For example, a range of 4 allows hits up to 6 units away.
        if (distSqr < unit.m_weapon.Range * 1.5 && BaseEnemy.IsFacingPoint( unit.transform, unit.m_blocker.transform.position , 25 , distSqr ) )
        {
            var info = new PlayerDamageInfo();
            float atkDamage = unit.m_attackDamage;
            atkDamage *= BaseEnemy.GetNetworkMultiplier();
            // Scaled damage is truncated to an int. For example, 25 at a multiplier of 1.5 gives
            // 37.5, which is sent as 37.
            info.amount = (int)atkDamage;
            info.destructivePower = unit.GetDestructiveDamage();
            info.direction = unit.transform.forward;
            unit.m_blocker.SendMessage("TakeDamage", info, UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
    }
}
