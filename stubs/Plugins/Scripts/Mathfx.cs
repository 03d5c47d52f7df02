// Stand-in for the Mathfx script: easing curves over 0..1 (standard ease-in-out formulas).
using System;

public static class Mathfx
{
	public static float easeInOutQuad(float t)
	{
		return t < 0.5f ? 2f * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 2) / 2f;
	}

	public static float easeInOutQuint(float t)
	{
		return t < 0.5f ? 16f * t * t * t * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 5) / 2f;
	}
}
