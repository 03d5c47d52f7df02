/*
 * Supplies menu text by MenuLocalizedID from a table that the inherited Load reads, using the
 * literal held in path. Awake runs Load and then stores this object in the static Instance, which
 * is how other code reaches the strings. Every lookup goes through the inherited Get(int), with
 * the enum's numeric value as the key. Get returns the entry and Format also applies arguments;
 * the Upper variants pass the result through the inherited ToUpper. The long run of properties
 * wraps single ids in plain and upper-case pairs, so callers can write
 * MenuLocalized.Instance._Quit instead of a method call with an enum argument.
 */
using UnityEngine;

/// <summary>
/// Instance is one static slot. If more than one of these objects runs Awake, each calls Load again
/// and the last one to run replaces the earlier reference, so readers of Instance then see only
/// that last object.
/// </summary>
public class MenuLocalized : Localizer {
    /// <summary>
    /// Adds no setup of its own; this class loads its table in Awake, not here.
    /// </summary>
    public MenuLocalized()
	{
	}
	/// <summary>
	/// Passed unchanged to the inherited Load in Awake. Because it is static and readonly, every
	/// instance shares it and nothing can reassign it after type initialization.
	/// </summary>
	private static readonly string path = "MenuLocalized";


	/// <summary>
	/// Static, and null until the first Awake has got past Load. Code that reads
	/// MenuLocalized.Instance before that, for example from another object's Awake that happens to
	/// run first, gets null and throws on its first property access. Only this class can assign it.
	/// </summary>
	public static MenuLocalized Instance { get; private set; }
	
	// Use this for initialization
	void Awake()
	{
		// Load runs before Instance is set, so a non-null Instance has already completed Load. If
		// Load throws, the assignment below never runs and Instance keeps its previous value,
		// which is null on the first attempt.
		Load(path);
		// Assigns with no check for an existing value, so the most recent Awake wins. Swapping
		// this line with Load would let Instance point at an object that has not loaded anything
		// yet.
		Instance = this;
	}
	
	/// <summary>
	/// Looks up the entry for id and hands it, with args, to the inherited Format(string,
	/// object[]). Because args is params, a call with no extra arguments passes an empty array
	/// rather than null. For example, Format(MenuLocalizedID.Quit) sends the Quit entry with zero
	/// arguments.
	/// </summary>
	public string Format(MenuLocalizedID id, params object[] args)
	{
		// The cast to int selects the inherited Get(int), and the result is a string, so the outer
		// call binds to the base Format rather than back to this method. The lookup depends only
		// on the numeric value of id, so renumbering MenuLocalizedID members changes which entry
		// each caller receives.
		return Format(Get((int)id),args);
	}

	/// <summary>
	/// Formats first and upper-cases afterwards, so the argument text is upper-cased too. Whatever
	/// the args contribute ends up inside the single string that ToUpper receives, not only the
	/// stored template.
	/// </summary>
	public string FormatUpper(MenuLocalizedID id, params object[] args)
	{
		// Upper-casing the looked-up entry before formatting would instead leave the inserted
		// argument text in its original case.
		return ToUpper(Format(id,args));
	}
	/// <summary>
	/// Lets callers pass the enum without a cast; it adds nothing beyond the cast, so Get(id) and
	/// Get((int)id) return the same text.
	/// </summary>
	public string Get(MenuLocalizedID id)
	{
		// The explicit cast matters here. Without it, Get(id) would bind back to this same
		// overload, because the MenuLocalizedID signature declared in this class is preferred for
		// an enum argument. The call would then recurse until the stack overflows.
		return Get((int)id);
	}
	/// <summary>
	/// Fetches through the enum overload above, then applies the inherited ToUpper to the whole
	/// entry. No arguments are involved, so the entry is upper-cased exactly as Get returns it.
	/// </summary>
	public string GetUpper(MenuLocalizedID id)
	{
		return ToUpper(Get(id));
	}

	



	
	/// <summary>
	/// Properties in this list come in pairs for one MenuLocalizedID: the plain one returns Get(id)
	/// and the _Upper one returns GetUpper(id). Nothing is cached, so each read repeats the lookup
	/// and each _Upper read repeats ToUpper as well. A caller that reads these every frame pays
	/// that cost every frame.
	/// </summary>
	public string _Purchase 
	{
		get{return Get(MenuLocalizedID.Purchase);}
	}

