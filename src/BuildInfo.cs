/// <summary>
/// Version of this build, sent to the server when the multiplayer settings are requested.
/// </summary>
public static class BuildInfo
{
	public const string Version = "1.0";
}
