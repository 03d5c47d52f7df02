/*
 * Keeps one static instance and fades the music volume toward full or silent, scaled by the user's
 * music volume setting.
 */
using UnityEngine;

public class MusicHandler : MonoBehaviour 
{
	public static MusicHandler Instance = null;

	private AudioSource Audio = null;

	private float FadeValue = UserGameSettings.activeMusicVolume;
	private int FadeDir		= 0;

	void Start () 
	{
		if( Instance == null )
			Instance = this;

		if( Audio == null )
			Audio = GetComponent<AudioSource>();
	}

	void Update () 
	{
	
	}

	public void FadeIn()
	{
		FadeDir = 1;
	}

	public void FadeOut()
	{
		FadeDir = -1;
	}

	void UpdateFade()
	{
		if( FadeDir != 0 )
		{
			float FadeTarget = 0.0f;
			if( FadeDir == 1 )
				FadeTarget = 1.0f;

			// The fade moves 0.5 per second, so going from 1 to 0 takes two seconds; once the
			// target is reached, FadeDir returns to 0 and later calls only reapply the volume.
			FadeValue = Mathf.MoveTowards( FadeValue, FadeTarget, 0.5f * Time.deltaTime ); 
			if( FadeValue == FadeTarget )
				FadeDir = 0;

		}

		if( Audio != null )
			Audio.volume = FadeValue * UserGameSettings.activeMusicVolume;
	}
}
