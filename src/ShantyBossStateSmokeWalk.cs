using UnityEngine;

/// <summary>
/// Picks one of three movement goals each time the state is entered: engage, hide or circle the
/// player.
/// </summary>
public class ShantyBossStateSmokeWalk : GenericState<ShantyBoss>
{
	// when to stop walking and do another decision at destination point
	private const float StoppingDistanceMargin = 0.5f;

	// how many timea do we sample the "PathDistance"
	private const int PathSamplePoints = 10;

	private enum AIGoal { Hide, Engage, CircleAround };

	private AIGoal targetAction;

	// sum of distances from player to enemy,
	// added to every time this state is entered
	private float playerTotalDistance;
	// and the number of samples taken
	private float sampleCounts;
	// to finally compare the average distance to the actual distance
	internal static float playerAverageDistance;
	
	// hiding spot chosen last
	private int lastHidingIndex;
	private NavMeshPath[] circlePath;
	private int lastCirlceIndex;
	
	internal static float playerThreatLevel;
	internal static float myThreatLevel;
	
	/// <summary>
	/// The constructor resets the static values, so building a new instance clears them for all
	/// bosses.
	/// </summary>
	public ShantyBossStateSmokeWalk()
	{
		playerTotalDistance = 0;
		sampleCounts = 0;
		playerAverageDistance = 0;
		playerThreatLevel = 0;
		myThreatLevel = 0;
		
		lastHidingIndex = -1;
	}
	
	public void Enter(ShantyBoss unit)
	{
		// choose one of the three actions:
		float distance = Vector3.Distance(unit.player.transform.position, unit.transform.position);
		// The current sample is added before comparing, so on the first entry distance equals the
		// average and the boss does not engage on distance alone.
		UpdateAverageDistance(distance);
		
		// chase player
		if (distance < playerAverageDistance || myThreatLevel > playerThreatLevel) {
			targetAction = AIGoal.Engage;
		}
		// find hide-spot..
		else if (playerThreatLevel > myThreatLevel) {
			targetAction = AIGoal.Hide;
		}
		// circle around
		else {
			targetAction = AIGoal.CircleAround;
		}
		
		InitiateAI(unit);
	}

	private void InitiateAI(ShantyBoss unit)
	{
		unit.NavAgent.enabled = true;
		unit.NavAgent.speed = unit.SpeedRun;
		unit.PlayAnimation("Run", AnimationType.CrossFade, 0);
		switch (targetAction) {
		case AIGoal.Engage:
			unit.SetTarget (unit.player.transform.position);
			break;
		case AIGoal.Hide:
			unit.SetTarget (GetBestHidingSpot (unit));
			break;
		case AIGoal.CircleAround:
			SetCirclePathing (unit, GetCirclePath (unit));
			break;
		}
	}
	
	public void Update (ShantyBoss unit)
	{
		UpdateAI (unit);
	}
	
	private void UpdateAI(ShantyBoss unit)
	{
		switch (targetAction) {
		case AIGoal.Engage:
			// close to player: hit player!
			if (unit.NavAgent.remainingDistance
			    < unit.NavAgent.stoppingDistance + StoppingDistanceMargin) {
				unit.SetAIState (ShantyBossAIState.AttackMelee);
			}
			// update position to player pos:
			else {
				unit.SetTarget (unit.player.transform.position);
			}
			break;
		case AIGoal.Hide:
			// new position reached, hide behind rocks 
			if (unit.NavAgent.remainingDistance
			    < unit.NavAgent.stoppingDistance + StoppingDistanceMargin) {
				unit.SetAIState (ShantyBossAIState.Attack);
			}
			break;
		case AIGoal.CircleAround:
			// Circling stops as soon as the player comes into view.
			if (unit.canSeePlayer) {
				unit.SetAIState (ShantyBossAIState.Attack);
			} else if (unit.NavAgent.remainingDistance
			           < unit.NavAgent.stoppingDistance
			           + StoppingDistanceMargin) {
				SetNextPathIndex (unit);
			}
			break;
		}			
	}
	
	public void Exit(ShantyBoss unit){}
	
	private void UpdateAverageDistance(float distance)
	{
		playerTotalDistance += distance;
		++sampleCounts;
		playerAverageDistance = playerTotalDistance / sampleCounts;
	}
	
