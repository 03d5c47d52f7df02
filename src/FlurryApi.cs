/*
 * Static front for one NerdFlurry object that every caller shares. StartSession and EndSession
 * toggle sessionStarted so that a session is opened or closed only on a state change. The event
 * methods pass straight through, with the bool choosing timed logging. The ad methods here only
 * make sure a session is open, and the cookie methods do nothing.
 */
using UnityEngine;
using System.Collections.Generic;


public class FlurryApi
{
	const string FLURRY_API_KEY = "YOUR_FLURRY_API_KEY";

	private static bool sessionStarted = false;
	private static bool initialized = false;
	private static NerdFlurry zenlatecFlurry = new NerdFlurry();

	/// <summary>
	/// Calls made while a session is open are ignored; EndSession clears the flag so that a later
	/// call starts a new session.
	/// </summary>
	public static void StartSession()
	{
		if ( !sessionStarted )
		{
			zenlatecFlurry.StartSession(FLURRY_API_KEY);
			
			sessionStarted = true;
		}
	}

	public static void EndSession()
	{
		if ( sessionStarted )
		{
			zenlatecFlurry.EndSession();
			sessionStarted = false;
		}

	}

	public static void LogEvent( string eventId ) 
	{
		zenlatecFlurry.LogEvent( eventId, false )	;
	}

	public static void LogTimedEvent( string eventId ) 
	{
		zenlatecFlurry.LogEvent( eventId, true );
	}

	/// <summary>
	/// Also records the event locally when a Zenlatec instance exists; the timed variant does not.
	/// </summary>
	public static void LogEventWithParams( string eventId, Dictionary<string, string> kvps )
	{
		if( Zenlatec.Instance )
		{
			Zenlatec.Instance.LogEventWithParamsLocal( eventId, kvps );
		}
		zenlatecFlurry.LogEvent( eventId, kvps, false );
	}

	public static void LogTimedEventWithParams( string eventId, Dictionary<string, string> kvps )
	{
		zenlatecFlurry.LogEvent( eventId, kvps, true );
	}

	public static void EndTimedEvent( string eventId )
	{
		zenlatecFlurry.EndTimedEvent( eventId );
	}
	
	public static void InitializeAdsSetup()
	{
		initialized = true;
	}
	public static void TearDownAdsSetup()
	{
		initialized = false;
	}
	
	/// <summary>
	/// Only opens a session if none is open; no ad is requested here.
	/// </summary>
	public static void FetchAdInterstitial( string adSpace )
	{
		if ( !sessionStarted )
		{
			StartSession();
		}
	}
	
	public static void FetchAdBanner( string adSpace, bool top )
	{
		if ( !sessionStarted )
		{
			StartSession();
		}
	}
	
	public static void RemoveAd( string adSpace )
	{
		if ( !sessionStarted )
		{
			StartSession();
		}
	}
	
	public static void SetUserCookie( string key, string value )
	{
	}
	
	public static void SendUserCookies()
	{
	}
	
	public static void ClearUserCookies()
	{
	}
}
