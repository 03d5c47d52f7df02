using UnityEngine;

/// <summary>
/// Names a license by its hash only, so a scene can hand out a license without holding the
/// license asset itself.
/// </summary>
public class LicenseReferenceAsset : ScriptableObject
{
	public int Hash;
}
