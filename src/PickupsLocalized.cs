/*
 * Component exposing pickup message strings, loaded from the PickupsLocalized table in Awake and
 * published through the static Instance. Enum values are cast to ints and used directly as row
 * indexes, so each PickupsLocalizedID value must match its row in every language asset. Each text
 * is offered plain and uppercased, and both forms are read from the table on every access.
 */
using UnityEngine;

public class PickupsLocalized : Localizer
{
    static readonly string path = "PickupsLocalized";

    public PickupsLocalized() : base() { }
    
    public string Format ( PickupsLocalizedID id, params object[] args )
    {
        // Placeholders such as {0} are filled by string.Format; for example, a row "{0} rounds"
        // with argument 30 gives "30 rounds".
        return Format(Get((int)id), args);
    }
    
    public string FormatUpper(PickupsLocalizedID id, params object[] args)
    {
        // Uppercasing follows the table's culture, so the result can differ by language, for
        // example the Turkish dotted capital I.
        return ToUpper(Format(id, args));
    }
    
    public string Get(PickupsLocalizedID id)
    {
        return Get((int)id);
    }
    
    public string GetUpper(PickupsLocalizedID id)
    {
        return ToUpper(Get(id));
    }

    private void Awake() {
        Load(path);
        // Set after Load, so Instance is published even when neither the chosen-language asset nor
        // the English asset exists.
        Instance = this;
    }

    public static PickupsLocalized Instance { get; private set; }
    
    /// <summary>
    /// Each getter indexes the table at call time, so after a Reload later reads return the new
    /// language without re-fetching the component.
    /// </summary>
    public string _FoundAmmo { get { return Get(PickupsLocalizedID.FoundAmmo); } }
    public string _FoundAmmo_Upper { get { return GetUpper(PickupsLocalizedID.FoundAmmo); } }
    public string _FoundPistolAmmo { get { return Get(PickupsLocalizedID.FoundPistolAmmo); } }
    public string _FoundPistolAmmo_Upper { get { return GetUpper(PickupsLocalizedID.FoundPistolAmmo); } }
    public string _FoundRevolverAmmo { get { return Get(PickupsLocalizedID.FoundRevolverAmmo); } }
    public string _FoundRevolverAmmo_Upper { get { return GetUpper(PickupsLocalizedID.FoundRevolverAmmo); } }
    public string _FoundShotgunAmmo { get { return Get(PickupsLocalizedID.FoundShotgunAmmo); } }
    public string _FoundShotgunAmmo_Upper { get { return GetUpper(PickupsLocalizedID.FoundShotgunAmmo); } }
    public string _FoundSMGAmmo { get { return Get(PickupsLocalizedID.FoundSMGAmmo); } }
    public string _FoundSMGAmmo_Upper { get { return GetUpper(PickupsLocalizedID.FoundSMGAmmo); } }
    public string _FoundRifleAmmo { get { return Get(PickupsLocalizedID.FoundRifleAmmo); } }
    public string _FoundRifleAmmo_Upper { get { return GetUpper(PickupsLocalizedID.FoundRifleAmmo); } }
    public string _FoundAssaultRifleAmmo { get { return Get(PickupsLocalizedID.FoundAssaultRifleAmmo); } }
    public string _FoundAssaultRifleAmmo_Upper { get { return GetUpper(PickupsLocalizedID.FoundAssaultRifleAmmo); } }
    public string _FoundRocket { get { return Get(PickupsLocalizedID.FoundRocket); } }
    public string _FoundRocket_Upper { get { return GetUpper(PickupsLocalizedID.FoundRocket); } }
    public string _FoundGrenade { get { return Get(PickupsLocalizedID.FoundGrenade); } }
    public string _FoundGrenade_Upper { get { return GetUpper(PickupsLocalizedID.FoundGrenade); } }
    public string _FoundThrowingAmmo { get { return Get(PickupsLocalizedID.FoundThrowingAmmo); } }
    public string _FoundThrowingAmmo_Upper { get { return GetUpper(PickupsLocalizedID.FoundThrowingAmmo); } }
    public string _YouGot { get { return Get(PickupsLocalizedID.YouGot); } }
    public string _YouGot_Upper { get { return GetUpper(PickupsLocalizedID.YouGot); } }
}
