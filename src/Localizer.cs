/*
 * Base component that loads a LocalizationTable asset from Resources for a given path and the
 * chosen language, then serves its strings by index. Load records the path so Reload can repeat
 * it. Get, Format and ToUpper all read whichever table the last load set.
 */
using UnityEngine;
using System.Globalization;

public class Localizer : MonoBehaviour
{
    public const string SELECTED_LANGUAGE = "LANGUAGE";

    private LocalizationTable table;
    public CultureInfo culture { get { return table.CultureInfo ?? CultureInfo.CurrentCulture; } }
    public string previous_path = string.Empty;

    public void Reload ()
    {
        if (previous_path != string.Empty) {
            Load(previous_path);
        }
    }

    protected void Load ( string path )
    {
        previous_path = path;
        string language = PlayerPrefsUtility.GetStringValue(SELECTED_LANGUAGE, Application.systemLanguage.ToString());
        PlayerPrefs.SetString(SELECTED_LANGUAGE, language);

        // For example, path "TipsLocalized" with language "French" loads
        // "Localization/TipsLocalized_French". A missing asset falls back to the _English one.
        table = Resources.Load("Localization/" + path + "_" + language) as LocalizationTable;
        if (table == null)
            table = Resources.Load("Localization/" + path + "_English") as LocalizationTable;

        if (table != null)
            table.CultureInfo = !string.IsNullOrEmpty(table.Culture) ? new CultureInfo(table.Culture) : CultureInfo.CurrentCulture;
    }

    void OnDestroy ()
    {
        table = null;
    }

    protected string Format ( string x, params object[] args )
    {
        return string.Format(x, args);
    }

    /// <summary>
    /// Requires a loaded table and 0 &lt;= id &lt; Table.Length.
    /// </summary>
    protected string Get ( int id )
    {
        return table.Table[id];
    }

    public string ToUpper ( string x )
    {
        return x.ToUpper(table.CultureInfo ?? CultureInfo.CurrentCulture);
    }
}
