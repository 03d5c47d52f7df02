/*
 * Plays the clips in Sounds one after another on the attached AudioSource. Play starts the clip at
 * the current index and sets queueIsPlaying. Each Update then waits for the source to go quiet and
 * calls Next, which plays the following clip after SoundDelay seconds. After the last clip, Next
 * drops the source and rewinds the index to 0.
 */
using UnityEngine;

[ RequireComponent( typeof(AudioSource ) ) ]
public class AudioPlayQueue : MonoBehaviour
{

	public AudioClip[] Sounds;
	public float SoundDelay;
	
	private int currentSound = 0;
	public AudioSource currentSource = null;
	private bool queueIsPlaying = false;
	
	public bool IsPlaying 
	{
		get
		{
			if( currentSource == null)
			{
				return queueIsPlaying;
			}
			else
			{
				return currentSource.isPlaying || queueIsPlaying;
			}
		}
	}
	
	void Awake()
	{
		currentSource = gameObject.GetComponent<AudioSource>();
	}
	
	public void Stop()
	{
		if( currentSource == null)
		{
			return;
		}
		currentSource.Stop();
		currentSource = null;
		currentSound = 0;
		queueIsPlaying = false;
	}
	
	public void StopSource()
	{
		if( currentSource != null )
		{
			currentSource.Stop();
			queueIsPlaying = false;
		}
	}
	
	/// <summary>
	/// Stops only the current clip while queueIsPlaying stays true, so the next Update sees a
	/// silent source and skips ahead to the following clip.
	/// </summary>
	public void StopCurrentSound()
	{
		if( currentSource != null )
		{
			currentSource.Stop();
		}
	}
	
	public void Play()
	{
		if( currentSource == null )
		{
			currentSource = gameObject.GetComponent<AudioSource>();
		}
		if( Sounds.Length == 0 || currentSource == null )
		{
			return;
		}
		
		currentSource.clip = Sounds[ currentSound ];
		currentSource.Play();
		queueIsPlaying = true;
	}
	
	public void Next()
	{
		++currentSound;
		if( currentSound < Sounds.Length)
		{
			currentSource.clip = Sounds[ currentSound ];
			currentSource.PlayDelayed( SoundDelay );
		}
		else
		{
			currentSource = null;
			currentSound = 0;
		}
	}
	
	public bool Done
	{
		get { return currentSound == Sounds.Length; }
	}
	
	public void Update()
	{
		if( currentSource != null && queueIsPlaying && !currentSource.isPlaying)
		{
			Next();
		}
	}
	
}
