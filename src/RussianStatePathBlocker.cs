/*
 * Makes the boss break the object stored in pathBlocker, which it walks to and attacks until that
 * object is gone or inactive, then hands back to Attack. It uses the clip names "Attack" and
 * "Walk" directly rather than the clip fields. Reach is 1.5 × Weapon.Range. A swing starts within
 * 15° of facing, lands once 0.5 s in, and hits only within 25°, carrying destructive power as well
 * as damage.
 */
using UnityEngine;

public class RussianStatePathBlocker : GenericState<Russian>
{
    const string AttackAnimName = "Attack";
    const string WalkAnimName = "Walk";

    const float DamageTime = 0.5f;

    float attackTimer;
    int attackCounter;

    /// <summary>
    /// Nothing is reset on entry. StartAttack resets the timer and counter at the start of each
    /// swing.
    /// </summary>
    public void Enter(Russian unit)
    {
    }

    public void Update(Russian unit)
    {
        UpdateAI(unit);
    }

    void UpdateAI(Russian unit)
    {
        //someone else might end up destroying it.
        if (unit.pathBlocker == null || !unit.pathBlocker.activeSelf)
        {
            unit.SetAIState(Russian.RussianAIState.Attack);
            return;
        }

        if (unit.AnimList.IsPlaying(AttackAnimName))
        {
            attackTimer += Time.deltaTime;

            if (attackTimer > DamageTime && attackCounter < 1)
            {
                DealDamage(unit);
            }
        }
        else
        {
            float sqrDistancePlayer = Vector3.Distance(unit.pathBlocker.transform.position, unit.transform.position);

            // Vector3.Distance gives the plain distance, so it compares directly with the 1.5 ×
            // range reach.
            if (sqrDistancePlayer < unit.Weapon.Range * 1.5f)
            {
                unit.NavAgent.speed = 0;
                unit.NavAgent.enabled = false;

                if (BaseEnemy.IsFacingPoint(unit.transform, unit.pathBlocker.transform.position, 15.0f, sqrDistancePlayer))
                {
                    StartAttack(unit);
                }
                else
                {
                    unit.TurnTo(unit.pathBlocker.transform.position, 5.0f);
                }
            }
            else
            {
                unit.NavAgent.enabled = true;
                unit.NavAgent.speed = unit.SpeedWalk;

                // The walk state is looked up by name only when no earlier walk state was stored.
                if (unit.walkAnim == null)
                {
                    unit.walkAnim = unit.AnimList[WalkAnimName];
                }

                unit.walkAnim.speed = unit.WalkAnimSpeed;
                unit.SetTarget(unit.pathBlocker.transform.position);
            }
        }
    }

    void StartAttack(Russian unit)
    {
        if (unit.AnimList.IsPlaying(AttackAnimName))
        {
            return;
        }

        attackTimer = 0;
        attackCounter = 0;

        unit.AnimList.CrossFade(AttackAnimName);

        // Walking is queued after the swing, and its speed is set so the walk that follows plays
        // at the configured rate.
        unit.walkAnim = unit.AnimList.CrossFadeQueued(WalkAnimName);
        unit.walkAnim.speed = unit.WalkAnimSpeed;

        unit.PlayRandomSound(unit.SndAttack, false);
    }

    void DealDamage(Russian unit)
    {
        // The counter rises even when the range or angle check below fails, so each swing tries to
        // land only once.
        attackCounter++;

        Vector3 playerDistance = unit.transform.position - unit.pathBlocker.transform.position;
        float sqrDistancePlayer = playerDistance.magnitude;

        // Unlike a player hit, this damage also carries the boss's destructive power, so breakable
        // blockers can use it.
        if (sqrDistancePlayer < unit.Weapon.Range * 1.5 && BaseEnemy.IsFacingPoint(unit.transform, unit.pathBlocker.transform.position, 25.0f, sqrDistancePlayer))
        {
            PlayerDamageInfo info;
            info = new PlayerDamageInfo();
            info.amount = unit.attackDamage;
            info.destructivePower = unit.GetDestructiveDamage();
            info.direction = unit.transform.forward;
            unit.pathBlocker.SendMessage("TakeDamage", info, SendMessageOptions.DontRequireReceiver);
        }
    }

    void UpdateAnimation(Russian unit)
    {
    }

    public void Exit(Russian enemy)
    {
    }
}
