/*
 * Runs the charge toward the point stored in russian.Target: Enter starts the nav agent there at
 * charge speed, and each Update ends the charge once the remaining path is under half the weapon
 * range. Until then it re-aims at the player whenever nothing in testCollision blocks the line to
 * them. Exit disables the agent so later states don't keep moving the unit.
 */
using System;
using UnityEngine;

public class RussianStateCharge : GenericState<Russian>
{
	private const float TargetHomingForce = 10F;

	private Vector3 chargeTarget;

	public void Enter(Russian russian)
	{
		russian.PlayAnimation(russian.ChargeAnim.name, AnimationType.CrossFade, 0F);
		chargeTarget = russian.Target;
		russian.NavAgent.enabled = true;
		russian.NavAgent.SetDestination(chargeTarget);
		russian.NavAgent.speed = russian.ChargeSpeed;
		// The agent stops a third of the weapon range short. With range 3 it halts 1 unit away,
		// which is inside the 1.5 threshold UpdateAI uses to end the charge.
		russian.NavAgent.stoppingDistance = russian.Weapon.Range * 0.33F;
	}

	public void Update(Russian russian)
	{
		UpdateAI(russian);
	}

	public void Exit(Russian russian)
	{
		russian.NavAgent.enabled = false;
		russian.NavAgent.speed = 0F;
	}

	private void UpdateAI(Russian russian)
	{
		Vector3 distance = russian.player.transform.position - russian.transform.position;
		float num = Vector3.Angle(distance.normalized, russian.transform.forward);
		// remainingDistance is the path left to the current destination, while the grab test below
		// uses the straight-line distance to the player.
		if (russian.NavAgent.remainingDistance < russian.Weapon.Range * 0.5F)
		{
			if (distance.magnitude < russian.Weapon.Range && num < 45F && !ConnectionController.IsConnected)
			{
				russian.SetAIState(Russian.RussianAIState.Grab);
			}
			else
			{
				russian.SetAIState(Russian.RussianAIState.Attack);
			}
		}
		else if (!Physics.Raycast(russian.transform.position, distance.normalized, distance.magnitude, (int)russian.testCollision))
		{
			russian.NavAgent.SetDestination(russian.player.transform.position);
		}
	}
}
