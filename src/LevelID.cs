/// <summary>
/// Level identifiers; None is 0, the five levels are 1 to 5, and Count is 6.
/// </summary>
public enum LevelID
{
    None = 0,
    Cabin,
    Club,
    Sewers,
    Shanty,
    Subway,
    Count,
}
