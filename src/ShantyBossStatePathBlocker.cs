/*
 * Handles a blockade in the boss's way: it walks to the blocker, stops and turns when within 1.5
 * times the weapon range, and swings the melee animation, dealing one destructive hit per swing
 * half a second in. It goes back to the Attack state as soon as the blocker is gone or
 * deactivated.
 */
using UnityEngine;

public class ShantyBossStatePathBlocker : GenericState<ShantyBoss>
{
	private const string WalkAnimName = "Walk";
	private const float DamageTime = 500 * 0.001f;

	private float attackTimer;
	private int attackCounter;
	
	public ShantyBossStatePathBlocker ()
	{
	}
	
	public void Enter (ShantyBoss unit)
	{
	}
	
	public void Update (ShantyBoss unit)
	{
		UpdateAI (unit);
	}
	
	private void UpdateAI(ShantyBoss unit)
	{
		// check if there's still a blockade in our way:
		if(unit.pathBlocker == null || !unit.pathBlocker.activeSelf)
		{
			unit.SetAIState(ShantyBossAIState.Attack);
			return;
		}
		
		// A swing in progress takes priority over path checks; attackCounter limits it to one hit.
		if (unit.AnimList.IsPlaying(unit.MeleeAnimation.name)) {
			attackTimer += Time.deltaTime;
			if (attackTimer > DamageTime && attackCounter < 1)
				Fire (unit);
			return;
		}

		// check free path to player:
		if (unit.FreePathPlayer()) {
			return;
		}
        
		float distance = Vector3.Distance (unit.pathBlocker.transform.position, unit.transform.position);		
		
		// blockade within reach:
		if (distance < unit.Weapon.Range * 1.5f) {
			unit.NavAgent.speed = 0;
			unit.NavAgent.enabled = false;	
			
			if (BaseEnemy.IsFacingPoint (unit.transform, unit.pathBlocker.transform.position, 15f, distance)) {
				StartAttack (unit);
			} else {
				unit.TurnTo (unit.pathBlocker.transform.position, 5);
			}
			return;
		}
		
		unit.NavAgent.enabled = true;
		unit.NavAgent.speed = unit.SpeedWalk;
		unit.SetWalkAnimation (unit.WalkAnimSpeed);
		unit.SetTarget(unit.pathBlocker.transform.position);
	}
	
	
    private void StartAttack(ShantyBoss unit)
	{
		if(unit.AnimList.IsPlaying(unit.MeleeAnimation.name))
		{
			return;
		}
		attackTimer = 0;
		attackCounter = 0;
		unit.PlayAnimation(unit.MeleeAnimation.name,AnimationType.CrossFade,0);
		unit.walkAnim = unit.PlayAnimation(WalkAnimName, AnimationType.CrossFadeQueued,0);
		unit.SetWalkAnimation(unit.WalkAnimSpeed);
		
		unit.PlaySoundEffect(unit.SndMelee, SoundTypes.Attack, false);
	}
	
	private void Fire(ShantyBoss unit)
	{
		attackCounter++;
		Vector3 direction = unit.transform.position - unit.pathBlocker.transform.position;
		float dist = direction.magnitude;
		// The hit rechecks the same reach with a wider 25-degree cone than the 15 degrees needed
		// to start the swing.
		if (dist < (unit.Weapon.Range * 1.5) 
			&& BaseEnemy.IsFacingPoint(unit.transform, unit.pathBlocker.transform.position, 25f, dist)) {

			PlayerDamageInfo info = new PlayerDamageInfo();
			
			float damage = unit.attackDamage;
			damage *= BaseEnemy.GetNetworkMultiplier();
			info.amount = (int)damage;
			// Unlike the melee hit on the player, this damage info also carries destructive power
			// for the blocker.
			info.destructivePower = unit.GetDestructiveDamage();
			info.direction = unit.transform.forward;
			unit.pathBlocker.SendMessage("TakeDamage", info, SendMessageOptions.DontRequireReceiver);
		}
		
	}
	

	private void UpdateAnimation(ShantyBoss unit){
	}
	
    public void Exit(ShantyBoss enemy) {}
	
}
