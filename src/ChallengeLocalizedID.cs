/// <summary>
/// Keys for challenge text pieces: Unknown is 0 and every later member numbers on in order, so
/// inserting or reordering members shifts all later values. They cover single words, combined
/// phrases, With_ weapon or item kinds, statistics, and line-broken variants of three phrases.
/// </summary>
public enum ChallengeLocalizedID
{
    Unknown = 0,
    NotYetUnlocked,
    Kill,
    Zombies,
    With,
    Perform,
    Headshots,
    Receive,
    Damage,
    Use,
    Medkits,
    Bandages,
    Move,
    Kilometer,
    Kilometers,
    Multihit,
    Kill_With,
    Headshot_With,
    Take_Damage,
    Use_Amount,
    Move_Km,
    Multihit_With,
    With_Any,
    With_Pistols,
    With_Rifles,
    With_Nailgun,
    With_Bandage,
    With_Medkits,
    With_Melee,
    With_Smg,
    With_Shotgun,
    With_Assault,
    With_Revolver,
    With_Launcher,
    With_Grenade,
    With_Revive,
    With_SlowTime,
    With_Buff,
    With_Autoturret,
    Statistics_GainLevel,
    Statistics_BeatDown,
    Kill_With_Linebreaks,
    Headshot_With_Linebreaks,
    Multihit_With_Linebreaks,
}
