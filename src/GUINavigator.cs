/*
 * Polls Unity keyboard, joystick and touch input and turns it into menu navigation queries.
 * UpdateActionState shifts the current ActionState into previous and samples new values; the
 * Is*Down and Get* methods compare the two snapshots to report fresh presses or timed
 * auto-repeats. Directions and tabs store repeat timestamps rather than booleans, so a held key
 * gives a step on press, another about 0.43 s later, then one about every 0.1 s. UsingHint latches
 * once keyboard or joystick use is seen, until ResetHighlightDetection clears it.
 */
using UnityEngine;

public class GUINavigator
{
	public const float NavDelay = 0.3f;
	/// <summary>
	/// Confirm and Cancel are held flags; the float fields are repeat timestamps from SetRepeat,
	/// float.MaxValue while the input is released.
	/// </summary>
	private struct ActionState
	{
		public float Left;
		public float Right;
		public float Up;
		public float Down;
		public bool Confirm;
		public bool Cancel;
		public float TabLeft;
		public float TabRight;
	}
	private const float InitialRepeatDelay = 0.33f;
	private const float RepeatDelay = 0.1f;

	private static ActionState current;
	private static ActionState previous;
	
	// All actions will use the same timestamp
	// for easier comparision.
	private static float timeStamp;

	
	private static GUINavigator instance;
	/// <summary>
	/// Lazily creates one shared object; every field is static, so the instance holds no state of
	/// its own.
	/// </summary>
	public static GUINavigator Instance
	{
		get
		{
			if(instance == null)
			{
				instance = new GUINavigator();
			}
			return instance;
		}
	}
	
	/// <summary>
	/// left and right start as this frame's key presses and back/enter as the
	/// IsCancelDown/IsConfirmDown edges (or Space for enter). A held arrow then forces its flag
	/// true, so up and down are only ever set, never cleared, and left/right stay true while held.
	/// A Shift key on its press frame sets back (left Shift) or enter (right Shift).
	/// </summary>
	public static void GetInput(ref bool back, 
		ref bool left, 
		ref bool right, 
		ref bool up, 
		ref bool down, 
		ref bool enter)
	{
		bool movement = true;
		{
			//Arrow keys.
			left = Input.GetKeyDown(KeyCode.LeftArrow);
			right = Input.GetKeyDown(KeyCode.RightArrow);

			back = IsCancelDown();
			
			enter = Input.GetKeyDown(KeyCode.Space) || IsConfirmDown();

			if (Input.GetKey(KeyCode.UpArrow))
			{
				up = (true || movement) || up;
			}
			if (Input.GetKey(KeyCode.DownArrow))
			{
				down = (true || movement) || down;
			}
			if (Input.GetKey(KeyCode.LeftArrow))
			{
				left = (true || movement) || left;
			}
			if (Input.GetKey(KeyCode.RightArrow))
			{
				right = (true || movement) || right;
			}
		}
		
		if (Input.GetKeyDown(KeyCode.LeftShift))
		{
			back = back || movement;
		}
		if (Input.GetKeyDown(KeyCode.RightShift))
		{
			enter = enter || movement;
		}
	}
	
	public static void ResetHighlightDetection()
	{
		UsingHint = false;
	}

	/// <summary>
	/// Once UsingHint has latched this returns true without checking any input.
	/// </summary>
	public static bool IsKeyboardActive()
	{
		if (UsingHint)
		{
			return true;
		}
		
		if (Input.GetAxis("Horizontal") != 0)
		{
			return true;
		}
		if (Input.GetAxis("Vertical") != 0)
		{
			return true;
		}
		if (Input.GetKey(KeyCode.Return))
		{
			return true;
		}
		if (Input.GetKey(KeyCode.Backspace))
		{
			return true;
		}
		return false;
	}
	
