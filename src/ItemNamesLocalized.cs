/*
 * Serves item-related display strings from a table loaded under the resource name held in path,
 * with lookups keyed by the ItemNamesLocalizedID enum. When Unity calls Awake, the component loads
 * its table and then publishes itself as the static Instance, so other code reaches the strings
 * through ItemNamesLocalized.Instance instead of holding its own reference. Every lookup goes
 * through the inherited Get(int), reached by casting the enum to its integer value. The Upper
 * variants pass that result through the inherited ToUpper, and Format passes it to the inherited
 * Format(string, object[]). The long run of properties pairs each enum member with a plain
 * accessor and an upper-case accessor, and none of them caches its result.
 */
using UnityEngine;

/// <summary>
/// Load, Get(int), Format(string, object[]) and ToUpper come from Localizer or its bases. This
/// class only adds an enum-keyed layer over them, so any change to how strings are stored, looked
/// up or cased belongs in the base, not here.
/// </summary>
public class ItemNamesLocalized : Localizer {

    /// <summary>
    /// Does no setup of its own. Loading and publishing happen in Awake, so a Get call made before
    /// Awake runs reaches the base lookup before Load has been called on this object.
    /// </summary>
    public ItemNamesLocalized()
    {
    }

    /// <summary>
    /// Resource name passed to Load in Awake. Because it is static and readonly, every instance
    /// loads from the same name, and the name cannot be reassigned after type initialization.
    /// </summary>
    static readonly string path = "ItemNamesLocalized";
    
    /// <summary>
    /// Looks up the raw string for id and hands it, with args, to the inherited Format(string,
    /// object[]). The call does not recurse into this method: Get returns a string, which cannot
    /// convert to ItemNamesLocalizedID, so overload resolution picks the base string overload.
    /// Because of params, calling with no extra arguments passes an empty array straight through.
    /// </summary>
    public string Format(ItemNamesLocalizedID id, params object[] args)
    {
        return Format(Get((int)id), args);
    }
    
    /// <summary>
    /// Formats first and upper-cases afterwards, so ToUpper runs on the finished text. Any argument
    /// that Format inserted is therefore cased together with the entry's own words. Reversing the
    /// two steps would leave the inserted arguments in their original case.
    /// </summary>
    public string FormatUpper(ItemNamesLocalizedID id, params object[] args)
    {
        return ToUpper(Format(id, args));
    }

    /// <summary>
    /// Casts id to its underlying integer and looks that number up, so an enum member whose value
    /// is 5 reads entry 5. The cast also steers the call to the base Get(int) instead of back into
    /// this method. This method does not check the value, so any integer held in the enum type,
    /// whether named or not, is passed on as is.
    /// </summary>
    public string Get(ItemNamesLocalizedID id)
    {
        return Get((int)id);
    }

    /// <summary>
    /// Performs the same lookup as Get(ItemNamesLocalizedID) and then applies the inherited ToUpper
    /// to the result. Nothing is cached, so each call repeats both steps.
    /// </summary>
    public string GetUpper(ItemNamesLocalizedID id)
    {
        return ToUpper(Get(id));
    }
	
	/// <summary>
	/// Unity calls Awake once per component instance when it is loaded. Load runs before Instance
	/// is assigned, so on this thread no caller can obtain the object through Instance until Load
	/// has returned. If a second component of this type awakes, it loads its own table and replaces
	/// the earlier Instance.
	/// </summary>
	void Awake()
	{
		Load(path);
    	// Set after Load, so Instance stays null until a component has loaded. Unity does not
    	// guarantee Awake order between objects, so code that reads Instance from another
    	// component's Awake may still get null and has to allow for it.
    	Instance = this;
	}

    /// <summary>
    /// Static, so one value is shared by the whole type. The private setter means only this class,
    /// in Awake, can assign it. It holds whichever component awoke most recently and is null before
    /// any component has awoken.
    /// </summary>
    public static ItemNamesLocalized Instance { get; private set; }

