/*
 * Runs an outside action (video ad, rating or shop) requested through Load, which keeps the action
 * and its data in static fields that outlive scene loads. Without internet it shows a popup and
 * clears them. Otherwise video ads and shop stay in the current scene through Start_Internal, and
 * every other action loads the "ExternalScene" scene. There, Awake mutes audio and Start launches
 * the action. Regaining focus, Escape or the timeout then leads to Quit, which returns to the main
 * menu.
 */
using System.Collections;
using UnityEngine;

public class ExternalScene : MonoBehaviour {
	public enum Action
	{
		None = 0,
		VideoAd,
		Rate,
		Shop
	}
	
	private static Hashtable actionData = null;
	private static Hashtable returnData = null;
	private static Action	action = Action.None; 
	
	/// <summary>
	/// Lets Quit load the main menu only once, even when focus, timeout and Escape all fire.
	/// </summary>
	private bool canQuit = true;
	
	private float timer = 0.0f;
	private float timeout = 5.0f;
	
	void Awake()
	{
		Zenlatec.Instance.CanSynchData = false;
		DisableSound();
	}
	
	void OnDestroy()
	{
		EnableSound();
	}
	
	static void EnableSound()
	{
		AudioListener.volume = UserGameSettings.activeAudioVolume;
		AudioListener.pause = false;
	}
	
	static void DisableSound()
	{
		AudioListener.volume = 0.0f;
		AudioListener.pause = true;
	}
	
	
	static bool showVideoAd()
	{
		// Removing the handler before adding it keeps it subscribed at most once, so repeated
		// calls cannot grant the reward twice.
		CCHeyzap.onIncentivizedAd -= AdColonyCallback;
		CCHeyzap.onIncentivizedAd += AdColonyCallback;
		bool success = false;
		if( CCHeyzap.showIncentivizedAd( "default" ) )
		{
			success = true;
			DisableSound();
		}

		return success;
	}
		
	void Start () 
	{
		bool didRequest = false;
		canQuit = true;
		timer = 0.0f;
		switch( action )
		{
			case Action.VideoAd:
				break;
			case Action.Rate:
				Rate();
				break;
			case Action.Shop:
				// Shop needs no outside app here, so it is treated as already answered and quits
				// straight away.
				didRequest = true;
				break;
		}
		
		if( didRequest )
		{
			OnApplicationFocus( true );
		}
	}
	
	static void Start_Internal()
	{
		switch( action )
		{
			case Action.VideoAd:
				if( !showVideoAd() )
				{
					GenericPopupContent popupContent = new GenericPopupContent(1);
					popupContent.buttonsText[0] = MenuLocalized.Instance.Get( MenuLocalizedID.Ok ).ToUpper();
					popupContent.caption = MenuLocalized.Instance.Get( MenuLocalizedID.Unavailable ).ToUpper();
					popupContent.message = MenuLocalized.Instance.Get( MenuLocalizedID.NoVideoAvailable ).ToUpper();
					GenericPopup.Instance.EnqueuePopup(popupContent);					
				}

				break;
		}
	}	
	
	void Update () 
	{
		// The timer is reset in Start and grows by frame time, so once it passes timeout (5 s)
		// this branch runs every frame; canQuit limits it to one menu load.
		if( ( timer > timeout ) || Input.GetKey( KeyCode.Escape ) )
		{
			OnApplicationFocus( true ); //## Assume we have been rejected.
		}
		timer += Time.deltaTime;
	}
	
