/*
 * Runs an enemy's attack phase: each update first re-evaluates the target in UpdateAI, which may
 * switch to another AI state, start an attack or deal damage, and then drives NavAgent speed,
 * zig-zag steering and the walk or run animation. An attack is split across updates. Attack starts
 * the animation, sets isAttacking and resets AttackCounter. Later updates wait until AttackCounter
 * passes the chosen delay and then call DealSomeDamage, which clears isAttacking. The counter
 * field counts finished attacks so that a sequence of AttackSeqLen attacks can end in a sidestep.
 */
using UnityEngine;

internal class EnemyStateAttacking : EnemyState
{
    /// <summary>
    /// Keeps the attack sound set so that Attack can play it without reading it from the enemy each
    /// time.
    /// </summary>
    public EnemyStateAttacking(CEnemy enemy)
    {
        this.sounds = enemy.SndAttack;
    }

    public void Enter(CEnemy enemy)
    {
        isAttacking = false;
        counter = 0;
        enemy.Run = false;
        enemy.BlockMove = false;
        // If the enemy can do a secondary attack, this picks the opening attack at random with
        // even odds. Later attacks alternate in DealSomeDamage.
        useSecondaryAttack = (enemy.CanDoSecondaryAttack && Random.value < 0.5f);
        enemy.NavAgent.enabled = true;
        enemy.RestartWalk();
    }

    public void Update(CEnemy enemy)
    {
        // The AI runs first because it may set Run or BlockMove, or leave this state, before
        // movement is applied.
        UpdateAI(enemy);

        if (!enemy.NavAgent.enabled)
        {
            return;
        }
	

        // The else branch below is only reached outside stopping distance with Run or BlockMove
        // set. Its non-running case therefore means BlockMove is true, and the enemy walks.
        if ((enemy.NavAgent.remainingDistance < enemy.NavAgent.stoppingDistance) || (!enemy.Run && !enemy.BlockMove))
        {
            if (enemy.NavAgent.remainingDistance < enemy.NavAgent.stoppingDistance * 0.5f)
            {
                enemy.NavAgent.speed = 0.0f;
            }
            else
            {
                enemy.NavAgent.speed = 0.0f;
            }
        }
        else
        {
            if (enemy.Run)
            {
                // The turn angle follows a sine of FixedCounter. At FixedCounter 0 it is 0
                // degrees, so no velocity blending happens on that update.
                float degrees = Mathf.Sin(enemy.FixedCounter * 0.1f) * enemy.RunZigZagPower;
                enemy.transform.Rotate(0, degrees, 0);
                if (degrees != 0.0f)
                {
                    Vector3 facingVelocity = enemy.NavAgent.desiredVelocity.magnitude * enemy.transform.forward;
                    // Blends the path velocity halfway toward a vector of the same speed along the
                    // new facing, so the zig-zag turn bends the actual movement.
                    enemy.NavAgent.velocity = (enemy.NavAgent.desiredVelocity + facingVelocity) * 0.5f;
                }

                enemy.NavAgent.speed = enemy.RunSpeed;
            }
            else
            {
                float degrees = Mathf.Sin(enemy.FixedCounter * 0.1f) * enemy.RunZigZagPower;
                enemy.transform.Rotate(0, degrees, 0);
                if (degrees != 0.0f)
                {
                    Vector3 facingVelocity = enemy.NavAgent.desiredVelocity.magnitude * enemy.transform.forward;
                    enemy.NavAgent.velocity = (enemy.NavAgent.desiredVelocity + facingVelocity) * 0.5f;
                }

                enemy.NavAgent.speed = enemy.WalkSpeed;
            }
        }



        enemy.SetWalkAnimationSpeed(enemy.AnimationSpeedWalk);
        UpdateAnimation(enemy);
    }

    public void Exit(CEnemy enemy)
    {
    }

