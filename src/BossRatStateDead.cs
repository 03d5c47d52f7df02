/*
 * Plays the boss rat's death. On entry it disables navigation and collisions, plays the death
 * animation and sound, and records the kill statistic. Update then waits for the animation to
 * finish before notifying death listeners and the wave manager, deactivating the object, and, when
 * connected, asking other peers to deactivate their copy.
 */
using UnityEngine;

public class BossRatStateDead : RatState, GenericState<BossRat>
{
    //----------------------------------------
    // IMPLEMENT STATE
    //----------------------------------------
    public void Enter(BossRat unit)
    {
        unit.m_navAgent.enabled = false;
        unit.m_collisions.enabled = false;
        unit.PlayAnimation(c_animDeath);
        unit.PlaySoundEffect( unit.m_sounds.death, SoundTypes.Death );

        GameStatistics.OnZombieCategoryDeath( unit.categoryName(), unit.damageTypes.pop() );
    }

    public void Update(BossRat unit)
    {
        if( unit.m_animList.IsPlaying(c_animDeath) )
        {
            return;
        }

        // Reached once the death animation has stopped playing; the object is deactivated right
        // after the notifications.
        SendDeathMessage(unit);

        UnityHelper.SetActive(unit.gameObject, false);
        if( ConnectionController.IsConnected )
        {
            unit.networkView.RPC("RPCDeactivateMyself", RPCMode.Others);
        }
    }

    public void Exit(BossRat unit)
    {       
    }

    //======================================================================

    private void SendDeathMessage(BossRat unit)
    {
	    unit.m_onDeath.Call( unit );
	    if ( WaveManager.instance )
	    {
		    WaveManager.instance.IncKillEvents();
		    WaveManager.instance.SendMessage("CompleteWave");
	    }
    }

    //======================================================================
}
