/*
 * Hit reaction state. On entry it scores each hit animation against the impact direction and
 * damage name, plays the best one or Hit with Idle or Walk queued, and stops the agent. After the
 * reaction ends, the enemy goes to searching if blind, blocking if able, attacking if it sees the
 * player, and otherwise searches toward the player's position.
 */
using UnityEngine;

class EnemyStateStumbling : EnemyState
{
	private AnimationClip bestHitAnim;

    public EnemyStateStumbling(CEnemy enemy){
        this.SetupHitAnimations(enemy);
    }

    public void Enter(CEnemy enemy)
    {
		Vector3 direction = 
			enemy.GetFrontBack(enemy.damageInfo.ImpactDirection);
		int lastBest = - 1;
		
		if(enemy.hitAnimations != null){
	        foreach (HitAnimation hit in enemy.hitAnimations)
	        {
				int value =
					hit.GetValue(direction, enemy.damageInfo.Name);
				
				// Random.Range(0,3) returns 0, 1 or 2, so a tied clip replaces the current choice
				// one time in three. Because lastBest starts at -1, any value of 0 or more beats
				// having no choice.
				if (value > lastBest || 
					(value == lastBest && Random.Range(0,3) > 1))
	            {
					lastBest = value;
					this.bestHitAnim = hit.myAnimation;
	            }
	        }
		}

        // SetupHitAnimations presets bestHitAnim to the last configured clip, so Hit is the
        // fallback only when there are no hit animations.
        if (this.bestHitAnim){	
	        if (!enemy.AnimList.IsPlaying(this.bestHitAnim.name))
	        {
	            enemy.PlayAnimation(this.bestHitAnim.name, AnimationType.CrossFade, 0f);
				if (enemy.Stationary) {
					enemy.PlayAnimation ("Idle",
						AnimationType.CrossFadeQueued, 0f);
				} else {
					enemy.activeWalk = 
						enemy.PlayAnimation ("Walk",
						AnimationType.CrossFadeQueued, 0f);
				}
	        }
        }
        else if (!enemy.AnimList.IsPlaying("Hit"))
        {
            enemy.PlayAnimation("Hit", AnimationType.CrossFade, 0f);
			
			if (enemy.Stationary) {
				enemy.PlayAnimation ("Idle",
					AnimationType.CrossFadeQueued, 0f);
			} else {
				enemy.activeWalk = enemy.PlayAnimation ("Walk",
					AnimationType.CrossFadeQueued, 0f);
			}
        }
		
		enemy.NavAgent.speed = 0f;
    }
	


    public void Update(CEnemy enemy)
    {
		
        if (this.bestHitAnim && enemy.AnimList.IsPlaying(this.bestHitAnim.name) ||
            enemy.AnimList.IsPlaying("Hit"))
            return;
		
		if (enemy.Blind)
		{
			enemy.SetAIState (AIState.Searching);
		}
		else if (enemy.CanBlock)
        {
            enemy.SetAIState(AIState.Blocking);
        }
		else if(enemy.CanSeePlayer(enemy.transform.forward, true)){
			enemy.SetAIState (AIState.Attacking);
		}
		else{
			enemy.SetTarget(enemy.playerObject.transform.position);
			enemy.SetAIState (AIState.Searching);
		}
    }

    public void Exit(CEnemy enemy)
    {
    }

    private void SetupHitAnimations(CEnemy enemy)
    {
		if (enemy.hitAnimations == null)
			return;
		foreach (HitAnimation hit in enemy.hitAnimations)
		{
			//If we should have the body part of the enemy added to the animation, do so
			if(hit.myArea != null){
				// The mixing transform is added once, at construction. It is recursive by default,
				// so this clip then animates only the myArea part and its children.
				enemy.AnimList[hit.myAnimation.name].AddMixingTransform(hit.myArea);
			}
			
			//We only want one hit animation, so it doesnt matter which one
			this.bestHitAnim = hit.myAnimation;
		}
    }
}
