using UnityEngine;

/// <summary>
/// Achievement titles and descriptions, read by AchievementsLocalizedID as the index into the
/// loaded table.
/// </summary>
public class AchievementsLocalized : Localizer
{
	static readonly string path = "AchievementsLocalized";

	public AchievementsLocalized() : base() { }

	public string Get(AchievementsLocalizedID id)
	{
		return Get((int)id);
	}

	private void Awake()
	{
		Load(path);
		Instance = this;
	}

	public static AchievementsLocalized Instance { get; private set; }
}
