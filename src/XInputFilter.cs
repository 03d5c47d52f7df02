/*
 * Reshapes right-stick look input per frame. A small deflection is scaled down to a third, and a
 * strong deflection ramps from a floor of 0.25 up to the raw value over about half a second. Each
 * axis keeps its own ramp state in this instance, so one filter should serve one stick.
 */
using UnityEngine;

using Time = UnityEngine.Time;

public class XInputFilter
{
	private class JoyVars
	{
		/// <summary>
		/// Axis values at or below this never take the accelerated path.
		/// </summary>
		public float accelFilter = 0.2f;
		public float accelMax = 1.0f;
		/// <summary>
		/// Ramp speed per second; with accelMax 1 the ramp is full after 0.5 seconds of frame time.
		/// </summary>
		public float accelScale = 2.0f;

		/// <summary>
		/// Whole-stick magnitude needed before either axis can accelerate.
		/// </summary>
		public float pegDistance = 0.7f;
		public float lowMap = 0.25f;
		public float lowEnd = 0.75f;
	}

	float m_pitchAcceleration = 0;
	float m_yawAcceleration = 0;

    JoyVars m_joyVars = new JoyVars();

	public void filterRotation(ref Vector3 lookAxis, float modifier = 1)
	{
		// Taken before either axis is changed, so filtering y first does not affect the magnitude
		// used for x.
		float stickMagnitude = lookAxis.magnitude;

        bool axisPegged = false;

		// The vertical component drives the yaw ramp and the horizontal drives pitch; the modifier
		// scales only the curve's output.
		float fx = ResponseCurveLookAccelerated (lookAxis.y, stickMagnitude, Time.smoothDeltaTime, ref m_yawAcceleration, ref axisPegged, m_joyVars);
		lookAxis.y = fx * modifier;

		fx = ResponseCurveLookAccelerated (lookAxis.x, stickMagnitude, Time.smoothDeltaTime, ref m_pitchAcceleration, ref axisPegged, m_joyVars);
		lookAxis.x = fx * modifier;
	}

	static float ResponseCurveLookAccelerated( float thisAxis, float stickMagnitude, float frametime, ref float accelerationAmount, ref bool axisPegged, JoyVars vars )
	{
		bool tryAccel = (stickMagnitude >= vars.pegDistance);

		float sign = Mathf.Sign(thisAxis);
		// The curve works on the absolute value, and the sign is restored at the end.
		thisAxis *= sign;

		if (tryAccel && thisAxis > vars.accelFilter)
		{
			thisAxis = Mathf.Max( vars.lowMap, thisAxis );

			float accelMax = vars.accelMax;
			if (accelerationAmount < accelMax)
			{
				float mag = thisAxis - vars.lowMap;
				// Blends up from the 0.25 floor: with input 0.9 and ramp 0.5, the output is 0.25 +
				// 0.65 * 0.5 = 0.575. Once the ramp reaches its cap, this block is skipped and the
				// input passes through unchanged.
				thisAxis = vars.lowMap+mag*accelerationAmount;
				accelerationAmount += frametime * vars.accelScale;
				accelerationAmount = Mathf.Min( accelMax, accelerationAmount );
			}
		}
		else
		{
			// Any frame below the peg distance or the filter threshold restarts the ramp from
			// zero.
			accelerationAmount = 0;
			float interp = thisAxis / vars.lowEnd;
			// Linear low band: 0.25 / 0.75 scales the input by one third, so 0.6 becomes 0.2.
			thisAxis = vars.lowMap * interp;
		}

		thisAxis *= sign;

		return thisAxis;
	}
};
