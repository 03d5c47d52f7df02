/// <summary>
/// GUI element states: active, disabled, or animating in or out.
/// </summary>
public enum GUIState
{
	Active,
	Disabled,
	AnimateIn,
	AnimateOut,
}
