/*
 * Turns touch, mouse-and-keyboard and gamepad input into one frame's movement, look rotation and
 * action flags for the player. GetInput is the entry point. It picks a source: keyboard and mouse
 * when forceFPS is set, mapped gamepad axes and keys once a controller is active with no touch
 * present, and otherwise the on-screen touch controls. It then inverts, clamps, scales and smooths
 * the result. Touch controls are circular Button regions whose positions are given in UI units
 * through the Set* methods and stored in screen pixels. Finger ids, start positions, tap times and
 * press edges persist between calls, so press-versus-hold detection assumes one GetInput call per
 * frame.
 */
using UnityEngine;

public class PlayerControl {
	private const float MaxDelta = 0.66f;
	private const float LookSpeed = 300.0f;
	/// <summary>
	/// Window in seconds, measured from a button's touchTime, within which a new press or a release
	/// counts as a tap (see Tap).
	/// </summary>
	private const float TapTime = 0.33f;
	/// <summary>
	/// Pixel threshold used for swipe detection, and the look-stick radius whenever free look is
	/// on.
	/// </summary>
	private const float SwipeRadius = 16f;
	private const float MouseSensitivity = 2f;
	private const float PadSensitivity = 1f;

	/// <summary>
	/// A circular hit region in screen pixels, plus the finger currently holding it; touchId -1
	/// means no finger. touchTime is the Time.time of the last press, read by Tap, and index is the
	/// value reported through itemUsage.
	/// </summary>
	public class Button
	{
		public Vector2 position;
		public float radius;
		public bool enabled;
		public int touchId;
		public Vector2 touchPosition;
		public float touchTime;
		public int index;

		public Button()
		{
			Reset();
			position = Vector2.zero;
			radius = 0;
			enabled = false;
		}

		/// <summary>
		/// Clears only finger tracking: position, radius, enabled and touchTime are kept, so a Tap
		/// check after Reset still sees the previous press time.
		/// </summary>
		public void Reset()
		{
			touchId = -1;
			touchPosition = Vector2.zero;
		}
	}

	private ControlMapping controlMapping;
	private XInputFilter controlFilter;

	/// <summary>
	/// leftStick and rightStick hold the configured layout; moveStick and lookStick are copied from
	/// them by UpdateLeftHanded according to handedness.
	/// </summary>
	private Button leftStick = new Button();
	private Button rightStick = new Button();
	private Button moveStick = new Button();
	private Button lookStick = new Button();
	private Button fireButton = new Button();
	private Button pauseButton = new Button();
	private Button scopeButton = new Button();
	private Button reloadButton = new Button();
	private Button turnButton = new Button();
	private Button swapButton = new Button();
	/// <summary>
	/// Six item slots. They are hit-tested in array order, so the first enabled slot containing a
	/// touch wins.
	/// </summary>
	private Button[] items = new Button[6];
	private Button altItem = new Button();
	private Button altItemLeft = new Button();
	private Button altItemRight = new Button();

	private float sensitivity_x;
	private float sensitivity_y;

	private float ForwardSpeed = 4.0f;
	private float StrafeSpeed = 3.0f;

	private bool leftHanded;
	private bool invertY;
	private bool doubleTapItems;
	private bool tapWeaponSwap;
	private bool forceFPS;
	private bool forceXperia;
	private bool forceAnalogInput;
	private bool freeLook;
	private bool freeMove;
	/// <summary>
	/// Set when a free-look drag begins so that the first non-zero delta of that drag is discarded
	/// rather than applied as a jump.
	/// </summary>
	private bool beginFreeLook;

	/// <summary>
	/// Stick outputs kept between frames and added to the result in GetInput; accumLookX and
	/// accumLookY sum the normalized free-look drag.
	/// </summary>
	private float moveX, moveZ;
	private float lookX, lookY;
	private float accumLookX, accumLookY;
	private Vector2 moveStickOffset;
	private Vector2 lookStickOffset;

	private bool autoFire;

	/// <summary>
	/// Before any gamepad input lastGamepadInputTime holds -1337, so this returns the level time
	/// plus 1337.
	/// </summary>
	public float timeSinceGamepad { get { return Time.timeSinceLevelLoad - lastGamepadInputTime; } }
	private float lastGamepadInputTime;

	/// <summary>
	/// Ring buffer of the last smoothCount scaled rotations, averaged in GetSmoothRotation;
	/// rotCounter is the next slot to write.
	/// </summary>
	private int rotCounter = 0;
	private int smoothCount = 3;
	private Vector3[] smoothRotation;

	private MyTouch[] currentTouches = new MyTouch[2];

	public PlayerControl ()
	{
		controlFilter = new XInputFilter ();
		lastGamepadInputTime = -1337f;
		forceFPS = false;
		forceXperia = false;
		forceAnalogInput = false;
		for (int i = 0; i < items.Length; i++) {
			items [i] = new Button ();
		}

		// Default setup with both sensitivities at 1 and every option off. It runs before any
		// button is placed, so the sticks start at the origin with radius 0.
		Setup (ControlType.Joystick, 1, 1, false, false, false, false, false);
	}

	public void SetupMapping(ControlMapping mapping) {
		controlMapping = mapping;
	}
	
