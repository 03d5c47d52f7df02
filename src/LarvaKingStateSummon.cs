/*
 * Summoning state. It plays the spew animation with Idle queued behind it. At 0.5 s into the
 * animation it activates the first inactive larva from the king's pool, using a spawn point placed
 * 3 units in front of the king and facing the same way. didSpawn limits this to one larva per
 * summon, and the state returns to Attack when the spew animation ends. Exit clears the static
 * SawPlayer flag that the attack state sets.
 */
using UnityEngine;

public class LarvaKingStateSummon : GenericState<LarvaKing> {

    private const float LarvaSpawnTime = 0.5f;
    private const string SpewAnimationName = "Attack2";

    /// <summary>
    /// Static, so one value is shared by every instance of this state and read directly by the
    /// attack state.
    /// </summary>
    public static bool SawPlayer = false;
    private bool didSpawn;

    private float larvaSpawnTimer;

	public LarvaKingStateSummon()  {
	}

	public void Enter(LarvaKing unit) {
        unit.PlayAnimation( SpewAnimationName, AnimationType.CrossFade, 0);
        unit.PlayAnimation( "Idle", AnimationType.CrossFadeQueued, 0);

        larvaSpawnTimer = 0;
        didSpawn = false;

        unit.larvaSpawn.behaviour = SpawnPoint.Behaviour.ClimbDirectly;
        unit.larvaSpawn.setFacing = true;
    }

    public void Update( LarvaKing unit) {
	    if (unit.AnimList.IsPlaying(SpewAnimationName)) {
            larvaSpawnTimer += Time.deltaTime;
	        if (larvaSpawnTimer > LarvaSpawnTime && !didSpawn) {
                SpawnLarva( unit );
                didSpawn = true;
	        }
	    } else {
	        unit.SetAIState(LarvaKingAIState.Attack);
	    }
    }

	public void Exit(LarvaKing unit) {
        SawPlayer = false;
	}

    private void SpawnLarva( LarvaKing unit ) {
        GameObject larva = null;
        int index = 0;
        foreach (GameObject maybeAvailableSpawn in unit.Larvas ) {
            if ( !UnityHelper.IsActive( maybeAvailableSpawn ) ) {
                larva = maybeAvailableSpawn;
                break;
            }
            index += 1;
        }

        // If every larva in the pool is already active, nothing spawns and no sound plays.
        if ( larva == null ) {
            return;
        }

        unit.larvaSpawn.transform.rotation = unit.gameObject.transform.rotation;
        unit.larvaSpawn.transform.position = unit.gameObject.transform.position + (unit.gameObject.transform.forward * 3.0f);

        UnityHelper.SetActive( larva, true );
        // When connected, only the owning peer registers the activated larva with the wave
        // manager.
        if (ConnectionController.IsConnected && unit.networkView.isMine) {
            WaveManager.instance.ActivateThis(larva);
        }
        unit.PlaySoundEffect(unit.SndLarvaBelch, SoundTypes.LarvaBelch, false);
    }
}
