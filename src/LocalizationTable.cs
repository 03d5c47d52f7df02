/*
 * Asset holding localized strings by row index plus a culture name.
 */
using UnityEngine;
using System.Globalization;

public class LocalizationTable : ScriptableObject
{
    public string[] Table;
    public string Culture;
    public CultureInfo CultureInfo = new CultureInfo ("en-US");
}