	/// <summary>
	/// On handheld devices the sensitivity is scaled by screen density: resolution_factor = 415 /
	/// dpi * 0.8, clamped to 0.1..4. For example, at 415 dpi the factor is 0.8, so a sensitivity of
	/// 1 becomes (0.2 + 1) * 0.8 = 0.96. At 207.5 dpi the factor is 1.6.
	/// </summary>
	public void Setup(ControlType controlType, float sensitivity_x, float sensitivity_y, bool invertY, bool leftHanded, bool doubleTapItems, bool tapWeaponSwap, bool smoothInput, bool reset_sticks = true)
	{
		float resolution_factor = 1.0f;
		if (SystemInfo.deviceType == DeviceType.Handheld) {
			float goal_dpi = 415f;
			if (Screen.dpi > 50f) { // sometimes DPI returns 0 for unknown
				resolution_factor = Mathf.Clamp(goal_dpi / Screen.dpi*0.8f, 0.1f, 4.0f);
			}
		}

		this.sensitivity_x = (0.2f + sensitivity_x) * resolution_factor;
		this.sensitivity_y = (0.2f + sensitivity_y) * resolution_factor;
		this.leftHanded = leftHanded;
		this.invertY = invertY;
		this.doubleTapItems = doubleTapItems;
		this.tapWeaponSwap = tapWeaponSwap;
		SetSmoothening (smoothInput);

		// With forceAnalogInput cleared, the modes depend only on controlType: TouchPad gives free
		// move and free look, JoystickPad gives free look only, and any other type gives neither.
		forceAnalogInput = false;
		freeMove = forceAnalogInput || controlType == ControlType.TouchPad;
		freeLook = freeMove || controlType == ControlType.JoystickPad;

		// Must run after freeMove and freeLook are set, because it reads them to place the fire
		// button and the look radius.
		UpdateLeftHanded(leftHanded);

		if (reset_sticks) {
			ResetSticks ();
		}
	}

	/// <summary>
	/// A soft reset releases both stick fingers but leaves the stored move and look deltas. A hard
	/// reset also zeroes those deltas, the free-look accumulators and the touch buffer.
	/// </summary>
	public void ResetSticks(bool hard = false)
	{
		moveStick.Reset();
		lookStick.Reset();
		if (hard) {
			currentTouches = new MyTouch[2];
			moveX = 0;
			moveZ = 0;
			lookX = 0;
			lookY = 0;
			accumLookX = 0;
			accumLookY = 0;
		}
	}

	public bool MoveActive() {
		return moveStick.touchId != -1;
	}

	public bool FreeMove() {
		return freeMove;
	}

	public bool FreeLook() {
		return freeLook;
	}

	/// <summary>
	/// The reload button exists only in tap-swap mode. In swipe mode, releasing on the swap button
	/// without swiping reloads instead.
	/// </summary>
	public bool HasReloadButton() {
		return tapWeaponSwap && !forceAnalogInput;
	}

	/// <summary>
	/// index must lie in 0..5, the size of items.
	/// </summary>
	public void SetItem(int index, Vector2 position, float radius)
	{
		items [index].Reset ();
		SetButton (items [index], position, radius);
	}

	/// <summary>
	/// value is what GetInput reports through itemUsage when this slot is used.
	/// </summary>
	public void EnableItem(int index, bool enable, int value)
	{
		items [index].enabled = enable;
		items [index].index = value;
	}

	public void SetJoystickLeft(Vector2 position, float radius)
	{
		SetButton (leftStick, position, radius);
	}

	public void SetJoystickRight(Vector2 position, float radius)
	{
		SetButton (rightStick, position, radius);
	}

	public void SetReloadButton(Vector2 position, float radius)
	{
		SetButton (reloadButton, position, radius);
	}

	public void SetSwapButton(Vector2 position, float radius)
	{
		SetButton (swapButton, position, radius);
	}

	public void SetPauseButton(Vector2 position, float radius)
	{
		SetButton (pauseButton, position, radius);
	}

	public void SetFireButton(Vector2 position, float radius)
	{
		SetButton (fireButton, position, radius);
	}

	public void SetScopeButton(Vector2 position, float radius)
	{
		SetButton (scopeButton, position, radius);
	}


	public void SetTurnButton(Vector2 position, float radius)
	{
		SetButton (turnButton, position, radius);
	}

	public void EnableScopeButton(bool enable)
	{
		scopeButton.enabled = enable;
	}
	
	/// <summary>
	/// Converts the stored pixel position back to UI units, which is the inverse of SetButton's
	/// scale. For example, a UI width of 1024 on a 2048-pixel screen gives a factor of 0.5.
	/// </summary>
	public Vector3 GetMoveStickCenter()
	{
		float scale = (float)UIManager.Width / (float)Screen.width;
		Vector3 center = moveStick.position * scale;
		return center;
	}

	public Vector3 GetMoveStickOffset()
	{
		return moveStickOffset;
	}

	public Vector3 GetLookStickCenter()
	{
		float scale = (float)UIManager.Width / (float)Screen.width;
		Vector3 center = lookStick.position * scale;
		return center;
	}

	public Vector3 GetLookStickOffset()
	{
		return lookStickOffset;
	}

