/*
 * Component exposing the notification strings. Awake loads the NotificationsLocalized table and
 * publishes this object as Instance, and every accessor maps an enum value to its row index.
 */
using UnityEngine;

public class NotificationsLocalized : Localizer
{
    static readonly string path = "NotificationsLocalized";

    public NotificationsLocalized() : base() { }
    
    public string Format ( NotificationsLocalizedID id, params object[] args )
    {
        return Format(Get((int)id), args);
    }
    
    public string FormatUpper(NotificationsLocalizedID id, params object[] args)
    {
        // Uppercases after formatting, so inserted arguments are uppercased too.
        return ToUpper(Format(id, args));
    }
    
    public string Get(NotificationsLocalizedID id)
    {
        // The int cast selects the base Get(int); passing id unchanged would call this method
        // again without end.
        return Get((int)id);
    }
    
    public string GetUpper(NotificationsLocalizedID id)
    {
        return ToUpper(Get(id));
    }

    private void Awake() {
        Load(path);
        // Instance holds whichever component ran Awake last, and it is set even when no table
        // loaded.
        Instance = this;
    }

    public static NotificationsLocalized Instance { get; private set; }
    
    public string _Daily_Bonus { get { return Get(NotificationsLocalizedID.Daily_Bonus); } }
    public string _Daily_Bonus_Upper { get { return GetUpper(NotificationsLocalizedID.Daily_Bonus); } }
    public string _Special_Event { get { return Get(NotificationsLocalizedID.Special_Event); } }
    public string _Special_Event_Upper { get { return GetUpper(NotificationsLocalizedID.Special_Event); } }
    public string _Cash_Giveaway { get { return Get(NotificationsLocalizedID.Cash_Giveaway); } }
    public string _Cash_Giveaway_Upper { get { return GetUpper(NotificationsLocalizedID.Cash_Giveaway); } }
}
