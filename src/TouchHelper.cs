/*
 * Rescales a touch's movement to the current frame time, returning zero when the touch reports no
 * elapsed time.
 */
using UnityEngine;

public abstract class TouchHelper
{
    protected TouchHelper ()
    {
    }

    public static Vector2 RealDeltaPos (Touch touch)
    {
        if (touch.deltaTime == 0.0f)
            return Vector2.zero;
        // For example, a delta of (10,0) over 0.02 s with a 0.01 s frame gives (5,0).
        return touch.deltaPosition * (Time.deltaTime / touch.deltaTime);
    }
}
