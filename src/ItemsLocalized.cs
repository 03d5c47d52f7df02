/// <summary>
/// Looks up text by ItemsLocalizedID on top of the inherited Localizer, and offers plain, formatted
/// and upper-cased forms of each entry. Every lookup casts the enum ID to its integer value and
/// passes it to the inherited Get(int); Format and ToUpper from the base are then applied on top of
/// that result where needed. Awake loads the table named by path and only then stores the component
/// in the static Instance, which callers use to reach it. The long run of underscore-prefixed
/// properties are fixed shortcuts, one pair per ID, that call Get or GetUpper each time they are
/// read and keep no copy of the text.
/// </summary>
public class ItemsLocalized : Localizer
{
    /// <summary>
    /// Table name handed to the inherited Load in Awake; being static and readonly, every instance
    /// of this component loads the same table.
    /// </summary>
    private static readonly string path = "ItemsLocalized";

    /// <summary>
    /// Fetches the entry for id through the integer Get, then substitutes args into it. The outer
    /// call cannot bind back to this method, because its first argument is the looked-up text and
    /// not an ItemsLocalizedID. It therefore binds to the inherited Format overload that takes the
    /// text, so there is no recursion. How placeholders are matched to args, and what happens when
    /// there are too few or too many, is decided by that inherited overload.
    /// </summary>
    public string Format(ItemsLocalizedID id, params object[] args)
    {
        return Format(Get((int)id), args);
    }

    /// <summary>
    /// Upper-casing is applied after formatting, so any text that args insert is upper-cased along
    /// with the entry itself. For example, an argument value "abc" ends up as "ABC" in the result.
    /// If only the fixed text should be capitalised, call Format with the output of GetUpper
    /// instead.
    /// </summary>
    public string FormatUpper(ItemsLocalizedID id, params object[] args)
    {
        return ToUpper(Format(id, args));
    }

    /// <summary>
    /// The key is the enum's numeric value, not its name, so renumbering or reordering
    /// ItemsLocalizedID members changes which table entry each ID fetches. A value cast into the
    /// enum that has no named member is still passed through as its integer. What comes back for a
    /// key with no entry depends on the inherited Get.
    /// </summary>
    public string Get(ItemsLocalizedID id)
    {
        return Get((int)id);
    }

    /// <summary>
    /// Same lookup as Get(ItemsLocalizedID), with the inherited ToUpper applied to the result.
    /// Every _Upper property goes through this method.
    /// </summary>
    public string GetUpper(ItemsLocalizedID id)
    {
        return ToUpper(Get(id));
    }

    /// <summary>
    /// Order matters here: Instance is assigned only after Load(path) has returned. Code that finds
    /// Instance non-null therefore never reaches a component whose Load call has not finished. If
    /// more than one ItemsLocalized runs Awake, each one reloads the table and the last to run
    /// replaces Instance.
    /// </summary>
    void Awake()
    {
        Load(path);
        Instance = this;
    }

    /// <summary>
    /// Static and shared by all instances; it is null until the first Awake completes, because the
    /// private setter is only used there. Reading any property through Instance before that point
    /// throws a NullReferenceException.
    /// </summary>
    public static ItemsLocalized Instance { get; private set; }
	
