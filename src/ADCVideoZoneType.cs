/*
 * Enumerates video zone kinds: None, Interstitial or V4VC; warnings 169 and 414 are silenced.
 */
#pragma warning disable 169       // Never used warning.
#pragma warning disable 414       // Value assigned not used.

public enum ADCVideoZoneType
{
	None,
	Interstitial,
	V4VC,
}
