/// <summary>
/// Keys for control-mapping labels, numbered from StrafeLeft = 0 through Button_Skip.
/// </summary>
public enum ControlMapLocalizedID
{	
	StrafeLeft = 0,
	MoveForward,
	LookLeft,
	LookUp,
	Fire,
	Scope,
	Reload,
	ToggleWeapon,
	ToggleItem,
	NextWeapon,
	PreviousWeapon,
	NextItem,
	PreviousItem,
	Select,
    Start,
	Button_Skip,
}
