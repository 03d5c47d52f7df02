/// <summary>
/// Responses of popup buttons, stored as ints in GenericPopupContent.buttonsResponses. No and Yes
/// keep the 0 and 1 the other popups use; a cancelled popup answers -1.
/// </summary>
public enum DialogResponse
{
	No,
	Yes,
	Back,
	Go,
	Positive,
}
