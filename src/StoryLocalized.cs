/*
 * Component exposing story texts, loaded from the StoryLocalized table when Awake runs and
 * published through the static Instance. The enum value behind each accessor is cast to an int and
 * used directly as the row index, so StoryLocalizedID must keep the same order as the rows in
 * every language asset. The texts come in five numbered groups, and each is offered plain and
 * uppercased. Every getter reads the table at the moment it is called, so nothing is cached
 * between calls.
 */
using UnityEngine;

public class StoryLocalized : Localizer
{
    static readonly string path = "StoryLocalized";

    public StoryLocalized() : base() { }
    
    public string Format ( StoryLocalizedID id, params object[] args )
    {
        // The row text serves as the format string, so literal braces in a translation must be
        // doubled or string.Format throws FormatException.
        return Format(Get((int)id), args);
    }
    
    public string FormatUpper(StoryLocalizedID id, params object[] args)
    {
        // Uppercases the finished text, arguments included, using the table's culture.
        return ToUpper(Format(id, args));
    }
    
    public string Get(StoryLocalizedID id)
    {
        // The int cast selects the base Get(int); passing id unchanged would call this method
        // again without end.
        return Get((int)id);
    }
    
    public string GetUpper(StoryLocalizedID id)
    {
        // ToUpper falls back to CultureInfo.CurrentCulture only when the table's CultureInfo is
        // null.
        return ToUpper(Get(id));
    }

    private void Awake() {
        // Load runs before Instance is set, so code that reaches Instance after this Awake sees
        // the outcome of the load for the saved language.
        Load(path);
        // A StoryLocalized component that wakes later replaces this one as Instance.
        Instance = this;
    }

    public static StoryLocalized Instance { get; private set; }
    
