/*
 * Tracks a vertical drag by one finger. StartScroll claims a finger id, UpdateScroll returns
 * per-move deltas, StopScroll may turn the drag into fling velocity, GetSwipeDelta decays that
 * velocity each frame, and LimitScroll pulls values back into range.
 */
using UnityEngine;

public class TouchScroll
{
	public bool IsScrolling()
	{
		return this.fingerId != -1;
	}

	public void StartScroll(int id, Vector2 position)
	{
		this.SwipeThreshold = (float)(UIManager.UnitSize * 16);
		this.ScrollSpeed = (float)UIManager.UnitSize;
		this.fingerId = id;
		this.lastTouch = position;
		this.scrollVelocity = 0f;
		this.ResetSamples();
	}

	public float UpdateScroll(int _fingerId, Vector2 position)
	{
		if (_fingerId == this.fingerId)
		{
			float result = position.y - this.lastTouch.y;
			this.lastTouch = position;
			this.AddSample(position.y, Time.time);
			return result;
		}
		return 0f;
	}

	/// <summary>
	/// Overshoot is softened to its square root: value -9 with min 0 gives 9 - 3, returning -3.
	/// Overshoot below about 2 snaps fully back. When min &gt; max, max is returned and value is
	/// untouched. Value is written back, and velocity cleared on overshoot, only when no finger is
	/// down.
	/// </summary>
	public float LimitScroll(ref float value, float min, float max)
	{
		if (min > max)
		{
			return max;
		}
		float num = 0f;
		if (value < min)
		{
			num = min - value;
		}
		if (value > max)
		{
			num = max - value;
		}
		float num2 = Mathf.Sign(num) * Mathf.Sqrt(Mathf.Abs(num));
		if (num2 * num2 < 2f)
		{
			num2 = 0f;
		}
		if (this.fingerId == -1)
		{
			value = value + num - num2;
			if (num != 0f)
			{
				this.scrollVelocity = 0f;
			}
			return value;
		}
		return value + num - num2;
	}

	public float GetSwipeDelta()
	{
		// Velocity falls toward zero by 90 per second and stops below 5.
		this.scrollVelocity -= Mathf.Sign(this.scrollVelocity) * 90f * Time.deltaTime;
		if (Mathf.Abs(this.scrollVelocity) < 5f)
		{
			this.scrollVelocity = 0f;
		}
		return this.scrollVelocity * Time.deltaTime;
	}

	public void StopScroll(int _fingerId, Vector2 position)
	{
		if (_fingerId != this.fingerId)
		{
			return;
		}
		this.fingerId = -1;
		float swipeDelta = this.GetSample(position.y);
		float num = Mathf.Abs(swipeDelta);
		// Flings only when the distance from the oldest kept sample exceeds sixteen units.
		if (num > this.SwipeThreshold)
		{
			this.scrollVelocity = swipeDelta * this.ScrollSpeed;
		}
	}

	public void ResetSamples()
	{
		for (int i = 0; i < this.samples.Length; i++)
		{
			this.samples[i].time = 0f;
			this.samples[i].value = 0f;
		}
	}

	public void AddSample(float value, float time)
	{
		// Samples shift in at most every 1/30 s, keeping the three newest, newest first.
		if (time - this.samples[0].time > 0.033333335f)
		{
			this.samples[2] = this.samples[1];
			this.samples[1] = this.samples[0];
			this.samples[0].time = time;
			this.samples[0].value = value;
		}
	}

	public float GetSample(float position)
	{
		// Measures from the oldest recorded sample, giving 0 when none exists.
		for (int i = 2; i >= 0; i--)
		{
			if (this.samples[i].time != 0f)
			{
				return position - this.samples[i].value;
			}
		}
		return 0f;
	}

	public TouchScroll()
	{
	}

	private const float SampleTime = 0.1f;

	private Vector2 lastTouch;

	private int fingerId = -1;

	private float scrollVelocity;

	private float SwipeThreshold;

	private float ScrollSpeed;

	private TouchScroll.Sample[] samples = new TouchScroll.Sample[3];

	private struct Sample
	{
		public float value;

		public float time;
	}
}
