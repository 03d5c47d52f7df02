using UnityEngine;

[System.Serializable]
public class FootSoundTracker {
	public string clipName;
	public float[] PercentageStart;
	public float[] PercentageStop;
	public float volume = 0.7f;
}

/// <summary>
/// Plays a footstep when the walk animation's normalized time enters one of the configured windows.
/// </summary>
public class EnemyFootstepHandling : MonoBehaviour {
	public FootstepSounds sounds;
	public FootSoundTracker[] footSounds;
	public AudioSource footStepSource;
	private bool playSound;
	
	private float time;
	private float clipLength = 1.0f;
	private float start;
	private float stop;
	
	private int intervalIndex = 0;
	private bool wasInWindow = false;
	
	
	void Awake(){
		if (footStepSource == null){
			footStepSource = audio;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (GameTime.IsPaused()){
			return;
		}
		// No footsteps while the death clip plays.
		if (animation.IsPlaying("Death")){
			return;
		}
		
		playSound = false;
		float volume = 0;
		
		bool resetIntervalIndex = true;
		for(int i = 0; i < footSounds.Length; i++){
			if (animation.IsPlaying(footSounds[i].clipName)){
				resetIntervalIndex = false;
				time = animation[footSounds[i].clipName].time;
				clipLength = animation[footSounds[i].clipName].length;
				int s = footSounds[i].PercentageStart.Length;
				// The modulo cycles through the start/stop windows, one step each time a sound
				// plays. PercentageStop needs at least as many entries as PercentageStart.
				start = footSounds[i].PercentageStart[intervalIndex % s];
				stop = footSounds[i].PercentageStop[intervalIndex % s];
				volume = footSounds[i].volume;
				
				//Make sure we're within a single cycle
				while (time > clipLength)
					time -= clipLength;
				//Check if current value falls within the given Range
				float timeNormalized = time / clipLength;
				// Advancing the index right away makes the next window the target, so one window
				// gives only one sound.
				// With a single window the target never changes, so it plays only on entering it.
				bool inWindow = timeNormalized >= start && timeNormalized <= stop;
				if (inWindow && !wasInWindow){
					intervalIndex ++;
					playSound = true;
				}
				wasInWindow = inWindow && s == 1;
				// Only the first tracked clip found playing counts.
				break;
			}
		}
		// When no tracked clip plays, the next walk starts again from the first window.
		if (resetIntervalIndex){
			intervalIndex = 0;
			wasInWindow = false;
		}
		
		if (playSound == false) return;
		
		AudioClip clip = sounds.GetAudioClip();
		if (clip != null){	
			footStepSource.clip = clip;
			footStepSource.volume = volume;
			footStepSource.Play();
		}	
	}
	
	void OnTriggerEnter(Collider hit){
		sounds.SetGroundType(hit.gameObject.tag);
	}
	
	void OnTriggerExit(Collider hit){
		sounds.SetToLastGroundType(hit.gameObject.tag);
	}
}
