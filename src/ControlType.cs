/// <summary>
/// Layout of on-screen movement and look controls.
/// </summary>
public enum ControlType
{
	JoystickPad,		//! the old thyme left joystick, right pad. aka 'virtual joystick'
	Joystick,			//! purely Joystick
	TouchPad,			//! Purely touch
}
