/*
 * State for an enemy that goes after an active path blocker. Out of range it walks to it; in range
 * it stops, turns to face it and starts an attack. During the attack one hit lands after
 * DamageTime. When the blocker is missing or inactive, the enemy returns to searching.
 */
using UnityEngine;

class EnemyStatePathBlocker : EnemyState
{		
    private const string AttackAnimName = "Attack";
    private const string WalkAnimName = "Walk";
    private const float DamageTime = 0.5f;
    /// <summary>
    /// StartAttack resets both fields. Together they let each swing deal damage at most once, on
    /// the first update after 0.5 seconds.
    /// </summary>
    private float attackTimer = 0;
    private int attackCounter = 0;
    public EnemyStatePathBlocker(CEnemy enemy) {}

    public void Enter(CEnemy enemy){}

    public void Update(CEnemy enemy){
		UpdateAI(enemy);
    }
	
	private void UpdateAI(CEnemy enemy)
	{
        if(enemy.pathBlocker == null || !enemy.pathBlocker.activeSelf){
            enemy.SetAIState(AIState.Searching);
            return;
        }
        // While the attack plays nothing else runs, so the enemy neither moves nor turns
        // mid-swing.
        if (enemy.AnimList.IsPlaying(AttackAnimName))
        {
            attackTimer += Time.deltaTime;
            if (attackTimer > DamageTime && attackCounter < 1)
            {
                DealDamage(enemy);
            }

            return;
        }

        float dist = Vector3.Distance(enemy.pathBlocker.transform.position, enemy.transform.position);
        // Stops within 1.5 times attack range, where its hits land, and starts swinging only when
        // facing within 15 degrees.
        if (dist < enemy.Range*1.5f){
            enemy.NavAgent.speed = 0f;

            if (BaseEnemy.IsFacingPoint(enemy.transform, enemy.pathBlocker.transform.position, 15f, dist))
            {
                StartAttack(enemy);
            }
            else
            {
                enemy.TurnTo(enemy.pathBlocker.transform.position, 5.0f);
            }
        }else{
            // Out of range, the agent is enabled and given walk speed on every update. activeWalk
            // is taken from the animation list when no walk has been started.
            enemy.NavAgent.enabled = true;
            enemy.NavAgent.speed = enemy.WalkSpeed;
            if (enemy.activeWalk == null)
            {
                enemy.activeWalk = enemy.AnimList[WalkAnimName];
            }

            enemy.activeWalk.speed = enemy.AnimationSpeedWalk;
            enemy.SetTarget(enemy.pathBlocker.transform.position);
        }
	}
	
	private void StartAttack(CEnemy enemy)
    {
        if (enemy.AnimList.IsPlaying(AttackAnimName))
            return;

        this.attackTimer = 0;
        this.attackCounter = 0;
        // DamageTime is also passed as the cross-fade argument. Walk is queued to resume after the
        // swing.
        enemy.PlayAnimation(AttackAnimName, AnimationType.CrossFade, DamageTime);
        enemy.activeWalk = enemy.PlayAnimation(WalkAnimName, AnimationType.CrossFadeQueued, 0.0f);
        enemy.activeWalk.speed = enemy.AnimationSpeedWalk;

        enemy.PlaySoundEffect(enemy.SndAttack, SoundTypes.Attack, false);
    }


    private void DealDamage(CEnemy enemy)
    {
        this.attackCounter++;

        Vector3 tempV = enemy.transform.position - enemy.pathBlocker.transform.position;
        float dist = tempV.magnitude;

        // Range and facing are checked again when the hit lands. The 25 degree cone is wider than
        // the 15 degrees needed to start, so a small turn during the swing still counts.
        if (dist < enemy.Range * 1.5)
        {
            if (BaseEnemy.IsFacingPoint(enemy.transform, enemy.pathBlocker.transform.position, 25f, dist))
            {
                PlayerDamageInfo info = new PlayerDamageInfo();
				info.amount = enemy.damagePoints;
                info.destructivePower = enemy.GetDestructiveDamage();
				info.direction = enemy.transform.forward;
				
				// DontRequireReceiver lets a blocker without a TakeDamage method ignore the hit
				// without an error.
				enemy.pathBlocker.SendMessage("TakeDamage", info, SendMessageOptions.DontRequireReceiver);
             }
        }
    }

    public void Exit(CEnemy enemy){}
}
