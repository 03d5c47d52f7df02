/*
 * Serializable record holding a readable zone name, a type, and separate Android and iOS zone ids.
 */
using UnityEngine;

[System.Serializable]
public class ADCAdEntry
{
    public string readableZoneName;
    public ADCVideoZoneType type;
    public string videoZoneIdAndroid;
    public string videoZoneIdIOS;                         
}
