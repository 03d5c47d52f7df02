using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for enemies. It handles sound playback, animation sync over the network, batching of damage
/// numbers and tracking each player's share of damage for rewards.
/// </summary>
public class BaseEnemy : MonoBehaviour {

    public GameObject categoryType { get; protected set; }

    public string categoryName()
    {
        return categoryType != null ? categoryType.name : string.Empty;
    }

    protected AudioSource Sound;
	
	
    public EnemyPowerLevel powerLevel;
   
    internal static CSpawnManager SpawnManager;
	
	/// <summary>
	///  any enemy with this flag set to true will not be removed when players are revived.
	/// </summary>
	public bool excludeFromReviveClear;
	
	
	protected int myCharCounter = -1;
	
    /// <summary>
    /// Dictionary of players and the amounts of damage they are responsible for.
    /// Used to calculate proportionate amount of rewards.
    /// </summary>
    private Dictionary<GameObject, float> participantPercentage = new Dictionary<GameObject, float>();
	
	protected DamageAccumulator damageAccumulator = new DamageAccumulator();

    public DamageTypeList damageTypes = new DamageTypeList();

    protected virtual void Awake()
    {
        if (transform.parent != null)
        {
            // The parent object counts as the enemy's category. An enemy with no parent at Awake
            // keeps a null category, and categoryName gives an empty string.
            categoryType = transform.parent.gameObject;
        }
    }

    private void LateUpdate()
    {
        // Hits are summed over the frame and shown as one in-world number here, then the
        // accumulator is cleared for the next frame.
        if(damageAccumulator.damageAmount > 0)
        {
            InWorldUI.OnEnemyDamage(damageAccumulator.worldPosition, damageAccumulator.damageAmount);
            damageAccumulator.reset();
        }
    }

    /// <summary>
    /// adds damage dealt to the participant percentage in preparation of reward finalization
    /// </summary>
    /// <param name="player"> the player dealing damage</param> 
    /// <param name="damageDone"> the amount of damage</param> 
    protected void AddParticipantDamage(GameObject player, int damageDone, int enemyMaxHealth)
    {
        // Zero damage adds no entry, so a player who only dealt zero damage never appears among
        // the participants.
        if (damageDone == 0)
            return;
        // A share is a fraction of max health, not of total damage dealt. 250 damage on a
        // 1000-health enemy adds 0.25, and the shares are not normalized across players.
        float percentage = ((float)damageDone / (float)enemyMaxHealth);
        float currentPercent;
        if (!participantPercentage.TryGetValue(player, out currentPercent))
        {
            participantPercentage.Add(player, percentage);
        }
        else
        {
            currentPercent += percentage;
            participantPercentage[player] = currentPercent;
        }
    }

    protected Dictionary<GameObject, float> GetParticipantPercentage()
    {
        // Returns the live dictionary. ResetParticipantPercentage empties what a caller is
        // holding.
        return participantPercentage;
    }

    protected void ResetParticipantPercentage()
    {
        participantPercentage.Clear();
    }

    protected static float HealthMultiplier(bool includeNetwork = false)
    {
        // This default leaves out the connection count, while DamageMultiplier includes it by
        // default.
        return GetRoundMultiplier(includeNetwork) * GlobalGameSettings.GetSkullcountMultiplier() * GlobalGameSettings.difficulty.foeHealthMultiplier;
    }

    protected static float DamageMultiplier(bool includeNetwork = true)
    {
        return GetRoundMultiplier(includeNetwork) * GlobalGameSettings.GetSkullcountDamageMultiplier() * GlobalGameSettings.difficulty.foeDamageMultiplier;
    }

    protected static uint SndCount = 0;

    public void PlaySoundEffect(SoundEffect effect, SoundTypes type, bool overrideExsisting=false)
    {
        // Only the owner broadcasts. Receivers map the type through PlaySoundType, so they may
        // play a different clip than the local call.
        if (ConnectionController.IsConnected && networkView.isMine)
        {
            int typeId = (int)type;
            networkView.RPC("RPCPlaySoundEffect", RPCMode.Others, typeId);
        }

        PlayRandomSound(effect, overrideExsisting);
    }

    [RPC]
    void RPCPlaySoundEffect(int type)
    {
        SoundTypes typeSend = (SoundTypes)type;
        PlaySoundType(typeSend);            
    }

    protected virtual void PlaySoundType(SoundTypes type)
    {
    }


	
    public void PlayRandomSound(SoundEffect effect, bool overrideExsisting=false)
    {
        if (effect == null)
	        {
            return;
	        }
	        if (effect.sounds != null && effect.sounds.Length > 0)
        {
            // SndCount is static and shared by every enemy, and it is incremented before use, so
            // clips rotate in turn rather than randomly. With 3 clips, the first call ever picks
            // index 1.
            PlaySound(effect.sounds[++SndCount % effect.sounds.Length], effect.preferLocal, effect.Loop, overrideExsisting);
        }
        else if (CAudioManager.Instance != null)
        {
            // With no clips, playback falls back to a named audio manager package, on this enemy's
            // source if preferLocal, else at its position.
            if (effect.preferLocal && Sound != null)
            {
                CAudioManager.Instance.PlayPackage(effect.audioManagerName, Sound);
            }
            else
            {
                CAudioManager.Instance.PlayPackage(effect.audioManagerName, transform.position);
            }
        }
    }

    public void PlayRandomSoundAtPos(SoundEffect effect, Vector3 position)
    {
        if (effect == null)
        {
            return;
        }
        if (effect.sounds != null && effect.sounds.Length > 0)
        {
            CAudioManager.PlayClip(effect.sounds[++SndCount % effect.sounds.Length], position);
        }
    }