	public static bool IsPS3Active()
	{
		if (UsingHint)
		{
			return true;
		}
		if (Input.GetKey(KeyCode.JoystickButton0))
		{
			return true;
		}
		if (Input.GetKey(KeyCode.JoystickButton1))
		{
			return true;
		}
		if (Input.GetKey(KeyCode.JoystickButton2))
		{
			return true;
		}
		if (Input.GetKey(KeyCode.JoystickButton3))
		{
			return true;
		}
		if (Input.GetKey(KeyCode.JoystickButton4))
		{
			return true;
		}
		if (Input.GetKey(KeyCode.JoystickButton5))
		{
			return true;
		}
		if (Input.GetKey(KeyCode.JoystickButton6))
		{
			return true;
		}
		if (Input.GetKey(KeyCode.JoystickButton7))
		{
			return true;
		}
		if (Input.GetKey(KeyCode.JoystickButton8))
		{
			return true;
		}
		if (Input.GetKey(KeyCode.JoystickButton9))
		{
			return true;
		}
		if (Input.GetKey(KeyCode.JoystickButton10))
		{
			return true;
		}
		if (Input.GetKey(KeyCode.JoystickButton11))
		{
			return true;
		}
		if (Input.GetKey(KeyCode.JoystickButton12))
		{
			return true;
		}
		//joystick
		if (Input.GetAxis("3rd Axis") != 0)
		{
			return true;
		}
		if (Input.GetAxis("4th Axis") != 0)
		{
			return true;
		}
		if (Input.GetAxis("5th Axis") != 0)
		{
			return true;
		}
		if (Input.GetAxis("6th Axis") != 0)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// False while released (MaxValue); true on the first held frame, when previous was MaxValue;
	/// afterwards true only on frames where SetRepeat moved the timestamp.
	/// </summary>
	private static bool GetRepeat(float current, float previous)
	{
		if(current == float.MaxValue)
			return false;
		return previous == float.MaxValue || (current - previous != 0.0f);
	}
	
	/// <summary>
	/// Example: pressed at t=1.00 returns 1.33; at 1.20 the gap 1.20-1.33 is not above 0.1, so 1.33
	/// is kept and no step fires; at 1.44 the gap 0.11 exceeds 0.1, 1.44 is returned and GetRepeat
	/// reports a step; each later step needs another gap above 0.1 s.
	/// </summary>
	private static float SetRepeat(bool down, float previous)
	{
		if (down)
		{
			if (previous == float.MaxValue)
			{
				return timeStamp + InitialRepeatDelay;
			}
			else if (timeStamp - previous > RepeatDelay)
			{
				return timeStamp;
			}
			else
			{
				return previous;
			}
		}
		else
		{
			return float.MaxValue;
		}
	}
	
	/// <summary>
	/// Call once per frame before any query; a second call in the same frame makes previous equal
	/// current, so the edge checks in IsConfirmDown and IsCancelDown return false.
	/// </summary>
	public static void UpdateActionState()
	{
		
		previous = current;

		// Use same timestamp for all actions.
		// This is easier to compare.
		timeStamp = Time.realtimeSinceStartup;

		current.Confirm = Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.JoystickButton14);
			
		current.Cancel = Input.GetKey(KeyCode.Backspace) ||
			Input.GetKey(KeyCode.Escape) ||
			Input.GetKey(KeyCode.JoystickButton13);	

		current.TabLeft = SetRepeat(Input.GetKey(KeyCode.PageDown) || Input.GetKey(KeyCode.JoystickButton10), previous.TabLeft);
		current.TabRight = SetRepeat(Input.GetKey(KeyCode.PageUp) || Input.GetKey(KeyCode.JoystickButton11), previous.TabRight);

		
		// Input is snapped to -1, 0 or 1; anything under 0.99 in magnitude counts as neutral, so a
		// partly tilted stick gives no step.
		float verticalValue = GetVerticalRaw();
		if(Mathf.Abs(verticalValue) > 0.99f)
		{
			verticalValue = verticalValue > 0 ? 1.0f : -1;
		}
		else
		{
			verticalValue = 0.0f;
		}
		current.Up = SetRepeat(verticalValue > 0.0f, previous.Up);
		current.Down = SetRepeat(verticalValue < 0.0f, previous.Down);
		
		// Keys override the stick; with both left and right held, left wins because it is checked
		// last.
		float horizontalValue = Input.GetAxisRaw("X Axis");
		if (Input.GetKey(KeyCode.RightArrow) || Input.GetKey(KeyCode.JoystickButton5))
		{
			horizontalValue = 1;
		}
		if (Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.JoystickButton7))
		{
			horizontalValue = -1;
		}
		if(Mathf.Abs(horizontalValue) > 0.99f)
		{
			horizontalValue = horizontalValue > 0 ? 1 : -1;
		}
		else
		{
			horizontalValue = 0.0f;
		}
		current.Left = SetRepeat(horizontalValue < 0.0f, previous.Left);
		current.Right = SetRepeat(horizontalValue > 0.0f, previous.Right);
		
