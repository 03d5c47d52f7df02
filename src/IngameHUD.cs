/// <summary>
/// Ids of the in-game HUD buttons that report a button index.
/// </summary>
public static class IngameHUD
{
	public enum ButtonID
	{
		TimedEventButton,
	}
}
