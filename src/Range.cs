/*
 * Holds a sub-range of [-1, 1], clamping both ends on construction and in setRange; each static
 * property returns a new instance, so editing one never changes another.
 */
using UnityEngine;

[System.Serializable]
public class Range {
	public float min = -1;

	public float max = 1;
	
	public Range(float min_, float max_) {
		min = Mathf.Clamp(min_, -1, 1);
		max = Mathf.Clamp(max_, -1, 1);
	}
	
	public static Range negative { get { return new Range(-1, 0); } }

	public static Range full { get { return new Range(-1, 1); } }

	public static Range positive { get { return new Range(0, 1); } }

	public float clamp(float value) {
		return Mathf.Clamp(value, min, max);
	}

	public void setRange(float min_, float max_) {
		min = Mathf.Clamp(min_, -1, 1);
		max = Mathf.Clamp(max_, -1, 1);
	}
}
