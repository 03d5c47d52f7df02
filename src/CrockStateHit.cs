/*
 * Hit-reaction state. It stops the unit's movement, plays "Hit" with "Walk" queued after it and
 * lowers the shared CrockStateAttack.currentBatSpawnDelay by one. Update returns to Attack once
 * "Hit" has finished.
 */
using UnityEngine;

public class CrockStateHit : GenericState<Crock>
{
	private const float BatSpawnDecrease = 1.0f;

	public CrockStateHit()
	{
	}

	public void Enter(Crock unit)
	{
		unit.NavAgent.speed = 0.0f;
		unit.PlayAnimation("Hit", AnimationType.CrossFade, 0.25f);
		unit.walkAnim = unit.PlayAnimation("Walk", AnimationType.CrossFadeQueued, 0.0f);
		unit.SetWalkAnimation(unit.WalkAnimSpeed, false);
		unit.PlaySoundEffect(unit.SndHit, SoundTypes.Hit, false);
		CrockStateAttack.currentBatSpawnDelay -= (int)BatSpawnDecrease;
	}

	public void Update(Crock unit)
	{
		if (unit.AnimList.IsPlaying("Hit"))
			return;
		
		unit.SetAIState(CrockAIState.Attack);
	}

	public void Exit(Crock unit)
	{
	}
}
