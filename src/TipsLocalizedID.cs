/// <summary>
/// Loading screen tips, read by TipsLocalized as the index into its table, so the order must match
/// the order of entries in the loaded resource.
/// </summary>
public enum TipsLocalizedID
{
	Tip01,
	Tip02,
	Tip03,
	Tip04,
	Tip05,
	Tip06,
	Tip07,
	Tip08,
	Tip09,
	Tip10,
}
