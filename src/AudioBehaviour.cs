using UnityEngine;

/// <summary>
/// Base of the option menus: a MonoBehaviour that plays its interface sounds on its own
/// AudioSource, as GuiScreen does.
/// </summary>
public class AudioBehaviour : MonoBehaviour
{
	/// <summary>
	/// A null clip plays nothing. An AudioSource is added on first use; a sound still playing is
	/// replaced.
	/// </summary>
	protected void PlaySound(AudioClip sound)
	{
		if (sound == null)
		{
			return;
		}

		if (audio == null)
		{
			gameObject.AddComponent<AudioSource>();
		}

		audio.clip = sound;
		audio.Play();
	}
}