    private void UpdateAI(CEnemy enemy)
    {
        // Losing a valid player target drops the enemy back to Searching.
        if (!enemy.IsPlayerTargetValid())
        {
            enemy.SetAIState(AIState.Searching);
            return;
        }

        if (isAttacking)
        {
            // While an attack is winding up, nothing else is decided. Damage lands on the first
            // update where AttackCounter exceeds the delay for the chosen attack.
            if ((useSecondaryAttack && enemy.AttackCounter > enemy.AttackDelay2) || (!useSecondaryAttack && enemy.AttackCounter > enemy.AttackDelay))
            {
                DealSomeDamage(enemy);
            }
            else
            {
                return;
            }
        }

        Vector3 enemyForward = Vector3.Normalize(enemy.transform.forward);

        float currentDistance = Vector3.Distance(enemy.transform.position, enemy.playerObject.transform.position);

        // Being within radiusOfAwareness, or flying, is passed as the second argument of the sight
        // test.
        if (enemy.CanSeePlayer(enemyForward, enemy.IsFlying || currentDistance < enemy.radiusOfAwareness))
        {
            enemy.AlignEnemy(enemy.playerObject.transform.position, false);
        }
        else
        {
            // The player is unseen but close, so the enemy aligns with the flag set and stays in
            // this state. Farther away it switches to Track, running only if it can run and is a
            // runner.
            if (currentDistance < enemy.radiusOfAwareness)
            {
                enemy.AlignEnemy(enemy.playerObject.transform.position, true);
            }
            else
            {
                if (enemy.CanRun)
                {
                    enemy.Run = enemy.isRunner;
                }
                enemy.SetAIState(AIState.Track);
            }

            return;
        }
        enemy.Run = false;
        enemy.BlockMove = false;
        enemy.Target = enemy.playerObject.transform.position;

        // Re-evaluation waits while either attack animation is still playing.
        if (enemy.AnimList.IsPlaying("Attack") || enemy.AnimList.IsPlaying("Attack2"))
        {
            return;
        }
        float distance = Vector3.Distance(enemy.transform.position, enemy.Target);
        float maxRangeAngle = 25;
        bool facingTarget = isFacingPoint(enemy, enemy.Target, maxRangeAngle, distance);

        if (enemy.Stationary)
        {
            if (facingTarget)
            {
                Attack(enemy);
            }
            else
            {
                enemy.TurnTo(enemy.Target);
            }
        }
        else
        {
            //go for the player else - an AI will go for the player if close enough
            if (distance < enemy.Range * 0.9f)
            {
                // After AttackSeqLen completed attacks, counted in DealSomeDamage, an enemy that
                // can sidestep breaks off into Sidestepping.
                if (counter >= enemy.AttackSeqLen && enemy.CanSidestep)
                {
                    enemy.SetAIState(AIState.Sidestepping);
                }
                else
                {
                    if (facingTarget)
                    {
                        Attack(enemy);
                    }
                    else
                    {
                        enemy.TurnTo(enemy.Target);
                    }
                }
            }
            else if (enemy.CanBlock && distance < enemy.Range * 1.5f)
            {
                enemy.BlockMove = true;
            }
            else if (enemy.CanRun && enemy.isRunner)
            {
                enemy.Run = true;
            }
            else
            {
                enemy.BlockMove = true;
            }
        }
    }

    /// <summary>
    /// Only the direction to the target is flattened; the forward vector keeps its vertical part.
    /// The allowed cone narrows by one degree per unit of distance, never below 2 degrees.
    /// </summary>
    private bool isFacingPoint(CEnemy enemy, Vector3 position, float maxAngle, float distance)
    {
        Vector3 posDiff = position - enemy.transform.position;
        posDiff.y = 0;
        posDiff.Normalize();

        Vector3 correctForward = enemy.transform.forward.normalized;
        // Example with maxAngle 25: at distance 5 the limit is 20 degrees, and at distance 30 it
        // is clamped to 2.
        maxAngle = Mathf.Clamp(maxAngle - distance, 2.0f, maxAngle);
        return Vector3.Angle(posDiff, correctForward) < maxAngle;
    }

    private void UpdateAnimation(CEnemy enemy)
    {
        // When neither BlockMove nor Run is set, no loop is started, so the attack or queued idle
        // and walk animations play on.
        if (enemy.BlockMove)
        {
            if (!enemy.AnimList.IsPlaying("Walk"))
            {
                enemy.PlayAnimation("Walk", AnimationType.CrossFade, 0);
            }
        }
        else
        {
            if (enemy.Run)
            {
                if (enemy.hasRunAnim)
                {
                    if (!enemy.AnimList.IsPlaying("Run"))
                    {
                        enemy.PlayAnimation("Run", AnimationType.CrossFade, 0);
                    }
                }
                else
                {
                    if (!enemy.AnimList.IsPlaying("Walk"))
                    {
                        enemy.PlayAnimation("Walk", AnimationType.CrossFade, 0);
                    }
                }
            }
        }
    }

