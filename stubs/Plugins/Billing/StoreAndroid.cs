// Stand-in for the Google Play billing bridge (StoreAndroid) and the Unibill store (UniStore). Nothing is
// bought here: a purchase or consume answers -1005 (user cancelled) next frame and the inventory holds
// nothing. Only a test's own call to StoreAndroid.AnswerPaidForTest makes one purchase of that product
// answer paid (0).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class StoreAndroid
{
	public delegate void QuerryResult(int result, string[] ownedSkus);

	private const int Ok = 0;
	private const int UserCancelled = -1005;

	private static readonly List<string> paidForTest = new List<string>();
	private static bool active;

	// Tests only: the next purchase or consume of this product answers paid.
	public static void AnswerPaidForTest(string sku)
	{
		paidForTest.Add(sku);
	}

	public static void SetGoogleKey(string key)
	{
	}

	public static bool HasActivePurchase()
	{
		return active;
	}

	// The active purchase then answers cancelled.
	public static void StopPurchase()
	{
		active = false;
	}

	public static void StartPurchase(MonoBehaviour caller, string sku, string payload, Action<int, string> callback)
	{
		Answer(sku, callback);
	}

	public static void StartConsume(MonoBehaviour caller, string sku, string type, Action<int, string> callback)
	{
		Answer(sku, callback);
	}

	public static void StartQuerry(MonoBehaviour caller, QuerryResult callback)
	{
		PluginCallbacks.NextFrame(() => callback(Ok, new string[0]));
	}

	private static void Answer(string sku, Action<int, string> callback)
	{
		active = true;
		PluginCallbacks.NextFrame(() =>
		{
			bool paid = active && paidForTest.Remove(sku);
			active = false;
			if (paid)
			{
				callback(Ok, sku);
			}
			else
			{
				callback(UserCancelled, "user cancelled");
			}
		});
	}
}

public class UniStore : MonoBehaviour
{
	public static UniStore s_instance { get; private set; }

	void Awake()
	{
		s_instance = this;
	}

	// Restores owned purchases: nothing is owned here.
	public void QueryInventory()
	{
	}
}
