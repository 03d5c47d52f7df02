/*
 * On OnSignal, plays the configured clip, or the source's current clip if none is set, through the
 * assigned AudioSource, which falls back at Awake to this object's own source.
 */
using UnityEngine;

[AddComponentMenu("Scripts/EventSystem/PlaySound")]
public class PlaySound : MonoBehaviour
{
	public AudioSource audioSource;
	
	public AudioClip sound;

	public PlaySound()
	{
	}

	private void Awake()
	{
		if (!this.audioSource && this.audio)
		{
			this.audioSource = base.audio;
		}
	}
	
	private void OnSignal()
	{
		if (this.sound)
		{
			this.audioSource.clip = this.sound;
		}
		this.audioSource.Play();
	}
}