    private void Attack(CEnemy enemy)
    {
        // An enemy with SuecideAttack dies instead of attacking, and no damage is sent from this
        // state.
        if (enemy.SuecideAttack)
        {
            enemy.Die();
            return;
        }

        if (enemy.CanEvade)
        {

            // Each attack is counted. After AttacksBeforeEvade attacks the enemy switches to Evade
            // without attacking, and EnemyStateEvade.Enter resets the count.
            if (enemy.AttackStateCount < enemy.AttacksBeforeEvade)
            {
                enemy.AttackStateCount++;
            }
            else
            {
                enemy.SetAIState(AIState.Evade);
                return;
            }
        }

        enemy.PlaySoundEffect(sounds, SoundTypes.Attack);

        if (!useSecondaryAttack)
        {
            enemy.PlayAnimation("Attack", AnimationType.CrossFade, 0);
            if (enemy.Stationary)
            {
                // After the attack clip, Idle is queued for stationary enemies. Mobile enemies
                // queue Walk and keep its handle in activeWalk.
                enemy.PlayAnimation("Idle", AnimationType.CrossFadeQueued, 0);
            }
            else
            {
                enemy.activeWalk = enemy.PlayAnimation("Walk", AnimationType.CrossFadeQueued, 0);
            }
        }
        else
        {
            enemy.PlayAnimation("Attack2", AnimationType.CrossFade, 0);
            if (enemy.Stationary)
            {
                enemy.PlayAnimation("Idle", AnimationType.CrossFadeQueued, 0);
            }
            else
            {
                enemy.activeWalk = enemy.PlayAnimation("Walk", AnimationType.CrossFadeQueued, 0);
            }
        }

        // Starting the counter at 1 and setting isAttacking begins the wind-up that UpdateAI
        // checks against the attack delay.
        enemy.AttackCounter = 1;
        isAttacking = true;
        foreach (ParticleEmitter curEffect in enemy.AttackEffects)
        {
            curEffect.Emit();
        }

        // With no delay, damage is applied in the same update as the attack starts.
        if (enemy.AttackDelay == 0)
            DealSomeDamage(enemy);
    }

    private void DealSomeDamage(CEnemy enemy)
    {
        // The isAttacking guard makes damage happen at most once per started attack.
        if (!isAttacking)
        {
            return;
        }

        isAttacking = false;

        enemy.AttackCounter = 0;
        if (enemy.CanDoSecondaryAttack)
        {
            // Enemies that have both attacks alternate between them after each hit.
            useSecondaryAttack = !useSecondaryAttack;
        }
        counter++;

        Transform eTransform = enemy.transform;
        // Projectiles start at eye height above the enemy's origin and travel along its forward
        // direction.
        Vector3 position = eTransform.position + enemy.transform.up * enemy.EyeHeight;
        if (enemy.projectile != null)
        {
            FireProjectile(enemy, position, eTransform.forward);
        }
        else
        {
            Vector3 vrDist = enemy.transform.position - enemy.playerObject.transform.position;
            float distance = vrDist.magnitude;

            float tmpDistSq = distance;
            float tmpRangeSq = enemy.Range;
            // Melee damage needs the player closer than Range and inside the same
            // distance-narrowed 25-degree cone used for aiming.
            if (tmpDistSq < tmpRangeSq)
            {
                float damageAngle = 25f;

                if (isFacingPoint(enemy, enemy.playerObject.transform.position, damageAngle, distance))
                {
                    PlayerDamageInfo info = new PlayerDamageInfo();
                    info.amount = enemy.damagePoints;
                    info.destructivePower = enemy.GetDestructiveDamage();
                    info.direction = eTransform.forward;

                    // DontRequireReceiver keeps the message from raising an error if nothing on
                    // the player handles TakeDamage.
                    enemy.playerObject.SendMessage("TakeDamage", info, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }
    private void FireProjectile(CEnemy enemy, Vector3 startPos, Vector3 direction)
    {
        // A single projectile is created on first use and reused. A new shot fires only while that
        // instance is inactive, so each attacking state has at most one projectile in flight.
        if (!projectileInstance)
        {
            GameObject curProjectile = Object.Instantiate(enemy.projectile.gameObject) as GameObject;
            projectileInstance = curProjectile.GetComponent<WeaponProjectile>();
        }
        if (!UnityHelper.IsActive(projectileInstance.gameObject))
        {
            projectileInstance.Fire(enemy, startPos, direction, enemy.damagePoints);
        }
    }
    /// <summary>
    /// This counts completed attacks since Enter and is compared with AttackSeqLen.
    /// </summary>
    private int counter;
    private bool useSecondaryAttack;
    private bool isAttacking;
    private WeaponProjectile projectileInstance;
    private SoundEffect sounds;
}
