/*
 * Plays a random clip at this object's position at random intervals while the game is unpaused,
 * but only if the clip's condition matches who is in the trigger volume. Enter and exit events
 * track the player and enemies by tag, and the clip plays on this object's AudioSource or else on
 * one borrowed from the audio manager.
 */
using UnityEngine;

public class GirlScreamBathroom : MonoBehaviour 
{
    public enum PlayCondition
    {
        PlayerNearby,
        PlayerAway,
        ZombieNearby,
    }

    [System.Serializable]
    public class ConditionedSoundEffect
    {
        public AudioClip audioClip;
        public PlayCondition condition;
    }

    public ConditionedSoundEffect[] soundEffects;

    public float minFrequency = 3.0f;
    public float maxFrequency = 5.0f;

    private float currentTimer;
    private bool isPlayerNearby;
    private bool isZombieNearby;

    void Awake()
    {
        currentTimer = Random.Range(minFrequency, maxFrequency);
        isPlayerNearby = false;
        isZombieNearby = false;
    }
	
	// Update is called once per frame
	void Update () 
    {
        // Time spent paused does not count down the timer.
        if(GameTime.IsPaused())
            return;
        
		currentTimer -= Time.deltaTime;
        if (currentTimer < 0.0f)
        {
            ConditionedSoundEffect effect = getRandomSound();
            // A failed condition leaves the timer below zero, so a new random clip is tried every
            // frame until one qualifies.
            if (validCondition(effect.condition))
            {
                AudioSource source = audio;
                if (source == null)
                {
                    source = CAudioManager.Instance.GetFreeAudioSource();
                }
                // A source that is already playing is left alone, but the timer still restarts, so
                // that turn is skipped.
                if (source != null && !source.isPlaying)
                {
                    source.clip = effect.audioClip;
                    source.transform.position = this.transform.position;
                    source.Play();
                }
                
                currentTimer = Random.Range(minFrequency, maxFrequency);
            }
        }
	}

    private ConditionedSoundEffect getRandomSound()
    {
        // The int Random.Range excludes its upper bound, so every index is valid, but the array
        // must hold at least one entry.
        return soundEffects[Random.Range(0, soundEffects.Length)];
    }

    /// <summary>
    /// The flags are plain booleans, so one enemy leaving clears isZombieNearby even while another
    /// is still inside.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            isPlayerNearby = true;
        }
        else if(other.gameObject.tag == "Enemy")
        {
            isZombieNearby = true;
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if(other.gameObject.tag == "Player")
        {
            isPlayerNearby = false;
        }
        else if(other.gameObject.tag == "Enemy")
        {
            isZombieNearby = false;
        }
    }

    private bool validCondition(PlayCondition condition)
    {
        switch(condition)
        {
            case PlayCondition.PlayerNearby:
                return isPlayerNearby;
            case PlayCondition.PlayerAway:
                return !isPlayerNearby;
            case PlayCondition.ZombieNearby:
                return isZombieNearby;
        }

        return false;
    }
}
