/*
 * Knocked-down state that plays the crawl clip with Idle queued after it and slows the crawl near
 * the end of the clip. Once the clip stops, the enemy halts and goes idle.
 */
using UnityEngine;

class EnemyStateKnockedDown : EnemyState
{
	private float time;
	private float clipLength = 1.0f;
	
	private string animationName = "knockback_crawl2";
	public EnemyStateKnockedDown(){}
	
    public void Enter(CEnemy enemy)
    {
		
		if (!enemy.AnimList.IsPlaying(animationName)) {
			enemy.PlayAnimation(animationName, AnimationType.CrossFade, 0f);
			enemy.PlayAnimation("Idle", AnimationType.CrossFadeQueued, 0f);
		}
		
		enemy.NavAgent.speed = enemy.CrawlSpeed;
    }

    public void Update(CEnemy enemy)
    {
		
		if (enemy.AnimList.IsPlaying(animationName)) {
		
			time = enemy.AnimList[animationName].time;
			clipLength = enemy.AnimList[animationName].length;
			
			// Time is folded into one cycle. At 0.75 of the clip the speed drops to 0.2, and at
			// 0.95 to 0.1; before 0.7 the CrawlSpeed set in Enter stays.
			while (time > clipLength){
				time -= clipLength;
			}
			float percentage = time / clipLength;
			
			if (percentage >= 0.7f) {
				enemy.NavAgent.speed = 0.2f;
			}
			
			if (percentage >= 0.9f) {
				enemy.NavAgent.speed = 0.1f;
			}
		} else {
			// enemy is not down anymore, stop it and return to idle
			enemy.NavAgent.speed = 0f;
			enemy.SetAIState (AIState.Idle);
		}
    }

    public void Exit(CEnemy enemy)
    {
    }
}
