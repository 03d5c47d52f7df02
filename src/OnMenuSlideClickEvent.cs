/// <summary>
/// Actions a menu slide click can trigger; Nothing, at 0, does none.
/// </summary>
public enum OnMenuSlideClickEvent
{
	Nothing,
	GoToScreen,
	LoadLevel,
	MultiplayerLevel,
	Signal,
	GoBack,
	DailyAwards,
	HostMultiplayer,
}
