/*
 * Climbing state that plays Climb when the enemy has that clip, queues Walk after it and holds
 * climb speed while Climb runs. Once Climb has ended or is missing, it hands the enemy to
 * searching. Enemies flagged BlindUntilClimb first lose blindness and have drops enabled.
 */
using UnityEngine;

class EnemyStateClimb : EnemyState
{
	bool hasClimbAnim;
	
    public EnemyStateClimb(CEnemy unit){
		// This is checked once at construction. Without a Climb clip, Enter does nothing and the
		// first Update goes straight to searching.
		hasClimbAnim = unit.AnimList["Climb"] != null;
    }

    public void Enter(CEnemy enemy)
    {
		if(hasClimbAnim && !enemy.AnimList.IsPlaying("Climb")){
			if(enemy.AnimList.IsPlaying("Walk")){
				enemy.PlayAnimation("Climb", 
				  AnimationType.CrossFade, 0.0f);
			}
			else{
				enemy.PlayAnimation("Climb", 
				  AnimationType.Play, 0.0f);
			}
			
			//Show animation effects
			foreach(AnimationEffect fx in enemy.ClimbEffects){
				fx.Show(enemy);
			}
			
			enemy.activeWalk = enemy.PlayAnimation("Walk", 
				   AnimationType.CrossFadeQueued, 0.0f);
		}
    }

    public void Update(CEnemy enemy)
    {
		if(hasClimbAnim && enemy.AnimList.IsPlaying("Climb")){
			//Force update the character controller to make sure it goes up
			float tempFloat = enemy.Collisions.height;
			enemy.Collisions.height = 0.0f;
			enemy.Collisions.height = tempFloat;
			
			//Set climb speed
			enemy.NavAgent.speed = enemy.ClimbSpeed;
		}
		else if (enemy.BlindUntilClimb)
		{			
			enemy.Blind = false;
			enemy.SetDropEnabled(true);
			enemy.SetAIState (AIState.Searching);
		}
		else
			enemy.SetAIState (AIState.Searching);
    }

    public void Exit(CEnemy enemy)
    {
    }
}