	/// <summary>
	/// Values passed in are kept or added to: position is incremented, reload, pause and turn180
	/// are or-ed, and fire is left unchanged when no fire input occurs. In gamepad mode,
	/// scopeToggle is overwritten with false while scope is not held.
	/// </summary>
	public void GetInput(ref Vector3 position, ref Vector3 rotation, ref int fire, ref bool reload, ref bool pause, ref bool turn180, ref int changeWeapon, ref int itemUsage, ref bool scopeToggle, ref int changeItem, ref bool useItem)
	{
		bool hasTouch = false;
		// Any real touch switches back to touch mode and clears the forced keyboard and gamepad
		// modes.
		if (Input.touchCount > 0) {
			forceFPS = false;
			forceXperia = false;
			forceAnalogInput = false;
			hasTouch = true;
		}

		UpdateTouch ();

		if (AndroidInput.secondaryTouchEnabled && AndroidInput.touchCountSecondary > 0) {
			forceXperia = true;
		}

		// The gamepad takes over only on frames without a touch. Once set, forceAnalogInput stays
		// true on later frames until a touch or a Setup call clears it.
		if (!hasTouch && hasActiveController()) {
			forceFPS = false;
			forceAnalogInput = true;
			lastGamepadInputTime = Time.timeSinceLevelLoad;
		}

		if (forceFPS) {
			GetFpsInput (ref position, ref rotation, ref fire, ref reload, ref pause, ref changeWeapon, ref itemUsage, ref scopeToggle);
		} else if (forceAnalogInput) {
			GetJoyInput (ref position, ref rotation, ref fire, ref reload, ref pause, ref turn180, ref changeWeapon, ref scopeToggle, ref changeItem, ref useItem);
		} else {
			GetTouchInput (ref position, ref rotation, ref fire, ref reload, ref pause, ref turn180, ref changeWeapon, ref itemUsage, ref scopeToggle);
		}

		if (invertY) {
			rotation.x = -rotation.x;
		}

		// Limits combined movement to unit length. For example, W+D gives (1, 0, 1), which has
		// length 1.414 and is scaled down to length 1.
		position = Vector3.ClampMagnitude(position, 1f);

		// Free-look swipe rates may exceed the unit range of a stick, so they get the wider clamp
		// of ±4.
		if (freeLook) {
			rotation.x = Mathf.Clamp(rotation.x, -4, 4);
			rotation.y = Mathf.Clamp(rotation.y, -4, 4);
		} else {
			rotation.x = Mathf.Clamp(rotation.x, -1, 1);
			rotation.y = Mathf.Clamp(rotation.y, -1, 1);
		}

		float scale = (float)UIManager.Width / (float)Screen.width;
		// Knob offsets for drawing, in UI units. They use the clamped values from before speed and
		// sensitivity scaling, limited to unit length so the knob stays within the stick radius.
		this.moveStickOffset = ClampMagnitude(new Vector2(position.x, position.z)) * this.moveStick.radius * scale;
		this.lookStickOffset = ClampMagnitude(new Vector2(rotation.y, rotation.x)) * this.lookStick.radius * scale;

		// Worked example: rotation.x = 0.5 with sensitivity_y = 1.2 becomes 0.5 * 300 * 1.2 = 180.
		position.x *= StrafeSpeed;
		position.z *= ForwardSpeed;
		rotation.x *= LookSpeed * sensitivity_y;
		rotation.y *= LookSpeed * sensitivity_x;

		// Smoothing runs last, so it averages fully scaled values.
		UpdateSmoothRotation(rotation);
		rotation = GetSmoothRotation ();
	}

	/// <summary>
	/// Replacing the array also discards the old history.
	/// </summary>
	private void SetSmoothening(bool active) {
		int count = (active) ? 3 : 1;
		smoothCount = count;
		smoothRotation = new Vector3[smoothCount];
		rotCounter = 0;
	}

	/// <summary>
	/// With smoothCount 3, writes go to slots 0, 1, 2, 0 and so on; with smoothCount 1 the single
	/// slot is overwritten each frame.
	/// </summary>
	private void UpdateSmoothRotation(Vector3 rot) {
		if (smoothRotation == null) {
			smoothRotation = new Vector3[smoothCount];
		}

		smoothRotation [rotCounter] = rot;
		rotCounter = (++rotCounter) % smoothCount;
	}

	/// <summary>
	/// Always divides by smoothCount, even while slots are still zero after a reset. With 3 slots,
	/// the first frame returns one third of its rotation.
	/// </summary>
	private Vector3 GetSmoothRotation() {
		Vector3 addition = Vector3.zero;
		foreach (var item in smoothRotation) {
			addition += item;
		}
		return addition / (float)smoothCount;
	}

