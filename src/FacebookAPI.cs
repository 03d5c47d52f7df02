using UnityEngine;
using System;
 
#pragma warning disable 0618

[Obsolete("Use FB instead, Facebook's official API", true)]
public class FacebookAPI : MonoBehaviour
{
	public delegate void AuthorizeCallback(string username, string facebookID, string accessToken);

	public enum TokenType
	{
		Undefined = 0,
		Post = 1,
		Read = 2,
	}

	public static FacebookAPI Instance = null;
 
	public static bool CanPost
	{
		// True for any non-empty token, whether it came from a read login or a publish request.
		get { return (Instance == null) ? false : Instance.accessToken.Length > 0; }
	}
 
	public static string FacebookID
	{
		get { return Instance.facebookID; }
	}
 
	public static string AccessToken
	{
		get { return Instance.accessToken; }
	}
 
	public string userName;
	public string facebookID;
	public string accessToken;
	public TokenType tokenType;
 
	private AndroidJavaClass jc;
	 
	void Start ()
	{
		if (Instance == null) 
		{
			Instance = this;
			tokenType = TokenType.Undefined;
			DontDestroyOnLoad(this);
		}
		else{
			// Destroys only this component on a duplicate object.
			DestroyObject(this);
		}
		return;
	}
	
	public void Logout()
	{
		if(jc != null) 
		{
			var result = jc.CallStatic<int>("logout"); 
			Debug.Log(result);
		}
		ClearCredentials();
		tokenType = TokenType.Undefined;

	}
	
	/// <summary>
	/// Returns false when cached read credentials went straight to the callback and true when a new
	/// login coroutine started; a held Post token does not take the cached path.
	/// </summary>
	public bool Authorize (AuthorizeCallback callback, bool checkExsisting)
	{
		if (checkExsisting == true && tokenType == TokenType.Read)
		{
			if (callback != null)
				callback(userName, facebookID, accessToken);
			return false;
		}
		StartCoroutine(FacebookLogin(callback));
		return true;
	}
	
	void ClearCredentials()
	{
		userName = string.Empty;
		facebookID = string.Empty;
		accessToken = string.Empty;
	}
	
	public bool IsSessionValid()
	{
		if(jc != null) {
			// Stays false until a login or publish coroutine has created jc.
			return jc.CallStatic<int>("isSessionActive") == 1;
		}
		return false;
	}
	
	System.Collections.IEnumerator FacebookLogin (AuthorizeCallback callback)
	{
		ClearCredentials();
		int done = 0;
		
		// jc is created only here and in the publish coroutine, so Logout and IsSessionValid do
		// nothing with Java before one of them has run.
		jc = new AndroidJavaClass("com.zenlatec.Facebook");
		
		if(jc != null) {
			int result = jc.CallStatic<int>("login"); 
			Debug.Log(result);
		}
			
		// Polls the Java side once per fixed update until it reports completion. After that the
		// token is read once, and an empty token means no login took place.
		do
	    {			
            done = jc.CallStatic<int>("done");
            yield return new WaitForFixedUpdate();
        }while (done == 0);

        // A null token from Java becomes empty, so the length test below covers both cases.
        accessToken = jc.CallStatic<string>("getAccessToken") ?? string.Empty;
        if (accessToken.Length == 0)
        {
            tokenType = TokenType.Undefined;
            if (callback != null)
                callback(userName, facebookID, accessToken);
            yield break;
        }

        // Name and id are fetched only when empty, and the clear at the start of this coroutine
        // empties both.
        if(userName.Length == 0) 
        {
			userName = jc.CallStatic<string>("getName");
        }
		
		if(facebookID.Length == 0)
		{
		    facebookID = jc.CallStatic<string>("getFacebookID");
		}
		
        tokenType = TokenType.Read;
        if (callback != null)
            callback(userName, facebookID, accessToken);
        
        yield return false;
	}
	
	public void InitiatePost(AuthorizeCallback callback)
	{
		if(tokenType == TokenType.Post)
		{
			if(callback != null)
				callback(userName, facebookID, accessToken);
				return;
		}
		StartCoroutine(FacebookInitiatePost(callback));

	}
	
	
	System.Collections.IEnumerator FacebookInitiatePost (AuthorizeCallback callback)
	{
		// Only the token is cleared, so a name and id from an earlier login survive a publish
		// request.
		accessToken = string.Empty;
		int done = 0;

		jc = new AndroidJavaClass("com.zenlatec.Facebook");
		
		if(jc != null) {
			int result = jc.CallStatic<int>("publish"); 
			Debug.Log(result);
		}
		
		do
	    {
            // Publishing has its own completion flag, polled the same way as login.
            done = jc.CallStatic<int>("donePublish");
            yield return new WaitForFixedUpdate();
        }while (done == 0);

        accessToken = jc.CallStatic<string>("getAccessToken") ?? string.Empty;
        if (accessToken.Length == 0)
        {
            tokenType = TokenType.Undefined;
            if (callback != null)
                callback(userName, facebookID, accessToken);
            yield break;
        }
	    tokenType = TokenType.Post;
        // The callback runs on both outcomes, and callers tell failure from success by the empty
        // token.
        if (callback != null)
            callback(userName, facebookID, accessToken);
		yield return false;
	}
}
