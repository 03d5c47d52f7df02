/*
 * Dying state that picks the death animation best matching the hit's name and direction and plays
 * it with the death sound, or falls back to Death. It moves to the Dead state once neither clip is
 * playing.
 */
using UnityEngine;

class EnemyStateDying : EnemyState
{
    private AnimationClip bestDeathAnim;

    public EnemyStateDying(CEnemy enemy)
    {
    }

    public void Enter(CEnemy enemy)
    {
        enemy.NavAgent.enabled = false;

        // With no recorded damage, a default is made that points along the enemy's forward, so the
        // direction lookup still has an input.
        if (enemy.damageInfo == null)
        {
            enemy.damageInfo = new DamageInfo();
			enemy.damageInfo.ImpactDirection = enemy.transform.forward;
        }

		Vector3 wrong = enemy.GetFrontBack(enemy.damageInfo.ImpactDirection);
		
		if (enemy.deathAnimations != null && enemy.deathAnimations.Length > 0) {
			float lastBest = -1.0f;
			
			foreach (DeathAnim da in enemy.deathAnimations){
				// A clip is kept when Play reports a better match through lastBest, or when
				// nothing is chosen yet, so the first entry serves as the fallback.
				if (da.Play(enemy.damageInfo.Name, wrong, ref lastBest) ||
					!bestDeathAnim){
					bestDeathAnim = da.animationClip;
                }
			}
		}

        if (bestDeathAnim && !enemy.AnimList.IsPlaying(bestDeathAnim.name))
        {
            enemy.PlayAnimation(bestDeathAnim.name, AnimationType.CrossFade, 0f);
			enemy.PlaySoundEffect(enemy.SndDeath, SoundTypes.Death, false);
        }
        else if (!enemy.AnimList.IsPlaying("Death"))
        {
            enemy.PlayAnimation("Death", AnimationType.CrossFade, 0f);
			enemy.PlaySoundEffect(enemy.SndDeath, SoundTypes.Death, false);
        }
    }

    public void Update(CEnemy enemy)
    {
        // && binds before ||, so this waits while either the chosen clip or Death is playing.
        if (bestDeathAnim && enemy.AnimList.IsPlaying(bestDeathAnim.name) ||
            enemy.AnimList.IsPlaying("Death"))
            return;
			
		enemy.SetAIState(AIState.Dead);
    }

    public void Exit(CEnemy enemy)
    {
    }
}