	/// <summary>
	/// When a ControlMapping instance exists, only its state counts: any analog value above
	/// float.Epsilon (negative values do not count) or any mapped key. Otherwise it falls back to
	/// Unity joystick buttons 0..12 and four named Input Manager axes.
	/// </summary>
	private bool hasActiveController() {
		ControlMapping mapping = ControlMapping.s_instance;
		if (mapping != null) {
			return System.Array.Exists (ControlMapping.s_instance.inputs.m_analogs, (AnalogInputs.Value item) => {return (float)item > float.Epsilon;})
				|| ControlMapping.s_instance.keys.any();
		}

		if (Input.GetKey(KeyCode.JoystickButton0)) return true;
		if (Input.GetKey(KeyCode.JoystickButton1)) return true;
		if (Input.GetKey(KeyCode.JoystickButton2)) return true;
		if (Input.GetKey(KeyCode.JoystickButton3)) return true;
		if (Input.GetKey(KeyCode.JoystickButton4)) return true;
		if (Input.GetKey(KeyCode.JoystickButton5)) return true;
		if (Input.GetKey(KeyCode.JoystickButton6)) return true;
		if (Input.GetKey(KeyCode.JoystickButton7)) return true;
		if (Input.GetKey(KeyCode.JoystickButton8)) return true;
		if (Input.GetKey(KeyCode.JoystickButton9)) return true;
		if (Input.GetKey(KeyCode.JoystickButton10)) return true;
		if (Input.GetKey(KeyCode.JoystickButton11)) return true;
		if (Input.GetKey(KeyCode.JoystickButton12)) return true;
		if (Input.GetAxis("3rd Axis") != 0) return true;
		if (Input.GetAxis("4th Axis") != 0) return true;
		if (Input.GetAxis("5th Axis") != 0) return true;
		if (Input.GetAxis("6th Axis") != 0) return true;

		return false;
	}

	/// <summary>
	/// Locks the cursor on every call. Mouse axes are halved by MouseSensitivity. fire is 1 on the
	/// press frame and 2 while the button is held. Keys 1..5 use item slots 0..4 only when that
	/// slot is enabled; the sixth slot has no key.
	/// </summary>
	private void GetFpsInput(ref Vector3 position, ref Vector3 rotation, ref int fire, ref bool reload, ref bool pause, ref int changeWeapon, ref int itemUsage, ref bool scopeToggle)
	{
		Screen.lockCursor = true;
		rotation.x = Input.GetAxisRaw("Mouse Y") / MouseSensitivity;
		rotation.y = Input.GetAxisRaw("Mouse X") / MouseSensitivity;

		if (Input.GetKey(KeyCode.W)) position.z += 1;
		if (Input.GetKey(KeyCode.S)) position.z -= 1;
		if (Input.GetKey(KeyCode.A)) position.x -= 1;
		if (Input.GetKey(KeyCode.D)) position.x += 1;
		if (Input.GetKeyDown(KeyCode.Escape)) { pause = true; }

		if (Input.GetMouseButtonDown(0)) {
			fire = 1;
		} else if (Input.GetMouseButton(0)) {
			fire = 2;
		}

		reload |= Input.GetKey(KeyCode.R);
		pause |= Input.GetKeyDown(KeyCode.P);
		scopeToggle |= Input.GetKeyDown(KeyCode.C);
		if (Input.GetKeyDown(KeyCode.F)) changeWeapon = 1;
		if (Input.GetKeyDown(KeyCode.Alpha1) && items[0].enabled) itemUsage = items [0].index;
		if (Input.GetKeyDown(KeyCode.Alpha2) && items[1].enabled) itemUsage = items [1].index;
		if (Input.GetKeyDown(KeyCode.Alpha3) && items[2].enabled) itemUsage = items [2].index;
		if (Input.GetKeyDown(KeyCode.Alpha4) && items[3].enabled) itemUsage = items [3].index;
		if (Input.GetKeyDown(KeyCode.Alpha5) && items[4].enabled) itemUsage = items [4].index;
	}

	/// <summary>
	/// Previous-frame state for the gamepad, used to tell a fresh press from a hold.
	/// </summary>
	bool prevWasFire = false;
	bool prevWasScope = false;

	private void GetJoyInput(ref Vector3 position, ref Vector3 rotation, ref int fire, ref bool reload, ref bool pause,
		ref bool turn180, ref int changeWeapon, ref bool scopeToggle, ref int changeItem, ref bool useItem)
	{
		// Reads the controlMapping field, so SetupMapping must be called before gamepad mode is
		// reached.
		AnalogInputs inputs = controlMapping.inputs;
		ControlMap.Keys keys = controlMapping.keys;

		position.z += (float)inputs [AnalogInputs.Axis.MoveZ];
		position.x += (float)inputs [AnalogInputs.Axis.MoveX];
		rotation.y = (float)inputs [AnalogInputs.Axis.LookY];
		rotation.x = (float)inputs [AnalogInputs.Axis.LookX];

		// controlFilter receives rotation by ref and may change it before the fire and scope
		// checks.
		controlFilter.filterRotation (ref rotation, 1f);

		// fire is 1 on the first frame of a trigger or key press and 2 on following frames while
		// it stays held.
		if ((float)inputs[AnalogInputs.Axis.Fire] > float.Epsilon || keys.fire.GetAny()) {
			fire = prevWasFire ? 2 : 1;
			prevWasFire = true;
		} else {
			prevWasFire = false;
		}


		// scopeToggle is raised only on the press frame; holding does not retoggle.
		if ((float)inputs [AnalogInputs.Axis.Scope] > float.Epsilon || keys.scope.GetAny()) {
			if (!prevWasScope) scopeToggle = true;
			prevWasScope = true;
		} else {
			scopeToggle = false;
			prevWasScope = false;
		}

		// If next and prev weapon are both pressed in one frame, next wins. The item next and prev
		// checks are independent, so pressing both in one frame cancels out.
		if (keys.nextWeapon.GetAnyDown() || inputs[AnalogInputs.Axis.WeaponNext].GetDown(float.Epsilon)) {
			changeWeapon++;
		} else if (keys.prevWeapon.GetAnyDown() || inputs[AnalogInputs.Axis.WeaponPrev].GetDown(float.Epsilon)) {
			changeWeapon--;
		}

		if (keys.nextItem.GetAnyDown() || inputs[AnalogInputs.Axis.ItemNext].GetDown(float.Epsilon)) {
			changeItem++;
		}

		if (keys.prevItem.GetAnyDown() || inputs[AnalogInputs.Axis.ItemPrev].GetDown(float.Epsilon)) {
			changeItem--;
		}

		pause |= keys.pause.GetAnyDown();
		pause |= keys.select.GetAnyDown();
		reload |= keys.reload.GetAnyDown();
		useItem |= keys.useItem.GetAnyDown();
	}

