/*
 * Switches an object between a whole and a broken look, either by toggling two GameObjects or by
 * swapping the renderer's material and disabling a collider. It plays an optional break sound
 * through a pooled CAudioManager source. It returns to the whole state when enabled and on every
 * physics step where the player's restart flag is set. The broken state is never stored; IsBroken
 * reads it back from the active flag or the current material.
 */
using UnityEngine;

public class Breakable : MonoBehaviour
{
    public enum BreakMode
    {
        Material,
        GameObject
    }

    public BreakMode breakMode = BreakMode.Material;

    public GameObject wholeVersion;
    public GameObject brokenVersion;

    public Material wholeMat;
    public Material brokenMat;
    public Collider wholeCollider;

    public AudioClip soundOnBreak;

    void OnEnable()
    {
        Restart();
    }

    void Restart()
    {
        Start();
    }

    void Start()
    {
        SetBroken(false);
        if (wholeVersion)
        {
            UnityHelper.SetActive(brokenVersion, true);
        }
        if (brokenVersion)
        {
            UnityHelper.SetActive(brokenVersion, false);
        }
    }

    void FixedUpdate()
    {
        // This runs on each fixed step while the flag is set, so the reset repeats until something
        // clears it.
        if (Dead.Player.SharedInfo_RequireRestart) 
		{
            Restart();
        }
    }

    private void TakeDamage(DamageInfo damageInfo)
    {
        damageInfo.Who = GameStatistics.Who.Any;
        SetBroken(true);
    }

    private void SetBroken(bool broken)
    {
        if (breakMode == BreakMode.GameObject)
        {
            UnityHelper.SetActive(wholeVersion, !broken);
            UnityHelper.SetActive(brokenVersion, broken);
        }
        else
        {
            // In material mode, the renderer of wholeVersion is used when it is assigned,
            // otherwise this object's own renderer.
            if (wholeVersion)
            {
                wholeVersion.renderer.sharedMaterial = broken ? brokenMat : wholeMat;
            }
            else
            {
                gameObject.renderer.sharedMaterial = broken ? brokenMat : wholeMat;
            }
            if (wholeCollider)
            {
                wholeCollider.enabled = !broken;
            }
        }
        if (broken && soundOnBreak)
        {
            // This returns null when all pooled sources are busy, and the break then happens
            // silently.
            AudioSource audioSource = CAudioManager.Instance.GetFreeAudioSource();
            if (audioSource != null)
            {
                audioSource.clip = soundOnBreak;
                audioSource.transform.position = transform.position;
                audioSource.Play();
            }
        }
    }

    private bool IsBroken()
    {
        if (breakMode == BreakMode.GameObject)
        {
            return !UnityHelper.IsActive(wholeVersion);
        }
        if (wholeVersion)
        {
            // The comparison is by reference to brokenMat, so any other material counts as whole.
            return wholeVersion.renderer.sharedMaterial == brokenMat;
        }
        return gameObject.renderer.sharedMaterial == brokenMat;
    }

    /// <summary>
    /// Editor menu entry for switching between the two looks by hand.
    /// </summary>
    [ContextMenu("Toggle Broken")]
    private void ToggleBroken()
    {
        SetBroken(!IsBroken());
    }
}
