/*
 * Hit reaction that returns to Attack when the hit animation ends. If the player is out of sight
 * when the hit lands, it also calls the wave manager's SpawnFromWave with 1.
 */
using UnityEngine;

public class LarvaKingStateHit : GenericState<LarvaKing> {

	public LarvaKingStateHit()  {
	}

	public void Enter(LarvaKing unit) {
	    unit.PlayAnimation( "Hit", AnimationType.CrossFade , 0 );
        if ( !unit.canSeePlayer ) {
            WaveManager.instance.SpawnFromWave(1);
        }
    }

    public void Update(LarvaKing unit) {
        if ( unit.AnimList.IsPlaying("Hit") ) {
            return;
        }

	    unit.SetAIState( LarvaKingAIState.Attack );
	}

	public void Exit(LarvaKing unit) {
	}
}
