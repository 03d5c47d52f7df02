/*
 * Component that loads the TipsLocalized table in Awake and reads tip texts by enum index. It
 * offers plain and formatted access only, with no uppercase accessors.
 */
using UnityEngine;

public class TipsLocalized : Localizer
{
    static readonly string path = "TipsLocalized";

    public TipsLocalized() : base() { }
    
    public string Format ( TipsLocalizedID id, params object[] args )
    {
        return Format(Get((int)id), args);
    }
    
    public string Get(TipsLocalizedID id)
    {
        return Get((int)id);
    }

    private void Awake() {
        Load(path);
        Instance = this;
    }

    public static TipsLocalized Instance { get; private set; }
}
