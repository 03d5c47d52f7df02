using System;
using System.Text;
using UnityEngine;

/// <summary>
/// An option that a user has available to them to equip for some part of the game. Relevant
/// data like name, join table, slot, and others are stored here. 
/// </summary>
[Serializable]
public class EquipOption
{
	// info on the item
	public string name;
	
	public ItemNamesLocalizedID translatedNameId;
	public ItemNamesLocalizedID slotPrefixId;
		
	// slot type
	public EquipSlotType type; 
		
	// image associatd with the equipment option, for use in shop components
	public UITexture uiTexture;
		
	// sale data (all to do with the category that holds this equipper in the inventory)
	public bool forSale;		// is this item able to be purchased with money generated in game (weapons)? true for weapons, grenades, utilitybelt. false for character cause sold elsewhere
	public bool canEquip;		// if the Shop can request this item be equip (ie- player level is high enough) - for those categories that know the player level (equipslot)
	public int levelRequirementGold;
	public int levelRequirement; // if player level-- not category level but overall game level -- is equal or greater than this level, the item can be bought 
	public int goldCost;		// cost if item can be bought with money generated in the game (weapons, grenades, utility. false for character cause sold elsewhere)
	public int diamondCost;		// cost if item is bought - false for character... due to category things
    public int creditCost;      // type of unlimited currency with hard limits 
    
    public int rank;			// a level indicator for items with multiple levels evailable
	
	// large image for this item
	public string largeImage;
    
    /// <summary>
    /// Returns a human readable full name for this element.
    /// </summary>
    /// <returns>The human readable name.</returns>
    public string translatedName()
    {
        // Without a localization instance the raw name is used.
        var localized = ItemNamesLocalized.Instance;
        if (localized != null)
            return translatedName(localized);
        else
            return name;
	}
    
    public string translatedName(ItemNamesLocalized instance)
    {
        var translatedId = this.translatedNameId;
        // None means no translation; the raw name is returned.
        if (translatedId != ItemNamesLocalizedID.None)
        {
            return instance.Get(translatedId);
        }
        else
        {
            return name;
        }
    }
    
    public string translatedFullName()
    {
        var localized = ItemNamesLocalized.Instance;
        if (localized != null)
            return translatedFullName(localized);
        else
            return name;
	}
    
    public string translatedFullName(ItemNamesLocalized instance)
    {
		// 32 is only the starting capacity; longer names still fit.
		var builder = new StringBuilder(32);
		var translatedId = this.translatedNameId;
		if (translatedId != ItemNamesLocalizedID.None)
		{
			builder.Append(instance.Get(translatedId));
			
			// If the item has a slot prefix, add it to the name.
			translatedId = this.slotPrefixId;
			// Prefix and rank are added only when both are set: "Rifle", "Mk" and rank 2 give
			// "Rifle Mk 2"; rank 0 adds nothing.
			if (translatedId != ItemNamesLocalizedID.None && this.rank != 0)
			{
                var slotPrefix = instance.Get(translatedId);
				builder.Append(' ').Append(slotPrefix).Append(' ').Append(this.rank);
			}
		}
		else
		{
			// An untranslated item never gets the prefix or rank.
			builder.Append(this.name);
		}
		return builder.ToString();
    }

}
