/// <summary>
/// Converts a GameStatistics.With value into a localized challenge phrase by using the enum's
/// integer value as an index into a fixed table of localization IDs. The table order must match the
/// With enum order, and a value beyond the 17 entries throws IndexOutOfRangeException.
/// </summary>
public static class PropertyTranslation
{
    private static readonly ChallengeLocalizedID[] s_with = new ChallengeLocalizedID[]
	{
		ChallengeLocalizedID.With_Any,
		ChallengeLocalizedID.With_Pistols,
		ChallengeLocalizedID.With_Rifles,
		ChallengeLocalizedID.With_Nailgun,
		ChallengeLocalizedID.With_Bandage,
		ChallengeLocalizedID.With_Medkits,
		ChallengeLocalizedID.With_Melee,
		ChallengeLocalizedID.With_Smg,
		ChallengeLocalizedID.With_Shotgun,
		ChallengeLocalizedID.With_Assault,
		ChallengeLocalizedID.With_Revolver,
		ChallengeLocalizedID.With_Launcher,
		ChallengeLocalizedID.With_Grenade,
		ChallengeLocalizedID.With_Revive,
		ChallengeLocalizedID.With_SlowTime,
		ChallengeLocalizedID.With_Buff,
		ChallengeLocalizedID.With_Autoturret
	};

	public static string get( GameStatistics.With with )
	{
		return ChallengeLocalized.Instance.Get(s_with[(int)with]);
	}
}
