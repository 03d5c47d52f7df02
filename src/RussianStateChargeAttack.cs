/*
 * Runs one melee combo after a charge. The first Update starts the attack clip with idle queued
 * behind it and resets the timer. While that clip plays, a hit is attempted after 0.2 s and again
 * after 1.1 s. Once the clip has stopped after an attempt, control returns to the Attack state.
 */
using UnityEngine;

public class RussianStateChargeAttack : GenericState<Russian>
{
	private const int ChargeAttacks = 2;
	private const float FirstDamageTime = 0.2F;
	private const float SecondDamagetime = 1.1F;
	private const float ThirdDamageTime = 2F;
	public const float MaxAttackAngle = 45F;

	private int attackCounter;
	private float attackTimer;

	public void Enter(Russian russian)
	{
		attackCounter = 0;
		russian.PlayAnimation(russian.IdleAnim.name, AnimationType.CrossFade, 0F);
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
		if (russian.AnimList.IsPlaying(russian.ChargeAttackAnim.name))
		{
			attackTimer += Time.deltaTime;
			// This is tested before the first-hit branch. If a long frame jumps past 1.1 s with no
			// attempt made, one hit lands this frame and the second on the next. The check counter
			// < 2 caps the total at two.
			if (attackTimer > SecondDamagetime)
			{
				if (attackCounter < 2)
				{
					DealDamage(russian);
				}
			}
			else if (attackTimer > FirstDamageTime && attackCounter < 1)
			{
				DealDamage(russian);
			}
		}
		else if (attackCounter == 0)
		{
			StartAttack(russian);
		}
		else
		{
			russian.SetAIState(Russian.RussianAIState.Attack);
		}
	}

	private void StartAttack(Russian russian)
	{
		if (russian.AnimList.IsPlaying(russian.ChargeAttackAnim.name))
		{
			return;
		}
		attackTimer = 0F;
		russian.PlayAnimation(russian.ChargeAttackAnim.name, AnimationType.Play, 0F);
		russian.PlayAnimation(russian.IdleAnim.name, AnimationType.CrossFadeQueued, 0F);
		russian.PlaySoundEffect(russian.SndAttack, SoundTypes.Attack, false);
	}

	private void DealDamage(Russian russian)
	{
		// The counter rises even on a miss, so a player out of range or outside the 45 degree cone
		// still uses up that hit.
		attackCounter++;
		Vector3 distance = russian.transform.position - russian.player.transform.position;
		float magnitude = distance.magnitude;
		if (magnitude < russian.Weapon.Range && BaseEnemy.IsFacingPoint(russian.transform, russian.player.transform.position, MaxAttackAngle, magnitude))
		{
			PlayerDamageInfo playerDamage = new PlayerDamageInfo();
			playerDamage.amount = russian.attackDamage;
			playerDamage.direction = russian.transform.forward;
			russian.player.SendMessage("TakeDamage", playerDamage, SendMessageOptions.DontRequireReceiver);
		}
	}
}