		if(!UsingHint)
			UsingHint = IsKeyboardActive() || IsPS3Active();
	}
	
	public static bool IsConfirmDown()
	{
		return current.Confirm && !previous.Confirm;
	}

	public static bool IsCancelDown()
	{
		return current.Cancel && !previous.Cancel;
	}

	public static bool IsPrevTabDown()
	{
		return GetRepeat(current.TabLeft, previous.TabLeft);
	}
	
	public static bool IsNextTabDown()
	{
		return GetRepeat(current.TabRight, previous.TabRight);
	}

	public static int GetVertical()
	{
		return (GetRepeat(current.Up, previous.Up) ? 1 : 0) -
			   (GetRepeat(current.Down, previous.Down) ? 1 : 0);
	}
	
	/// <summary>
	/// Arrow keys or joystick buttons 4/6 override the Y axis; down wins when both are held.
	/// </summary>
	public static float GetVerticalRaw()
	{
		float value = Input.GetAxisRaw("Y Axis");
		
		if (Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.JoystickButton4))
		{
			value = 1;
		}
		if (Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.JoystickButton6))
		{
			value = -1;
		}
		
		return value;
	}

	public static int GetHorizontal()
	{
		return (GetRepeat(current.Right, previous.Right) ? 1 : 0) -
			   (GetRepeat(current.Left, previous.Left) ? 1 : 0);
	}

	private static float touchClickTimer = 0.8f;
	private static float lastTouchdown = float.MaxValue;
	private static Vector3 downPos = Vector3.zero;
	
	/// <summary>
	/// lastTouchdown and downPos are shared by all fingers, so the latest Began touch wins. An
	/// Ended touch counts as a click when it comes within 0.8 s of that and within Screen.width *
	/// RepeatDelay, a tenth of the screen width, of the start point.
	/// </summary>
	public static bool GotClick()
	{
		if (GotTouches())
		{
			foreach(Touch touch in Input.touches)
			{
				if(touch.phase == TouchPhase.Began)
				{
					lastTouchdown = Time.time;
					downPos = touch.position;
				}
				else if(touch.phase == TouchPhase.Ended)
				{
					if(Time.time - lastTouchdown > touchClickTimer)
						continue;

					if((downPos - new Vector3(touch.position.x, touch.position.y, 0)).magnitude > Screen.width * RepeatDelay)
						continue;
					return true;
				}
			}
			return false;
		}
		
		return false;
	}
	
	public static bool GotTouches()
	{
		return Input.touchCount > 0;
	}
	
	/// <summary>
	/// Screen-pixel position of the last touch ending this frame, else the mouse while button 0 is
	/// held or on its release frame, else Vector2.zero.
	/// </summary>
	public static Vector2 GetClickPos()
	{
		Vector2 position = Vector2.zero;
		if(GotTouches())
		{
			foreach(Touch touch in Input.touches)
			{
				if(touch.phase == TouchPhase.Ended)
				{
					position.x = touch.position.x;
					position.y = touch.position.y;
				}
			}
		}
		else if(Input.GetMouseButton(0) || Input.GetMouseButtonUp(0))
		{
			position.x = Input.mousePosition.x;
			position.y = Input.mousePosition.y;
		}
		
		return position;
	}
	
	/// <summary>
	/// Both axes use the width ratio; e.g. 960 UI units on a 1920-pixel screen halves the
	/// coordinates.
	/// </summary>
	public static Vector2 ToUIManagerPosition(Vector2 position)
	{
		return position * (UIManager.Width / (float)Screen.width);
	}
	
	struct TouchHandler
	{
		private int touchID;
		private Vector2 startPos;
	}
	public static float CurNavDelay = 0.0f;
	public static bool UsingHint = false;
}
