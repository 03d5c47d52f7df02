/*
 * Holds a License array inside one serializable object for Unity serialization.
 */
using UnityEngine;

[System.Serializable]
public class NestedLicenseList{
	public License[] items;
}