    public void PlaySound(AudioClip clip, bool local, bool loop=false, bool overrideExsisting=false)
    {
        if(!local)
	        {
            if (Sound != null)
            {
                CAudioManager.PlayClip(clip, transform.position, Sound);
            }
            else
            {
                CAudioManager.PlayClip(clip, transform.position);
            }
        } else if(Sound != null)
        {
            // A local sound does not cut off one already playing unless overrideExsisting is set.
            if (!overrideExsisting && Sound.isPlaying)
                return;

            Sound.clip = clip;
            Sound.loop = loop;
            Sound.Play();
        }
    }
	
	
	
	

    /// <summary>
    /// Help function to know if this character is facing a point
    /// </summary>
    /// <param name="transform"> the character</param>
    /// <param name="position"> the point it should be facing</param>
    /// <param name="maxAngle">how wide it should be facing angle</param>
    /// <param name="distance"> the distance from the point, increasing this clamps the viewing angle (so near points are easier to face)</param>
    /// <returns></returns> true if it is facing the point
    public static bool IsFacingPoint(Transform transform, Vector3 position, float maxAngle, float distance)
    {
        Vector3 targetDir = position - transform.position;

        // Height difference is dropped from the target direction.
        targetDir.y = 0;
        targetDir.Normalize();

        Vector3 forward = transform.forward.normalized;
        // A larger distance narrows the cone, with a floor of 2 degrees. maxAngle 30 at distance
        // 10 gives 20, and at distance 40 gives 2. Despite its name, dot holds an angle in
        // degrees.
        maxAngle = Mathf.Clamp(maxAngle - distance, 2, maxAngle);
        float dot =  Vector3.Angle(targetDir, forward);

        return dot < maxAngle;
    }

    internal void TurnTo(Vector3 p, float turnSpeed = 3.0f)
    {
        // We want to calculate another point in front of the character limited to the point we want it to be facing
        // Finally we derive this direction so that it is alwyas facing the same way on the horizontal plane
        // so that it doesn't pitch up.

        Vector3 tempPos = (p - transform.position) * Time.deltaTime * turnSpeed;
        // The offset is not normalized, so a farther point pulls the heading round faster than a
        // near one.
        tempPos += transform.forward;
        tempPos.Normalize();
        tempPos += transform.position;

        transform.LookAt(tempPos);
        // Pitch and roll left by LookAt are zeroed, keeping only yaw.
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
    }

    public static float GetRoundMultiplier(bool includeNetwork)
    {
        float multiplier = 1.0f;
        // Example: round 4 gives 3.0, and with 2 connections and includeNetwork that becomes 3.0 *
        // 2.6 = 7.8.
        multiplier += WaveManager.Rounds * 0.5f;

        if (ConnectionController.IsConnected && includeNetwork)
        {
            float networkNum = 1 + (Network.connections.Length * 0.8f);
            multiplier *= networkNum;
        }
        return multiplier;
    }

	
	public static float GetNetworkMultiplier()
	{
        float multiplier = 1.0f;
        if (ConnectionController.IsConnected)
		{
	        // This uses 0.5 per connection, not 0.8. Two connections give 2.0.
	        float networkNum = 1 + (Network.connections.Length * 0.5f);
	        multiplier *= networkNum;
		}
        return multiplier;
	}
	

    /// <summary>
    /// Returns the destructive damage depending on the powerlevel of the enemy
    /// </summary>
    internal int GetDestructiveDamage()
    {
        switch (powerLevel)
        {
            case EnemyPowerLevel.Weak:
                return 2;
            case EnemyPowerLevel.Medium:
                return 4;
            case EnemyPowerLevel.Strong:
                return 8;
            // Unknown power levels get the Weak value.
            default:
                return 2;
        }
    }

    /// <summary>
    /// Performs a Play, CrossFade, or CrossFadeQueued action on the base animation component, 
    /// sending the information to all other clients if connected
    /// </summary>
    internal AnimationState PlayAnimation(string name, AnimationType animType = AnimationType.CrossFade, float crossTime = 0.0f)
    {
        if (ConnectionController.IsConnected && networkView.isMine)
        {
            // Play is sent without a fade time. Types other than these three are only played
            // locally.
            switch (animType)
            {
                case AnimationType.Play:
                    networkView.RPC("RPCPlayAnimation", RPCMode.Others, name, (int)animType);
                    break;
                case AnimationType.CrossFade:
                case AnimationType.CrossFadeQueued:
                    networkView.RPC("RPCPlayAnimationFadeTime", RPCMode.Others, name, (int)animType, crossTime);
                    break;
            }
        }

        return FinalizePlayAnimation(name, (int)animType, crossTime);
    }

    [RPC]
    private void RPCPlayAnimation(string animationToPlay, int type)
    {
        FinalizePlayAnimation(animationToPlay, type, 0.0f);
    }

    [RPC]
    private void RPCPlayAnimationFadeTime(string animationToPlay, int type, float crossfadeTime)
    {
        FinalizePlayAnimation(animationToPlay, type, crossfadeTime);
    }

    private AnimationState FinalizePlayAnimation(string animationToPlay, int type, float crossfadeTime)
    {
        switch ((AnimationType)type)
        {
            case AnimationType.Play:
                animation.Play(animationToPlay);
                break;
            case AnimationType.CrossFade:
                // A zero time uses Unity's default fade length, not an instant switch.
                if(crossfadeTime != 0.0f)
                    animation.CrossFade(animationToPlay, crossfadeTime);
                else 
                    animation.CrossFade(animationToPlay);
                    break;
            case AnimationType.CrossFadeQueued:
                // Only CrossFadeQueued returns a state. The other types return null.
                return animation.CrossFadeQueued(animationToPlay);
        }

        return null;
    }
}
