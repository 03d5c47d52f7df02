/*
 * Winds up a charge. For ChargeLoadTime seconds the unit turns to the player whenever the nav mesh
 * path to them is unobstructed, storing that spot in Target for Charge. Enough headshot damage
 * diverts it to Recover.
 */
using UnityEngine;

public class RussianStatePrepare : GenericState<Russian>
{
	private float chargeTimer;

	public void Enter(Russian russian)
	{
		chargeTimer = 0F;
		russian.PlayAnimation(russian.PrepareChargeAnim.name, AnimationType.CrossFade, 0F);
		russian.Target = russian.transform.position;
	}

	public void Update(Russian russian)
	{
		UpdateAI(russian);
	}

	public void Exit(Russian russian)
	{
		
	}

	private void UpdateAI(Russian russian)
	{
		chargeTimer += Time.deltaTime;
		NavMeshHit navMeshHit;
		if (!NavMesh.Raycast(russian.transform.position, russian.player.transform.position, out navMeshHit, 1))
		{
			russian.Target = russian.player.transform.position;
			russian.TurnTo(russian.Target, 3F);
		}
		// The timeout is checked first, so headshot damage can't interrupt on that frame.
		if (chargeTimer > russian.ChargeLoadTime)
		{
			russian.SetAIState(Russian.RussianAIState.Charge);
		}
		else if (russian.headshotDamage > russian.DamageToInterupt)
		{
			russian.SetAIState(Russian.RussianAIState.Recover);
		}
	}
}
