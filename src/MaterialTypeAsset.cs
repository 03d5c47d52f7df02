using UnityEngine;

/// <summary>
/// A crafting material, paid (besides currency) to upgrade weapons.
/// </summary>
public class MaterialTypeAsset : EquipOptionAsset
{
}