	/// <summary>
	/// Same id as _Purchase. Upper-casing happens at read time, so this always reflects whatever
	/// Get returns at that moment rather than a stored copy.
	/// </summary>
	public string _Purchase_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Purchase);}
	}
	/// <summary>
	/// ConfirmPurchase is a distinct id from Purchase, so the two can hold different text.
	/// ConfirmPurchaseDetailed and ConfirmPurchase_Name_StoreName further down are separate pairs
	/// again.
	/// </summary>
	public string _ConfirmPurchase 
	{
		get{return Get(MenuLocalizedID.ConfirmPurchase);}
	}

	public string _ConfirmPurchase_Upper 
	{
		get{return GetUpper(MenuLocalizedID.ConfirmPurchase);}
	}
	/// <summary>
	/// The pairs from Damage to Reload return only the stored text for their ids and take no value.
	/// Text that should include a number needs Format(MenuLocalizedID.Damage, value) or the
	/// matching id instead.
	/// </summary>
	public string _Damage 
	{
		get{return Get(MenuLocalizedID.Damage);}
	}

	public string _Damage_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Damage);}
	}
	public string _Accuracy 
	{
		get{return Get(MenuLocalizedID.Accuracy);}
	}

	public string _Accuracy_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Accuracy);}
	}
	public string _ClipSize 
	{
		get{return Get(MenuLocalizedID.ClipSize);}
	}

	public string _ClipSize_Upper 
	{
		get{return GetUpper(MenuLocalizedID.ClipSize);}
	}
	public string _Range 
	{
		get{return Get(MenuLocalizedID.Range);}
	}

	public string _Range_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Range);}
	}
	public string _Recoil 
	{
		get{return Get(MenuLocalizedID.Recoil);}
	}

	public string _Recoil_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Recoil);}
	}
	public string _RateOfFire 
	{
		get{return Get(MenuLocalizedID.RateOfFire);}
	}

	public string _RateOfFire_Upper 
	{
		get{return GetUpper(MenuLocalizedID.RateOfFire);}
	}
	public string _Reload 
	{
		get{return Get(MenuLocalizedID.Reload);}
	}

	public string _Reload_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Reload);}
	}
	/// <summary>
	/// The property name and the enum member it reads are the only link between them. The compiler
	/// checks that the member exists, but nothing checks that the stored text suits the property
	/// name.
	/// </summary>
	public string _NoWeaponEquiped 
	{
		get{return Get(MenuLocalizedID.NoWeaponEquiped);}
	}

	public string _NoWeaponEquiped_Upper 
	{
		get{return GetUpper(MenuLocalizedID.NoWeaponEquiped);}
	}
	public string _MustEquipWeapon 
	{
		get{return Get(MenuLocalizedID.MustEquipWeapon);}
	}

	public string _MustEquipWeapon_Upper 
	{
		get{return GetUpper(MenuLocalizedID.MustEquipWeapon);}
	}
	public string _Quit 
	{
		get{return Get(MenuLocalizedID.Quit);}
	}

	public string _Quit_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Quit);}
	}
	/// <summary>
	/// RatingText and RatingTitle are separate ids read independently, so showing both costs one
	/// lookup per property read.
	/// </summary>
	public string _RatingText 
	{
		get{return Get(MenuLocalizedID.RatingText);}
	}

	public string _RatingText_Upper 
	{
		get{return GetUpper(MenuLocalizedID.RatingText);}
	}
	public string _RatingTitle 
	{
		get{return Get(MenuLocalizedID.RatingTitle);}
	}

	public string _RatingTitle_Upper 
	{
		get{return GetUpper(MenuLocalizedID.RatingTitle);}
	}
	/// <summary>
	/// Yes and No are looked up separately on each read. A dialog showing both in upper case makes
	/// two Get calls and two ToUpper calls.
	/// </summary>
	public string _Yes 
	{
		get{return Get(MenuLocalizedID.Yes);}
	}

	public string _Yes_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Yes);}
	}
	public string _No 
	{
		get{return Get(MenuLocalizedID.No);}
	}

	public string _No_Upper 
	{
		get{return GetUpper(MenuLocalizedID.No);}
	}
	public string _Exit 
	{
		get{return Get(MenuLocalizedID.Exit);}
	}

	public string _Exit_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Exit);}
	}
	/// <summary>
	/// Revive, ConsumeRevive and, further down, LeaderboardRevive are three distinct ids, so
	/// changing the text of one does not change the others.
	/// </summary>
	public string _Revive 
	{
		get{return Get(MenuLocalizedID.Revive);}
	}

	public string _Revive_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Revive);}
	}
	public string _ConsumeRevive 
	{
		get{return Get(MenuLocalizedID.ConsumeRevive);}
	}

	public string _ConsumeRevive_Upper 
	{
		get{return GetUpper(MenuLocalizedID.ConsumeRevive);}
	}
	/// <summary>
	/// MissionSelectTitle and MissionSelectText are independent entries; the title is not derived
	/// from the text or the other way round.
	/// </summary>
	public string _MissionSelectTitle 
	{
		get{return Get(MenuLocalizedID.MissionSelectTitle);}
	}

	public string _MissionSelectTitle_Upper 
	{
		get{return GetUpper(MenuLocalizedID.MissionSelectTitle);}
	}
	public string _MissionSelectText 
	{
		get{return Get(MenuLocalizedID.MissionSelectText);}
	}

	public string _MissionSelectText_Upper 
	{
		get{return GetUpper(MenuLocalizedID.MissionSelectText);}
	}
	public string _Accept 
	{
		get{return Get(MenuLocalizedID.Accept);}
	}

	public string _Accept_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Accept);}
	}
	/// <summary>
	/// Hard, Easy, EasyMission and HardMission are four independent ids. Casual, Hardcore, Insane,
	/// Normal and their Summary_ counterparts further down are separate entries again, so the same
	/// word can read differently in each place.
	/// </summary>
	public string _Hard 
	{
		get{return Get(MenuLocalizedID.Hard);}
	}

	public string _Hard_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Hard);}
	}
	public string _EasyMission 
	{
		get{return Get(MenuLocalizedID.EasyMission);}
	}

	public string _EasyMission_Upper 
	{
		get{return GetUpper(MenuLocalizedID.EasyMission);}
	}
	public string _Easy 
	{
		get{return Get(MenuLocalizedID.Easy);}
	}

	public string _Easy_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Easy);}
	}
	public string _HardMission 
	{
		get{return Get(MenuLocalizedID.HardMission);}
	}

	public string _HardMission_Upper 
	{
		get{return GetUpper(MenuLocalizedID.HardMission);}
	}
	public string _Ok 
	{
		get{return Get(MenuLocalizedID.Ok);}
	}

	public string _Ok_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Ok);}
	}
	/// <summary>
	/// ChallengeFriends and ShareScore return fixed text only; any score or name has to be added by
	/// the caller, through Format with the matching id or by joining strings.
	/// </summary>
	public string _ChallengeFriends 
	{
		get{return Get(MenuLocalizedID.ChallengeFriends);}
	}

	public string _ChallengeFriends_Upper 
	{
		get{return GetUpper(MenuLocalizedID.ChallengeFriends);}
	}
	public string _ShareScore 
	{
		get{return Get(MenuLocalizedID.ShareScore);}
	}

	public string _ShareScore_Upper 
	{
		get{return GetUpper(MenuLocalizedID.ShareScore);}
	}
	public string _Warning 
	{
		get{return Get(MenuLocalizedID.Warning);}
	}

	public string _Warning_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Warning);}
	}
	/// <summary>
	/// Returned as stored, with no arguments applied; use Format with
	/// MenuLocalizedID.ChangeUserText when values must be inserted.
	/// </summary>
	public string _ChangeUserText 
	{
		get{return Get(MenuLocalizedID.ChangeUserText);}
	}

	public string _ChangeUserText_Upper 
	{
		get{return GetUpper(MenuLocalizedID.ChangeUserText);}
	}
	public string _Rate 
	{
		get{return Get(MenuLocalizedID.Rate);}
	}

	public string _Rate_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Rate);}
	}
	public string _WeaponOfChoice 
	{
		get{return Get(MenuLocalizedID.WeaponOfChoice);}
	}

	public string _WeaponOfChoice_Upper 
	{
		get{return GetUpper(MenuLocalizedID.WeaponOfChoice);}
	}
	/// <summary>
	/// DailyMission and DailyMissionTakeDamage are separate ids; DailyMissions_tab further down is
	/// yet another entry.
	/// </summary>
	public string _DailyMission 
	{
		get{return Get(MenuLocalizedID.DailyMission);}
	}

	public string _DailyMission_Upper 
	{
		get{return GetUpper(MenuLocalizedID.DailyMission);}
	}
	public string _DailyMissionTakeDamage 
	{
		get{return Get(MenuLocalizedID.DailyMissionTakeDamage);}
	}

	public string _DailyMissionTakeDamage_Upper 
	{
		get{return GetUpper(MenuLocalizedID.DailyMissionTakeDamage);}
	}
	/// <summary>
	/// RewardEarned and RewardLost are independent entries; this class does not choose between
	/// them, and the caller reads whichever one applies.
	/// </summary>
	public string _RewardEarned 
	{
		get{return Get(MenuLocalizedID.RewardEarned);}
	}

	public string _RewardEarned_Upper 
	{
		get{return GetUpper(MenuLocalizedID.RewardEarned);}
	}
	public string _RewardLost 
	{
		get{return Get(MenuLocalizedID.RewardLost);}
	}

	public string _RewardLost_Upper 
	{
		get{return GetUpper(MenuLocalizedID.RewardLost);}
	}
	/// <summary>
	/// The four Facebook-related pairs only return text; this class performs no sign-in or sharing
	/// of its own.
	/// </summary>
	public string _LikedOnFacebook 
	{
		get{return Get(MenuLocalizedID.LikedOnFacebook);}
	}

	public string _LikedOnFacebook_Upper 
	{
		get{return GetUpper(MenuLocalizedID.LikedOnFacebook);}
	}
	public string _UnlikedOnFacebook 
	{
		get{return Get(MenuLocalizedID.UnlikedOnFacebook);}
	}

	public string _UnlikedOnFacebook_Upper 
	{
		get{return GetUpper(MenuLocalizedID.UnlikedOnFacebook);}
	}
	public string _SignedUpOnFacebook 
	{
		get{return Get(MenuLocalizedID.SignedUpOnFacebook);}
	}

	public string _SignedUpOnFacebook_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SignedUpOnFacebook);}
	}
	public string _SignedOutOfFacebook 
	{
		get{return Get(MenuLocalizedID.SignedOutOfFacebook);}
	}

	public string _SignedOutOfFacebook_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SignedOutOfFacebook);}
	}
	/// <summary>
	/// RecurringReward is its own id, separate from DailyRewards and TodaysReward further down.
	/// </summary>
	public string _RecurringReward 
	{
		get{return Get(MenuLocalizedID.RecurringReward);}
	}

	public string _RecurringReward_Upper 
	{
		get{return GetUpper(MenuLocalizedID.RecurringReward);}
	}
	public string _DailyMissisonCompleted 
	{
		get{return Get(MenuLocalizedID.DailyMissisonCompleted);}
	}

	public string _DailyMissisonCompleted_Upper 
	{
		get{return GetUpper(MenuLocalizedID.DailyMissisonCompleted);}
	}
	/// <summary>
	/// Returned without any arguments applied. Where the shown text needs values inserted, the
	/// caller must use Format(MenuLocalizedID.ConfirmPurchaseDetailed, ...) rather than this
	/// property.
	/// </summary>
	public string _ConfirmPurchaseDetailed 
	{
		get{return Get(MenuLocalizedID.ConfirmPurchaseDetailed);}
	}

	public string _ConfirmPurchaseDetailed_Upper 
	{
		get{return GetUpper(MenuLocalizedID.ConfirmPurchaseDetailed);}
	}
	/// <summary>
	/// Gold and Cash are separate ids, and SummaryCash below is a third, so a currency name and a
	/// summary caption can differ.
	/// </summary>
	public string _Gold 
	{
		get{return Get(MenuLocalizedID.Gold);}
	}

	public string _Gold_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Gold);}
	}
	public string _Cash 
	{
		get{return Get(MenuLocalizedID.Cash);}
	}

	public string _Cash_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Cash);}
	}
	public string _Later 
	{
		get{return Get(MenuLocalizedID.Later);}
	}

	public string _Later_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Later);}
	}
	/// <summary>
	/// The Summary pairs from SummaryScore to SummaryTime each return one caption. Each property
	/// read costs one Get call, so a screen reading the whole run makes one lookup per caption.
	/// </summary>
	public string _SummaryScore 
	{
		get{return Get(MenuLocalizedID.SummaryScore);}
	}

	public string _SummaryScore_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SummaryScore);}
	}
	public string _SummaryCash 
	{
		get{return Get(MenuLocalizedID.SummaryCash);}
	}

	public string _SummaryCash_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SummaryCash);}
	}
	public string _SummaryRank 
	{
		get{return Get(MenuLocalizedID.SummaryRank);}
	}

	public string _SummaryRank_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SummaryRank);}
	}
	public string _SummaryXPGain 
	{
		get{return Get(MenuLocalizedID.SummaryXPGain);}
	}

	public string _SummaryXPGain_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SummaryXPGain);}
	}
	public string _SummaryXPTotal 
	{
		get{return Get(MenuLocalizedID.SummaryXPTotal);}
	}

	public string _SummaryXPTotal_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SummaryXPTotal);}
	}
	public string _SummaryZombies 
	{
		get{return Get(MenuLocalizedID.SummaryZombies);}
	}

	public string _SummaryZombies_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SummaryZombies);}
	}
	public string _SummaryBosses 
	{
		get{return Get(MenuLocalizedID.SummaryBosses);}
	}

	public string _SummaryBosses_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SummaryBosses);}
	}
	public string _SummaryHeadshots 
	{
		get{return Get(MenuLocalizedID.SummaryHeadshots);}
	}

	public string _SummaryHeadshots_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SummaryHeadshots);}
	}
	/// <summary>
	/// SummaryAccuracy is a separate id from Accuracy above, so the two captions can differ even
	/// though they share a word.
	/// </summary>
	public string _SummaryAccuracy 
	{
		get{return Get(MenuLocalizedID.SummaryAccuracy);}
	}

	public string _SummaryAccuracy_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SummaryAccuracy);}
	}
	public string _SummaryBullets 
	{
		get{return Get(MenuLocalizedID.SummaryBullets);}
	}

	public string _SummaryBullets_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SummaryBullets);}
	}
	public string _SummaryTime 
	{
		get{return Get(MenuLocalizedID.SummaryTime);}
	}

	public string _SummaryTime_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SummaryTime);}
	}
	/// <summary>
	/// This run of Options pairs covers OptionsSensitivity through OptionsStory.
	/// OptionsSmoothInput, OptionsRecord, OptionsMapping and OptionsRemap appear later in the list,
	/// not here.
	/// </summary>
	public string _OptionsSensitivity 
	{
		get{return Get(MenuLocalizedID.OptionsSensitivity);}
	}

	public string _OptionsSensitivity_Upper 
	{
		get{return GetUpper(MenuLocalizedID.OptionsSensitivity);}
	}
	public string _OptionsInvertY 
	{
		get{return Get(MenuLocalizedID.OptionsInvertY);}
	}

	public string _OptionsInvertY_Upper 
	{
		get{return GetUpper(MenuLocalizedID.OptionsInvertY);}
	}
	public string _OptionsLefthand 
	{
		get{return Get(MenuLocalizedID.OptionsLefthand);}
	}

	public string _OptionsLefthand_Upper 
	{
		get{return GetUpper(MenuLocalizedID.OptionsLefthand);}
	}
	public string _OptionsDoubletapItems 
	{
		get{return Get(MenuLocalizedID.OptionsDoubletapItems);}
	}

	public string _OptionsDoubletapItems_Upper 
	{
		get{return GetUpper(MenuLocalizedID.OptionsDoubletapItems);}
	}
	public string _OptionsReloadbutton 
	{
		get{return Get(MenuLocalizedID.OptionsReloadbutton);}
	}

	public string _OptionsReloadbutton_Upper 
	{
		get{return GetUpper(MenuLocalizedID.OptionsReloadbutton);}
	}
	/// <summary>
	/// Returns the caption only; the names of the individual quality levels are the Quality_ pairs
	/// further down, and QualityWarning is another separate entry.
	/// </summary>
	public string _OptionsQuality 
	{
		get{return Get(MenuLocalizedID.OptionsQuality);}
	}

	public string _OptionsQuality_Upper 
	{
		get{return GetUpper(MenuLocalizedID.OptionsQuality);}
	}
	public string _OptionsSFXVolume 
	{
		get{return Get(MenuLocalizedID.OptionsSFXVolume);}
	}

	public string _OptionsSFXVolume_Upper 
	{
		get{return GetUpper(MenuLocalizedID.OptionsSFXVolume);}
	}
	public string _OptionsMusicVolume 
	{
		get{return Get(MenuLocalizedID.OptionsMusicVolume);}
	}

	public string _OptionsMusicVolume_Upper 
	{
		get{return GetUpper(MenuLocalizedID.OptionsMusicVolume);}
	}
	public string _OptionsVibration 
	{
		get{return Get(MenuLocalizedID.OptionsVibration);}
	}

	public string _OptionsVibration_Upper 
	{
		get{return GetUpper(MenuLocalizedID.OptionsVibration);}
	}
	public string _OptionsIntro 
	{
		get{return Get(MenuLocalizedID.OptionsIntro);}
	}

	public string _OptionsIntro_Upper 
	{
		get{return GetUpper(MenuLocalizedID.OptionsIntro);}
	}
	public string _OptionsStory 
	{
		get{return Get(MenuLocalizedID.OptionsStory);}
	}

	public string _OptionsStory_Upper 
	{
		get{return GetUpper(MenuLocalizedID.OptionsStory);}
	}
	/// <summary>
	/// CharacterHealth, CharacterEnergy and CharacterSpeed return labels only; any figures beside
	/// them come from the caller.
	/// </summary>
	public string _CharacterHealth 
	{
		get{return Get(MenuLocalizedID.CharacterHealth);}
	}

	public string _CharacterHealth_Upper 
	{
		get{return GetUpper(MenuLocalizedID.CharacterHealth);}
	}
	public string _CharacterEnergy 
	{
		get{return Get(MenuLocalizedID.CharacterEnergy);}
	}

	public string _CharacterEnergy_Upper 
	{
		get{return GetUpper(MenuLocalizedID.CharacterEnergy);}
	}
	public string _CharacterSpeed 
	{
		get{return Get(MenuLocalizedID.CharacterSpeed);}
	}

	public string _CharacterSpeed_Upper 
	{
		get{return GetUpper(MenuLocalizedID.CharacterSpeed);}
	}
	/// <summary>
	/// SummaryHeader and the three Summary…Button pairs are independent entries.
	/// LeaderboardSummaryButton below is a different id from SummaryLeaderboardButton despite the
	/// reordered words.
	/// </summary>
	public string _SummaryHeader 
	{
		get{return Get(MenuLocalizedID.SummaryHeader);}
	}

	public string _SummaryHeader_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SummaryHeader);}
	}
	public string _SummaryMenuButton 
	{
		get{return Get(MenuLocalizedID.SummaryMenuButton);}
	}

	public string _SummaryMenuButton_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SummaryMenuButton);}
	}
	public string _SummaryRetryButton 
	{
		get{return Get(MenuLocalizedID.SummaryRetryButton);}
	}

	public string _SummaryRetryButton_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SummaryRetryButton);}
	}
	public string _SummaryLeaderboardButton 
	{
		get{return Get(MenuLocalizedID.SummaryLeaderboardButton);}
	}

	public string _SummaryLeaderboardButton_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SummaryLeaderboardButton);}
	}
	public string _LeaderboardSummaryButton 
	{
		get{return Get(MenuLocalizedID.LeaderboardSummaryButton);}
	}

	public string _LeaderboardSummaryButton_Upper 
	{
		get{return GetUpper(MenuLocalizedID.LeaderboardSummaryButton);}
	}
	/// <summary>
	/// The Leaderboard pairs each read their own id. _LeaderBoardScore reads
	/// MenuLocalizedID.LeaderBoardScore exactly as written, so its name follows that member.
	/// </summary>
	public string _LeaderboardHeader 
	{
		get{return Get(MenuLocalizedID.LeaderboardHeader);}
	}

	public string _LeaderboardHeader_Upper 
	{
		get{return GetUpper(MenuLocalizedID.LeaderboardHeader);}
	}
	public string _LeaderboardRank 
	{
		get{return Get(MenuLocalizedID.LeaderboardRank);}
	}

	public string _LeaderboardRank_Upper 
	{
		get{return GetUpper(MenuLocalizedID.LeaderboardRank);}
	}
	public string _LeaderboardName 
	{
		get{return Get(MenuLocalizedID.LeaderboardName);}
	}

	public string _LeaderboardName_Upper 
	{
		get{return GetUpper(MenuLocalizedID.LeaderboardName);}
	}
	public string _LeaderboardRevive 
	{
		get{return Get(MenuLocalizedID.LeaderboardRevive);}
	}

	public string _LeaderboardRevive_Upper 
	{
		get{return GetUpper(MenuLocalizedID.LeaderboardRevive);}
	}
	public string _LeaderboardLevel 
	{
		get{return Get(MenuLocalizedID.LeaderboardLevel);}
	}

	public string _LeaderboardLevel_Upper 
	{
		get{return GetUpper(MenuLocalizedID.LeaderboardLevel);}
	}
	public string _LeaderboardWave 
	{
		get{return Get(MenuLocalizedID.LeaderboardWave);}
	}

	public string _LeaderboardWave_Upper 
	{
		get{return GetUpper(MenuLocalizedID.LeaderboardWave);}
	}
	public string _LeaderBoardScore 
	{
		get{return Get(MenuLocalizedID.LeaderBoardScore);}
	}

	public string _LeaderBoardScore_Upper 
	{
		get{return GetUpper(MenuLocalizedID.LeaderBoardScore);}
	}
	/// <summary>
	/// InternetRequiredCaption and InternetRequiredMessage are a separate pair of entries from
	/// InternetWarning_Caption and InternetWarning_Content further down.
	/// </summary>
	public string _InternetRequiredCaption 
	{
		get{return Get(MenuLocalizedID.InternetRequiredCaption);}
	}

	public string _InternetRequiredCaption_Upper 
	{
		get{return GetUpper(MenuLocalizedID.InternetRequiredCaption);}
	}
	public string _InternetRequiredMessage 
	{
		get{return Get(MenuLocalizedID.InternetRequiredMessage);}
	}

	public string _InternetRequiredMessage_Upper 
	{
		get{return GetUpper(MenuLocalizedID.InternetRequiredMessage);}
	}
	/// <summary>
	/// Caption and message for the same dialog are still two lookups; this class never joins them.
	/// </summary>
	public string _RevivalDialogueTItle 
	{
		get{return Get(MenuLocalizedID.RevivalDialogueTItle);}
	}

	public string _RevivalDialogueTItle_Upper 
	{
		get{return GetUpper(MenuLocalizedID.RevivalDialogueTItle);}
	}
	public string _RevivalDialogueMessage 
	{
		get{return Get(MenuLocalizedID.RevivalDialogueMessage);}
	}

	public string _RevivalDialogueMessage_Upper 
	{
		get{return GetUpper(MenuLocalizedID.RevivalDialogueMessage);}
	}
	/// <summary>
	/// The Quality_ pairs give one name per level. Their order here implies nothing about the order
	/// of the numeric values in MenuLocalizedID.
	/// </summary>
	public string _Quality_Cheap 
	{
		get{return Get(MenuLocalizedID.Quality_Cheap);}
	}

	public string _Quality_Cheap_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Quality_Cheap);}
	}
	public string _Quality_Reduced 
	{
		get{return Get(MenuLocalizedID.Quality_Reduced);}
	}

	public string _Quality_Reduced_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Quality_Reduced);}
	}
	public string _Quality_Normal 
	{
		get{return Get(MenuLocalizedID.Quality_Normal);}
	}

	public string _Quality_Normal_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Quality_Normal);}
	}
	public string _Quality_EyeCandy 
	{
		get{return Get(MenuLocalizedID.Quality_EyeCandy);}
	}

	public string _Quality_EyeCandy_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Quality_EyeCandy);}
	}
	public string _Next 
	{
		get{return Get(MenuLocalizedID.Next);}
	}

	public string _Next_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Next);}
	}
	/// <summary>
	/// FB_Challenge_Caption and FB_Challenge_Content are returned as stored; inserting a score or
	/// name requires Format with the matching id.
	/// </summary>
	public string _FB_Challenge_Caption 
	{
		get{return Get(MenuLocalizedID.FB_Challenge_Caption);}
	}

	public string _FB_Challenge_Caption_Upper 
	{
		get{return GetUpper(MenuLocalizedID.FB_Challenge_Caption);}
	}
	public string _FB_Challenge_Content 
	{
		get{return Get(MenuLocalizedID.FB_Challenge_Content);}
	}

	public string _FB_Challenge_Content_Upper 
	{
		get{return GetUpper(MenuLocalizedID.FB_Challenge_Content);}
	}
	public string _QualityWarning 
	{
		get{return Get(MenuLocalizedID.QualityWarning);}
	}

	public string _QualityWarning_Upper 
	{
		get{return GetUpper(MenuLocalizedID.QualityWarning);}
	}
	/// <summary>
	/// The Settings_ pairs are read one by one; Settings_Language sits apart near the end of the
	/// list.
	/// </summary>
	public string _Settings_Default 
	{
		get{return Get(MenuLocalizedID.Settings_Default);}
	}

	public string _Settings_Default_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Settings_Default);}
	}
	public string _Settings_Save 
	{
		get{return Get(MenuLocalizedID.Settings_Save);}
	}

	public string _Settings_Save_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Settings_Save);}
	}
	public string _Settings_Gameplay 
	{
		get{return Get(MenuLocalizedID.Settings_Gameplay);}
	}

	public string _Settings_Gameplay_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Settings_Gameplay);}
	}
	public string _Settings_Controlls 
	{
		get{return Get(MenuLocalizedID.Settings_Controlls);}
	}

	public string _Settings_Controlls_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Settings_Controlls);}
	}
	public string _Settings_Resume 
	{
		get{return Get(MenuLocalizedID.Settings_Resume);}
	}

	public string _Settings_Resume_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Settings_Resume);}
	}
	/// <summary>
	/// The FB_Screen pairs are four independent entries for caption, message and two choices, all
	/// read with plain Get.
	/// </summary>
	public string _FB_Screen_Caption 
	{
		get{return Get(MenuLocalizedID.FB_Screen_Caption);}
	}

	public string _FB_Screen_Caption_Upper 
	{
		get{return GetUpper(MenuLocalizedID.FB_Screen_Caption);}
	}
	public string _FB_Screen_Message 
	{
		get{return Get(MenuLocalizedID.FB_Screen_Message);}
	}

	public string _FB_Screen_Message_Upper 
	{
		get{return GetUpper(MenuLocalizedID.FB_Screen_Message);}
	}
	public string _FB_Screen_Login 
	{
		get{return Get(MenuLocalizedID.FB_Screen_Login);}
	}

	public string _FB_Screen_Login_Upper 
	{
		get{return GetUpper(MenuLocalizedID.FB_Screen_Login);}
	}
	public string _FB_Screen_Skip 
	{
		get{return Get(MenuLocalizedID.FB_Screen_Skip);}
	}

	public string _FB_Screen_Skip_Upper 
	{
		get{return GetUpper(MenuLocalizedID.FB_Screen_Skip);}
	}
	/// <summary>
	/// Each SynchData id is looked up on its own. This class does not decide whether local or
	/// remote data is newer; it only returns the text for the id the caller names.
	/// </summary>
	public string _SynchData_Button_Local 
	{
		get{return Get(MenuLocalizedID.SynchData_Button_Local);}
	}

	public string _SynchData_Button_Local_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SynchData_Button_Local);}
	}
	public string _SynchData_Button_Remote 
	{
		get{return Get(MenuLocalizedID.SynchData_Button_Remote);}
	}

	public string _SynchData_Button_Remote_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SynchData_Button_Remote);}
	}
	public string _SynchData_Caption 
	{
		get{return Get(MenuLocalizedID.SynchData_Caption);}
	}

	public string _SynchData_Caption_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SynchData_Caption);}
	}
	public string _SynchData_Message_LocalNewer 
	{
		get{return Get(MenuLocalizedID.SynchData_Message_LocalNewer);}
	}

	public string _SynchData_Message_LocalNewer_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SynchData_Message_LocalNewer);}
	}
	public string _SynchData_Message_RemoteNewer 
	{
		get{return Get(MenuLocalizedID.SynchData_Message_RemoteNewer);}
	}

	public string _SynchData_Message_RemoteNewer_Upper 
	{
		get{return GetUpper(MenuLocalizedID.SynchData_Message_RemoteNewer);}
	}
	/// <summary>
	/// GameSessionLost, ConnectionFailed and Disconnected are separate ids, so each error case can
	/// carry its own wording.
	/// </summary>
	public string _GameSessionLost_Caption 
	{
		get{return Get(MenuLocalizedID.GameSessionLost_Caption);}
	}

	public string _GameSessionLost_Caption_Upper 
	{
		get{return GetUpper(MenuLocalizedID.GameSessionLost_Caption);}
	}
	public string _GameSessionLost_Message 
	{
		get{return Get(MenuLocalizedID.GameSessionLost_Message);}
	}

	public string _GameSessionLost_Message_Upper 
	{
		get{return GetUpper(MenuLocalizedID.GameSessionLost_Message);}
	}
	public string _ConnectionFailed_Caption 
	{
		get{return Get(MenuLocalizedID.ConnectionFailed_Caption);}
	}

	public string _ConnectionFailed_Caption_Upper 
	{
		get{return GetUpper(MenuLocalizedID.ConnectionFailed_Caption);}
	}
	public string _ConnectionFailed_Message 
	{
		get{return Get(MenuLocalizedID.ConnectionFailed_Message);}
	}

	public string _ConnectionFailed_Message_Upper 
	{
		get{return GetUpper(MenuLocalizedID.ConnectionFailed_Message);}
	}
	public string _Disconnected 
	{
		get{return Get(MenuLocalizedID.Disconnected);}
	}

	public string _Disconnected_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Disconnected);}
	}
	public string _OptionsSmoothInput 
	{
		get{return Get(MenuLocalizedID.OptionsSmoothInput);}
	}

	public string _OptionsSmoothInput_Upper 
	{
		get{return GetUpper(MenuLocalizedID.OptionsSmoothInput);}
	}
	/// <summary>
	/// DailyMissions_tab and MonthlyRewards_tab are their own ids, distinct from DailyMission and
	/// DailyRewards elsewhere in the list.
	/// </summary>
	public string _DailyMissions_tab 
	{
		get{return Get(MenuLocalizedID.DailyMissions_tab);}
	}

	public string _DailyMissions_tab_Upper 
	{
		get{return GetUpper(MenuLocalizedID.DailyMissions_tab);}
	}
	public string _MonthlyRewards_tab 
	{
		get{return Get(MenuLocalizedID.MonthlyRewards_tab);}
	}

	public string _MonthlyRewards_tab_Upper 
	{
		get{return GetUpper(MenuLocalizedID.MonthlyRewards_tab);}
	}
	public string _Weeks_Completed 
	{
		get{return Get(MenuLocalizedID.Weeks_Completed);}
	}

	public string _Weeks_Completed_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Weeks_Completed);}
	}
	/// <summary>
	/// The Missions_ pairs return button or label text only; starting, buying or equipping is done
	/// elsewhere, not by reading these.
	/// </summary>
	public string _Missions_Start 
	{
		get{return Get(MenuLocalizedID.Missions_Start);}
	}

	public string _Missions_Start_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Missions_Start);}
	}
	public string _Missions_BuyMap 
	{
		get{return Get(MenuLocalizedID.Missions_BuyMap);}
	}

	public string _Missions_BuyMap_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Missions_BuyMap);}
	}
	public string _Missions_BuyWeapon 
	{
		get{return Get(MenuLocalizedID.Missions_BuyWeapon);}
	}

	public string _Missions_BuyWeapon_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Missions_BuyWeapon);}
	}
	public string _Missions_Inventory 
	{
		get{return Get(MenuLocalizedID.Missions_Inventory);}
	}

	public string _Missions_Inventory_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Missions_Inventory);}
	}
	public string _Missions_AutoEquip 
	{
		get{return Get(MenuLocalizedID.Missions_AutoEquip);}
	}

	public string _Missions_AutoEquip_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Missions_AutoEquip);}
	}
	public string _Credits 
	{
		get{return Get(MenuLocalizedID.Credits);}
	}

	public string _Credits_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Credits);}
	}
	/// <summary>
	/// InternetWarning_Caption and InternetWarning_Content are independent of the InternetRequired
	/// pair above.
	/// </summary>
	public string _InternetWarning_Caption 
	{
		get{return Get(MenuLocalizedID.InternetWarning_Caption);}
	}

	public string _InternetWarning_Caption_Upper 
	{
		get{return GetUpper(MenuLocalizedID.InternetWarning_Caption);}
	}
	public string _InternetWarning_Content 
	{
		get{return Get(MenuLocalizedID.InternetWarning_Content);}
	}

	public string _InternetWarning_Content_Upper 
	{
		get{return GetUpper(MenuLocalizedID.InternetWarning_Content);}
	}
	/// <summary>
	/// The text comes back without substitution; if a name and store must appear in it, the caller
	/// has to apply them with Format and this id.
	/// </summary>
	public string _ConfirmPurchase_Name_StoreName 
	{
		get{return Get(MenuLocalizedID.ConfirmPurchase_Name_StoreName);}
	}

	public string _ConfirmPurchase_Name_StoreName_Upper 
	{
		get{return GetUpper(MenuLocalizedID.ConfirmPurchase_Name_StoreName);}
	}
	public string _Start 
	{
		get{return Get(MenuLocalizedID.Start);}
	}

	public string _Start_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Start);}
	}
	public string _Buy 
	{
		get{return Get(MenuLocalizedID.Buy);}
	}

	public string _Buy_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Buy);}
	}
	/// <summary>
	/// Difficulty is the caption; the level names come from the Casual, Hardcore and Insane pairs,
	/// and the Summary_ variants from their own ids.
	/// </summary>
	public string _Difficulty 
	{
		get{return Get(MenuLocalizedID.Difficulty);}
	}

	public string _Difficulty_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Difficulty);}
	}
	public string _Summary_Casual 
	{
		get{return Get(MenuLocalizedID.Summary_Casual);}
	}

	public string _Summary_Casual_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Summary_Casual);}
	}
	public string _Summary_Hardcore 
	{
		get{return Get(MenuLocalizedID.Summary_Hardcore);}
	}

	public string _Summary_Hardcore_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Summary_Hardcore);}
	}
	public string _Summary_Insane 
	{
		get{return Get(MenuLocalizedID.Summary_Insane);}
	}

	public string _Summary_Insane_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Summary_Insane);}
	}
	public string _Casual 
	{
		get{return Get(MenuLocalizedID.Casual);}
	}

	public string _Casual_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Casual);}
	}
	public string _Hardcore 
	{
		get{return Get(MenuLocalizedID.Hardcore);}
	}

	public string _Hardcore_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Hardcore);}
	}
	public string _Insane 
	{
		get{return Get(MenuLocalizedID.Insane);}
	}

	public string _Insane_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Insane);}
	}
	/// <summary>
	/// Casual_NotAvailable is its own entry and is not built from the Casual text.
	/// </summary>
	public string _Casual_NotAvailable 
	{
		get{return Get(MenuLocalizedID.Casual_NotAvailable);}
	}

	public string _Casual_NotAvailable_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Casual_NotAvailable);}
	}
	/// <summary>
	/// Equipment_CannotUpgrade and Equipment_MissingUpgrades return fixed text; any count of
	/// missing upgrades has to come from the caller.
	/// </summary>
	public string _Equipment_CannotUpgrade 
	{
		get{return Get(MenuLocalizedID.Equipment_CannotUpgrade);}
	}

	public string _Equipment_CannotUpgrade_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Equipment_CannotUpgrade);}
	}
	public string _Equipment_MissingUpgrades 
	{
		get{return Get(MenuLocalizedID.Equipment_MissingUpgrades);}
	}

	public string _Equipment_MissingUpgrades_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Equipment_MissingUpgrades);}
	}
	public string _Upgrade 
	{
		get{return Get(MenuLocalizedID.Upgrade);}
	}

	public string _Upgrade_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Upgrade);}
	}
	public string _ProceedWithUpgrade 
	{
		get{return Get(MenuLocalizedID.ProceedWithUpgrade);}
	}

	public string _ProceedWithUpgrade_Upper 
	{
		get{return GetUpper(MenuLocalizedID.ProceedWithUpgrade);}
	}
	public string _Store 
	{
		get{return Get(MenuLocalizedID.Store);}
	}

	public string _Store_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Store);}
	}
	/// <summary>
	/// PurchaseFailed and PurchaseCancelled are distinct ids, so the two outcomes can be worded
	/// differently.
	/// </summary>
	public string _PurchaseFailed 
	{
		get{return Get(MenuLocalizedID.PurchaseFailed);}
	}

	public string _PurchaseFailed_Upper 
	{
		get{return GetUpper(MenuLocalizedID.PurchaseFailed);}
	}
	public string _PurchaseCancelled 
	{
		get{return Get(MenuLocalizedID.PurchaseCancelled);}
	}

	public string _PurchaseCancelled_Upper 
	{
		get{return GetUpper(MenuLocalizedID.PurchaseCancelled);}
	}
	public string _Congratulations 
	{
		get{return Get(MenuLocalizedID.Congratulations);}
	}

	public string _Congratulations_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Congratulations);}
	}
	public string _Unavailable 
	{
		get{return Get(MenuLocalizedID.Unavailable);}
	}

	public string _Unavailable_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Unavailable);}
	}
	public string _NoVideoAvailable 
	{
		get{return Get(MenuLocalizedID.NoVideoAvailable);}
	}

	public string _NoVideoAvailable_Upper 
	{
		get{return GetUpper(MenuLocalizedID.NoVideoAvailable);}
	}
	public string _AddedToInventory 
	{
		get{return Get(MenuLocalizedID.AddedToInventory);}
	}

	public string _AddedToInventory_Upper 
	{
		get{return GetUpper(MenuLocalizedID.AddedToInventory);}
	}
	public string _ThankYou 
	{
		get{return Get(MenuLocalizedID.ThankYou);}
	}

	public string _ThankYou_Upper 
	{
		get{return GetUpper(MenuLocalizedID.ThankYou);}
	}
	/// <summary>
	/// StoreBusy, like the other pairs, is looked up on every read, so a message shown repeatedly
	/// costs one lookup each time.
	/// </summary>
	public string _StoreBusy 
	{
		get{return Get(MenuLocalizedID.StoreBusy);}
	}

	public string _StoreBusy_Upper 
	{
		get{return GetUpper(MenuLocalizedID.StoreBusy);}
	}
	public string _OptionsRecord 
	{
		get{return Get(MenuLocalizedID.OptionsRecord);}
	}

	public string _OptionsRecord_Upper 
	{
		get{return GetUpper(MenuLocalizedID.OptionsRecord);}
	}
	/// <summary>
	/// Options is a single caption entry, separate from each Options… setting name above.
	/// </summary>
	public string _Options 
	{
		get{return Get(MenuLocalizedID.Options);}
	}

	public string _Options_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Options);}
	}
	public string _OptionsMapping 
	{
		get{return Get(MenuLocalizedID.OptionsMapping);}
	}

	public string _OptionsMapping_Upper 
	{
		get{return GetUpper(MenuLocalizedID.OptionsMapping);}
	}
	public string _OptionsRemap 
	{
		get{return Get(MenuLocalizedID.OptionsRemap);}
	}

	public string _OptionsRemap_Upper 
	{
		get{return GetUpper(MenuLocalizedID.OptionsRemap);}
	}
	public string _AutoFire 
	{
		get{return Get(MenuLocalizedID.AutoFire);}
	}

	public string _AutoFire_Upper 
	{
		get{return GetUpper(MenuLocalizedID.AutoFire);}
	}
	public string _Equip 
	{
		get{return Get(MenuLocalizedID.Equip);}
	}

	public string _Equip_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Equip);}
	}
	public string _Remove 
	{
		get{return Get(MenuLocalizedID.Remove);}
	}

	public string _Remove_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Remove);}
	}
	public string _Owned 
	{
		get{return Get(MenuLocalizedID.Owned);}
	}

	public string _Owned_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Owned);}
	}
	/// <summary>
	/// Returns text only, with no level number. Showing the required level means
	/// Format(MenuLocalizedID.LevelRequired, level) or joining strings in the caller.
	/// </summary>
	public string _LevelRequired 
	{
		get{return Get(MenuLocalizedID.LevelRequired);}
	}

	public string _LevelRequired_Upper 
	{
		get{return GetUpper(MenuLocalizedID.LevelRequired);}
	}
	public string _Achievements 
	{
		get{return Get(MenuLocalizedID.Achievements);}
	}

	public string _Achievements_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Achievements);}
	}
	/// <summary>
	/// UpgradeReloadSpeed and UpgradeCriticalChance are distinct from Reload and the stat pairs
	/// near the top of the list.
	/// </summary>
	public string _UpgradeReloadSpeed 
	{
		get{return Get(MenuLocalizedID.UpgradeReloadSpeed);}
	}

	public string _UpgradeReloadSpeed_Upper 
	{
		get{return GetUpper(MenuLocalizedID.UpgradeReloadSpeed);}
	}
	public string _UpgradeCriticalChance 
	{
		get{return Get(MenuLocalizedID.UpgradeCriticalChance);}
	}

	public string _UpgradeCriticalChance_Upper 
	{
		get{return GetUpper(MenuLocalizedID.UpgradeCriticalChance);}
	}
	public string _UpgradeApplied 
	{
		get{return Get(MenuLocalizedID.UpgradeApplied);}
	}

	public string _UpgradeApplied_Upper 
	{
		get{return GetUpper(MenuLocalizedID.UpgradeApplied);}
	}
	public string _BossWave 
	{
		get{return Get(MenuLocalizedID.BossWave);}
	}

	public string _BossWave_Upper 
	{
		get{return GetUpper(MenuLocalizedID.BossWave);}
	}
	public string _Go 
	{
		get{return Get(MenuLocalizedID.Go);}
	}

	public string _Go_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Go);}
	}
	/// <summary>
	/// Returns the word alone. To combine it with a day number, the caller must either join strings
	/// or call Format with this id.
	/// </summary>
	public string _Day 
	{
		get{return Get(MenuLocalizedID.Day);}
	}

	public string _Day_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Day);}
	}
	public string _DailyRewards 
	{
		get{return Get(MenuLocalizedID.DailyRewards);}
	}

	public string _DailyRewards_Upper 
	{
		get{return GetUpper(MenuLocalizedID.DailyRewards);}
	}
	public string _Claim 
	{
		get{return Get(MenuLocalizedID.Claim);}
	}

	public string _Claim_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Claim);}
	}
	/// <summary>
	/// TodaysReward, PastReward and Upcoming are separate ids; this class holds no notion of the
	/// current day and returns whichever entry the caller reads.
	/// </summary>
	public string _TodaysReward 
	{
		get{return Get(MenuLocalizedID.TodaysReward);}
	}

	public string _TodaysReward_Upper 
	{
		get{return GetUpper(MenuLocalizedID.TodaysReward);}
	}
	public string _PastReward 
	{
		get{return Get(MenuLocalizedID.PastReward);}
	}

	public string _PastReward_Upper 
	{
		get{return GetUpper(MenuLocalizedID.PastReward);}
	}
	public string _Upcoming 
	{
		get{return Get(MenuLocalizedID.Upcoming);}
	}

	public string _Upcoming_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Upcoming);}
	}
	public string _ReturnForMore 
	{
		get{return Get(MenuLocalizedID.ReturnForMore);}
	}

	public string _ReturnForMore_Upper 
	{
		get{return GetUpper(MenuLocalizedID.ReturnForMore);}
	}
	public string _StarterKit 
	{
		get{return Get(MenuLocalizedID.StarterKit);}
	}

	public string _StarterKit_Upper 
	{
		get{return GetUpper(MenuLocalizedID.StarterKit);}
	}
	public string _Normal 
	{
		get{return Get(MenuLocalizedID.Normal);}
	}

	public string _Normal_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Normal);}
	}
	public string _Challenges 
	{
		get{return Get(MenuLocalizedID.Challenges);}
	}

	public string _Challenges_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Challenges);}
	}
	public string _Everyplay 
	{
		get{return Get(MenuLocalizedID.Everyplay);}
	}

	public string _Everyplay_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Everyplay);}
	}
	/// <summary>
	/// Returned as stored; this property only supplies text and starts or stops nothing.
	/// </summary>
	public string _RecordingStoppedWarning 
	{
		get{return Get(MenuLocalizedID.RecordingStoppedWarning);}
	}

	public string _RecordingStoppedWarning_Upper 
	{
		get{return GetUpper(MenuLocalizedID.RecordingStoppedWarning);}
	}
	public string _Progress_Title 
	{
		get{return Get(MenuLocalizedID.Progress_Title);}
	}

	public string _Progress_Title_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Progress_Title);}
	}
	/// <summary>
	/// Summary_Easy sits apart from Summary_Casual, Summary_Hardcore and Summary_Insane above but
	/// follows the same Get and GetUpper pattern.
	/// </summary>
	public string _Summary_Easy 
	{
		get{return Get(MenuLocalizedID.Summary_Easy);}
	}

	public string _Summary_Easy_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Summary_Easy);}
	}
	public string _Settings_Language 
	{
		get{return Get(MenuLocalizedID.Settings_Language);}
	}

	public string _Settings_Language_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Settings_Language);}
	}
	/// <summary>
	/// The Language_ pairs read their names from the same loaded table as everything else, so they
	/// show whatever that table stores for each id.
	/// </summary>
	public string _Language_English 
	{
		get{return Get(MenuLocalizedID.Language_English);}
	}

	public string _Language_English_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Language_English);}
	}
	public string _Language_Russian 
	{
		get{return Get(MenuLocalizedID.Language_Russian);}
	}

	public string _Language_Russian_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Language_Russian);}
	}
	public string _Language_Turkish 
	{
		get{return Get(MenuLocalizedID.Language_Turkish);}
	}

	public string _Language_Turkish_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Language_Turkish);}
	}
	public string _Language_Italian 
	{
		get{return Get(MenuLocalizedID.Language_Italian);}
	}

	public string _Language_Italian_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Language_Italian);}
	}
	public string _Language_German 
	{
		get{return Get(MenuLocalizedID.Language_German);}
	}

	public string _Language_German_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Language_German);}
	}
	public string _Language_Spanish 
	{
		get{return Get(MenuLocalizedID.Language_Spanish);}
	}

	public string _Language_Spanish_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Language_Spanish);}
	}
	public string _Language_French 
	{
		get{return Get(MenuLocalizedID.Language_French);}
	}

	public string _Language_French_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Language_French);}
	}
	public string _Language_Portuguese 
	{
		get{return Get(MenuLocalizedID.Language_Portuguese);}
	}

	/// <summary>
	/// Last pair in the list. A new string needs a MenuLocalizedID member, a pair here in the same
	/// Get and GetUpper form, and an entry under that member's numeric value in the loaded data.
	/// </summary>
	public string _Language_Portuguese_Upper 
	{
		get{return GetUpper(MenuLocalizedID.Language_Portuguese);}
	}
	
	
}
