/*
 * Sends the boss against an obstacle passed to Crock.PathBlocker instead of the player. It returns
 * to Attack once the obstacle is null or inactive. Otherwise it walks to the obstacle, stops
 * within 1.5 times weapon range, turns to face it within 15 degrees and swings, dealing one hit
 * per swing after DamageTime. Between swings, an open navmesh line to the player leaves the boss
 * standing still.
 */
using UnityEngine;
using System;

public class CrockStatePathBlocker : GenericState<Crock>
{
    #region Consts

    private const string AttackAnimName = "Attack";
    private const string WalkAnimName = "Walk";
    // delay until what frame that should pass before impact damage is dealt.
    private const float DamageTime = 0.5f;

    #endregion

    #region Fields

    private float attackTimer = 0.0f;
    private int attackCounter = 0;

    #endregion

    #region GenericStateMachine implementation

    /// <summary>
    /// Nothing is reset here, so attackTimer and attackCounter carry over from an earlier visit
    /// until the next swing starts.
    /// </summary>
    public void Enter(Crock unit)
    {
    }

    public void Update(Crock unit)
    {
        UpdateAI(unit);
    }

    private void UpdateAI(Crock unit)
    {
        if (unit.pathBlocker == null || !unit.pathBlocker.activeSelf)
        {
            unit.SetAIState(CrockAIState.Attack);
            return;
        }


        if (unit.AnimList.IsPlaying(AttackAnimName))
        {
            attackTimer += Time.deltaTime;

            if (attackTimer > DamageTime && attackCounter < 1)
                DealDamage(unit);
        }
        else
        {
            // if we can slip through, due to the predator destroying the path, do not attack
            if (unit.FreePathPlayer())
                return;
            
            // Reached only while the path to the player is still blocked. The reach of 1.5 × range
            // is wider than in Attack, e.g. Range 2 gives 3.
            float distance = Vector3.Distance(unit.pathBlocker.transform.position, unit.transform.position);

            if (distance < unit.Weapon.Range * 1.5f)
            {
                unit.NavAgent.speed = 0f;
                unit.NavAgent.enabled = false;
                if (BaseEnemy.IsFacingPoint(unit.transform, unit.pathBlocker.transform.position, 15, distance))
                {
                    StartAttack(unit);
                }
                else
                    unit.TurnTo(unit.pathBlocker.transform.position, 5);
            }
            else
            {
                unit.NavAgent.enabled = true;
                unit.NavAgent.speed = unit.SpeedWalk;

                unit.SetWalkAnimation(unit.WalkAnimSpeed, false);
                unit.SetTarget(unit.pathBlocker.transform.position);
            }
        }
    }
    /// <summary>
    /// Starts the animation for attack, once. Looping while turning to predator face.
    /// </summary>
    private void StartAttack(Crock unit)
    {
        if (unit.AnimList.IsPlaying(AttackAnimName))
            return;

        attackTimer = 0.0f;
        attackCounter = 0;

        unit.PlayAnimation(AttackAnimName, AnimationType.CrossFade);
        unit.walkAnim = unit.PlayAnimation(WalkAnimName, AnimationType.CrossFadeQueued);
        unit.SetWalkAnimation(unit.WalkAnimSpeed, false);
        unit.PlaySoundEffect(unit.SndAttack, SoundTypes.Attack, false);
    }

    private void DealDamage(Crock unit)
    {
        attackCounter++;

        Vector3 diff = (unit.transform.position - unit.pathBlocker.transform.position);
        float distance = diff.magnitude;

        // Damage uses a wider 25-degree facing check than the 15 degrees needed to start the
        // swing.
        if (distance < unit.Weapon.Range * 1.5f && BaseEnemy.IsFacingPoint(unit.transform, unit.pathBlocker.transform.position, 25, distance))
        {
            PlayerDamageInfo pdi = new PlayerDamageInfo();

            float damageAmount = unit.attackDamage;
            // Damage to the obstacle is multiplied by the network multiplier, whereas damage to
            // the boss in Crock.TakeDamage is divided by it; the hit also carries destructive
            // power.
            damageAmount *= BaseEnemy.GetNetworkMultiplier();
            pdi.amount = (int)damageAmount;
            pdi.destructivePower = unit.GetDestructiveDamage();
            pdi.direction = unit.transform.forward;

            unit.pathBlocker.SendMessage("TakeDamage", pdi, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void UpdateAnimation(Crock unit)
    {

    }

    public void Exit(Crock enemy)
    {

    }

    #endregion
}
