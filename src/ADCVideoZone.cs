using UnityEngine;

// holds a zone id and its video zone type
public class ADCVideoZone {
	// unique ADColony ID for zone
	public string zoneId = string.Empty;
	
	// video zone type
	public ADCVideoZoneType zoneType;
	
	// ctor for the zone class
	public ADCVideoZone( string newZoneId, ADCVideoZoneType newVideoZoneType ) {
		// Values are stored exactly as given.
		zoneId = newZoneId;
		zoneType = newVideoZoneType;
	}
}
