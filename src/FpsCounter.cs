/*
 * Measures frame rate from unscaled frame time, averaged over half-second intervals. It also
 * counts consecutive intervals whose rate did not exceed a threshold.
 */
using UnityEngine;

public class FpsCounter {
    int frames = 0; // Frames drawn over the interval
    float accum = 0;
    float updateInterval = 0.5F;
    float timeleft = 0.5f; // Left time for current interval
    float lowFpsThreshold = 19f;
    public float lastSample { get; private set; }
    public int framesBelowThreshold { get; private set; }

    public FpsCounter(float threshold) {
        frames = 0;
        accum = 0;
        updateInterval = 0.5F;
        timeleft = updateInterval;
        lowFpsThreshold = threshold;
        lastSample = 30f;
        framesBelowThreshold = 0;
    }

    public void Update() {
        float deltaTime = Time.unscaledDeltaTime;
        timeleft -= deltaTime;
        accum += deltaTime;
        ++frames;

        if(timeleft <= 0) {
            // Example: 12 frames over 0.5 s of accumulated time gives 24.
            lastSample = frames / accum;
            timeleft = updateInterval;
            accum = 0.0F;
            frames = 0;
            bool fpsIsLow = lastSample > lowFpsThreshold;
            // A sample above the threshold resets the count to 0, and any other sample adds one.
            // The count therefore grows once per interval, not once per frame.
            framesBelowThreshold = fpsIsLow ? 0 : (framesBelowThreshold + 1);
        }
    }
}
