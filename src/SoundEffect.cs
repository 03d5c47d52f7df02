using System;
using UnityEngine;

/// <summary>
/// A sound an object plays. The player picks one of the clips in sounds; with no clips it asks
/// CAudioManager for the package named audioManagerName. preferLocal plays on the object's own
/// AudioSource rather than at its position; Loop keeps a clip looping.
/// </summary>
[Serializable]
public class SoundEffect
{
	public AudioClip[] sounds;
	public bool Loop;
	public bool preferLocal;
	public string audioManagerName;

	public SoundEffect()
	{
	}

	public SoundEffect(string audioManagerName)
	{
		this.audioManagerName = audioManagerName;
	}
}
