/*
 * Smoke-throw state: the boss stands still and turns until the player is within 8 degrees, then
 * plays the throw animation and launches one smoke projectile one second in. After the throw
 * animation ends with a launch done, it moves on to the SmokeWalk state rather than Attack.
 */
using UnityEngine;

public class ShantyBossStateSmoke : GenericState<ShantyBoss>
{
	private const float DamageTime = 1000 * 0.001f;
	private const float MaxAttackAngle = 8;
	
	private const float MaxPlayerDistance = 15;		// at ..m distance

	private float throwTimer;
	private int throwCounter;
	private bool hasSeenPlayer;
	private Vector3 throwDirection;
	
	public ShantyBossStateSmoke(ShantyBoss unit)
	{
		unit.GrenadeProjectile.transform.parent = null;
		UnityHelper.SetActive(unit.GrenadeProjectile.gameObject, false);
	}

	public void Enter(ShantyBoss unit)
	{		
		// throwCounter must be zeroed on entry, or the leftover count from the last throw would
		// send the boss straight to SmokeWalk.
		throwCounter = 0;
		unit.NavAgent.speed = 0;
	}

	public void Update(ShantyBoss unit)
	{		
		UpdateAI(unit);
	}
	
	private void UpdateAI(ShantyBoss unit)
	{		
		// play anim?
		if(unit.AnimList.IsPlaying(unit.ThrowAnimation.name))
		{
			throwTimer += Time.deltaTime;
			if(throwTimer > DamageTime && throwCounter < 1)
				FireProjectile(unit);
		}
		else if(throwCounter > 0)
		{
			unit.SetAIState(ShantyBossAIState.SmokeWalk);
		}
		else
		{
			float distance = Vector3.Distance(unit.player.transform.position, unit.transform.position);
			if(BaseEnemy.IsFacingPoint(unit.transform, unit.player.transform.position, MaxAttackAngle, distance))
			{
				StartAttack(unit);
			}
			else
			{
				Debug.DrawLine(unit.transform.position, unit.player.transform.position);
				unit.TurnTo(unit.player.transform.position, 5);
			}
		}	
	}
	
	public void Exit(ShantyBoss unit) {}
	
	private void StartAttack(ShantyBoss unit)
	{
		if(unit.AnimList.IsPlaying(unit.ThrowAnimation.name))
		{
			return;
		}		
		// A smoke projectile that is still active blocks a new throw.
		if(UnityHelper.IsActive(unit.SmokeProjectile.gameObject)) 
		{
			return;
		}
		
		throwTimer = 0;
		throwCounter = 0;
		
		// Direction is fixed at the start of the throw and kept horizontal; FireProjectile adds
		// 0.3 upward.
		throwDirection = unit.player.transform.position - unit.transform.position;
		throwDirection.y = 0;
		throwDirection.Normalize();
				
		unit.PlayAnimation(unit.ThrowAnimation.name,AnimationType.CrossFade,0);
		unit.PlayAnimation("Idle",AnimationType.CrossFadeQueued,0);
		
		unit.PlaySoundEffect(unit.SndThrow, SoundTypes.ProjectileLaunch, false);
	}
	
	private void FireProjectile(ShantyBoss unit)
	{
		throwCounter++;
		
		float distance = Vector3.Distance(unit.player.transform.position, unit.transform.position);
		// The lift grows with distance and is clamped by Mathf.Lerp: 0.1 at 0 m, 2 at 15 m or
		// beyond, e.g. 3 m gives 0.48.
		float mod = Mathf.Lerp(0.1f, 2f, distance / MaxPlayerDistance);
		// this adds a slight arc to our smoke thrown
		unit.SmokeProjectile.modForce = new Vector3(0, mod, 0);
		// The smoke uses attackDamage, not the grenade damage, scaled by the network multiplier
		// and truncated to int.
		float damage = unit.attackDamage;
		damage *= BaseEnemy.GetNetworkMultiplier();
		unit.FireProjectile(unit
			, unit.transform.position + Vector3.up * unit.EyeHeight
			, throwDirection + Vector3.up * 0.3f
			, (int)damage
			, 0);
	}
}
