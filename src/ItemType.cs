/// <summary>
/// Int-backed consumable item kinds, Heal = 0 through Buff = 4.
/// </summary>
public  enum ItemType : int {
    Heal,
    Grenade,
    Revive,
    SlowTime,
    Buff,
};
