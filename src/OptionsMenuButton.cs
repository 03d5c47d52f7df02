/// <summary>
/// Options menu buttons: Save, Switch, Default and Exit.
/// </summary>
public enum OptionsMenuButton
{
	Save,
	Switch,
	Default,
	Exit
}
