using UnityEngine;

namespace Dead
{
	/// <summary>
	/// A page of the settings screen. SettingsScreen shows, draws and drives the current page
	/// through this: option is the focused button, direction the horizontal step (-1, 0 or 1).
	/// </summary>
	public interface IOptionsMenu
	{
		void SendInput(int option, int direction = 0);
		void SetDefaults();
		void Draw();
		void Show();
		void FocusOnButton(int index);
		Rect[] GetButtonPositions();
	}
}
