/*
 * Declares a nine-slice texture draw method whose body is empty.
 */
using UnityEngine;

public class UIDrawUtil
{
	public UIDrawUtil ()
    {
	}

    // Nothing atm
    public void DrawSlice9(float x0, float y0, float x1, float y1, UISlice9Texture tex)
    {
    }
}
