/*
 * Spawn state. It hides the boss off-screen and moves it to its start position on the first Update
 * in which no player can see it. Once shown and seen by a player, the boss switches to Attack.
 */
using UnityEngine;

public class LarvaKingStateSpawn : GenericState<LarvaKing>
{
	private bool isVisible;

	public LarvaKingStateSpawn()
	{
	}

	public void Enter(LarvaKing unit)
	{
		unit.transform.position = unit.offScreenPosition;
		isVisible = false;
	}

	public void Update(LarvaKing unit)
	{
		if (unit.CanSeePlayer(unit.transform.position, true)) {
			if (isVisible) {
				unit.SetAIState(LarvaKingAIState.Attack);
			}
		} else if (!isVisible) {
			Show(unit);
		}
	}

	public void Exit(LarvaKing unit)
	{
	}
	
	private void Show( LarvaKing unit )
	{
		isVisible = true;
		unit.transform.position = unit.startPosition;
		unit.Collisions.enabled = true;
		unit.PlayAnimation("Idle", AnimationType.Play, 0.0f);
	}
}