	private Vector3 GetBestHidingSpot(ShantyBoss unit)
	{
		Vector3 targetPos = unit.player.transform.position;
		Vector3 enemyPos = unit.transform.position;
		
		// If every spot is skipped, the current position is returned, so the boss ends hiding
		// right away.
		Vector3 bestSpot = enemyPos;
		float bestSpotDistance = float.MaxValue;
		
		// find the closest spot the player doesn't block...
		for (int i = 0; i < unit.HidingSpots.Length; ++i) {
			// no double choice...
			if (i == lastHidingIndex) {
				continue;
			}
			Vector3 pos = unit.HidingSpots[i].transform.position;
			
			// check closer: if spot is nearer to the player than to me, no hide!
			float dist4Player = Vector3.Distance (targetPos, pos);
			float dist4Enemy = Vector3.Distance (enemyPos, pos);
			// A spot is rejected when it is closer to the player than to the boss.
			if (dist4Enemy > dist4Player) {
				// can't hide there, blocked by player
				continue;
			}
	
			// lets compare distance to enemy:
			if (dist4Enemy < bestSpotDistance) {
				// lastHidingIndex is updated during the search, so it ends up holding the index of
				// the closest valid spot.
				lastHidingIndex = i;
				bestSpotDistance = dist4Enemy;
				bestSpot = pos;
			}
		}
		
		return bestSpot;
	}
	
	private NavMeshPath[] GetCirclePath(ShantyBoss unit)
	{
		Vector3 enemyPos = unit.transform.position;
		Vector3 playerPos = unit.player.transform.position;
		
		// project point where we'll circle
		Vector3 playerDirection = enemyPos - playerPos;
		playerDirection.y = 0;
		
		float radius = playerDirection.magnitude;
		
		// cross product gives ortho to XZ
		Vector3 ortho = Vector3.Cross(playerDirection.normalized, Vector3.up);
		
		// intersection of our path to player's position
		Vector3 circlePoint = playerPos + ortho * radius;
		Vector3 circlePointInverse = playerPos - ortho * radius;
		
		// check if position exists, else turn it 180 and try again....
		NavMeshHit hit; //unused
		NavMeshPath path1a = new NavMeshPath();
		NavMeshPath path1b = new NavMeshPath();
		// The search radius is the running average distance, which is 0 until Enter has taken a
		// sample.
		if (NavMesh.SamplePosition (circlePoint, out hit, playerAverageDistance, 1)) {
			Debug.DrawLine(enemyPos, circlePoint);
			Debug.DrawLine(playerPos, circlePoint);
			if (NavMesh.CalculatePath (enemyPos, circlePoint, 1, path1a)) {
				if (NavMesh.CalculatePath (circlePoint, playerPos, 
				                           1, path1b)) {
					
					// we have two paths for enemy to player!!! :-) who would have thought we could circle around player...
					return new NavMeshPath[2] { path1a, path1b };
				}
			}
		}
		else if (NavMesh.SamplePosition (circlePointInverse, out hit, playerAverageDistance, 1)) {
			Debug.DrawLine(enemyPos, circlePointInverse);
			Debug.DrawLine(playerPos, circlePointInverse);
			if (NavMesh.CalculatePath (enemyPos, circlePointInverse, 
			                           1, path1a)) {
				if (NavMesh.CalculatePath (circlePointInverse, playerPos, 
				                           1, path1b)) {
					
					// we have two paths for enemy to player!!! :-) who would have thought we could circle around player...
					return new NavMeshPath[2] { path1a, path1b };
				}
			}
		}
		
		// no circle possible, take the direct route to the player
		NavMeshPath[] circlePath = new NavMeshPath[1];
		// The result of the direct path is not checked, so the single path can be empty or
		// partial.
		NavMesh.CalculatePath (enemyPos, playerPos, 1, path1a);
		circlePath[0] = path1a;
		return circlePath;
	}	
	
	private void SetCirclePathing(ShantyBoss unit, NavMeshPath[] circlePath)
	{
		// set beginning of circle path
		lastCirlceIndex = -1;
		this.circlePath = circlePath;
		
		// set path to next index
		SetNextPathIndex (unit);
	}
	
	// go to next point in circle path
	// if no more left, go reporting for duty ... attack
	private void SetNextPathIndex(ShantyBoss unit)
	{
		// Pre-increment: from -1 the first call goes to index 0; running past the end returns to
		// Attack.
		if ( ++lastCirlceIndex >= circlePath.Length ) {
			unit.SetAIState (ShantyBossAIState.Attack);
		} else {
			unit.NavAgent.SetPath (circlePath [lastCirlceIndex]);
		}
	}
}
