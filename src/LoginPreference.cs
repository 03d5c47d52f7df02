/// <summary>
/// Login choice: Unspecified, the default at 0, or Always, Later or Never.
/// </summary>
public enum LoginPreference {
    Unspecified,
    Always,
    Later,
    Never,
}
