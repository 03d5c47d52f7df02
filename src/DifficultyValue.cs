/// <summary>
/// Difficulty levels from Easy = 0 to Insane = 3, with None = 4 after them.
/// </summary>
public enum DifficultyValue : int
{
	Easy = 0,
	Casual,
	Hardcore,
    Insane,
	None,
}
