/*
 * Grenade state: the boss stands still and turns until the player is within 8 degrees, then plays
 * the throw animation and launches one grenade one second in, with upward force scaled by player
 * distance. When the throw animation ends after a launch, control returns to the Attack state.
 */
using UnityEngine;

public class ShantyBossStateGrenade : GenericState<ShantyBoss>
{
	private const float DamageTime = 1000 * 0.001f;
	private const float MaxAttackAngle = 8;
	
	private const float MaxPlayerDistance = 15;		// at ..m distance

	private float throwTimer;
	private int throwCounter;
	private bool hasSeenPlayer;
	private Vector3 throwDirection;
	
	public ShantyBossStateGrenade(ShantyBoss unit)
	{
		unit.SmokeProjectile.transform.parent = null;
		UnityHelper.SetActive(unit.SmokeProjectile.gameObject, false);
	}
	
	public void Enter(ShantyBoss unit)
	{		
		unit.NavAgent.speed = 0;
		// Resetting throwCounter on entry is what lets UpdateAI start a new throw instead of
		// leaving at once for Attack.
		throwCounter = 0;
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
			unit.SetAIState(ShantyBossAIState.Attack);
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
		// No new throw starts while the previous grenade object is still active.
		if(UnityHelper.IsActive(unit.GrenadeProjectile.gameObject)) 
		{
			return;
		}
		
		throwTimer = 0;
		throwCounter = 0;
		// Aim is taken when the throw starts and flattened to the ground plane, so the grenade
		// goes toward where the player stood then, plus 0.3 upward when fired.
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
		// Mathf.Lerp clamps its factor, so the lift runs from 0.1 at zero distance to 2 at 15 m or
		// more; at 7.5 m it is 1.05.
		float mod = Mathf.Lerp(0.1f, 2f, distance / MaxPlayerDistance);
		// this adds a slight arc to our throw
		unit.GrenadeProjectile.modForce = new Vector3(0, mod, 0);
		
		float damage = unit.GrenadDamage;
		damage *= BaseEnemy.GetNetworkMultiplier();
		unit.FireProjectile(unit
			, unit.transform.position + Vector3.up * unit.EyeHeight
			, throwDirection + Vector3.up * 0.3f
			, (int)damage
			, 1);
	}
	
}