    /// <summary>
    /// There are five Cabin entries. Each _Upper twin reads the same row as its plain getter and
    /// only changes the case.
    /// </summary>
    public string _Cabin1 { get { return Get(StoryLocalizedID.Cabin1); } }
    /// <summary>
    /// GetUpper calls ToUpper on every access, building a new string each time the property is
    /// read.
    /// </summary>
    public string _Cabin1_Upper { get { return GetUpper(StoryLocalizedID.Cabin1); } }
    public string _Cabin2 { get { return Get(StoryLocalizedID.Cabin2); } }
    public string _Cabin2_Upper { get { return GetUpper(StoryLocalizedID.Cabin2); } }
    public string _Cabin3 { get { return Get(StoryLocalizedID.Cabin3); } }
    public string _Cabin3_Upper { get { return GetUpper(StoryLocalizedID.Cabin3); } }
    public string _Cabin4 { get { return Get(StoryLocalizedID.Cabin4); } }
    public string _Cabin4_Upper { get { return GetUpper(StoryLocalizedID.Cabin4); } }
    public string _Cabin5 { get { return Get(StoryLocalizedID.Cabin5); } }
    public string _Cabin5_Upper { get { return GetUpper(StoryLocalizedID.Cabin5); } }
    /// <summary>
    /// Club runs from 1 to 10. The numbers in the names fix nothing on their own; only the enum
    /// values decide which row each getter reads.
    /// </summary>
    public string _Club1 { get { return Get(StoryLocalizedID.Club1); } }
    public string _Club1_Upper { get { return GetUpper(StoryLocalizedID.Club1); } }
    public string _Club2 { get { return Get(StoryLocalizedID.Club2); } }
    public string _Club2_Upper { get { return GetUpper(StoryLocalizedID.Club2); } }
    public string _Club3 { get { return Get(StoryLocalizedID.Club3); } }
    public string _Club3_Upper { get { return GetUpper(StoryLocalizedID.Club3); } }
    public string _Club4 { get { return Get(StoryLocalizedID.Club4); } }
    public string _Club4_Upper { get { return GetUpper(StoryLocalizedID.Club4); } }
    public string _Club5 { get { return Get(StoryLocalizedID.Club5); } }
    public string _Club5_Upper { get { return GetUpper(StoryLocalizedID.Club5); } }
    public string _Club6 { get { return Get(StoryLocalizedID.Club6); } }
    public string _Club6_Upper { get { return GetUpper(StoryLocalizedID.Club6); } }
    public string _Club7 { get { return Get(StoryLocalizedID.Club7); } }
    public string _Club7_Upper { get { return GetUpper(StoryLocalizedID.Club7); } }
    public string _Club8 { get { return Get(StoryLocalizedID.Club8); } }
    public string _Club8_Upper { get { return GetUpper(StoryLocalizedID.Club8); } }
    public string _Club9 { get { return Get(StoryLocalizedID.Club9); } }
    public string _Club9_Upper { get { return GetUpper(StoryLocalizedID.Club9); } }
    public string _Club10 { get { return Get(StoryLocalizedID.Club10); } }
    public string _Club10_Upper { get { return GetUpper(StoryLocalizedID.Club10); } }
    /// <summary>
    /// There are eleven Sewers entries, 1 through 11. Adding a row to the asset needs a matching
    /// StoryLocalizedID value and a getter pair here.
    /// </summary>
    public string _Sewers1 { get { return Get(StoryLocalizedID.Sewers1); } }
    public string _Sewers1_Upper { get { return GetUpper(StoryLocalizedID.Sewers1); } }
    public string _Sewers2 { get { return Get(StoryLocalizedID.Sewers2); } }
    public string _Sewers2_Upper { get { return GetUpper(StoryLocalizedID.Sewers2); } }
    public string _Sewers3 { get { return Get(StoryLocalizedID.Sewers3); } }
    public string _Sewers3_Upper { get { return GetUpper(StoryLocalizedID.Sewers3); } }
    public string _Sewers4 { get { return Get(StoryLocalizedID.Sewers4); } }
    public string _Sewers4_Upper { get { return GetUpper(StoryLocalizedID.Sewers4); } }
    public string _Sewers5 { get { return Get(StoryLocalizedID.Sewers5); } }
    public string _Sewers5_Upper { get { return GetUpper(StoryLocalizedID.Sewers5); } }
    public string _Sewers6 { get { return Get(StoryLocalizedID.Sewers6); } }
    public string _Sewers6_Upper { get { return GetUpper(StoryLocalizedID.Sewers6); } }
    public string _Sewers7 { get { return Get(StoryLocalizedID.Sewers7); } }
    public string _Sewers7_Upper { get { return GetUpper(StoryLocalizedID.Sewers7); } }
    public string _Sewers8 { get { return Get(StoryLocalizedID.Sewers8); } }
    public string _Sewers8_Upper { get { return GetUpper(StoryLocalizedID.Sewers8); } }
    public string _Sewers9 { get { return Get(StoryLocalizedID.Sewers9); } }
    public string _Sewers9_Upper { get { return GetUpper(StoryLocalizedID.Sewers9); } }
    public string _Sewers10 { get { return Get(StoryLocalizedID.Sewers10); } }
    public string _Sewers10_Upper { get { return GetUpper(StoryLocalizedID.Sewers10); } }
    public string _Sewers11 { get { return Get(StoryLocalizedID.Sewers11); } }
    public string _Sewers11_Upper { get { return GetUpper(StoryLocalizedID.Sewers11); } }
    /// <summary>
    /// Subway holds ten entries. A row index past the end of the loaded table throws
    /// IndexOutOfRangeException from the base Get.
    /// </summary>
    public string _Subway1 { get { return Get(StoryLocalizedID.Subway1); } }
    public string _Subway1_Upper { get { return GetUpper(StoryLocalizedID.Subway1); } }
    public string _Subway2 { get { return Get(StoryLocalizedID.Subway2); } }
    public string _Subway2_Upper { get { return GetUpper(StoryLocalizedID.Subway2); } }
    public string _Subway3 { get { return Get(StoryLocalizedID.Subway3); } }
    public string _Subway3_Upper { get { return GetUpper(StoryLocalizedID.Subway3); } }
    public string _Subway4 { get { return Get(StoryLocalizedID.Subway4); } }
    public string _Subway4_Upper { get { return GetUpper(StoryLocalizedID.Subway4); } }
    public string _Subway5 { get { return Get(StoryLocalizedID.Subway5); } }
    public string _Subway5_Upper { get { return GetUpper(StoryLocalizedID.Subway5); } }
    public string _Subway6 { get { return Get(StoryLocalizedID.Subway6); } }
    public string _Subway6_Upper { get { return GetUpper(StoryLocalizedID.Subway6); } }
    public string _Subway7 { get { return Get(StoryLocalizedID.Subway7); } }
    public string _Subway7_Upper { get { return GetUpper(StoryLocalizedID.Subway7); } }
    public string _Subway8 { get { return Get(StoryLocalizedID.Subway8); } }
    public string _Subway8_Upper { get { return GetUpper(StoryLocalizedID.Subway8); } }
    public string _Subway9 { get { return Get(StoryLocalizedID.Subway9); } }
    public string _Subway9_Upper { get { return GetUpper(StoryLocalizedID.Subway9); } }
    public string _Subway10 { get { return Get(StoryLocalizedID.Subway10); } }
    public string _Subway10_Upper { get { return GetUpper(StoryLocalizedID.Subway10); } }
    /// <summary>
    /// Shantytown has twelve entries, the largest group here.
    /// </summary>
    public string _Shantytown1 { get { return Get(StoryLocalizedID.Shantytown1); } }
    public string _Shantytown1_Upper { get { return GetUpper(StoryLocalizedID.Shantytown1); } }
    public string _Shantytown2 { get { return Get(StoryLocalizedID.Shantytown2); } }
    public string _Shantytown2_Upper { get { return GetUpper(StoryLocalizedID.Shantytown2); } }
    public string _Shantytown3 { get { return Get(StoryLocalizedID.Shantytown3); } }
    public string _Shantytown3_Upper { get { return GetUpper(StoryLocalizedID.Shantytown3); } }
    public string _Shantytown4 { get { return Get(StoryLocalizedID.Shantytown4); } }
    public string _Shantytown4_Upper { get { return GetUpper(StoryLocalizedID.Shantytown4); } }
    public string _Shantytown5 { get { return Get(StoryLocalizedID.Shantytown5); } }
    public string _Shantytown5_Upper { get { return GetUpper(StoryLocalizedID.Shantytown5); } }
    public string _Shantytown6 { get { return Get(StoryLocalizedID.Shantytown6); } }
    public string _Shantytown6_Upper { get { return GetUpper(StoryLocalizedID.Shantytown6); } }
    public string _Shantytown7 { get { return Get(StoryLocalizedID.Shantytown7); } }
    public string _Shantytown7_Upper { get { return GetUpper(StoryLocalizedID.Shantytown7); } }
    public string _Shantytown8 { get { return Get(StoryLocalizedID.Shantytown8); } }
    public string _Shantytown8_Upper { get { return GetUpper(StoryLocalizedID.Shantytown8); } }
    public string _Shantytown9 { get { return Get(StoryLocalizedID.Shantytown9); } }
    public string _Shantytown9_Upper { get { return GetUpper(StoryLocalizedID.Shantytown9); } }
    public string _Shantytown10 { get { return Get(StoryLocalizedID.Shantytown10); } }
    public string _Shantytown10_Upper { get { return GetUpper(StoryLocalizedID.Shantytown10); } }
    public string _Shantytown11 { get { return Get(StoryLocalizedID.Shantytown11); } }
    public string _Shantytown11_Upper { get { return GetUpper(StoryLocalizedID.Shantytown11); } }
    public string _Shantytown12 { get { return Get(StoryLocalizedID.Shantytown12); } }
    /// <summary>
    /// Every property above reads through Get or GetUpper, so after a language change a Reload is
    /// picked up on the next read.
    /// </summary>
    public string _Shantytown12_Upper { get { return GetUpper(StoryLocalizedID.Shantytown12); } }
}
