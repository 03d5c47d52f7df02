/*
 * Melee state for the boss: it walks to the player, stops and turns when the player is seen within
 * melee range, then plays the melee animation and lands at most one hit per swing, half a second
 * in. Once the player is more than half a metre beyond melee range, it hands control back to the
 * Attack state.
 */
using UnityEngine;

public class ShantyBossStateAttackMelee : GenericState<ShantyBoss>
{
	private const float MaxAttackAngle = 35;
	/// <summary>
	/// Half a second into the melee animation; attackTimer has to pass this before the single hit
	/// of a swing is dealt.
	/// </summary>
	private float DamageTime = 500 * 0.001f;
	
	private float attackTimer;
	private float attackRange;
	private int attackCounter;
	
	public ShantyBossStateAttackMelee() {}

	public void Enter(ShantyBoss unit)
	{
		unit.AnimList["Walk"].speed = unit.WalkAnimSpeed;
		unit.PlayAnimation("Walk",AnimationType.Play,0);
		attackRange = unit.MeleeRange;
		
		unit.NavAgent.enabled = true;
		unit.NavAgent.speed = unit.SpeedWalk;
		unit.SetWalkAnimation(unit.WalkAnimSpeed);
		unit.SetTarget(unit.player.transform.position);
		
	}
	
	public void Update(ShantyBoss unit)
	{
		UpdateAI(unit);
	}
	
	private void UpdateAI(ShantyBoss unit)
	{
		// While the swing plays, attackCounter stays below 1 until DealDamage runs, so one swing
		// hits at most once, and the boss keeps slowly turning toward the player.
		if(unit.AnimList.IsPlaying(unit.MeleeAnimation.name))
		{
			attackTimer += Time.deltaTime;
			
			if (attackTimer > DamageTime && attackCounter < 1){
				DealDamage(unit);
			}
			unit.TurnTo(unit.player.transform.position, 0.3f);
			return;
		}
		
		
		float distance = Vector3.Distance(unit.player.transform.position, unit.transform.position);
		
		// can see player right in front:
		if (unit.canSeePlayer && distance < attackRange) {
			unit.NavAgent.speed = 0;
			unit.NavAgent.enabled = false;
			
			// Starting a swing needs the player within 15 degrees, a tighter cone than the 35
			// degrees checked when the hit lands.
			if (BaseEnemy.IsFacingPoint(unit.transform, unit.player.transform.position, 15f, distance)) {
				StartAttack(unit);
			}
			else {
				unit.TurnTo(unit.player.transform.position, 5);
			}
		}
		else {
			// continue chasing enemy:
			unit.NavAgent.enabled = true;
			unit.NavAgent.speed = unit.SpeedWalk;
			unit.SetWalkAnimation(unit.WalkAnimSpeed);
			unit.SetTarget(unit.player.transform.position);
		}
		
		// The 0.5 margin puts a gap between attacking and leaving: with MeleeRange 2 the boss
		// attacks below 2 m, chases between 2 and 2.5 m, and switches to Attack only past 2.5 m.
		if (distance > unit.MeleeRange + 0.5f) {
			unit.SetAIState(ShantyBossAIState.Attack);
		}
	}
	
	public void Exit(ShantyBoss unit) {}
	
	private void StartAttack(ShantyBoss unit)
	{
		if(unit.AnimList.IsPlaying(unit.MeleeAnimation.name))
		{
			return;
		}
		attackTimer = 0;
		attackCounter = 0;
		
		unit.PlayAnimation(unit.MeleeAnimation.name,AnimationType.Play,0);
		unit.walkAnim = unit.PlayAnimation("Walk",AnimationType.CrossFadeQueued,0);
		unit.SetWalkAnimation(unit.WalkAnimSpeed);
		
		unit.PlaySoundEffect(unit.SndMelee, SoundTypes.Attack, false);
	}
	
	private void DealDamage(ShantyBoss unit)
	{
		attackCounter++;
		Vector3 direction  = unit.transform.position - unit.player.transform.position;
		float dist = direction.magnitude;
		if(dist < unit.MeleeRange 
		   && BaseEnemy.IsFacingPoint(unit.transform, unit.player.transform.position, MaxAttackAngle, dist))
		{
			// Damage is scaled by the network multiplier and truncated, e.g. 25 × 1.5 = 37.5
			// becomes 37.
			float damage = unit.MeleeDamage;
			damage *= BaseEnemy.GetNetworkMultiplier();
			PlayerDamageInfo info = new PlayerDamageInfo();
			info.amount = (int)damage;
			info.direction = unit.transform.forward;
			unit.player.SendMessage("TakeDamage", info, SendMessageOptions.DontRequireReceiver);
			// Each landed hit raises the threat level that ShantyBossStateSmokeWalk compares
			// against playerThreatLevel when choosing to engage.
			++ ShantyBossStateSmokeWalk.myThreatLevel;	// attacking player	
		}
	}
}
