/*
 * Drives a menu zombie model: after graphics setup it loops an idle animation and, every random
 * five to twenty-five seconds by default, crossfades into an attack with a sound before the queued
 * idle resumes. FixedUpdate also slides the model over one second between its starting position
 * and a point one camera-right unit to its left. Show and Hide restart that slide in either
 * direction; after a hide completes, the children are deactivated and the component disables
 * itself until Show is called.
 */
using Dead;
using System;
using UnityEngine;

/// <summary>
/// Menu zombie that idles, attacks now and then and slides in and out of view.
/// </summary>
[AddComponentMenu("Scripts/GUI/Menu/Zombie")]
public class MenuZombieBehaviour : MonoBehaviour
{
    public AnimationClip IdleAnimation;
    public AnimationClip AttackAnimation;
    public AudioClip AttackSound;
    public Material zombie_material;
    public float attackAnimationMinDelay = 5.0f;
    public float attackAnimationMaxdelay = 25.0f;
    private float attackAnimationDelay;

    private Vector3 onScreenPos;
    private Vector3 offScreenPos;
    private float timeStamp;
    private bool moveIn;

    /// <summary>
    /// At awake.
    /// </summary>
    private void Awake()
    {
        CMain.SetupGraphics();

        zombie_material.shader.maximumLOD = Shader.globalMaximumLOD;
        
        // Without an idle clip nothing else is set up, and FixedUpdate returns early every step.
        if (IdleAnimation == null)
        {
            return;
        }

        animation[IdleAnimation.name].wrapMode = WrapMode.Loop;
        animation.Play(IdleAnimation.name);

        animation[AttackAnimation.name].wrapMode = WrapMode.Default;
        attackAnimationDelay = UnityEngine.Random.Range(attackAnimationMinDelay, attackAnimationMaxdelay);

        onScreenPos = transform.position;
        offScreenPos = transform.position - Camera.main.transform.right;
        // Backdating the timestamp by one second puts t at 1 immediately, so the model starts in
        // place instead of sliding in.
        timeStamp = Time.time - 1.0f;
        moveIn = true;
    }

    /// <summary>
    /// Attack now and then and slide in or out of view.
    /// </summary>
    private void FixedUpdate()
    {
        if (IdleAnimation == null)
        {
            return;
        }

        attackAnimationDelay -= Time.fixedDeltaTime;
        if (attackAnimationDelay < 0.0f)
        {
            PlayAttackAnimation();
        }

        // t rises from 0 to 1 over the second after Show or Hide; Lerp clamps it there.
        float t = Mathf.Lerp(0.0f, 1.0f, Time.time - timeStamp);

        if (moveIn)
        {
            gameObject.transform.position = Vector3.Lerp(offScreenPos, onScreenPos, t);
        }
        else
        {
            gameObject.transform.position = Vector3.Lerp(onScreenPos, offScreenPos, t);
            if (t >= 1.0f)
            {
                UnityHelper.SetActiveChildren(this.gameObject, false);
                this.enabled = false;
            }
        }
    }

    private void PlayAttackAnimation()
    {
        animation.CrossFade(AttackAnimation.name);
        // Idle is queued to start after the attack finishes, so it resumes looping.
        animation.PlayQueued(IdleAnimation.name);

        AudioSource.PlayClipAtPoint(AttackSound, transform.position);

        attackAnimationDelay = UnityEngine.Random.Range(attackAnimationMinDelay, attackAnimationMaxdelay);
    }

    public void Show()
    {
        if (moveIn)
        {
            return;
        }

        timeStamp = Time.time;
        moveIn = true;
        enabled = true;

        // Children are reactivated because a completed Hide deactivated them.
        UnityHelper.SetActiveChildren(this.gameObject, true);
    }

    public void Hide()
    {
        if (!moveIn)
        {
            return;
        }

        timeStamp = Time.time;
        moveIn = false;
        // Re-enabling is needed because a finished slide-out disabled the component, and
        // FixedUpdate must run to slide it out again.
        this.enabled = true;
    }
}
