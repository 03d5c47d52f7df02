using System;
using UnityEngine;

/// <summary>
/// A currency option, with stats describing its type and description.
/// </summary>
public class CurrencyOptionAsset : RealMoneyGoods
{
	/// <summary>
	/// Unity stores enum fields as integers, so reordering these changes what saved data means.
	/// </summary>
	public enum CurrencyType
	{
		Unlimited,		// earnable forever no matter how much is earned
		Limited,		// limited quantity can be earned forever no matter how much is earned
		Commercial,		// like a hat, you either have it or you don't
        Level,          // reward for going to the next level, resets on level up
        LevelReset      // similar to commercial in the sense it is not reset on level up but rather used in getting to the next level.
	}
	
	// stats specific to the currency type
	[Serializable]
	public class CurrencyStats
	{
		public CurrencyType Type;
		public ItemsLocalizedID LocalizedDescription;
		public string Description;
	}
	
	// a copy of the stats from IAP data for each currency
	public CurrencyStats Stats;
    
    public static CurrencyOptionAsset Get(int hash)
    {
        // Linear search; the first currency with a matching hash wins.
        foreach (var curr in PlayerProfile.Currencies)
        {
            if (curr.Hash == hash)
                return curr as CurrencyOptionAsset;
        }
        // Callers must handle null when no currency has that hash.
        return null;		// just in case we somehow don't find one
    }
}
