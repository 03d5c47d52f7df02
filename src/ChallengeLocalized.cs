/*
 * Gives typed access to a table of challenge-related text strings, using the ChallengeLocalizedID
 * enum to choose each entry. Awake loads the table named by the path field through the inherited
 * Load, then publishes the component through the static Instance so other code can reach it. Every
 * lookup path goes through the inherited Get(int): Format fills the looked-up template with
 * arguments, and the Upper variants pass the result through the inherited ToUpper. The many
 * properties are thin pairs over Get and GetUpper, one plain and one upper-case per enum member,
 * so none of them holds state of its own.
 */
using UnityEngine;

public class ChallengeLocalized : Localizer
{
	/// <summary>
	/// The cast to int makes the call bind to the inherited Get(int) rather than recursing into
	/// Get(ChallengeLocalizedID), and the string it returns makes Format bind to the inherited
	/// Format(string, object[]). The args array is handed over unchanged, so for
	/// Format(ChallengeLocalizedID.Kill_With, 10) the Kill_With entry is fetched first and then
	/// filled with 10.
	/// </summary>
	public string Format(ChallengeLocalizedID id, params object[] args)
	{
		return Format(Get((int)id), args);
	}

	/// <summary>
	/// Uppercasing happens after substitution, so text inserted from args also goes through
	/// ToUpper, not just the template's own words.
	/// </summary>
	public string FormatUpper(ChallengeLocalizedID id, params object[] args)
	{
		return ToUpper(Format(id, args));
	}

	/// <summary>
	/// Only the enum member's numeric value reaches the base lookup, so renumbering or reordering
	/// ChallengeLocalizedID changes which entry every member and property here reads.
	/// </summary>
	public string Get(ChallengeLocalizedID id)
	{
		return Get((int)id);
	}

	/// <summary>
	/// Same lookup as Get(id), with the found string then passed through the inherited ToUpper.
	/// </summary>
	public string GetUpper(ChallengeLocalizedID id)
	{
		return ToUpper(Get(id));
	}

	/// <summary>
	/// Unity calls Awake once per component instance. Load runs before Instance is assigned, so
	/// code reading Instance sees this object only after its table load call has returned.
	/// </summary>
	private void Awake()
	{
		Load(ChallengeLocalized.path);
		// Each ChallengeLocalized that wakes overwrites this, so with several in a scene the last
		// one to run Awake wins. Until the first Awake, Instance is null.
		ChallengeLocalized.Instance = this;
	}

	/// <summary>
	/// The private setter leaves Awake as the only place in this class that assigns it.
	/// </summary>
	public static ChallengeLocalized Instance { get; private set; }