	/// <summary>
	/// Reads a secondary touch surface split at half its width: the left half drives moveStick and
	/// the right half drives lookStick. Deltas are raw pixel offsets from each finger's start
	/// point, with no radius normalization.
	/// </summary>
	private void GetXperiaInput(ref Vector3 position, ref Vector3 rotation, ref int fire, ref bool reload, ref bool pause,
		ref bool turn180, ref int changeWeapon, ref int itemUsage,
		ref bool scopeToggle)
	{
		if (Input.GetKey(KeyCode.UpArrow))    position.z += 1;
		if (Input.GetKey(KeyCode.DownArrow))  position.z -= 1;
		if (Input.GetKey(KeyCode.LeftArrow))  position.x -= 1;
		if (Input.GetKey(KeyCode.RightArrow)) position.x += 1;

		reload |= Input.GetKeyDown(KeyCode.LeftShift);
		if (Input.GetKeyDown("joystick button 2")) changeWeapon = 1;
		if (Input.GetKeyDown("joystick button 0")) changeWeapon = -1;
		turn180 |= Input.GetKeyDown("joystick button 1");

		if (Input.GetKeyDown(KeyCode.RightShift)) {
			fire = 1;
		}

		// These stay true unless a finger on that half began or moved this frame; a half with no
		// finger is released after the loop.
		bool lastMove = true;
		bool lastLook = true;
		for (int i = 0; i < AndroidInput.touchCountSecondary; i++) {
			Touch touch = AndroidInput.GetSecondaryTouch(i);
			if (touch.phase == TouchPhase.Began) {
				if (touch.position.x < AndroidInput.secondaryTouchWidth * 0.5f) {
					lastMove = false;
					moveStick.touchPosition = touch.position;
					moveStick.touchId = touch.fingerId;
				} else {
					lastLook = false;
					lookStick.touchPosition = touch.position;
					lookStick.touchId = touch.fingerId;
				}
			} else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
				if (touch.position.x < AndroidInput.secondaryTouchWidth * 0.5f) {
					lastMove = false;
					moveX = touch.position.x - moveStick.touchPosition.x;
					moveZ = touch.position.y - moveStick.touchPosition.y;
				} else {
					lastLook = false;
					lookY = touch.position.x - lookStick.touchPosition.x;
					lookX = touch.position.y - lookStick.touchPosition.y;
				}
			}
		}

		if (lastMove) {
			moveStick.Reset();
			moveX = 0;
			moveZ = 0;
		}

