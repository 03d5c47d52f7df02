// Stand-in for the Facebook SDK (FB, FBResult, Facebook.HttpMethod). Sign-in is not rebuilt: Login signs
// in one local user (GAME_SIGNIN_USER, default "Player"; id made from the name), kept in the data folder
// (facebook.txt) until Logout, as the SDK keeps its session: Init finds it. API answers "me?fields=name"
// with that user and other graph paths with empty data. Answers come next frame.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Facebook;
using UnityEngine;

namespace Facebook
{
	public enum HttpMethod
	{
		GET
	}

	public delegate void InitDelegate();
	public delegate void HideUnityDelegate(bool isGameShown);
	public delegate void FacebookDelegate(FBResult result);
}

public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
}

public static class FB
{
	private static string userName;

	private static string SessionFile { get { return Path.Combine(Application.persistentDataPath, "facebook.txt"); } }

	public static bool IsInitialized { get; private set; }
	public static bool IsLoggedIn { get; private set; }
	public static string UserId { get; private set; } = "";
	public static string AccessToken { get; private set; } = "";

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
	{
		IsInitialized = true;
		if (File.Exists(SessionFile))
			SignIn(File.ReadAllText(SessionFile));
		PluginCallbacks.NextFrame(() => onInitComplete());
	}

	public static void Login(string scope, FacebookDelegate callback)
	{
		PluginCallbacks.NextFrame(() =>
		{
			SignIn(LocalSignIn.Name());
			File.WriteAllText(SessionFile, userName);
			callback(new FBResult(string.Empty, null));
		});
	}

	public static void Logout()
	{
		IsLoggedIn = false;
		UserId = "";
		AccessToken = "";
		File.Delete(SessionFile);
	}

	private static void SignIn(string name)
	{
		userName = name;
		UserId = LocalSignIn.Id(userName);
		AccessToken = "local-" + UserId;
		IsLoggedIn = true;
	}

	public static void API(string query, HttpMethod method, FacebookDelegate callback)
	{
		FBResult result;
		if (!IsLoggedIn)
		{
			result = new FBResult(string.Empty, "not logged in");
		}
		else if (query.StartsWith("me?fields=name"))
		{
			result = new FBResult(JsonSerializer.Serialize(new Dictionary<string, string> { { "id", UserId }, { "name", userName } }), null);
		}
		else
		{
			result = new FBResult("{\"data\":[]}", null);
		}
		PluginCallbacks.NextFrame(() => callback(result));
	}
}