	/// <summary>
	/// Each property calls Get on every read and caches nothing, so it reflects whatever Load left
	/// loaded at the moment of the read. Every _X_Upper below differs from its _X only by the extra
	/// ToUpper.
	/// </summary>
	public string _Unknown
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Unknown);
		}
	}

	public string _Unknown_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Unknown);
		}
	}

	public string _NotYetUnlocked
	{
		get
		{
			return this.Get(ChallengeLocalizedID.NotYetUnlocked);
		}
	}

	public string _NotYetUnlocked_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.NotYetUnlocked);
		}
	}

	public string _Kill
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Kill);
		}
	}

	public string _Kill_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Kill);
		}
	}

	public string _Zombies
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Zombies);
		}
	}

	public string _Zombies_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Zombies);
		}
	}

	public string _With
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With);
		}
	}

	public string _With_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With);
		}
	}

	public string _Perform
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Perform);
		}
	}

	public string _Perform_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Perform);
		}
	}

	public string _Headshots
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Headshots);
		}
	}

	public string _Headshots_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Headshots);
		}
	}

	public string _Receive
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Receive);
		}
	}

	public string _Receive_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Receive);
		}
	}

	public string _Damage
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Damage);
		}
	}

	public string _Damage_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Damage);
		}
	}

	public string _Use
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Use);
		}
	}

	public string _Use_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Use);
		}
	}

	public string _Medkits
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Medkits);
		}
	}

	public string _Medkits_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Medkits);
		}
	}

	public string _Bandages
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Bandages);
		}
	}

	public string _Bandages_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Bandages);
		}
	}

	public string _Move
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Move);
		}
	}

	public string _Move_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Move);
		}
	}

	public string _Kilometer
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Kilometer);
		}
	}

	public string _Kilometer_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Kilometer);
		}
	}

	public string _Kilometers
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Kilometers);
		}
	}

	public string _Kilometers_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Kilometers);
		}
	}

	public string _Multihit
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Multihit);
		}
	}

	public string _Multihit_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Multihit);
		}
	}

	/// <summary>
	/// _Kill_With reads its own Kill_With entry rather than joining the _Kill and _With texts. The
	/// same holds for each underscore-joined id below.
	/// </summary>
	public string _Kill_With
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Kill_With);
		}
	}

	public string _Kill_With_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Kill_With);
		}
	}

	public string _Headshot_With
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Headshot_With);
		}
	}

	public string _Headshot_With_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Headshot_With);
		}
	}

	public string _Take_Damage
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Take_Damage);
		}
	}

	public string _Take_Damage_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Take_Damage);
		}
	}

	public string _Use_Amount
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Use_Amount);
		}
	}

	public string _Use_Amount_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Use_Amount);
		}
	}

	public string _Move_Km
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Move_Km);
		}
	}

	public string _Move_Km_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Move_Km);
		}
	}

	public string _Multihit_With
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Multihit_With);
		}
	}

	public string _Multihit_With_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Multihit_With);
		}
	}

	/// <summary>
	/// Get(id) already serves any ChallengeLocalizedID member, so a new enum member needs a
	/// property pair here only for callers that want named property access.
	/// </summary>
	public string _With_Any
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Any);
		}
	}

	public string _With_Any_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Any);
		}
	}

	public string _With_Pistols
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Pistols);
		}
	}

	public string _With_Pistols_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Pistols);
		}
	}

	public string _With_Rifles
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Rifles);
		}
	}

	public string _With_Rifles_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Rifles);
		}
	}

	public string _With_Nailgun
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Nailgun);
		}
	}

	public string _With_Nailgun_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Nailgun);
		}
	}

	public string _With_Bandage
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Bandage);
		}
	}

	public string _With_Bandage_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Bandage);
		}
	}

	public string _With_Medkits
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Medkits);
		}
	}

	public string _With_Medkits_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Medkits);
		}
	}

	public string _With_Melee
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Melee);
		}
	}

	public string _With_Melee_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Melee);
		}
	}

	public string _With_Smg
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Smg);
		}
	}

	public string _With_Smg_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Smg);
		}
	}

	public string _With_Shotgun
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Shotgun);
		}
	}

	public string _With_Shotgun_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Shotgun);
		}
	}

	public string _With_Assault
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Assault);
		}
	}

	public string _With_Assault_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Assault);
		}
	}

	public string _With_Revolver
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Revolver);
		}
	}

	public string _With_Revolver_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Revolver);
		}
	}

	public string _With_Launcher
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Launcher);
		}
	}

	public string _With_Launcher_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Launcher);
		}
	}

	public string _With_Grenade
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Grenade);
		}
	}

	public string _With_Grenade_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Grenade);
		}
	}

	public string _With_Revive
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Revive);
		}
	}

	public string _With_Revive_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Revive);
		}
	}

	public string _With_SlowTime
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_SlowTime);
		}
	}

	public string _With_SlowTime_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_SlowTime);
		}
	}

	public string _With_Buff
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Buff);
		}
	}

	public string _With_Buff_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Buff);
		}
	}

	public string _With_Autoturret
	{
		get
		{
			return this.Get(ChallengeLocalizedID.With_Autoturret);
		}
	}

	public string _With_Autoturret_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.With_Autoturret);
		}
	}

	public string _Statistics_GainLevel
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Statistics_GainLevel);
		}
	}

	public string _Statistics_GainLevel_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Statistics_GainLevel);
		}
	}

	public string _Statistics_BeatDown
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Statistics_BeatDown);
		}
	}

	public string _Statistics_BeatDown_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Statistics_BeatDown);
		}
	}

	/// <summary>
	/// The _Linebreaks ids are separate enum members from Kill_With, Headshot_With and
	/// Multihit_With, so they read separate entries instead of reformatting those texts.
	/// </summary>
	public string _Kill_With_Linebreaks
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Kill_With_Linebreaks);
		}
	}

	public string _Kill_With_Linebreaks_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Kill_With_Linebreaks);
		}
	}

	public string _Headshot_With_Linebreaks
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Headshot_With_Linebreaks);
		}
	}

	public string _Headshot_With_Linebreaks_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Headshot_With_Linebreaks);
		}
	}

	public string _Multihit_With_Linebreaks
	{
		get
		{
			return this.Get(ChallengeLocalizedID.Multihit_With_Linebreaks);
		}
	}

	public string _Multihit_With_Linebreaks_Upper
	{
		get
		{
			return this.GetUpper(ChallengeLocalizedID.Multihit_With_Linebreaks);
		}
	}

	/// <summary>
	/// The resource name that Awake hands to Load. Changing it changes which table every lookup in
	/// this class reads.
	/// </summary>
	private static readonly string path = "ChallengeLocalized";
}
