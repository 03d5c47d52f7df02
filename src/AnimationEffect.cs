using System.Collections;
using UnityEngine;

[System.Serializable]
public class AnimationEffect
{
	/*
	 * A little utility to have non-particle-system effects played, e.g.: Slashes, flashes, hitscreens...
	 */
	
	public enum EffectAppearence 
	{
		Start,		// time 0.0 "sync" with animation
		During,		// show after a delay within
		End			// longest end time
	}
	
	public GameObject effect;
	public float delay;
	public float duration;
	public EffectAppearence appears;
	
	public AnimationClip clip;
	public Animation animation;
	
	/// <summary>
	/// setPosition moves the effect to the sender's position when it is shown.
	/// </summary>
	public bool setPosition;	// needed for fxs running in future
	public bool identifyRotation;
	/// <summary>
	/// A disjoint effect is detached while shown, then reparented and its local position restored
	/// on hide.
	/// </summary>
	public bool disjoint;		// remove effect fom hierarchy: attackEffects won't work fully
	
	private MonoBehaviour target;
	private Vector3 localPos;
	private Transform prevParent;
	
	public void Show(MonoBehaviour sender)
	{
		target = sender;
		sender.StartCoroutine(HandleEffect());
	}
	
	private IEnumerator HandleEffect()
	{
		// simple start effect: just show with animation
		if (this.appears == EffectAppearence.Start) {
			if (this.animation.IsPlaying (this.clip.name)) {
				ShowEffect ();
				yield return new WaitForSeconds (this.duration);
				HideEffect ();
			}
		}
		// delayed appearance during animation, e.g.: attack - enemy slashing right after swinging hard im the air
		else if (this.appears == EffectAppearence.During) {
			yield return new WaitForSeconds (this.delay);
			if(this.animation.IsPlaying(this.clip.name))
			{
				ShowEffect ();
				yield return new WaitForSeconds (this.duration);
				HideEffect ();
			}
			// simple end effect, animation is end: show particle and hide right away..
		} else if (this.appears == EffectAppearence.End) {
			if(this.animation.IsPlaying(this.clip.name))
			{
				// Waits a full clip length after the check, which ignores how far the clip has
				// already played.
				yield return new WaitForSeconds (this.clip.length);
				ShowEffect ();
				yield return new WaitForSeconds (this.duration);
				HideEffect ();
			}
		}
	}
	
	private void ShowEffect()
	{
		if(disjoint) {
			this.prevParent = this.effect.transform.parent;
			this.localPos = this.effect.transform.localPosition;
			this.effect.transform.parent = null;
		}
		
		if(this.setPosition) {
			this.effect.transform.position = this.target.transform.position;
		}
		if(this.identifyRotation) {
			this.effect.transform.rotation = Quaternion.identity;
		}
		this.effect.SetActive(true);
	}
	
	private void HideEffect()
	{
		this.effect.SetActive(false);
		if(disjoint) {
			this.effect.transform.parent = prevParent;
			this.effect.transform.localPosition = localPos;
		}
	}
}