	/// <summary>
	/// The plain and _Upper properties come in pairs for each ID, calling Get and GetUpper
	/// respectively. Each read performs a fresh lookup, so a reload through Load is picked up by
	/// the next read without any change here.
	/// </summary>
	public string _Undefined { get { return Get(ItemsLocalizedID.Undefined); } }
	public string _Undefined_Upper { get { return GetUpper(ItemsLocalizedID.Undefined); } }
	/// <summary>
	/// Description entries are read through these properties without arguments. If an entry
	/// contains placeholders, they come back unfilled; use Format(ItemsLocalizedID, args) to get
	/// them substituted.
	/// </summary>
	public string _PistolDamageDescription { get { return Get(ItemsLocalizedID.PistolDamageDescription); } }
	public string _PistolDamageDescription_Upper { get { return GetUpper(ItemsLocalizedID.PistolDamageDescription); } }
	public string _ExperienceBoostDescription { get { return Get(ItemsLocalizedID.ExperienceBoostDescription); } }
	public string _ExperienceBoostDescription_Upper { get { return GetUpper(ItemsLocalizedID.ExperienceBoostDescription); } }
	public string _WeaponSlot3Description { get { return Get(ItemsLocalizedID.WeaponSlot3Description); } }
	public string _WeaponSlot3Description_Upper { get { return GetUpper(ItemsLocalizedID.WeaponSlot3Description); } }
	public string _WeaponSlot4Description { get { return Get(ItemsLocalizedID.WeaponSlot4Description); } }
	public string _WeaponSlot4Description_Upper { get { return GetUpper(ItemsLocalizedID.WeaponSlot4Description); } }
	public string _WeaponSlot5Description { get { return Get(ItemsLocalizedID.WeaponSlot5Description); } }
	public string _WeaponSlot5Description_Upper { get { return GetUpper(ItemsLocalizedID.WeaponSlot5Description); } }
	public string _ItemSlot3Description { get { return Get(ItemsLocalizedID.ItemSlot3Description); } }
	public string _ItemSlot3Description_Upper { get { return GetUpper(ItemsLocalizedID.ItemSlot3Description); } }
	public string _ItemSlot4Description { get { return Get(ItemsLocalizedID.ItemSlot4Description); } }
	public string _ItemSlot4Description_Upper { get { return GetUpper(ItemsLocalizedID.ItemSlot4Description); } }
	public string _ItemSlot5Description { get { return Get(ItemsLocalizedID.ItemSlot5Description); } }
	public string _ItemSlot5Description_Upper { get { return GetUpper(ItemsLocalizedID.ItemSlot5Description); } }
	public string _MaxAmmoDescription { get { return Get(ItemsLocalizedID.MaxAmmoDescription); } }
	public string _MaxAmmoDescription_Upper { get { return GetUpper(ItemsLocalizedID.MaxAmmoDescription); } }
	/// <summary>
	/// These percent entries are also returned raw by their properties. Supplying the number goes
	/// through Format or FormatUpper with the matching ID.
	/// </summary>
	public string _IncreaseDamagePercent { get { return Get(ItemsLocalizedID.IncreaseDamagePercent); } }
	public string _IncreaseDamagePercent_Upper { get { return GetUpper(ItemsLocalizedID.IncreaseDamagePercent); } }
	public string _IncreaseHealthPercent { get { return Get(ItemsLocalizedID.IncreaseHealthPercent); } }
	public string _IncreaseHealthPercent_Upper { get { return GetUpper(ItemsLocalizedID.IncreaseHealthPercent); } }
	public string _IncreaseCritPercent { get { return Get(ItemsLocalizedID.IncreaseCritPercent); } }
	public string _IncreaseCritPercent_Upper { get { return GetUpper(ItemsLocalizedID.IncreaseCritPercent); } }
	/// <summary>
	/// Item-name entries start here. Each property name is the enum member's name with a leading
	/// underscore, and an _Upper suffix for the capitalised form. Adding an enum member means
	/// adding a matching pair by hand, since nothing here enumerates the IDs.
	/// </summary>
	public string _Ak_47 { get { return Get(ItemsLocalizedID.Ak_47); } }
	public string _Ak_47_Upper { get { return GetUpper(ItemsLocalizedID.Ak_47); } }
	public string _Barret_50 { get { return Get(ItemsLocalizedID.Barret_50); } }
	public string _Barret_50_Upper { get { return GetUpper(ItemsLocalizedID.Barret_50); } }
	public string _Cleaver { get { return Get(ItemsLocalizedID.Cleaver); } }
	public string _Cleaver_Upper { get { return GetUpper(ItemsLocalizedID.Cleaver); } }
	public string _Cbj_ms { get { return Get(ItemsLocalizedID.Cbj_ms); } }
	public string _Cbj_ms_Upper { get { return GetUpper(ItemsLocalizedID.Cbj_ms); } }
	public string _Revolver357 { get { return Get(ItemsLocalizedID.Revolver357); } }
	public string _Revolver357_Upper { get { return GetUpper(ItemsLocalizedID.Revolver357); } }
	public string _Desert_Eagle { get { return Get(ItemsLocalizedID.Desert_Eagle); } }
	public string _Desert_Eagle_Upper { get { return GetUpper(ItemsLocalizedID.Desert_Eagle); } }
	public string _Revolver38 { get { return Get(ItemsLocalizedID.Revolver38); } }
	public string _Revolver38_Upper { get { return GetUpper(ItemsLocalizedID.Revolver38); } }
	public string _Five_Seven { get { return Get(ItemsLocalizedID.Five_Seven); } }
	public string _Five_Seven_Upper { get { return GetUpper(ItemsLocalizedID.Five_Seven); } }
	public string _FN_scar { get { return Get(ItemsLocalizedID.FN_scar); } }
	public string _FN_scar_Upper { get { return GetUpper(ItemsLocalizedID.FN_scar); } }
	public string _G17Pistol { get { return Get(ItemsLocalizedID.G17Pistol); } }
	public string _G17Pistol_Upper { get { return GetUpper(ItemsLocalizedID.G17Pistol); } }
	public string _HK_CAWS { get { return Get(ItemsLocalizedID.HK_CAWS); } }
	public string _HK_CAWS_Upper { get { return GetUpper(ItemsLocalizedID.HK_CAWS); } }
	public string _HK_g36 { get { return Get(ItemsLocalizedID.HK_g36); } }
	public string _HK_g36_Upper { get { return GetUpper(ItemsLocalizedID.HK_g36); } }
	public string _HK_sl8 { get { return Get(ItemsLocalizedID.HK_sl8); } }
	public string _HK_sl8_Upper { get { return GetUpper(ItemsLocalizedID.HK_sl8); } }
	public string _Huntingrifle { get { return Get(ItemsLocalizedID.Huntingrifle); } }
	public string _Huntingrifle_Upper { get { return GetUpper(ItemsLocalizedID.Huntingrifle); } }
	public string _keltec_ksg { get { return Get(ItemsLocalizedID.keltec_ksg); } }
	public string _keltec_ksg_Upper { get { return GetUpper(ItemsLocalizedID.keltec_ksg); } }
	public string _M4Carbine { get { return Get(ItemsLocalizedID.M4Carbine); } }
	public string _M4Carbine_Upper { get { return GetUpper(ItemsLocalizedID.M4Carbine); } }
	public string _M136 { get { return Get(ItemsLocalizedID.M136); } }
	public string _M136_Upper { get { return GetUpper(ItemsLocalizedID.M136); } }
	public string _SMGM11 { get { return Get(ItemsLocalizedID.SMGM11); } }
	public string _SMGM11_Upper { get { return GetUpper(ItemsLocalizedID.SMGM11); } }
	public string _M500APumpShotgun { get { return Get(ItemsLocalizedID.M500APumpShotgun); } }
	public string _M500APumpShotgun_Upper { get { return GetUpper(ItemsLocalizedID.M500APumpShotgun); } }
	public string _M96Pistol { get { return Get(ItemsLocalizedID.M96Pistol); } }
	public string _M96Pistol_Upper { get { return GetUpper(ItemsLocalizedID.M96Pistol); } }
	public string _SMGMP5 { get { return Get(ItemsLocalizedID.SMGMP5); } }
	public string _SMGMP5_Upper { get { return GetUpper(ItemsLocalizedID.SMGMP5); } }
	public string _Mp7a1 { get { return Get(ItemsLocalizedID.Mp7a1); } }
	public string _Mp7a1_Upper { get { return GetUpper(ItemsLocalizedID.Mp7a1); } }
	public string _Nailgun { get { return Get(ItemsLocalizedID.Nailgun); } }
	public string _Nailgun_Upper { get { return GetUpper(ItemsLocalizedID.Nailgun); } }
	public string _Remington_c14 { get { return Get(ItemsLocalizedID.Remington_c14); } }
	public string _Remington_c14_Upper { get { return GetUpper(ItemsLocalizedID.Remington_c14); } }
	public string _Shotgun_sawedoff { get { return Get(ItemsLocalizedID.Shotgun_sawedoff); } }
	public string _Shotgun_sawedoff_Upper { get { return GetUpper(ItemsLocalizedID.Shotgun_sawedoff); } }
	public string _Smith_Wesson { get { return Get(ItemsLocalizedID.Smith_Wesson); } }
	public string _Smith_Wesson_Upper { get { return GetUpper(ItemsLocalizedID.Smith_Wesson); } }
	public string _Spas12 { get { return Get(ItemsLocalizedID.Spas12); } }
	public string _Spas12_Upper { get { return GetUpper(ItemsLocalizedID.Spas12); } }
	public string _Survivalknife { get { return Get(ItemsLocalizedID.Survivalknife); } }
	public string _Survivalknife_Upper { get { return GetUpper(ItemsLocalizedID.Survivalknife); } }
	public string _Tar21 { get { return Get(ItemsLocalizedID.Tar21); } }
	public string _Tar21_Upper { get { return GetUpper(ItemsLocalizedID.Tar21); } }
	public string _Timberwolf_c14 { get { return Get(ItemsLocalizedID.Timberwolf_c14); } }
	public string _Timberwolf_c14_Upper { get { return GetUpper(ItemsLocalizedID.Timberwolf_c14); } }
	public string _Uzi_pro { get { return Get(ItemsLocalizedID.Uzi_pro); } }
	public string _Uzi_pro_Upper { get { return GetUpper(ItemsLocalizedID.Uzi_pro); } }
	public string _Walter_ppk { get { return Get(ItemsLocalizedID.Walter_ppk); } }
	public string _Walter_ppk_Upper { get { return GetUpper(ItemsLocalizedID.Walter_ppk); } }
	/// <summary>
	/// This pair and the ones that follow use the same pattern; the order of properties has no
	/// effect on lookups, because each property names its ID explicitly.
	/// </summary>
	public string _Bandage { get { return Get(ItemsLocalizedID.Bandage); } }
	public string _Bandage_Upper { get { return GetUpper(ItemsLocalizedID.Bandage); } }
	public string _DoctorsBag { get { return Get(ItemsLocalizedID.DoctorsBag); } }
	public string _DoctorsBag_Upper { get { return GetUpper(ItemsLocalizedID.DoctorsBag); } }
	public string _Grenades { get { return Get(ItemsLocalizedID.Grenades); } }
	public string _Grenades_Upper { get { return GetUpper(ItemsLocalizedID.Grenades); } }
	public string _MedKit { get { return Get(ItemsLocalizedID.MedKit); } }
	public string _MedKit_Upper { get { return GetUpper(ItemsLocalizedID.MedKit); } }
	public string _RevivalKit { get { return Get(ItemsLocalizedID.RevivalKit); } }
	public string _RevivalKit_Upper { get { return GetUpper(ItemsLocalizedID.RevivalKit); } }
	public string _SlowTime { get { return Get(ItemsLocalizedID.SlowTime); } }
	public string _SlowTime_Upper { get { return GetUpper(ItemsLocalizedID.SlowTime); } }
	public string _SpeedBoost { get { return Get(ItemsLocalizedID.SpeedBoost); } }
	public string _SpeedBoost_Upper { get { return GetUpper(ItemsLocalizedID.SpeedBoost); } }
	public string _FamilyGuy { get { return Get(ItemsLocalizedID.FamilyGuy); } }
	public string _FamilyGuy_Upper { get { return GetUpper(ItemsLocalizedID.FamilyGuy); } }
	public string _Police { get { return Get(ItemsLocalizedID.Police); } }
	public string _Police_Upper { get { return GetUpper(ItemsLocalizedID.Police); } }
	public string _Russian { get { return Get(ItemsLocalizedID.Russian); } }
	public string _Russian_Upper { get { return GetUpper(ItemsLocalizedID.Russian); } }
	/// <summary>
	/// The size variants each have their own ID, so each size has its own table entry rather than
	/// sharing one with a size argument.
	/// </summary>
	public string _GoldLarge { get { return Get(ItemsLocalizedID.GoldLarge); } }
	public string _GoldLarge_Upper { get { return GetUpper(ItemsLocalizedID.GoldLarge); } }
	public string _GoldMedium { get { return Get(ItemsLocalizedID.GoldMedium); } }
	public string _GoldMedium_Upper { get { return GetUpper(ItemsLocalizedID.GoldMedium); } }
	public string _GoldSmall { get { return Get(ItemsLocalizedID.GoldSmall); } }
	public string _GoldSmall_Upper { get { return GetUpper(ItemsLocalizedID.GoldSmall); } }
	public string _CashLarge { get { return Get(ItemsLocalizedID.CashLarge); } }
	public string _CashLarge_Upper { get { return GetUpper(ItemsLocalizedID.CashLarge); } }
	public string _CashMedium { get { return Get(ItemsLocalizedID.CashMedium); } }
	public string _CashMedium_Upper { get { return GetUpper(ItemsLocalizedID.CashMedium); } }
	public string _CashSmall { get { return Get(ItemsLocalizedID.CashSmall); } }
	public string _CashSmall_Upper { get { return GetUpper(ItemsLocalizedID.CashSmall); } }
	public string _DamageBoost { get { return Get(ItemsLocalizedID.DamageBoost); } }
	public string _DamageBoost_Upper { get { return GetUpper(ItemsLocalizedID.DamageBoost); } }
	public string _Bait { get { return Get(ItemsLocalizedID.Bait); } }
	public string _Bait_Upper { get { return GetUpper(ItemsLocalizedID.Bait); } }
	public string _Landmine { get { return Get(ItemsLocalizedID.Landmine); } }
	public string _Landmine_Upper { get { return GetUpper(ItemsLocalizedID.Landmine); } }
	public string _Sandbagwall { get { return Get(ItemsLocalizedID.Sandbagwall); } }
	public string _Sandbagwall_Upper { get { return GetUpper(ItemsLocalizedID.Sandbagwall); } }
	public string _Turret { get { return Get(ItemsLocalizedID.Turret); } }
	public string _Turret_Upper { get { return GetUpper(ItemsLocalizedID.Turret); } }
	/// <summary>
	/// The stats, item and weapon slot descriptions below are numbered within their own IDs. They
	/// do not follow from the earlier slot properties by any arithmetic on the enum value.
	/// </summary>
	public string _StatsSlot2Description { get { return Get(ItemsLocalizedID.StatsSlot2Description); } }
	public string _StatsSlot2Description_Upper { get { return GetUpper(ItemsLocalizedID.StatsSlot2Description); } }
	public string _StatsSlot3Description { get { return Get(ItemsLocalizedID.StatsSlot3Description); } }
	public string _StatsSlot3Description_Upper { get { return GetUpper(ItemsLocalizedID.StatsSlot3Description); } }
	public string _StatsSlot4Description { get { return Get(ItemsLocalizedID.StatsSlot4Description); } }
	public string _StatsSlot4Description_Upper { get { return GetUpper(ItemsLocalizedID.StatsSlot4Description); } }
	public string _StatsSlot5Description { get { return Get(ItemsLocalizedID.StatsSlot5Description); } }
	public string _StatsSlot5Description_Upper { get { return GetUpper(ItemsLocalizedID.StatsSlot5Description); } }
	public string _StatsSlot6Description { get { return Get(ItemsLocalizedID.StatsSlot6Description); } }
	public string _StatsSlot6Description_Upper { get { return GetUpper(ItemsLocalizedID.StatsSlot6Description); } }
	public string _ItemSlot6Description { get { return Get(ItemsLocalizedID.ItemSlot6Description); } }
	public string _ItemSlot6Description_Upper { get { return GetUpper(ItemsLocalizedID.ItemSlot6Description); } }
	public string _WeaponSlot6Description { get { return Get(ItemsLocalizedID.WeaponSlot6Description); } }
	public string _WeaponSlot6Description_Upper { get { return GetUpper(ItemsLocalizedID.WeaponSlot6Description); } }
	public string _WrenchDescription { get { return Get(ItemsLocalizedID.WrenchDescription); } }
	public string _WrenchDescription_Upper { get { return GetUpper(ItemsLocalizedID.WrenchDescription); } }
	public string _CabinDescription { get { return Get(ItemsLocalizedID.CabinDescription); } }
	public string _CabinDescription_Upper { get { return GetUpper(ItemsLocalizedID.CabinDescription); } }
	public string _ClubDescription { get { return Get(ItemsLocalizedID.ClubDescription); } }
	public string _ClubDescription_Upper { get { return GetUpper(ItemsLocalizedID.ClubDescription); } }
	public string _SewersDescription { get { return Get(ItemsLocalizedID.SewersDescription); } }
	public string _SewersDescription_Upper { get { return GetUpper(ItemsLocalizedID.SewersDescription); } }
	/// <summary>
	/// Like every other property, this returns the stored entry unchanged apart from optional
	/// upper-casing; no arguments are substituted.
	/// </summary>
	public string _GoldFree { get { return Get(ItemsLocalizedID.GoldFree); } }
	public string _GoldFree_Upper { get { return GetUpper(ItemsLocalizedID.GoldFree); } }
	public string _IncreaseCarryCapacity { get { return Get(ItemsLocalizedID.IncreaseCarryCapacity); } }
	public string _IncreaseCarryCapacity_Upper { get { return GetUpper(ItemsLocalizedID.IncreaseCarryCapacity); } }
	public string _IncreaseDropRate { get { return Get(ItemsLocalizedID.IncreaseDropRate); } }
	public string _IncreaseDropRate_Upper { get { return GetUpper(ItemsLocalizedID.IncreaseDropRate); } }
	public string _IncreaseMovespeed { get { return Get(ItemsLocalizedID.IncreaseMovespeed); } }
	public string _IncreaseMovespeed_Upper { get { return GetUpper(ItemsLocalizedID.IncreaseMovespeed); } }
	public string _ThrowingKnifes { get { return Get(ItemsLocalizedID.ThrowingKnifes); } }
	public string _ThrowingKnifes_Upper { get { return GetUpper(ItemsLocalizedID.ThrowingKnifes); } }
	public string _Shuriken { get { return Get(ItemsLocalizedID.Shuriken); } }
	public string _Shuriken_Upper { get { return GetUpper(ItemsLocalizedID.Shuriken); } }
	/// <summary>
	/// The remaining properties keep the same one-ID-per-pair mapping through to the end of the
	/// class.
	/// </summary>
	public string _WeaponParts { get { return Get(ItemsLocalizedID.WeaponParts); } }
	public string _WeaponParts_Upper { get { return GetUpper(ItemsLocalizedID.WeaponParts); } }
	public string _WeaponMaterials { get { return Get(ItemsLocalizedID.WeaponMaterials); } }
	public string _WeaponMaterials_Upper { get { return GetUpper(ItemsLocalizedID.WeaponMaterials); } }
	public string _WeaponUpgradeKit { get { return Get(ItemsLocalizedID.WeaponUpgradeKit); } }
	public string _WeaponUpgradeKit_Upper { get { return GetUpper(ItemsLocalizedID.WeaponUpgradeKit); } }
	public string _JenniferGordon { get { return Get(ItemsLocalizedID.JenniferGordon); } }
	public string _JenniferGordon_Upper { get { return GetUpper(ItemsLocalizedID.JenniferGordon); } }
	public string _PoliceBaton { get { return Get(ItemsLocalizedID.PoliceBaton); } }
	public string _PoliceBaton_Upper { get { return GetUpper(ItemsLocalizedID.PoliceBaton); } }
	public string _Machete { get { return Get(ItemsLocalizedID.Machete); } }
	public string _Machete_Upper { get { return GetUpper(ItemsLocalizedID.Machete); } }
	/// <summary>
	/// The last pair follows the same pattern. A new ID added to the enum has no shortcut until a
	/// pair like this one is added; until then it is still reachable through Get(ItemsLocalizedID)
	/// and GetUpper.
	/// </summary>
	public string _ShantyGuy { get { return Get(ItemsLocalizedID.ShantyGuy); } }
	public string _ShantyGuy_Upper { get { return GetUpper(ItemsLocalizedID.ShantyGuy); } }
}
