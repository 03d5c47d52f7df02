/*
 * Plays ambient sounds on a randomized interval while the game is not paused. Update counts a
 * timer down, and PlayRandomSound either cycles through the effect's own clips on this object's
 * AudioSource or, when no clips are set, asks CAudioManager to play a named package locally or at
 * this position.
 */
using System;
using UnityEngine;

public class AmbienceSoundEffect : MonoBehaviour
{
	public SoundEffect soundEffect;
	protected AudioSource Sound;
    /// <summary>
    /// Static, so every instance shares one counter, and each instance's clip choice depends on how
    /// many picks the others made.
    /// </summary>
    protected static uint SndCount = 0;
    private float currentTimer = 0f;
    public float maxFrequency = 3.0f;
    public float minFrequency = 5.0f;

    void Awake()
    {
        // Get the first audio source
        Sound = this.gameObject.GetComponent<AudioSource>();
		if(Sound == null) {
			Sound = this.gameObject.AddComponent<AudioSource>();
		}
        currentTimer = 0.0f;
    }

    void Update()
    {
        if (GameTime.IsPaused())
        {
            return;
        }
        // The timer starts at zero, so the first sound plays on the first unpaused frame. Adding
        // the interval instead of assigning it keeps any overshoot.
        currentTimer -= Time.deltaTime;
        if (currentTimer < 0.0f)
        {
            PlayRandomSound(soundEffect);
            currentTimer += UnityEngine.Random.Range(minFrequency, maxFrequency);
        }

    }

    private void PlayRandomSound(SoundEffect effect)
    {
        if (effect == null)
        {
            return;
        }

        if (effect.sounds != null && effect.sounds.Length > 0)
        {
            // Pre-increment means that with 3 clips and the counter at 0, picks go 1, 2, 0, 1.
            PlaySound(effect.sounds[(++SndCount) % effect.sounds.Length], effect.preferLocal);
		}
		else if (CAudioManager.Instance != null) 
		{
			if(effect.preferLocal)
			{ //Play it locally
				CAudioManager.Instance.PlayPackage(effect.audioManagerName, Sound);
			} 
			else 
			{  // Play it through fx speakers. 
				CAudioManager.Instance.PlayPackage(effect.audioManagerName, transform.position);
			}
        }
    }

    private void PlaySound(AudioClip clip, bool local)
    {
        // A clip that is still playing is never cut off; the new pick is dropped instead.
        if (Sound != null && !Sound.isPlaying)
        {
            Sound.clip = clip;
            Sound.Play();
        }
    }
}