		if (lastLook) {
			lookStick.Reset();
			lookX = 0;
			lookY = 0;
		}
	}

	private int GetTouchCount() {
		return Input.touchCount;
	}

	private Touch GetTouch(int index)
	{
		return Input.GetTouch(index);
	}

	/// <summary>
	/// A touch emulated from the mouse by UpdateTouch.
	/// </summary>
	private class MyTouch {
		public TouchPhase phase;
		public Vector2 position;
		public int fingerId;
	}
	private MyTouch myTouch;
	private MyTouch secondaryTouch;

	/// <summary>
	/// Mouse button 0 becomes finger 1. Its phase is Began on the first held frame and Moved
	/// afterward. On the release frame, slot 0 still holds the object now marked Ended, because it
	/// was copied before myTouch was cleared; on the next frame slot 0 is null.
	/// </summary>
	private void UpdateTouch() {
		currentTouches [0] = myTouch;
		if (Input.GetMouseButton (0)) {
			if (myTouch == null) {
				myTouch = new MyTouch();
				currentTouches [0] = myTouch;
				myTouch.phase = TouchPhase.Began;
			} else {
				myTouch.phase = TouchPhase.Moved;
			}
		} else if(myTouch != null) {
			myTouch.phase = TouchPhase.Ended;
			myTouch = null;
		}
		if (currentTouches [0] != null) {
			currentTouches [0].fingerId = 1;
			currentTouches [0].position = Input.mousePosition;
		}
	}

	/// <summary>
	/// Processes each touch by phase. A Began touch is matched in priority order: pause, swap,
	/// scope when enabled, reload in tap-swap mode, turn, items, and finally the stick area. Moved
	/// and Stationary touches update the deltas of the finger owning a stick or the swap swipe. Any
	/// other phase releases the control owned by that finger, acting only if the finger is still
	/// over it.
	/// </summary>
	private void GetTouchInput(ref Vector3 position, ref Vector3 rotation, ref int fire, ref bool reload, ref bool pause,
		ref bool turn180, ref int changeWeapon, ref int itemUsage, ref bool scopeToggle)
	{
		bool lastMove = true;
		bool lastLook = true;
		// In tap-swap mode lastSwap starts false, so the swap button is never reset here. In swipe
		// mode it is reset unless a finger began or moved on it this frame.
		bool lastSwap = !tapWeaponSwap;

		if (Input.GetKeyDown(KeyCode.Escape)) {
			pause = true;
		}

		for (int i = 0; i < GetTouchCount(); i++)
		{
			Touch touch = GetTouch(i);

			if (touch.phase == TouchPhase.Began)
			{
				int index = 0;
				// stickTouch marks a touch in the stick area that may also become the fire finger.
				bool stickTouch = false;

				if (HitTest(pauseButton, touch.position))
				{
					pause = true;
				}
				else if (HitTest(swapButton, touch.position))
				{
					if (swapButton.touchId == -1)
					{
						lastSwap = false;
						swapButton.touchId = touch.fingerId;
						swapButton.touchPosition = touch.position;
					}
				}
				else if(scopeButton.enabled && HitTest(scopeButton, touch.position))
				{
					if (scopeButton.touchId == -1)
					{
						scopeButton.touchId = touch.fingerId;
					}
				}
				else if (tapWeaponSwap && HitTest (reloadButton, touch.position)) {
					if (reloadButton.touchId == -1) {
						reloadButton.touchId = touch.fingerId;
					}
				}
				else if (HitTest (turnButton, touch.position)) {
					turn180 = true;
				}
				else if (HitTestItem (touch.position, ref index)) {
					if (items [index].touchId == -1) {
						// In double-tap mode, a second press within TapTime uses the item. For
						// example, a press at 10.0 stores touchTime 10.0, and a press at 10.2
						// passes Tap. Zeroing touchTime stops a third tap from chaining.
						if (doubleTapItems && Tap (items [index])) {
							itemUsage = items [index].index;
							items [index].touchTime = 0f;
							items [index].touchId = -1;
						} else {
							items [index].touchId = touch.fingerId;
							items [index].touchTime = Time.time;
						}
					}
				}
				else
				{
					Vector2 touchPos = touch.position;
					bool moveSide = IsMoveSide(touchPos.x);

					// In free move, a new touch on the move side recentres the move stick under
					// the finger when the stick is free; that touch does not become a fire
					// candidate.
					if (freeMove) {
						if (moveStick.touchId == -1 && moveSide)
						{
							moveStick.position = touch.position;
							stickTouch = false;
						} else {
							stickTouch = true;
						}
					}

					if (HitTest(moveStick, touch.position)) 
					{
						if (moveStick.touchId == -1)
						{
							lastMove = false;
							moveStick.touchId = touch.fingerId;
							moveStick.touchPosition = touch.position;
						}
					} 
					else if ((freeLook && (!freeMove || moveStick.touchId != -1 || !moveSide))
						|| HitTest(lookStick, touch.position))
					{
						if (lookStick.touchId == -1)
						{
							lastLook = false;
							lookStick.touchId = touch.fingerId;
							lookStick.touchPosition = touch.position;
							beginFreeLook = freeLook;
							lookStick.touchTime = Time.time;
						}
						stickTouch = freeMove || !freeLook;
					}

					// In free look without free move, every stick-area touch is a fire candidate;
					// UpdateLeftHanded also places the fire button on the look stick.
					if (freeLook && !freeMove) {
						stickTouch = true;
					}
				}

				if(stickTouch) {
					// A touch takes the fire button if no finger holds it, or if auto-fire is off
					// and the last fire press was not within TapTime. A press within TapTime of
					// the previous one turns on autoFire. For example, presses at 5.0 and 5.25
					// fire immediately and keep firing while held.
					if(fireButton.touchId == -1 || (!autoFire && !Tap(fireButton))) {
						autoFire = Tap(fireButton); // fire immediatly on double tap
						if (autoFire) { fire = 1; }
						fireButton.touchId = touch.fingerId;
						fireButton.touchTime = Time.time;
					}
				}
			}
			else if (touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
			{
				bool stickTouch = false;
				if (touch.fingerId == moveStick.touchId) {
					lastMove = false;
					moveX = touch.position.x - moveStick.touchPosition.x; 
					moveZ = touch.position.y - moveStick.touchPosition.y;
					if (freeMove) {
						stickTouch = true;
						// Dragging the free-move finger past the threshold zeros touchTime, so its
						// release no longer counts as a tap.
						if (fireButton.touchId == moveStick.touchId && moveX*moveX+moveZ*moveZ > PlayerControl.SwipeRadius) {
							fireButton.touchTime = 0;
						}
					}
					// Normalized by the stick radius; for example, a 50-pixel drag on a 100-pixel
					// stick gives 0.5, and GetInput later limits the result to unit length.
					moveX /= moveStick.radius;
					moveZ /= moveStick.radius;
				} else if (touch.fingerId == lookStick.touchId) {
					lastLook = false;
					lookY = touch.position.x - lookStick.touchPosition.x; 
					lookX = touch.position.y - lookStick.touchPosition.y;
					if (freeLook) {
						if (fireButton.touchId == lookStick.touchId && lookX*lookX+lookY*lookY > UIManager.GetDragAmount()) {
							fireButton.touchTime = 0;
						}

						// Discards the first non-zero delta and restarts the accumulators, so the
						// offset gathered before the drag began is not applied.
						if (beginFreeLook) {
							if (lookX != 0 || lookY != 0) {
								beginFreeLook = false;
								lookX = 0;
								lookY = 0;
								accumLookX = 0;
								accumLookY = 0;
							}
						} else {
							// A 16-pixel drag at resolution scale 1 adds 1 to the accumulator. The
							// output is the change of the shaped accumulator per second, times
							// 0.006. For example, going from 0 to 1 in 0.016 s gives 0.006 * 1 /
							// 0.016 = 0.375.
							Vector2 lookDelta = new Vector2(lookX, lookY) / PlayerControl.SwipeRadius;
							Vector2 resolutionScale = UserGameSettings.GetResolutionScale();
							lookDelta.x /= resolutionScale.x;
							lookDelta.y /= resolutionScale.y;
							float lastX = accumLookX;
							float lastY = accumLookY;
							accumLookX += lookDelta.x;
							accumLookY += lookDelta.y;
							float delta = GameTime.PlayerDeltaTime();
							if (delta > 0.001f) {
								lookX = 0.006f * (expMotion(deadZone(accumLookX)) - expMotion(deadZone(lastX))) / delta;
								lookY = 0.006f * (expMotion(deadZone(accumLookY)) - expMotion(deadZone(lastY))) / delta;
							} else {
								lookX = lookY = 0;
							}
						}
						// Moving the anchor to the current point makes the next frame's delta
						// incremental. In the other branch the anchor stays at the touch start, so
						// the delta is an offset from that start.
						lookStick.touchPosition = touch.position;
					} else {
						// Without free look, the offset is divided by the resolution scale and
						// then by 350 pixels; at scale 1, a 175-pixel drag gives 0.5.
						lookX /= UserGameSettings.GetResolutionScale().x;
						lookY /= UserGameSettings.GetResolutionScale().y;
						lookX /= 350f;
						lookY /= 350f;
					}
					stickTouch = true;
				} else if (!tapWeaponSwap && touch.fingerId == swapButton.touchId) {
					lastSwap = false;
					// A horizontal drag past SwipeRadius changes weapon once, to the right for +1
					// and to the left for -1, and frees the finger so the same drag cannot swap
					// again.
					if (touch.position.x - swapButton.touchPosition.x > PlayerControl.SwipeRadius) {
						changeWeapon = 1;
						swapButton.touchId = -1;
					} else if (touch.position.x - swapButton.touchPosition.x < -PlayerControl.SwipeRadius) {
						changeWeapon = -1;
						swapButton.touchId = -1;
					}
				}
				else if (touch.fingerId == fireButton.touchId) {
					stickTouch = true;
				}
				// While an auto-fire finger stays down, fire is held at 2 unless this frame
				// already set it.
				if (stickTouch && autoFire && fireButton.touchId == touch.fingerId && fire == 0) {
					fire = 2;
				}
			}
			else if (touch.fingerId == fireButton.touchId) {
				if (Tap(fireButton)) fire = 1;
				fireButton.touchId = -1;
				autoFire = false;
			}
			else if (touch.fingerId == swapButton.touchId) {
				// In tap-swap mode a release over the button changes weapon; in swipe mode a
				// release over it without a swipe reloads.
				if (tapWeaponSwap) {
					if (HitTest (swapButton, touch.position)) {
						changeWeapon = 1;
					}
				} else {
					reload |= HitTest(swapButton, touch.position);
				}
				swapButton.touchId = -1;
			}
			else if (tapWeaponSwap && touch.fingerId == reloadButton.touchId) {
				reload |= HitTest (reloadButton, touch.position);
				reloadButton.touchId = -1;
			}
			else if (touch.fingerId == scopeButton.touchId)
			{
				scopeToggle |= HitTest(scopeButton, touch.position);
				scopeButton.touchId = -1;
			}
			else
			{
				// Releasing an item finger uses the item only in single-tap mode and only while
				// the finger is still over the slot.
				for (int i2 = 0; i2 < items.Length; i2++) {
					if (touch.fingerId == items [i2].touchId) {
						if (!doubleTapItems && HitTest (items [i2], touch.position)) {
							itemUsage = items [i2].index;
						}
						items [i2].touchId = -1;
						break;
					}
				}
			}
		}

		if (lastSwap) {
			swapButton.Reset();
		}

		// When no finger reported on the move stick this frame, the stick is released and its
		// deltas are zeroed; the fire button is freed too if the same finger held it.
		if (lastMove && moveStick.touchId != -1)
		{
			if (fireButton.touchId == moveStick.touchId) {
				fireButton.touchId = -1;
			}
			moveStick.Reset();
			moveX = 0;
			moveZ = 0;
		}

		if (lastLook && lookStick.touchId != -1)
		{
			if (fireButton.touchId == lookStick.touchId) {
				fireButton.touchId = -1;
			}
			lookStick.Reset();
			lookX = 0;
			lookY = 0;
		}

		position.x += moveX;
		position.z += moveZ;
		rotation.x += lookX;
		rotation.y += lookY;
	}

	/// <summary>
	/// Values above DEAD_ZONE pass unchanged. Below it the response is a quadratic ramp, and
	/// outputs under 0.01 become 0. For example, 0.03 maps to (0.75)^2 * 0.04 = 0.0225, while 0.01
	/// maps to 0.0025 and then to 0.
	/// </summary>
	private float deadZone(float input) {
		float mag = Mathf.Abs(input);
		float sign = Mathf.Sign(input);
		if (mag > DEAD_ZONE) {
			return mag * sign;
		} else {
			float zoneOutput = Mathf.Pow (mag / DEAD_ZONE, 2) * DEAD_ZONE;
			if (zoneOutput < 0.01f) { return 0; }
			return zoneOutput * sign;
		}
	}

	private const float DEAD_ZONE = 0.04f;

	/// <summary>
	/// Knee of the curve in accumulator units. It is computed on first use from the screen dpi,
	/// with -1 meaning not yet set: 14 at 442 dpi, scaled in proportion to dpi, and 14 when dpi
	/// reads below 10.
	/// </summary>
	private float expMotionKnee = -1.0f;
	private float expMotion(float f) {
		float ratio = 2.5f;

		if (expMotionKnee < 0.0f) {
			float dpi = Screen.dpi;
			if (dpi < 10) {
				expMotionKnee = 14;
			} else {
				expMotionKnee = 14f * Screen.dpi / 442f;
			}
		}
		float factorOut = Mathf.Abs (f);
		float sign = Mathf.Sign(f);
		float knee = expMotionKnee;
		if (factorOut < knee) {
			return sign * factorOut;
		}
		// Beyond the knee the excess is multiplied by ratio. For example, with knee 14, an input
		// of 20 gives 14 + 6 * 2.5 = 29.
		float output = sign * (knee + (factorOut - knee) * ratio);
		return output;
	}

	/// <summary>
	/// Derives moveStick and lookStick from the configured left and right sticks, with left-handed
	/// mode swapping them. In free look, the look radius becomes SwipeRadius, which also sets the
	/// on-screen size of the look knob's offset.
	/// </summary>
	private void UpdateLeftHanded(bool leftHanded)
	{
		if (leftHanded) {
			lookStick.position = leftStick.position;
			lookStick.radius = leftStick.radius;
			moveStick.position = rightStick.position;
			moveStick.radius = rightStick.radius;
		} else {
			lookStick.position = rightStick.position;
			lookStick.radius = rightStick.radius;
			moveStick.position = leftStick.position;
			moveStick.radius = leftStick.radius;
		}

		if (freeLook && !freeMove) {
			fireButton.position = lookStick.position;
		}

		if (freeLook) {
			lookStick.radius = PlayerControl.SwipeRadius;
		}
	}

	/// <summary>
	/// Converts UI units to screen pixels. For example, with UI width 1024 on a 2048-pixel screen,
	/// position (100, 50) and radius 40 become (200, 100) and 80. It then re-derives the sticks,
	/// which also overwrites a move-stick position recentred in free-move mode.
	/// </summary>
	private void SetButton(Button button, Vector2 position, float radius)
	{
		float scale = (float)Screen.width / (float)UIManager.Width;
		button.position = position * scale;
		button.radius = radius * scale;
		UpdateLeftHanded (leftHanded);
	}

	/// <summary>
	/// Returns the first enabled slot whose circle contains the point; index is left untouched when
	/// none matches.
	/// </summary>
	private bool HitTestItem(Vector2 position, ref int index)
	{
		for (int i = 0; i < items.Length; i++) {
			if (items [i].enabled && HitTest(items[i], position)) {
				index = i;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Points exactly on the border count as hits.
	/// </summary>
	private bool HitTest(Button button, Vector2 position)
	{
		return (Vector2.SqrMagnitude(position - button.position) <= (button.radius * button.radius));
	}

	/// <summary>
	/// In left-handed mode the move side is the right half of the screen.
	/// </summary>
	private bool IsMoveSide(float x) {
		if (leftHanded) {
			return x > Screen.width * 0.5f;
		} else {
			return x < Screen.width * 0.5f;
		}
	}

	/// <summary>
	/// Scales vectors longer than 1 to unit length while keeping their direction; shorter vectors
	/// pass unchanged.
	/// </summary>
	private Vector2 ClampMagnitude(Vector2 vector) 
	{
		float sqrMag = vector.sqrMagnitude;
		return sqrMag > 1f ? vector / Mathf.Sqrt(sqrMag) : vector;
	}

	/// <summary>
	/// Strict comparison against TapTime. A touchTime of 0 makes this false once game time passes
	/// 0.33 s, which is how taps are cancelled elsewhere.
	/// </summary>
	private bool Tap(Button button)
	{
		return Time.time - button.touchTime < PlayerControl.TapTime;
	}
}
