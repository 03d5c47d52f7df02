/*
 * Base for pooled item effects. Use stores the sender and the current skull-count multiplier. For
 * the owning peer of a networked game, it also announces the activation to other peers through the
 * sender's network view. Subclasses extend Use and SetActive.
 */
using UnityEngine;

public class ItemSpawn : MonoBehaviour
{
	protected MonoBehaviour sender;
  protected AudioSource Sound;
  protected float LevelMultiplier = 1f;
  /// <summary>
  /// Static, so the sound rotation advances across all spawns, not per object.
  /// </summary>
  protected static uint SndCount = 0;

  public virtual void Use(MonoBehaviour sender, Vector3 position, Vector3 forward)
  {
    LevelMultiplier = GlobalGameSettings.GetSkullcountMultiplier();
		this.sender = sender;
		if (ConnectionController.IsConnected && networkView.isMine)
		{
			sender.networkView.RPC("RPCActivateItem", RPCMode.Others, networkView.viewID, true);
		}
	}

	public virtual void SetActive(bool activate)
	{
		UnityHelper.SetActiveRecursively(gameObject, activate);
	}

  public void PlayRandomSound(SoundEffect effect)
  {
    if (effect == null) return;

    if (effect.sounds != null && effect.sounds.Length > 0)
    {
      // Pre-increment then modulo: with 3 sounds and a counter at 4, it becomes 5 and plays index
      // 5 % 3 = 2.
      PlaySound(effect.sounds[++ItemSpawn.SndCount % effect.sounds.Length], effect.preferLocal);
    }
    else if (CAudioManager.Instance != null)
    {
      if (effect.preferLocal)
        CAudioManager.Instance.PlayPackage(effect.audioManagerName, Sound);
      else
        CAudioManager.Instance.PlayPackage(effect.audioManagerName, transform.position);
    }
  }

  protected void PlaySound(AudioClip clip, bool local)
  {
    // A clip already playing is not interrupted, so requests made during playback are dropped.
    if (Sound != null && !Sound.isPlaying)
    {
      Sound.clip = clip;
      Sound.Play();
    }
  }
}
