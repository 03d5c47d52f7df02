/*
 * Ranged attack logic for the larva king. When it can see the player and faces it within 8, it
 * either spits a projectile or, roughly one time in three when CanSpawnLarva allows, switches to
 * Summon; if not facing, it turns toward the player. When the player is unseen, it summons larvae
 * right away if the player was seen before, otherwise after 1.5 s of waiting. A spit reuses one
 * detached projectile, fires once 0.5 s into the attack animation, and no new spit starts while
 * that projectile is still active.
 */
using UnityEngine;

public class LarvaKingStateAttack : GenericState<LarvaKing> {

    private const float SpawnDelay = 1.5f;
    private const float DamageTime = 0.5f;
    private const float MaxAttackAngle = 8f;
    private const float SummonSwitchChance = 0.33f;
    private const float MaxPlayerDistance = 15f;

    private float attackTimer;
    private int attackCounter;
    private bool hasSeenPlayer;

    private Vector3 fireDirection;

    private float spawnDelay;

	/// <summary>
	/// Unparents the shared projectile so it no longer follows the king's transform once fired, and
	/// starts it hidden.
	/// </summary>
	public LarvaKingStateAttack(LarvaKing unit)  {
        unit.SpitProjectile.transform.parent = null;
        UnityHelper.SetActive( unit.SpitProjectile.gameObject , false );
	}

	public void Enter(LarvaKing unit) {
        spawnDelay = 0;
    }

    public void Update( LarvaKing unit ) {
        UpdateAI( unit );
    }

    private void UpdateAI( LarvaKing unit ) {

        if ( unit.AnimList.IsPlaying( "Attack" ) ) {
            attackTimer += Time.deltaTime;
            if ( attackTimer > DamageTime && attackCounter < 1) {
                FireProjectile( unit );
            }
        } else {

            //animation not currently playing
            if ( unit.canSeePlayer ) {
                // Sets the summon state's static flag, so a later frame without sight of the
                // player summons without the 1.5 s wait.
                LarvaKingStateSummon.SawPlayer = true;
                float sqrDist = Vector3.Distance( unit.player.transform.position, unit.transform.position );
                if ( BaseEnemy.IsFacingPoint( unit.transform, unit.player.transform.position, MaxAttackAngle, sqrDist ) ) {
                    // Summon is chosen only when Random.value is 0.33 or less and a larva can
                    // spawn. For example, a roll of 0.2 with no free larva still leads to
                    // StartAttack.
                    if (Random.value > SummonSwitchChance || !unit.CanSpawnLarva()) {
                        StartAttack(unit);
                    } else {
                        unit.SetAIState(LarvaKingAIState.Summon);
                    }
                } else {
                    Debug.DrawLine(unit.transform.position , unit.player.transform.position);
                    unit.TurnTo( unit.player.transform.position, 5f );
                }

            } else if ( unit.CanSpawnLarva() ) {
                if (LarvaKingStateSummon.SawPlayer) {
                    unit.SetAIState(LarvaKingAIState.Summon);
                } else {
                    // spawnDelay is reset only in Enter, so it accumulates over every unseen frame
                    // of this stay in the state.
                    spawnDelay += Time.deltaTime;
                    if ( spawnDelay > SpawnDelay ) {
                        unit.SetAIState(LarvaKingAIState.Summon);
                    }
                }
            }
        }
    }

	public void Exit(LarvaKing unit) {
	}

    private void StartAttack( LarvaKing unit ) {
        if ( unit.AnimList.IsPlaying("Attack") ) {
            return; //we are already attacking
        }

        if ( UnityHelper.IsActive( unit.SpitProjectile.gameObject ) ) {
            return; //we are waiting for a spit attack to land
        }

        attackTimer = 0;
        attackCounter = 0;
        // The direction is flattened to the horizontal and fixed at swing start, so the spit aims
        // where the player was then. FireProjectile adds an upward tilt of 0.35.
        fireDirection = unit.player.transform.position - unit.transform.position;
        fireDirection.y = 0;
        fireDirection.Normalize();

        unit.PlayAnimation("Attack", AnimationType.CrossFade, 0);
        unit.PlayAnimation("Idle", AnimationType.CrossFadeQueued, 0);

        unit.PlaySoundEffect(unit.SndAttack, SoundTypes.Attack, false);
    }

    private void FireProjectile( LarvaKing unit ) {
        attackCounter++;

        float sqrDist = Vector3.Distance( unit.player.transform.position, unit.transform.position );
        // Launch lift scales with distance. At 7.5 units the ratio is 0.5, which gives 1.05;
        // beyond 15 units Lerp clamps the result to 2.
        float modPower = Mathf.Lerp( 0.1f, 2f, sqrDist / MaxPlayerDistance);
        unit.SpitProjectile.modForce = new Vector3(0 , modPower , 0 );

        float atkDamage = unit.attackDamage;
        atkDamage *= BaseEnemy.GetNetworkMultiplier();

        // Launched from half the eye height above the king's position, with damage scaled by the
        // network multiplier and truncated to an int.
        unit.FireProjectile( unit , unit.transform.position + Vector3.up * unit.EyeHeight / 2f , fireDirection + Vector3.up * 0.35f, (int)atkDamage );
        unit.PlaySoundEffect( unit.SndProjectileLaunch, SoundTypes.ProjectileLaunch, false );
    }
}