	static void AdColonyCallback( bool didPlay )
	{
		// Rewards are granted only when the ad played and the stored data holds an "Item". Every
		// sub-license count is added as a consumable. Sub-licenses with hash 30 also add their
		// count, followed by the localized gold and added-to-inventory words, to the popup text.
		if( didPlay && actionData.ContainsKey( "Item" ))
		{
			RealMoneyGoods rmGoods = (RealMoneyGoods)actionData["Item"];
			string	mox = string.Empty;
			string	mox2 = " "+MenuLocalized.Instance.Get( MenuLocalizedID.Gold )+" "+MenuLocalized.Instance.Get( MenuLocalizedID.AddedToInventory );
			mox2 = mox2.ToUpper();
			foreach( License.SubLicense subLicense in rmGoods.SubLicenses )
			{
				PlayerProgress.AddConsumable( subLicense.License.Hash, subLicense.Count );
				if( subLicense.License.Hash == 30 ) 
					mox+= subLicense.Count+mox2;
			}
			PlayerProgress.SaveSettings( false, PlayerProgress.ProgressArea.Items );
			// Analytics.
			Store.Instance.LogExternalBuyEvent(rmGoods, 0, "AdColony");
			
			GenericPopupContent popupContent = new GenericPopupContent(1);
			popupContent.buttonsText[0] = MenuLocalized.Instance.Get( MenuLocalizedID.Ok ).ToUpper();
			popupContent.buttonsResponses[0] = GenericPopup.Response.Close;
			popupContent.message = mox;
			popupContent.caption = MenuLocalized.Instance.Get( MenuLocalizedID.ThankYou ).ToUpper();
			GenericPopup.Instance.EnqueuePopup(popupContent);		
		}
		// Whatever the outcome, the handler is removed, audio is restored and the static state is
		// cleared.
		CCHeyzap.onIncentivizedAd -= AdColonyCallback;
		EnableSound();	
		Reset();
	}	
	
	public void AdColonySuccess()
	{
		AdColonyCallback( true );
	}
	
	public void AdColonyFailure()
	{
		AdColonyCallback( false );
	}
	
	private void AdCallback( string message )
	{
		OnApplicationPause( false );
	}
	
	void OnApplicationFocus(bool focusStatus)
	{
		OnApplicationPause( !focusStatus );
	}
	
	/// <summary>
	/// Pause false means the app is in front again; the switch does nothing per action, so any
	/// resume ends in Quit.
	/// </summary>
	void OnApplicationPause( bool Pause )
	{
		if( !Pause )
		{
			// Looking for an answer from the external user. Assume he has said his piece upon regaining focus.
			switch( action )
			{
				case Action.Shop:
					break;
				case Action.Rate:
				default:
					break;
			}
			Quit();
		}
	}
	
	private void Rate()
	{
		Application.OpenURL( "market://details?id="+RatePopup.GetGooglePlayID() );
	}
	
	/// <summary>
	/// Video ads and shop run without leaving the current scene; every other action, None included,
	/// loads the external scene.
	/// </summary>
	private static bool RequiresExternal()
	{
		switch( action)
		{
			case Action.VideoAd:
			case Action.Shop:
				return false;
		}
		return true;
	}
	
	private void Quit()
	{
		if (canQuit) 
		{
			canQuit = false;
			action = Action.None;
			actionData = null;
			Loader.LoadMainMenu();
		}
	}
	
	public static Hashtable GetReturnData()
	{
		return returnData;
	}
	
	public static void ExternalSceneReturnData()
	{
		returnData = null;
	}
	
	private static void Reset()
	{
		action = Action.None;
		actionData = null;
		returnData = null;
	}
	
	public static void Load( Hashtable data = null )
	{
		// Expects an int under "Action". The same table is kept for the reward callback and
		// returned by GetReturnData.
		action = (Action)(int)data["Action"];
		actionData = data;
		
		returnData = actionData;

		if( Application.internetReachability == NetworkReachability.NotReachable)
		{
			GenericPopupContent popupContent = new GenericPopupContent(1);
			popupContent.caption = MenuLocalized.Instance.Get( MenuLocalizedID.InternetRequiredCaption ).ToUpper();
			popupContent.message = MenuLocalized.Instance.Get( MenuLocalizedID.InternetRequiredMessage ).ToUpper();
			popupContent.buttonsText[0] = MenuLocalized.Instance.Get( MenuLocalizedID.Ok ).ToUpper();
			popupContent.buttonsResponses[0] = GenericPopup.Response.Close;
			GenericPopup.Instance.EnqueuePopup( popupContent );

			Reset();

			return;
		}
		
		if( RequiresExternal() )
		{
			Loader.LoadScene( "ExternalScene" );
		}
		else
		{
			Start_Internal();
		}
	}
}
