// Stand-in for the Unity engine (UnityEngine): animation curves. Evaluate interpolates the keys
// (cubic Hermite with the key tangents) and holds the end values outside them; no keys gives 0.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;

		public Keyframe(float time, float value)
		{
			this.time = time;
			this.value = value;
			inTangent = 0f;
			outTangent = 0f;
		}
	}

	[Serializable]
	public class AnimationCurve
	{
		// Sorted by time.
		public Keyframe[] keys;

		public AnimationCurve()
		{
			keys = new Keyframe[0];
		}

		public AnimationCurve(params Keyframe[] keys)
		{
			this.keys = keys;
		}

		public float Evaluate(float time)
		{
			if (keys == null || keys.Length == 0)
			{
				return 0f;
			}
			if (time <= keys[0].time)
			{
				return keys[0].value;
			}
			for (int i = 1; i < keys.Length; i++)
			{
				Keyframe k1 = keys[i];
				if (time < k1.time)
				{
					Keyframe k0 = keys[i - 1];
					float dt = k1.time - k0.time;
					float s = (time - k0.time) / dt;
					float s2 = s * s;
					float s3 = s2 * s;
					return (2f * s3 - 3f * s2 + 1f) * k0.value
						+ (s3 - 2f * s2 + s) * k0.outTangent * dt
						+ (-2f * s3 + 3f * s2) * k1.value
						+ (s3 - s2) * k1.inTangent * dt;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}
