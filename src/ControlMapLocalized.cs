/*
 * Gives typed access to a table of control-mapping labels, keyed by the ControlMapLocalizedID
 * enum, following the same pattern as the challenge text class. Awake loads the table named by
 * path and then sets the static Instance. Every property and method ends in the inherited
 * Get(int), optionally followed by Format or ToUpper.
 */
using UnityEngine;

public class ControlMapLocalized : Localizer
{
	/// <summary>
	/// The int cast binds to the inherited Get(int), and the resulting string binds to the
	/// inherited Format(string, object[]), so neither call recurses into this class's typed
	/// overloads.
	/// </summary>
	public string Format(ControlMapLocalizedID id, params object[] args)
	{
		return Format(Get((int)id), args);
	}

	/// <summary>
	/// ToUpper is applied to the formatted result, so substituted arguments are uppercased along
	/// with the template.
	/// </summary>
	public string FormatUpper(ControlMapLocalizedID id, params object[] args)
	{
		return ToUpper(Format(id, args));
	}

	/// <summary>
	/// Only the enum's numeric value is passed on, so the order of ControlMapLocalizedID members
	/// decides which entry each name reads.
	/// </summary>
	public string Get(ControlMapLocalizedID id)
	{
		return Get((int)id);
	}

	public string GetUpper(ControlMapLocalizedID id)
	{
		return ToUpper(Get(id));
	}

	/// <summary>
	/// Load runs before Instance is set, so Instance points to this object only after its load call
	/// has finished.
	/// </summary>
	private void Awake()
	{
		Load(ControlMapLocalized.path);
		// A later-waking ControlMapLocalized replaces this one. Instance stays null until some
		// instance has run Awake.
		ControlMapLocalized.Instance = this;
	}

	public static ControlMapLocalized Instance { get; private set; }

	/// <summary>
	/// Properties look up the text anew on every read and cache nothing. Each _Upper twin adds only
	/// ToUpper.
	/// </summary>
	public string _StrafeLeft
	{
		get
		{
			return this.Get(ControlMapLocalizedID.StrafeLeft);
		}
	}

	public string _StrafeLeft_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.StrafeLeft);
		}
	}

	public string _MoveForward
	{
		get
		{
			return this.Get(ControlMapLocalizedID.MoveForward);
		}
	}

	public string _MoveForward_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.MoveForward);
		}
	}

	public string _LookLeft
	{
		get
		{
			return this.Get(ControlMapLocalizedID.LookLeft);
		}
	}

	public string _LookLeft_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.LookLeft);
		}
	}

	public string _LookUp
	{
		get
		{
			return this.Get(ControlMapLocalizedID.LookUp);
		}
	}

	public string _LookUp_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.LookUp);
		}
	}

	public string _Fire
	{
		get
		{
			return this.Get(ControlMapLocalizedID.Fire);
		}
	}

	public string _Fire_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.Fire);
		}
	}

	public string _Scope
	{
		get
		{
			return this.Get(ControlMapLocalizedID.Scope);
		}
	}

	public string _Scope_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.Scope);
		}
	}

	public string _Reload
	{
		get
		{
			return this.Get(ControlMapLocalizedID.Reload);
		}
	}

	public string _Reload_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.Reload);
		}
	}

	public string _ToggleWeapon
	{
		get
		{
			return this.Get(ControlMapLocalizedID.ToggleWeapon);
		}
	}

	public string _ToggleWeapon_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.ToggleWeapon);
		}
	}

	public string _ToggleItem
	{
		get
		{
			return this.Get(ControlMapLocalizedID.ToggleItem);
		}
	}

	public string _ToggleItem_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.ToggleItem);
		}
	}

	public string _NextWeapon
	{
		get
		{
			return this.Get(ControlMapLocalizedID.NextWeapon);
		}
	}

	public string _NextWeapon_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.NextWeapon);
		}
	}

	public string _PreviousWeapon
	{
		get
		{
			return this.Get(ControlMapLocalizedID.PreviousWeapon);
		}
	}

	public string _PreviousWeapon_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.PreviousWeapon);
		}
	}

	public string _NextItem
	{
		get
		{
			return this.Get(ControlMapLocalizedID.NextItem);
		}
	}

	public string _NextItem_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.NextItem);
		}
	}

	public string _PreviousItem
	{
		get
		{
			return this.Get(ControlMapLocalizedID.PreviousItem);
		}
	}

	public string _PreviousItem_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.PreviousItem);
		}
	}

	public string _Select
	{
		get
		{
			return this.Get(ControlMapLocalizedID.Select);
		}
	}

	public string _Select_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.Select);
		}
	}

	public string _Start
	{
		get
		{
			return this.Get(ControlMapLocalizedID.Start);
		}
	}

	public string _Start_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.Start);
		}
	}

	public string _Button_Skip
	{
		get
		{
			return this.Get(ControlMapLocalizedID.Button_Skip);
		}
	}

	public string _Button_Skip_Upper
	{
		get
		{
			return this.GetUpper(ControlMapLocalizedID.Button_Skip);
		}
	}

	/// <summary>
	/// The table name passed to Load in Awake.
	/// </summary>
	private static readonly string path = "ControlMapLocalized";
}
