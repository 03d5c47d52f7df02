/*
 * Summons helper enemies while the Russian is away. The constructor keeps only objects that carry
 * CEnemy and deactivates them. Enter sorts them by distance to the player and re-enables up to two
 * of the nearest. Update switches to Appear once none of them is active, and Exit sets the Appear
 * state's InitialAppearence flag.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RussianStateDancers : GenericState<Russian>
{
	private const int activeDancers = 2;

	private List<CEnemy> dancers;
	
	public RussianStateDancers(GameObject[] dancerGameObjects)
	{	
		dancers = new List<CEnemy>();
		foreach (GameObject obj in dancerGameObjects)
		{
			CEnemy enemy = obj.GetComponent<CEnemy>();
			if (enemy != null)
			{
				dancers.Add(enemy);
			}
		}
		foreach (CEnemy enemy in dancers)
		{
			UnityHelper.SetActive(enemy.gameObject, false);
		}
	}

	public void Enter(Russian russian)
	{
		// The shared list is sorted in place on every entry, so the chosen pair can differ each
		// time the player has moved.
		dancers.Sort(new RussianStateDancers.EnemyDistanceSorter(russian.player.transform.position));		
		for (int i = 0; i < dancers.Count && i < activeDancers; i++)
		{
			UnityHelper.SetActive(dancers[i].gameObject, true);
			// During a networked game, only the owning instance registers the re-enabled dancers
			// with the wave manager.
			if(ConnectionController.IsConnected && russian.networkView.isMine)
			{
				WaveManager.instance.ActivateThis(dancers[i].gameObject);
			}
		}
	}

	public void Update(Russian russian)
	{
		UpdateAI(russian);
	}

	public void Exit(Russian russian)
	{
		RussianStateAppear.InitialAppearence = true;
	}

	private void UpdateAI(Russian russian)
	{
		if (AreDancersAlive())
		{
			return;
		}
		else
		{
			russian.SetAIState(Russian.RussianAIState.Appear);
		}
	}

	private bool AreDancersAlive()
	{
		foreach (CEnemy enemy in dancers)
		{
			if (UnityHelper.IsActive(enemy.gameObject))
			{
				return true;
			}
		}
		return false;
	}

	public class EnemyDistanceSorter : Comparer<CEnemy>
	{
		private Vector3 referencePos;

		public EnemyDistanceSorter(Vector3 position)
		{
			referencePos = position;
		}

		public override int Compare(CEnemy x, CEnemy y)
		{
			float xDist = Vector3.Distance(this.enemyPos(x), this.referencePos);
			float yDist = Vector3.Distance(this.enemyPos(y), this.referencePos);
			if (xDist == yDist)
			{
				return 0;
			}
			return (xDist > yDist ? 1 : -1);
		}

		private Vector3 enemyPos(CEnemy enemy)
		{
			// An IdlePos of exactly zero counts as unset, so the live transform position is used
			// instead.
			if (enemy.IdlePos == Vector3.zero)
			{
				return enemy.transform.position;
			}
			return enemy.IdlePos;
		}
	}
}
