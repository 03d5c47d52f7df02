using System;
using UnityEngine;

/// <summary>
/// An option bought with real money through the store of the platform. Buying it grants its
/// sub-licenses (for example 100 Gold).
/// </summary>
public class RealMoneyGoods : EquipOptionAsset
{
	/// <summary>
	/// Google Play's product kinds, passed on by name.
	/// </summary>
	public enum GoogleProductType
	{
		inapp,
		subs
	}

	[Serializable]
	public class RealMoneyData
	{
		public string GooglePlayID;
		public GoogleProductType GooglePlayType;
	}

	public RealMoneyData RealMoney;
}
