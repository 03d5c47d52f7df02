/*
 * Shows a directional hit indicator as screen overlay textures that fade out over FadeTime
 * seconds. Start sizes four marker rectangles from the screen size and each texture's aspect. Hit
 * picks one marker from the sign of the direction, and Update draws and counts down each marker
 * whose timer is running.
 */
using System;
using UnityEngine;

public class CHitMarking : MonoBehaviour
{
    public UITexture[] HitMarkers;
    private float[] timers;
    private Rect[] bounds;

    public void Start()
    {
        if (HitMarkers == null || HitMarkers.Length == 0)
        {
            return;
        }
        timers = new float[HitMarkers.Length];
        // Set bounds
        bounds = new Rect[HitMarkers.Length];

        // Top border is edge against Y axis
        int height = HitMarkers[0].Height * UIManager.Width / HitMarkers[0].Width;
        bounds[0] = new Rect(0, 0, UIManager.Width, height);
        // Top right border is corner
        int width = HitMarkers[1].Width * UIManager.Height / HitMarkers[1].Height;
        bounds[1] = new Rect(UIManager.Width - width, 0, width, UIManager.Height);

        width = HitMarkers[2].Width * UIManager.Height / HitMarkers[2].Height;
        // Left border is edge against X axis
        bounds[2] = new Rect(0, 0, width, UIManager.Height);
        // Bottom border is center
        bounds[3] = new Rect(0, 0, UIManager.Width, UIManager.Height);
    }

    public void Hit(Vector3 direction)
    {
        // x is tested before z, so any nonzero x picks the left or right marker, and a zero vector
        // activates nothing.
        if (direction.x < 0)
        {
            Activate(2);
        }
        else if (direction.x > 0)
        {
            Activate(1);
        }
        else if (direction.z < 0)
        {
            Activate(3);
        }
        else if (direction.z > 0)
        {
            Activate(0);
        }
    }

    public float FadeTime = 2.0f;

    public void Update()
    {
        for (int i = 0; i < HitMarkers.Length; ++i)
        {
            if (timers[i] > 0.0f)
            {
                UpdateMarking(i, Time.deltaTime);
            }

        }
    }

    private void Activate(int i)
    {
        // A marker that is already showing is not restarted, so repeated hits do not extend it.
        if (timers[i] <= 0.0f)
        {
            timers[i] = FadeTime;
        }
    }

    private void UpdateMarking(int i, float deltaTime)
    {
        UIManager manager = UIManager.Instance();

        UITexture markerTexture = HitMarkers[i];

        // Alpha stays at 255 for the first half of FadeTime, then falls linearly. With FadeTime 2
        // and 0.5 s left, 0.25 times 512 gives 128.
        Color32 alpha = new Color32(255, 255, 255, (byte)Math.Min((timers[i] / FadeTime) * 512.0f, 255));

        manager.DrawQuad(markerTexture.Atlas,
                         new Vector3(bounds[i].xMin, bounds[i].yMin),
                         new Vector3(bounds[i].xMax, 0),
                         new Vector3(0, bounds[i].yMax),
                         markerTexture.Rectangle,
                         alpha);

        timers[i] -= deltaTime;
    }
}
