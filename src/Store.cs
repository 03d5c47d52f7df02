using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Buys options for the player: with the in-game currencies, which are licenses the player owns a
/// count of (Gold is the cash coins, Diamond the gold gems), or with real money through the
/// platform's billing. Made on first use and kept through level loads, so a level started from
/// the menu still finds it.
/// </summary>
public class Store : MonoBehaviour
{
	/// <summary>
	/// Cash pays an option's goldCost with the Gold license, Gold pays its diamondCost with the
	/// Diamond license. Gem is the level screen's name for Cash.
	/// </summary>
	public enum Currency
	{
		Gold,
		Cash,
		Gem = Cash
	}

	// The coins are the license named Cash in the data, the gems the one named Gold.
	private const string GoldPath = "Currencies/Cash";
	private const string DiamondPath = "Currencies/Gold";

	private static Store instance;

	/// <summary>
	/// The real-money goods waiting for the billing's answer; null when no purchase is running.
	/// </summary>
	private RealMoneyGoods pendingGoods;

	public static Store Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = new GameObject("Store");
				instance = go.AddComponent<Store>();
				DontDestroyOnLoad(go);
			}
			return instance;
		}
	}

	/// <summary>
	/// False until something has asked for Instance.
	/// </summary>
	public static bool isInstanceAvailable
	{
		get { return instance != null; }
	}

	/// <summary>
	/// True while a real-money purchase waits for the billing's answer.
	/// </summary>
	public bool busy
	{
		get { return pendingGoods != null; }
	}

	public License Gold
	{
		get { return Resources.Load(GoldPath) as License; }
	}

	public License Diamond
	{
		get { return Resources.Load(DiamondPath) as License; }
	}

	public int GetGold()
	{
		return PlayerProgress.GetAcquired(Gold.Hash);
	}

	public int GetDiamonds()
	{
		return PlayerProgress.GetAcquired(Diamond.Hash);
	}

	/// <summary>
	/// An option can be bought with a currency when it has a price in it (0 means not for sale in
	/// that currency), the player's level reaches that price's level requirement, the player owns
	/// fewer than MaxCount of it, and owns at least the price of the currency.
	/// </summary>
	public bool CanBuy(EquipOptionAsset option, Currency currency)
	{
		int price = GetPrice(option, currency);
		if (price <= 0)
			return false;

		int requiredLevel = (currency == Currency.Gold) ? option.Option.levelRequirementGold : option.Option.levelRequirement;
		if (requiredLevel > PlayerProgress.GetPlayerLevel())
			return false;

		if (PlayerProgress.GetAcquired(option.Hash) >= option.MaxCount)
			return false;

		return PlayerProgress.GetAcquired(GetLicense(currency).Hash) >= price;
	}

	/// <summary>
	/// Takes the price, grants the option (with its sub-licenses), saves the licenses and calls back
	/// true. A purchase CanBuy refuses changes nothing and calls back false.
	/// </summary>
	public void Buy(EquipOptionAsset option, Currency currency, System.Action<bool> callback, bool sendToAPI = false)
	{
		if (!CanBuy(option, currency))
		{
			callback(false);
			return;
		}

		PlayerProgress.UseConsumable(GetLicense(currency).Hash, GetPrice(option, currency));
		PlayerProgress.AddConsumableRecursive(option, 1);
		PlayerProgress.SaveSettings(sendToAPI, PlayerProgress.ProgressArea.Items);

		callback(true);
	}

	/// <summary>
	/// Hands the return data to ExternalScene (which drops the request when there is no internet)
	/// and asks the billing for the goods: currency packs are consumed so they can be bought again,
	/// anything else is bought once. When the billing answers paid, the goods and their
	/// sub-licenses are granted and saved.
	/// </summary>
	public void BuyRMT(RealMoneyGoods goods, Hashtable data)
	{
		if (busy)
			return;

		ExternalScene.Load(data);
		if (ExternalScene.GetReturnData() == null)
			return;

		pendingGoods = goods;
		RealMoneyGoods.RealMoneyData billing = goods.RealMoney;
		if (goods is CurrencyOptionAsset)
			StoreAndroid.StartConsume(this, billing.GooglePlayID, billing.GooglePlayType.ToString(), OnPurchaseComplete);
		else
			StoreAndroid.StartPurchase(this, billing.GooglePlayID, string.Empty, OnPurchaseComplete);
	}

	/// <summary>
	/// Billing result 0 is paid; anything else (cancelled, failed) grants nothing.
	/// </summary>
	private void OnPurchaseComplete(int result, string message)
	{
		RealMoneyGoods goods = pendingGoods;
		pendingGoods = null;
		Debug.Log("Result from purchase " + result + " and message " + message);

		if (result == 0)
		{
			PlayerProgress.AddConsumableRecursive(goods, 1);
			PlayerProgress.SaveSettings(true, PlayerProgress.ProgressArea.Items);
		}
	}

	/// <summary>
	/// Analytics for goods the player got outside the game's own shop, such as a rewarded video.
	/// </summary>
	public void LogExternalBuyEvent(RealMoneyGoods goods, int price, string source)
	{
		Dictionary<string, string> param = new Dictionary<string, string>();
		param.Add("Item", goods.name);
		param.Add("Price", price.ToString());
		param.Add("Source", source);
		FlurryApi.LogEventWithParams("External Buy", param);
	}

	private int GetPrice(EquipOptionAsset option, Currency currency)
	{
		return (currency == Currency.Gold) ? option.Option.diamondCost : option.Option.goldCost;
	}

	private License GetLicense(Currency currency)
	{
		return (currency == Currency.Gold) ? Diamond : Gold;
	}
}
