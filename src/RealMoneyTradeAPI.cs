/*
 * Wraps StoreAndroid purchase, consume and inventory-query calls behind one persistent component,
 * and turns the store's integer result codes into TradeResponse values for the caller's callback.
 * Start keeps the first instance and passes the store key once; later instances remove themselves.
 * The type is marked obsolete as an error, so any code that names it fails to compile.
 */
using UnityEngine;

[System.Obsolete("Use Unibill instead", true)]
public class RealMoneyTradeAPI : MonoBehaviour
{
	public string Google_KEY = "YOUR_GOOGLE_PLAY_LICENSE_KEY";
	
	/// <summary>
	/// Holds only the callback of the most recent buy or consume; starting another before the first
	/// completes means the earlier caller is never notified.
	/// </summary>
	private RMTStatus lastCallback;
	
	public enum TradeResponse { 
		Failed = -100,
		Canceled = 100,
		Success = 200,
		AlreadyBought = 300
	}
	
	
	public delegate void RMTStatus( TradeResponse response, string message );
	public delegate void QuerryResult(int result,string[] ownedSkus );
	public static RealMoneyTradeAPI Instance = null;
	
	void Start() {
		if( Instance == null ) {
			Instance = this;
			StoreAndroid.SetGoogleKey(Google_KEY);	
			GameObject.DontDestroyOnLoad(this);	
		} 
		else {
			GameObject.DestroyObject(this);
		}
	}
	
	public void CancelBuy() {
		StoreAndroid.StopPurchase();
	}
	
	public bool IsBusy() {
		return StoreAndroid.HasActivePurchase();
	}
	
	public void InitiateBuy(RealMoneyGoods.RealMoneyData data, RMTStatus callback) {
		lastCallback = callback;
		Debug.Log("Buying items on Android using google play id " + data.GooglePlayID );
		StoreAndroid.StartPurchase(this, data.GooglePlayID, string.Empty, OnPurchaseComplete);
	}
	
	public void InitiateConsume(RealMoneyGoods.RealMoneyData data, RMTStatus callback) {
		lastCallback = callback;
		Debug.Log("Buying items on Android using google play id " + data.GooglePlayID );
		StoreAndroid.StartConsume(this, data.GooglePlayID, data.GooglePlayType.ToString(), OnPurchaseComplete);
	}
	
	private void OnPurchaseComplete(int result,string message) {
		Debug.Log("Result from purchase " + result +" and message " + message );
		
		// Codes -1005 and -100 map to Canceled, 0 to Success, 7 to AlreadyBought, and every other
		// code to Failed with a warning.
		if( result == -1005 || result == -100 ) {
			// user canceled/no more app open (-1005) [BOTH ARE USER CANCELLED, only recommended way to handle this]
			lastCallback(TradeResponse.Canceled, message );
		} else if( result == 0 ) {
			// complete, 
			lastCallback(TradeResponse.Success, message );
		} else if( result == 7 ) {
			// alrady bought
			lastCallback(TradeResponse.AlreadyBought, message );
		} else {
			// unexpected stuff, generic error handle
			Debug.LogWarning("Unhandled error result ( " + result + " ) detected, message " + message );
			lastCallback(TradeResponse.Failed, message );
		}
		
	}
	
	
	public void InitiateQuerry( StoreAndroid.QuerryResult callback ) {
		Debug.Log("Querrying inventory on Android using google play");
		StoreAndroid.StartQuerry(this, callback);
	}
	

}
