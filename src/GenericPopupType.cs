/// <summary>
/// Popup layouts, passed as the button count to GenericPopupContent: a multiple choice popup has
/// three buttons.
/// </summary>
public enum GenericPopupType
{
	MULTIPLE_CHOICE = 3,
}
