/// <summary>
/// Count of lens glares in the scene; Loader sets it back to zero when a level loads.
/// </summary>
public static class Glare
{
	public static int GlareCount;
}
