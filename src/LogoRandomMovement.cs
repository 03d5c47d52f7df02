using Dead;
using System;
using UnityEngine;

/// <summary>
/// Logo that can't decide what direction to look in.
/// </summary>
[AddComponentMenu("Scripts/Misc/RandomLookat")]
public class LogoRandomMovement : MonoBehaviour 
{
    /// <summary>
    /// How much the destination should differ from the original.
    /// </summary>
    public float Amount;

    /// <summary>
    /// How much the eyes should trail.
    /// </summary>
    public float Smoothness;

    private Vector3 originalPosition;
    private Vector3 targetPosition;
    private Vector3 randomPosition;
    private Vector3 visiblePosition;
    private Vector3 hiddenPosition;
    private float timeStamp;
    private bool show;

    /// <summary>
    /// At awake.
    /// </summary>
    public void Awake()
    {
        Vector3 position = transform.position;
        // The x offset is scaled by the camera aspect so the logo keeps its relative screen spot
        // on wide displays.
        position.x = (Camera.main.aspect * position.x) / 2;

        // The look target sits Smoothness units along forward, so a larger Smoothness makes the
        // same jitter swing the gaze less.
        originalPosition = position + (transform.forward * Smoothness);
        targetPosition = originalPosition;
        randomPosition = targetPosition;
        visiblePosition = position;
        hiddenPosition = position + Camera.main.transform.right;
        // Starting one second in the past makes t equal 1 right away, so the logo appears already
        // in place.
        timeStamp = Time.time - 1.0f;
        show = true;
    }

    /// <summary>
    /// Move eyes a bit every frame.
    /// </summary>
    public void FixedUpdate()
    {
        randomPosition.x += UnityEngine.Random.Range(-0.5f, 0.5f) * Amount;
        randomPosition.y += UnityEngine.Random.Range(-0.5f, 0.5f) * Amount;
        randomPosition.z += UnityEngine.Random.Range(-0.5f, 0.5f) * Amount;

        // The random walk is pulled back towards the original point each step so the gaze does not
        // drift away.
        randomPosition = Vector3.Lerp(randomPosition, originalPosition, Time.deltaTime);

        // Lerp clamps, so the slide in or out takes exactly one second.
        float t = Mathf.Lerp(0.0f, 1.0f, Time.time - timeStamp);

        if (show)
        {
            this.gameObject.transform.position = Vector3.Lerp(hiddenPosition, visiblePosition, t);
            if (!UnityHelper.IsActive(this.gameObject))
            {
                UnityHelper.SetActive(this.gameObject, true);
            }
        }
        else
        {
            this.gameObject.transform.position = Vector3.Lerp(visiblePosition, hiddenPosition, t);
            // When hiding finishes, only the children are deactivated and the script is disabled;
            // Show re-enables the script.
            if (t >= 1.0f && UnityHelper.IsActive(this.gameObject))
            {
                UnityHelper.SetActiveChildren(this.gameObject, false);
                this.enabled = false;
            }
        }
    }

    /// <summary>
    /// At update.
    /// </summary>
    public void Update()
    {
        targetPosition = Vector3.Lerp(targetPosition, randomPosition, Time.deltaTime);
        this.transform.LookAt(targetPosition);

        // Make the forward vector point away from the eyes, not into them.
        this.transform.localRotation = this.transform.localRotation * Quaternion.Euler(180.0f, 0.0f, 0.0f);
    }

    public void Show()
    {
        if (show)
        {
            return;
        }

        timeStamp = Time.time;
        show = true;
        enabled = true;
        UnityHelper.SetActiveChildren(this.gameObject, true);
    }

    public void Hide()
    {
        if (!show)
        {
            return;
        }

        timeStamp = Time.time;
        show = false;
        enabled = true;
    }
}
