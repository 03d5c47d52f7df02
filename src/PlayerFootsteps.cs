/*
 * Plays footstep clips chosen by the surface underfoot. FootstepSounds keeps a stack of surface
 * tags entered through triggers and maps the top tag to one of five clip arrays, then picks a
 * random clip from it. PlayerFootStepHandling adds frame time while its CharacterController moves
 * and plays a clip when that time reaches a step interval derived from speed. For networked copies
 * that are not locally owned, Start copies the clip arrays from the player returned by
 * CameraHandler.GetOriginalPlayer.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class FootstepSounds {
	public AudioClip[] floor;
	public AudioClip[] wood;
	public AudioClip[] concrete;
	public AudioClip[] water;
	public AudioClip[] metal;

	AudioClip[] currentGroundType;
	List<string> groundType;
	/// <summary>
	/// SetGroundType ignores any tag not listed here.
	/// </summary>
	string[] tags = {"groundFloor", "groundWood", "groundConcrete", "groundWater", "groundMetal"};
	public FootstepSounds () {
		groundType = new List<string>();
	}
	
	public void SetGroundType (string tag) {
		for (int i = 0; i < tags.Length; i++) {
			if (tag == tags[i]) {
				groundType.Add(tag);
				SetaudioForCurrentGroundType(tag);
				return;	
			}
		}
	}
	/// <summary>
	/// Pops only when the exited tag is on top and more than one entry remains, so the first
	/// surface entered is never removed and exiting a lower surface changes nothing.
	/// </summary>
	public void SetToLastGroundType (string tag) {
		if (groundType.Count > 1 && tag == groundType[groundType.Count - 1]) {
			groundType.RemoveAt(groundType.Count - 1);
			SetaudioForCurrentGroundType(groundType[groundType.Count - 1]);
		}
	}
	
	public AudioClip GetAudioClip () {
		if (currentGroundType == null) {return null;}
		// The int overload of Random.Range excludes its maximum, so the index falls in 0 to Length
		// - 1.
		return (currentGroundType[Random.Range(0, currentGroundType.Length)]);
	}
	
	/// <summary>
	/// Unrecognized names leave the current array unchanged. The parameter hides the field of the
	/// same name.
	/// </summary>
	void SetaudioForCurrentGroundType (string groundType) {
		if (groundType == "groundFloor") { currentGroundType = floor; } 
		else if (groundType == "groundWood") {currentGroundType = wood;}
		else if  (groundType == "groundConcrete") { currentGroundType = concrete;} 
		else if  (groundType == "groundWater") { currentGroundType = water; }
		else if  (groundType == "groundMetal") { currentGroundType = metal; }
	}
}

public class PlayerFootStepHandling : MonoBehaviour {
	public FootstepSounds sounds;
	float timer;
	float nextStep;
	string groundType;
		
	CharacterController controller;
	public AudioSource stepAudioSource;
		
	public float volumeWalking = 0.5f;
	public float volumeRunning = 0.7f;
	public float speedLimitRunning = 3.8f;
	public float baseStepLength = 0.6f;		

	void Start () {
		controller = GetComponent<CharacterController>();
		if (stepAudioSource == null) {
			stepAudioSource = gameObject.AddComponent<AudioSource>();
		}
		
		// Builds a new FootstepSounds that shares the original player's clip arrays by reference.
		if (ConnectionController.IsConnected && !networkView.isMine)
		{
			var original = CameraHandler.GetOriginalPlayer();

			if (original != null)
			{
				var scriptSource = original.GetComponent<PlayerFootStepHandling>();
				var sourceSounds = scriptSource.sounds;
				sounds = new FootstepSounds();
				sounds.floor = sourceSounds.floor;
				sounds.wood = sourceSounds.wood;
				sounds.concrete = sourceSounds.concrete;
				sounds.water = sourceSounds.water;
				sounds.metal = sourceSounds.metal;
			}
		}
	}
	
	void Update () {
		if (GameTime.IsPaused()) {
			return;
		}
		timer += Time.deltaTime;
		// Standing still resets the timer, but nextStep keeps the last interval, so the first step
		// after stopping waits that long.
		if (controller.velocity.magnitude < 0.2f) {
			timer = 0;
			return;
		}
		if (timer < nextStep) { return;}
		// At speed 2 the interval is 0.6 - 0.1 = 0.5 s at walking volume. At speed 4, which
		// reaches 3.8 + 0.15, it is 0.6 - 0.2 - 0.05 = 0.35 s at running volume.
		float localbaseStepLength = baseStepLength - (controller.velocity.magnitude * 0.05f);
		float localVolume = volumeWalking;
		if (controller.velocity.magnitude >= speedLimitRunning) {
			if (controller.velocity.magnitude >= speedLimitRunning + 0.15f) {
				localbaseStepLength -= 0.05f;
			}
			localVolume = volumeRunning;
		}
		AudioClip soundToPlay = sounds.GetAudioClip();
		// Without a clip, timer and nextStep stay as they are, so the step is retried on the next
		// frame.
		if (soundToPlay != null) {
			stepAudioSource.clip = soundToPlay;
			stepAudioSource.volume = localVolume;
			stepAudioSource.Play();
			nextStep = localbaseStepLength;
			timer = 0;
		}
	}
	
	void OnTriggerEnter (Collider hit) {
		sounds.SetGroundType(hit.gameObject.tag);
	}
	void OnTriggerExit (Collider hit) {
		sounds.SetToLastGroundType(hit.gameObject.tag);
	}
}
