/*
 * Plays the named clip on this object's Animation component each time an OnSignal message arrives.
 */
using UnityEngine;

[AddComponentMenu("Scripts/EventSystem/PlayAnimation")]
public class PlayAnimation : MonoBehaviour
{
	public string animationClip = "MyAnimation";

	public PlayAnimation()
	{
	}
	
	public void OnSignal()
	{
		base.animation.Play(this.animationClip);
	}
}