    /// <summary>
    /// Each line pair below follows one pattern: a plain property reads its string through Get, and
    /// an _Upper twin reads it through GetUpper, both keyed by the same enum member. The properties
    /// call Get each time they are read rather than storing a value, so a caller writing
    /// Instance._Found twice performs two lookups.
    /// </summary>
    public string _None { get { return Get(ItemNamesLocalizedID.None); } }
    /// <summary>
    /// Upper-case twin of the property above. Every later pair follows the same pattern, with the
    /// plain name first and the _Upper name second.
    /// </summary>
    public string _None_Upper { get { return GetUpper(ItemNamesLocalizedID.None); } }
    public string _Class { get { return Get(ItemNamesLocalizedID.Class); } }
    public string _Class_Upper { get { return GetUpper(ItemNamesLocalizedID.Class); } }
    public string _Found { get { return Get(ItemNamesLocalizedID.Found); } }
    public string _Found_Upper { get { return GetUpper(ItemNamesLocalizedID.Found); } }
    public string _Rank { get { return Get(ItemNamesLocalizedID.Rank); } }
    public string _Rank_Upper { get { return GetUpper(ItemNamesLocalizedID.Rank); } }
    /// <summary>
    /// Slot is a separate enum member from ItemSlot, StatsSlot and WeaponSlot further down, so each
    /// of the four reads its own key even though the names overlap.
    /// </summary>
    public string _Slot { get { return Get(ItemNamesLocalizedID.Slot); } }
    public string _Slot_Upper { get { return GetUpper(ItemNamesLocalizedID.Slot); } }
    /// <summary>
    /// Like every property here, this one returns the entry's raw text without substituting any
    /// arguments. For an entry that expects arguments, call Format or FormatUpper with
    /// ItemNamesLocalizedID.Bracket instead.
    /// </summary>
    public string _Bracket { get { return Get(ItemNamesLocalizedID.Bracket); } }
    public string _Bracket_Upper { get { return GetUpper(ItemNamesLocalizedID.Bracket); } }
    /// <summary>
    /// Item entries start here. Each property names its enum member directly, so adding a pair
    /// requires a matching member in ItemNamesLocalizedID. The order of the pairs in this class has
    /// no effect on lookup.
    /// </summary>
    public string _Ag90SniperRifle { get { return Get(ItemNamesLocalizedID.Ag90SniperRifle); } }
    public string _Ag90SniperRifle_Upper { get { return GetUpper(ItemNamesLocalizedID.Ag90SniperRifle); } }
    public string _AgentPistol { get { return Get(ItemNamesLocalizedID.AgentPistol); } }
    public string _AgentPistol_Upper { get { return GetUpper(ItemNamesLocalizedID.AgentPistol); } }
    public string _Ak47 { get { return Get(ItemNamesLocalizedID.Ak47); } }
    public string _Ak47_Upper { get { return GetUpper(ItemNamesLocalizedID.Ak47); } }
    public string _AmmoDropBoost { get { return Get(ItemNamesLocalizedID.AmmoDropBoost); } }
    public string _AmmoDropBoost_Upper { get { return GetUpper(ItemNamesLocalizedID.AmmoDropBoost); } }
    public string _AssaultRifleAmmo { get { return Get(ItemNamesLocalizedID.AssaultRifleAmmo); } }
    public string _AssaultRifleAmmo_Upper { get { return GetUpper(ItemNamesLocalizedID.AssaultRifleAmmo); } }
    /// <summary>
    /// AssaultrifleDamage here and AssaultRifleDamage two pairs below differ only in letter case.
    /// C# is case-sensitive, so they are two enum members and two properties, and each is bound to
    /// its own member. Whether they read different entries depends on the numeric values of those
    /// members.
    /// </summary>
    public string _AssaultrifleCritChance { get { return Get(ItemNamesLocalizedID.AssaultrifleCritChance); } }
    public string _AssaultrifleCritChance_Upper { get { return GetUpper(ItemNamesLocalizedID.AssaultrifleCritChance); } }
    public string _AssaultrifleDamage { get { return Get(ItemNamesLocalizedID.AssaultrifleDamage); } }
    public string _AssaultrifleDamage_Upper { get { return GetUpper(ItemNamesLocalizedID.AssaultrifleDamage); } }
    /// <summary>
    /// This is the capitalised counterpart of the member two pairs above; pick the one whose key
    /// holds the wanted text.
    /// </summary>
    public string _AssaultRifleDamage { get { return Get(ItemNamesLocalizedID.AssaultRifleDamage); } }
    public string _AssaultRifleDamage_Upper { get { return GetUpper(ItemNamesLocalizedID.AssaultRifleDamage); } }
    public string _AssaultRifleDamageBoost { get { return Get(ItemNamesLocalizedID.AssaultRifleDamageBoost); } }
    public string _AssaultRifleDamageBoost_Upper { get { return GetUpper(ItemNamesLocalizedID.AssaultRifleDamageBoost); } }
    /// <summary>
    /// AssultrifleAmmo is a different member from AssaultRifleAmmo above. The two names differ in
    /// more than case, so searching for one will not find the other.
    /// </summary>
    public string _AssultrifleAmmo { get { return Get(ItemNamesLocalizedID.AssultrifleAmmo); } }
    public string _AssultrifleAmmo_Upper { get { return GetUpper(ItemNamesLocalizedID.AssultrifleAmmo); } }
    public string _Bait { get { return Get(ItemNamesLocalizedID.Bait); } }
    public string _Bait_Upper { get { return GetUpper(ItemNamesLocalizedID.Bait); } }
    public string _Bandage { get { return Get(ItemNamesLocalizedID.Bandage); } }
    public string _Bandage_Upper { get { return GetUpper(ItemNamesLocalizedID.Bandage); } }
    /// <summary>
    /// Capacity entries are separate members from the item they accompany, so an item's name and
    /// its capacity text are looked up independently and can be changed independently.
    /// </summary>
    public string _BandageCapacity { get { return Get(ItemNamesLocalizedID.BandageCapacity); } }
    public string _BandageCapacity_Upper { get { return GetUpper(ItemNamesLocalizedID.BandageCapacity); } }
    public string _Baton { get { return Get(ItemNamesLocalizedID.Baton); } }
    public string _Baton_Upper { get { return GetUpper(ItemNamesLocalizedID.Baton); } }
    /// <summary>
    /// Bodyarmor and the BodyArmor pair just below differ only in letter case and are separate
    /// members, following the same rule as the two assault rifle damage entries.
    /// </summary>
    public string _Bodyarmor { get { return Get(ItemNamesLocalizedID.Bodyarmor); } }
    public string _Bodyarmor_Upper { get { return GetUpper(ItemNamesLocalizedID.Bodyarmor); } }
    public string _BodyArmor { get { return Get(ItemNamesLocalizedID.BodyArmor); } }
    public string _BodyArmor_Upper { get { return GetUpper(ItemNamesLocalizedID.BodyArmor); } }
    public string _Book { get { return Get(ItemNamesLocalizedID.Book); } }
    public string _Book_Upper { get { return GetUpper(ItemNamesLocalizedID.Book); } }
    /// <summary>
    /// Like every property in this block, this one does not check that its entry exists. What an
    /// absent entry yields is decided by the inherited Get, not here.
    /// </summary>
    public string _Cabin { get { return Get(ItemNamesLocalizedID.Cabin); } }
    public string _Cabin_Upper { get { return GetUpper(ItemNamesLocalizedID.Cabin); } }
    public string _CawsShotgun { get { return Get(ItemNamesLocalizedID.CawsShotgun); } }
    public string _CawsShotgun_Upper { get { return GetUpper(ItemNamesLocalizedID.CawsShotgun); } }
    public string _CbjMsPdw { get { return Get(ItemNamesLocalizedID.CbjMsPdw); } }
    public string _CbjMsPdw_Upper { get { return GetUpper(ItemNamesLocalizedID.CbjMsPdw); } }
    public string _Cleaver { get { return Get(ItemNamesLocalizedID.Cleaver); } }
    public string _Cleaver_Upper { get { return GetUpper(ItemNamesLocalizedID.Cleaver); } }
    /// <summary>
    /// DamageBoost is a general entry, separate from the weapon-specific boost members further down
    /// such as PistolDamageBoost and ShotgunDamageBoost.
    /// </summary>
    public string _DamageBoost { get { return Get(ItemNamesLocalizedID.DamageBoost); } }
    public string _DamageBoost_Upper { get { return GetUpper(ItemNamesLocalizedID.DamageBoost); } }
    public string _DamageBoostCapacity { get { return Get(ItemNamesLocalizedID.DamageBoostCapacity); } }
    public string _DamageBoostCapacity_Upper { get { return GetUpper(ItemNamesLocalizedID.DamageBoostCapacity); } }
    public string _DoctorsBag { get { return Get(ItemNamesLocalizedID.DoctorsBag); } }
    public string _DoctorsBag_Upper { get { return GetUpper(ItemNamesLocalizedID.DoctorsBag); } }
    public string _DoctorsBagCapacity { get { return Get(ItemNamesLocalizedID.DoctorsBagCapacity); } }
    public string _DoctorsBagCapacity_Upper { get { return GetUpper(ItemNamesLocalizedID.DoctorsBagCapacity); } }
    public string _EmilyCampbell { get { return Get(ItemNamesLocalizedID.EmilyCampbell); } }
    public string _EmilyCampbell_Upper { get { return GetUpper(ItemNamesLocalizedID.EmilyCampbell); } }
    public string _ExperienceBoost { get { return Get(ItemNamesLocalizedID.ExperienceBoost); } }
    public string _ExperienceBoost_Upper { get { return GetUpper(ItemNamesLocalizedID.ExperienceBoost); } }
    public string _FnScar { get { return Get(ItemNamesLocalizedID.FnScar); } }
    public string _FnScar_Upper { get { return GetUpper(ItemNamesLocalizedID.FnScar); } }
    /// <summary>
    /// The matching FreeGold pair sits at the very end of the class instead of beside this one.
    /// Position makes no difference, because each property names its member directly.
    /// </summary>
    public string _FreeCash { get { return Get(ItemNamesLocalizedID.FreeCash); } }
    public string _FreeCash_Upper { get { return GetUpper(ItemNamesLocalizedID.FreeCash); } }
    public string _Funderpack { get { return Get(ItemNamesLocalizedID.Funderpack); } }
    public string _Funderpack_Upper { get { return GetUpper(ItemNamesLocalizedID.Funderpack); } }
    public string _G17Pistol { get { return Get(ItemNamesLocalizedID.G17Pistol); } }
    public string _G17Pistol_Upper { get { return GetUpper(ItemNamesLocalizedID.G17Pistol); } }
    public string _G36AssaultRifle { get { return Get(ItemNamesLocalizedID.G36AssaultRifle); } }
    public string _G36AssaultRifle_Upper { get { return GetUpper(ItemNamesLocalizedID.G36AssaultRifle); } }
    public string _Grenade { get { return Get(ItemNamesLocalizedID.Grenade); } }
    public string _Grenade_Upper { get { return GetUpper(ItemNamesLocalizedID.Grenade); } }
    /// <summary>
    /// GrenadeCapacity and GrenadeDamageBoost are two distinct members, so the capacity text and
    /// the boost text for the same item come from different keys.
    /// </summary>
    public string _GrenadeCapacity { get { return Get(ItemNamesLocalizedID.GrenadeCapacity); } }
    public string _GrenadeCapacity_Upper { get { return GetUpper(ItemNamesLocalizedID.GrenadeCapacity); } }
    public string _GrenadeDamageBoost { get { return Get(ItemNamesLocalizedID.GrenadeDamageBoost); } }
    public string _GrenadeDamageBoost_Upper { get { return GetUpper(ItemNamesLocalizedID.GrenadeDamageBoost); } }
    public string _HuntingRifle { get { return Get(ItemNamesLocalizedID.HuntingRifle); } }
    public string _HuntingRifle_Upper { get { return GetUpper(ItemNamesLocalizedID.HuntingRifle); } }
    public string _ImiTavorTar21 { get { return Get(ItemNamesLocalizedID.ImiTavorTar21); } }
    public string _ImiTavorTar21_Upper { get { return GetUpper(ItemNamesLocalizedID.ImiTavorTar21); } }
    /// <summary>
    /// ItemSlot, StatsSlot and WeaponSlot each have their own member, separate from the bare Slot
    /// entry near the top.
    /// </summary>
    public string _ItemSlot { get { return Get(ItemNamesLocalizedID.ItemSlot); } }
    public string _ItemSlot_Upper { get { return GetUpper(ItemNamesLocalizedID.ItemSlot); } }
    public string _JamesJohnson { get { return Get(ItemNamesLocalizedID.JamesJohnson); } }
    public string _JamesJohnson_Upper { get { return GetUpper(ItemNamesLocalizedID.JamesJohnson); } }
    public string _JoeAgnoli { get { return Get(ItemNamesLocalizedID.JoeAgnoli); } }
    public string _JoeAgnoli_Upper { get { return GetUpper(ItemNamesLocalizedID.JoeAgnoli); } }
    public string _KtekShotgun { get { return Get(ItemNamesLocalizedID.KtekShotgun); } }
    public string _KtekShotgun_Upper { get { return GetUpper(ItemNamesLocalizedID.KtekShotgun); } }
    public string _Landmine { get { return Get(ItemNamesLocalizedID.Landmine); } }
    public string _Landmine_Upper { get { return GetUpper(ItemNamesLocalizedID.Landmine); } }
    /// <summary>
    /// Levelreset and the Levelup pair below keep the lower-case l in their names; the property
    /// names copy the enum member names exactly.
    /// </summary>
    public string _Levelreset { get { return Get(ItemNamesLocalizedID.Levelreset); } }
    public string _Levelreset_Upper { get { return GetUpper(ItemNamesLocalizedID.Levelreset); } }
    public string _Levelup { get { return Get(ItemNamesLocalizedID.Levelup); } }
    public string _Levelup_Upper { get { return GetUpper(ItemNamesLocalizedID.Levelup); } }
    public string _M4Carbine { get { return Get(ItemNamesLocalizedID.M4Carbine); } }
    public string _M4Carbine_Upper { get { return GetUpper(ItemNamesLocalizedID.M4Carbine); } }
    public string _M500aPumpShotgun { get { return Get(ItemNamesLocalizedID.M500aPumpShotgun); } }
    public string _M500aPumpShotgun_Upper { get { return GetUpper(ItemNamesLocalizedID.M500aPumpShotgun); } }
    public string _M96Pistol { get { return Get(ItemNamesLocalizedID.M96Pistol); } }
    public string _M96Pistol_Upper { get { return GetUpper(ItemNamesLocalizedID.M96Pistol); } }
    public string _Machete { get { return Get(ItemNamesLocalizedID.Machete); } }
    public string _Machete_Upper { get { return GetUpper(ItemNamesLocalizedID.Machete); } }
    public string _MaxHealthBoost { get { return Get(ItemNamesLocalizedID.MaxHealthBoost); } }
    public string _MaxHealthBoost_Upper { get { return GetUpper(ItemNamesLocalizedID.MaxHealthBoost); } }
    public string _MedKit { get { return Get(ItemNamesLocalizedID.MedKit); } }
    public string _MedKit_Upper { get { return GetUpper(ItemNamesLocalizedID.MedKit); } }
    /// <summary>
    /// MedkitCapacity uses a lower-case k while the MedKit pair above uses an upper-case K. They
    /// are still distinct members, so the spelling must match the member being read.
    /// </summary>
    public string _MedkitCapacity { get { return Get(ItemNamesLocalizedID.MedkitCapacity); } }
    public string _MedkitCapacity_Upper { get { return GetUpper(ItemNamesLocalizedID.MedkitCapacity); } }
    public string _MeleeDamage { get { return Get(ItemNamesLocalizedID.MeleeDamage); } }
    public string _MeleeDamage_Upper { get { return GetUpper(ItemNamesLocalizedID.MeleeDamage); } }
    public string _MeleeDamageBoost { get { return Get(ItemNamesLocalizedID.MeleeDamageBoost); } }
    public string _MeleeDamageBoost_Upper { get { return GetUpper(ItemNamesLocalizedID.MeleeDamageBoost); } }
    public string _MichaeliVronsky { get { return Get(ItemNamesLocalizedID.MichaeliVronsky); } }
    public string _MichaeliVronsky_Upper { get { return GetUpper(ItemNamesLocalizedID.MichaeliVronsky); } }
    public string _MineCapacity { get { return Get(ItemNamesLocalizedID.MineCapacity); } }
    public string _MineCapacity_Upper { get { return GetUpper(ItemNamesLocalizedID.MineCapacity); } }
    public string _ModularSniperRifle { get { return Get(ItemNamesLocalizedID.ModularSniperRifle); } }
    public string _ModularSniperRifle_Upper { get { return GetUpper(ItemNamesLocalizedID.ModularSniperRifle); } }
    public string _MoveReward { get { return Get(ItemNamesLocalizedID.MoveReward); } }
    public string _MoveReward_Upper { get { return GetUpper(ItemNamesLocalizedID.MoveReward); } }
    public string _MoveSpeed { get { return Get(ItemNamesLocalizedID.MoveSpeed); } }
    public string _MoveSpeed_Upper { get { return GetUpper(ItemNamesLocalizedID.MoveSpeed); } }
    /// <summary>
    /// C# identifiers cannot begin with a digit, so the members from here through n5PackOfBandages
    /// carry an n before the number, and their properties keep that n after the underscore.
    /// </summary>
    public string _n10000Cash { get { return Get(ItemNamesLocalizedID.n10000Cash); } }
    public string _n10000Cash_Upper { get { return GetUpper(ItemNamesLocalizedID.n10000Cash); } }
    public string _n10000Gold { get { return Get(ItemNamesLocalizedID.n10000Gold); } }
    public string _n10000Gold_Upper { get { return GetUpper(ItemNamesLocalizedID.n10000Gold); } }
    public string _n1000Gold { get { return Get(ItemNamesLocalizedID.n1000Gold); } }
    public string _n1000Gold_Upper { get { return GetUpper(ItemNamesLocalizedID.n1000Gold); } }
    /// <summary>
    /// The two bandage pack entries are separate members from Bandage and BandageCapacity above, so
    /// a pack name and the single-item name are looked up under different keys.
    /// </summary>
    public string _n10PackOfBandages { get { return Get(ItemNamesLocalizedID.n10PackOfBandages); } }
    public string _n10PackOfBandages_Upper { get { return GetUpper(ItemNamesLocalizedID.n10PackOfBandages); } }
    public string _n25000Cash { get { return Get(ItemNamesLocalizedID.n25000Cash); } }
    public string _n25000Cash_Upper { get { return GetUpper(ItemNamesLocalizedID.n25000Cash); } }
    public string _n357Magnum { get { return Get(ItemNamesLocalizedID.n357Magnum); } }
    public string _n357Magnum_Upper { get { return GetUpper(ItemNamesLocalizedID.n357Magnum); } }
    public string _n38Revolver { get { return Get(ItemNamesLocalizedID.n38Revolver); } }
    public string _n38Revolver_Upper { get { return GetUpper(ItemNamesLocalizedID.n38Revolver); } }
    public string _n50000Cash { get { return Get(ItemNamesLocalizedID.n50000Cash); } }
    public string _n50000Cash_Upper { get { return GetUpper(ItemNamesLocalizedID.n50000Cash); } }
    public string _n5000Gold { get { return Get(ItemNamesLocalizedID.n5000Gold); } }
    public string _n5000Gold_Upper { get { return GetUpper(ItemNamesLocalizedID.n5000Gold); } }
    public string _n57Pistol { get { return Get(ItemNamesLocalizedID.n57Pistol); } }
    public string _n57Pistol_Upper { get { return GetUpper(ItemNamesLocalizedID.n57Pistol); } }
    public string _n5PackOfBandages { get { return Get(ItemNamesLocalizedID.n5PackOfBandages); } }
    public string _n5PackOfBandages_Upper { get { return GetUpper(ItemNamesLocalizedID.n5PackOfBandages); } }
    /// <summary>
    /// NailGun uses an upper-case G, while NailgunCritChance and NailgunDamageBoost below use a
    /// lower-case g. Each is its own member, so match the spelling exactly.
    /// </summary>
    public string _NailGun { get { return Get(ItemNamesLocalizedID.NailGun); } }
    public string _NailGun_Upper { get { return GetUpper(ItemNamesLocalizedID.NailGun); } }
    public string _NailgunCritChance { get { return Get(ItemNamesLocalizedID.NailgunCritChance); } }
    public string _NailgunCritChance_Upper { get { return GetUpper(ItemNamesLocalizedID.NailgunCritChance); } }
    public string _NailgunDamageBoost { get { return Get(ItemNamesLocalizedID.NailgunDamageBoost); } }
    public string _NailgunDamageBoost_Upper { get { return GetUpper(ItemNamesLocalizedID.NailgunDamageBoost); } }
    public string _Pansarskott { get { return Get(ItemNamesLocalizedID.Pansarskott); } }
    public string _Pansarskott_Upper { get { return GetUpper(ItemNamesLocalizedID.Pansarskott); } }
    public string _PgwTimberwolfC14Mrsws { get { return Get(ItemNamesLocalizedID.PgwTimberwolfC14Mrsws); } }
    public string _PgwTimberwolfC14Mrsws_Upper { get { return GetUpper(ItemNamesLocalizedID.PgwTimberwolfC14Mrsws); } }
    /// <summary>
    /// The ammo, crit chance, damage and damage boost entries for each weapon group below are four
    /// separate members per group, so each stat label reads its own key.
    /// </summary>
    public string _PistolAmmo { get { return Get(ItemNamesLocalizedID.PistolAmmo); } }
    public string _PistolAmmo_Upper { get { return GetUpper(ItemNamesLocalizedID.PistolAmmo); } }
    public string _PistolCritChance { get { return Get(ItemNamesLocalizedID.PistolCritChance); } }
    public string _PistolCritChance_Upper { get { return GetUpper(ItemNamesLocalizedID.PistolCritChance); } }
    public string _PistolDamage { get { return Get(ItemNamesLocalizedID.PistolDamage); } }
    public string _PistolDamage_Upper { get { return GetUpper(ItemNamesLocalizedID.PistolDamage); } }
    public string _PistolDamageBoost { get { return Get(ItemNamesLocalizedID.PistolDamageBoost); } }
    public string _PistolDamageBoost_Upper { get { return GetUpper(ItemNamesLocalizedID.PistolDamageBoost); } }
    public string _RevivalKit { get { return Get(ItemNamesLocalizedID.RevivalKit); } }
    public string _RevivalKit_Upper { get { return GetUpper(ItemNamesLocalizedID.RevivalKit); } }
    public string _RevivalKitCapacity { get { return Get(ItemNamesLocalizedID.RevivalKitCapacity); } }
    public string _RevivalKitCapacity_Upper { get { return GetUpper(ItemNamesLocalizedID.RevivalKitCapacity); } }
    public string _RevolverAmmo { get { return Get(ItemNamesLocalizedID.RevolverAmmo); } }
    public string _RevolverAmmo_Upper { get { return GetUpper(ItemNamesLocalizedID.RevolverAmmo); } }
    public string _RevolverCritChance { get { return Get(ItemNamesLocalizedID.RevolverCritChance); } }
    public string _RevolverCritChance_Upper { get { return GetUpper(ItemNamesLocalizedID.RevolverCritChance); } }
    public string _RevolverDamage { get { return Get(ItemNamesLocalizedID.RevolverDamage); } }
    public string _RevolverDamage_Upper { get { return GetUpper(ItemNamesLocalizedID.RevolverDamage); } }
    public string _RevolverDamageBoost { get { return Get(ItemNamesLocalizedID.RevolverDamageBoost); } }
    public string _RevolverDamageBoost_Upper { get { return GetUpper(ItemNamesLocalizedID.RevolverDamageBoost); } }
    public string _RifleAmmo { get { return Get(ItemNamesLocalizedID.RifleAmmo); } }
    public string _RifleAmmo_Upper { get { return GetUpper(ItemNamesLocalizedID.RifleAmmo); } }
    public string _RifleCritChance { get { return Get(ItemNamesLocalizedID.RifleCritChance); } }
    public string _RifleCritChance_Upper { get { return GetUpper(ItemNamesLocalizedID.RifleCritChance); } }
    public string _RifleDamage { get { return Get(ItemNamesLocalizedID.RifleDamage); } }
    public string _RifleDamage_Upper { get { return GetUpper(ItemNamesLocalizedID.RifleDamage); } }
    public string _RifleDamageBoost { get { return Get(ItemNamesLocalizedID.RifleDamageBoost); } }
    public string _RifleDamageBoost_Upper { get { return GetUpper(ItemNamesLocalizedID.RifleDamageBoost); } }
    public string _RocketAmmo { get { return Get(ItemNamesLocalizedID.RocketAmmo); } }
    public string _RocketAmmo_Upper { get { return GetUpper(ItemNamesLocalizedID.RocketAmmo); } }
    public string _RocketCritChance { get { return Get(ItemNamesLocalizedID.RocketCritChance); } }
    public string _RocketCritChance_Upper { get { return GetUpper(ItemNamesLocalizedID.RocketCritChance); } }
    public string _RocketDamageBoost { get { return Get(ItemNamesLocalizedID.RocketDamageBoost); } }
    public string _RocketDamageBoost_Upper { get { return GetUpper(ItemNamesLocalizedID.RocketDamageBoost); } }
    /// <summary>
    /// RocketlauncherAmmo and RocketlauncherDamage use a lower-case l, and the pair after them uses
    /// an upper-case L. The damage entry therefore exists in both spellings as two members, just
    /// like the assault rifle damage pairs.
    /// </summary>
    public string _RocketlauncherAmmo { get { return Get(ItemNamesLocalizedID.RocketlauncherAmmo); } }
    public string _RocketlauncherAmmo_Upper { get { return GetUpper(ItemNamesLocalizedID.RocketlauncherAmmo); } }
    public string _RocketlauncherDamage { get { return Get(ItemNamesLocalizedID.RocketlauncherDamage); } }
    public string _RocketlauncherDamage_Upper { get { return GetUpper(ItemNamesLocalizedID.RocketlauncherDamage); } }
    /// <summary>
    /// The capitalised counterpart of RocketlauncherDamage above; the two are separate properties
    /// over separate members.
    /// </summary>
    public string _RocketLauncherDamage { get { return Get(ItemNamesLocalizedID.RocketLauncherDamage); } }
    public string _RocketLauncherDamage_Upper { get { return GetUpper(ItemNamesLocalizedID.RocketLauncherDamage); } }
    public string _RustyWrench { get { return Get(ItemNamesLocalizedID.RustyWrench); } }
    public string _RustyWrench_Upper { get { return GetUpper(ItemNamesLocalizedID.RustyWrench); } }
    public string _S12CombatShotgun { get { return Get(ItemNamesLocalizedID.S12CombatShotgun); } }
    public string _S12CombatShotgun_Upper { get { return GetUpper(ItemNamesLocalizedID.S12CombatShotgun); } }
    public string _Sandbag { get { return Get(ItemNamesLocalizedID.Sandbag); } }
    public string _Sandbag_Upper { get { return GetUpper(ItemNamesLocalizedID.Sandbag); } }
    /// <summary>
    /// SandbagCapacity here and SandBagCapacity just below differ only in the case of one letter.
    /// They are two separate members and two separate properties.
    /// </summary>
    public string _SandbagCapacity { get { return Get(ItemNamesLocalizedID.SandbagCapacity); } }
    public string _SandbagCapacity_Upper { get { return GetUpper(ItemNamesLocalizedID.SandbagCapacity); } }
    /// <summary>
    /// The capitalised counterpart of SandbagCapacity above; choose the one whose key holds the
    /// intended text.
    /// </summary>
    public string _SandBagCapacity { get { return Get(ItemNamesLocalizedID.SandBagCapacity); } }
    public string _SandBagCapacity_Upper { get { return GetUpper(ItemNamesLocalizedID.SandBagCapacity); } }
    public string _SawedOffShotgun { get { return Get(ItemNamesLocalizedID.SawedOffShotgun); } }
    public string _SawedOffShotgun_Upper { get { return GetUpper(ItemNamesLocalizedID.SawedOffShotgun); } }
    public string _Sewers { get { return Get(ItemNamesLocalizedID.Sewers); } }
    public string _Sewers_Upper { get { return GetUpper(ItemNamesLocalizedID.Sewers); } }
    public string _Shantytown { get { return Get(ItemNamesLocalizedID.Shantytown); } }
    public string _Shantytown_Upper { get { return GetUpper(ItemNamesLocalizedID.Shantytown); } }
    /// <summary>
    /// The shotgun group has ammo, damage and damage boost entries but no crit chance member in
    /// this class, unlike the pistol, revolver, rifle and smg groups.
    /// </summary>
    public string _ShotgunAmmo { get { return Get(ItemNamesLocalizedID.ShotgunAmmo); } }
    public string _ShotgunAmmo_Upper { get { return GetUpper(ItemNamesLocalizedID.ShotgunAmmo); } }
    public string _ShotgunDamage { get { return Get(ItemNamesLocalizedID.ShotgunDamage); } }
    public string _ShotgunDamage_Upper { get { return GetUpper(ItemNamesLocalizedID.ShotgunDamage); } }
    public string _ShotgunDamageBoost { get { return Get(ItemNamesLocalizedID.ShotgunDamageBoost); } }
    public string _ShotgunDamageBoost_Upper { get { return GetUpper(ItemNamesLocalizedID.ShotgunDamageBoost); } }
    public string _Sl8CivilianRifle { get { return Get(ItemNamesLocalizedID.Sl8CivilianRifle); } }
    public string _Sl8CivilianRifle_Upper { get { return GetUpper(ItemNamesLocalizedID.Sl8CivilianRifle); } }
    /// <summary>
    /// SlowTime and SlowTimeCapacity follow the same item-and-capacity split as Bandage, Grenade
    /// and Turret.
    /// </summary>
    public string _SlowTime { get { return Get(ItemNamesLocalizedID.SlowTime); } }
    public string _SlowTime_Upper { get { return GetUpper(ItemNamesLocalizedID.SlowTime); } }
    public string _SlowTimeCapacity { get { return Get(ItemNamesLocalizedID.SlowTimeCapacity); } }
    public string _SlowTimeCapacity_Upper { get { return GetUpper(ItemNamesLocalizedID.SlowTimeCapacity); } }
    public string _SmgAmmo { get { return Get(ItemNamesLocalizedID.SmgAmmo); } }
    public string _SmgAmmo_Upper { get { return GetUpper(ItemNamesLocalizedID.SmgAmmo); } }
    public string _SmgCritChance { get { return Get(ItemNamesLocalizedID.SmgCritChance); } }
    public string _SmgCritChance_Upper { get { return GetUpper(ItemNamesLocalizedID.SmgCritChance); } }
    public string _SmgDamage { get { return Get(ItemNamesLocalizedID.SmgDamage); } }
    public string _SmgDamage_Upper { get { return GetUpper(ItemNamesLocalizedID.SmgDamage); } }
    public string _SmgDamageBoost { get { return Get(ItemNamesLocalizedID.SmgDamageBoost); } }
    public string _SmgDamageBoost_Upper { get { return GetUpper(ItemNamesLocalizedID.SmgDamageBoost); } }
    public string _SmgM11 { get { return Get(ItemNamesLocalizedID.SmgM11); } }
    public string _SmgM11_Upper { get { return GetUpper(ItemNamesLocalizedID.SmgM11); } }
    public string _SmgMp5 { get { return Get(ItemNamesLocalizedID.SmgMp5); } }
    public string _SmgMp5_Upper { get { return GetUpper(ItemNamesLocalizedID.SmgMp5); } }
    public string _SmgMp7a1 { get { return Get(ItemNamesLocalizedID.SmgMp7a1); } }
    public string _SmgMp7a1_Upper { get { return GetUpper(ItemNamesLocalizedID.SmgMp7a1); } }
    public string _SmithAndWesson500Magnum { get { return Get(ItemNamesLocalizedID.SmithAndWesson500Magnum); } }
    public string _SmithAndWesson500Magnum_Upper { get { return GetUpper(ItemNamesLocalizedID.SmithAndWesson500Magnum); } }
    public string _SpeedBoost { get { return Get(ItemNamesLocalizedID.SpeedBoost); } }
    public string _SpeedBoost_Upper { get { return GetUpper(ItemNamesLocalizedID.SpeedBoost); } }
    public string _SpeedBoostCapacity { get { return Get(ItemNamesLocalizedID.SpeedBoostCapacity); } }
    public string _SpeedBoostCapacity_Upper { get { return GetUpper(ItemNamesLocalizedID.SpeedBoostCapacity); } }
    /// <summary>
    /// StatsSlot joins ItemSlot and WeaponSlot as the slot labels with their own members.
    /// </summary>
    public string _StatsSlot { get { return Get(ItemNamesLocalizedID.StatsSlot); } }
    public string _StatsSlot_Upper { get { return GetUpper(ItemNamesLocalizedID.StatsSlot); } }
    public string _Subway { get { return Get(ItemNamesLocalizedID.Subway); } }
    public string _Subway_Upper { get { return GetUpper(ItemNamesLocalizedID.Subway); } }
    public string _SuperHawk50cal { get { return Get(ItemNamesLocalizedID.SuperHawk50cal); } }
    public string _SuperHawk50cal_Upper { get { return GetUpper(ItemNamesLocalizedID.SuperHawk50cal); } }
    public string _SurvivalKnife { get { return Get(ItemNamesLocalizedID.SurvivalKnife); } }
    public string _SurvivalKnife_Upper { get { return GetUpper(ItemNamesLocalizedID.SurvivalKnife); } }
    public string _TheClub { get { return Get(ItemNamesLocalizedID.TheClub); } }
    public string _TheClub_Upper { get { return GetUpper(ItemNamesLocalizedID.TheClub); } }
    public string _ThembaIndlovu { get { return Get(ItemNamesLocalizedID.ThembaIndlovu); } }
    public string _ThembaIndlovu_Upper { get { return GetUpper(ItemNamesLocalizedID.ThembaIndlovu); } }
    public string _ThrowingKnife { get { return Get(ItemNamesLocalizedID.ThrowingKnife); } }
    public string _ThrowingKnife_Upper { get { return GetUpper(ItemNamesLocalizedID.ThrowingKnife); } }
    /// <summary>
    /// The three throwing weapon entries read capacity, damage and power from three distinct
    /// members. Unlike the other weapon groups, this one has no ammo or crit chance property.
    /// </summary>
    public string _ThrowingWeaponCapacity { get { return Get(ItemNamesLocalizedID.ThrowingWeaponCapacity); } }
    public string _ThrowingWeaponCapacity_Upper { get { return GetUpper(ItemNamesLocalizedID.ThrowingWeaponCapacity); } }
    public string _ThrowingWeaponDamage { get { return Get(ItemNamesLocalizedID.ThrowingWeaponDamage); } }
    public string _ThrowingWeaponDamage_Upper { get { return GetUpper(ItemNamesLocalizedID.ThrowingWeaponDamage); } }
    public string _ThrowingWeaponPower { get { return Get(ItemNamesLocalizedID.ThrowingWeaponPower); } }
    public string _ThrowingWeaponPower_Upper { get { return GetUpper(ItemNamesLocalizedID.ThrowingWeaponPower); } }
    public string _Turret { get { return Get(ItemNamesLocalizedID.Turret); } }
    public string _Turret_Upper { get { return GetUpper(ItemNamesLocalizedID.Turret); } }
    /// <summary>
    /// TurretCapacity pairs with the Turret entry above, and the two are looked up under separate
    /// keys.
    /// </summary>
    public string _TurretCapacity { get { return Get(ItemNamesLocalizedID.TurretCapacity); } }
    public string _TurretCapacity_Upper { get { return GetUpper(ItemNamesLocalizedID.TurretCapacity); } }
    public string _UPro { get { return Get(ItemNamesLocalizedID.UPro); } }
    public string _UPro_Upper { get { return GetUpper(ItemNamesLocalizedID.UPro); } }
    public string _WeaponMaterials { get { return Get(ItemNamesLocalizedID.WeaponMaterials); } }
    public string _WeaponMaterials_Upper { get { return GetUpper(ItemNamesLocalizedID.WeaponMaterials); } }
    public string _WeaponParts { get { return Get(ItemNamesLocalizedID.WeaponParts); } }
    public string _WeaponParts_Upper { get { return GetUpper(ItemNamesLocalizedID.WeaponParts); } }
    /// <summary>
    /// WeaponSlot is the last of the slot labels; WeaponMaterials, WeaponParts and WeaponUpgradeKit
    /// around it are separate members despite the shared prefix.
    /// </summary>
    public string _WeaponSlot { get { return Get(ItemNamesLocalizedID.WeaponSlot); } }
    public string _WeaponSlot_Upper { get { return GetUpper(ItemNamesLocalizedID.WeaponSlot); } }
    public string _WeaponUpgradeKit { get { return Get(ItemNamesLocalizedID.WeaponUpgradeKit); } }
    public string _WeaponUpgradeKit_Upper { get { return GetUpper(ItemNamesLocalizedID.WeaponUpgradeKit); } }
    /// <summary>
    /// No BaitCapacity member is used in this class. This is the only capacity property whose name
    /// mentions bait, so a search for that stem alone will miss it.
    /// </summary>
    public string _ZombieBaitCapacity { get { return Get(ItemNamesLocalizedID.ZombieBaitCapacity); } }
    public string _ZombieBaitCapacity_Upper { get { return GetUpper(ItemNamesLocalizedID.ZombieBaitCapacity); } }
    /// <summary>
    /// Last pair in the class, kept after the alphabetical run. Like every property here, it calls
    /// Get or GetUpper on each read and stores nothing, so both entries reflect the table in use at
    /// the moment they are read.
    /// </summary>
    public string _FreeGold { get { return Get(ItemNamesLocalizedID.FreeGold); } }
    public string _FreeGold_Upper { get { return GetUpper(ItemNamesLocalizedID.FreeGold); } }
}
