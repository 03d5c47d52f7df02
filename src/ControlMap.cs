/*
 * Describes one control scheme: analog entries that read a named Unity input axis and feed an
 * AnalogInputs axis, plus arrays of key codes for each action.
 */
using UnityEngine;

[System.Serializable]
public class ControlMap {
	public Analog[] analogInputs;

	public Keys keys = new Keys();

	[System.Serializable]
	public class Analog {
		public string id;

		public AnalogInputs.Axis target;

		public Range map = Range.full;

		public float scale = 1f;

		public float threshold = 0.1f;

		public float get() {
			float sign = Mathf.Sign(scale);
			// The raw reading is turned to scale's sign, clamped into map, turned back, then the
			// dead zone is removed and the rest rescaled. For example, scale -2 and raw 0.3 give
			// 0.6, then -0.6, then (-0.6+0.1)/0.9 ≈ -0.56; readings within threshold give 0.
			float value = map.clamp(Input.GetAxisRaw(id) * scale * sign) * sign;
			float thresholdSign = Mathf.Sign(value);

			if (Mathf.Abs(value) > threshold) {
				return (value - thresholdSign * threshold) / (1f - threshold);
			}

			return 0;
		}

		public float getRaw() {
			return Input.GetAxisRaw(id) * scale;
		}
	}

	[System.Serializable]
	public class Keys {
		public KeyCode[] fire = new KeyCode[0];
		public KeyCode[] scope = new KeyCode[0];
		public KeyCode[] useItem = new KeyCode[0];
		public KeyCode[] reload = new KeyCode[0];
		public KeyCode[] nextWeapon = new KeyCode[0];
		public KeyCode[] prevWeapon = new KeyCode[0];
		public KeyCode[] nextItem = new KeyCode[0];
		public KeyCode[] prevItem = new KeyCode[0];
		public KeyCode[] select = new KeyCode[0];
		public KeyCode[] pause = new KeyCode[0];

		/// <summary>
		/// Checks every action's keys except pause.
		/// </summary>
		public bool any() {
			return fire.GetAny() || scope.GetAny() || useItem.GetAny() ||
				reload.GetAny() || nextWeapon.GetAny() || prevWeapon.GetAny() ||
				nextItem.GetAny() || prevItem.GetAny() || select.GetAny();
		}
	}
}
