/*
 * Initializes the Facebook SDK when the object wakes up and keeps the requested scope and the
 * user's name in statics. After init, a logged-in user's name is fetched and then passed, with the
 * access token and ids, to Zenlatec along with like rewards. A logged-out user has those rewards
 * removed.
 */
using UnityEngine;

public class ZenlatecFB : MonoBehaviour
{
	public static string requestedScope { get; private set; }
	public static string userName { get; private set; }

	public string m_requestedScope;

	void Awake()
	{
		// These statics are shared, so the last instance to wake up sets the scope.
		requestedScope = m_requestedScope;
		userName = string.Empty;

		if( !FB.IsInitialized )
		{
			fbInit();
		}
	}

	public static void fbInit()
	{
		FB.Init(onInitEnd, onHidUnity, null);
	}

	public static void refreshUserName( System.Action onFinished = null )
	{
 		FB.API("me?fields=name", Facebook.HttpMethod.GET, delegate (FBResult result)
		{
			if(string.IsNullOrEmpty(result.Error))
			{
				// If the request fails or the "name" field is missing, userName keeps its previous
				// value.
				JSONObject json = new JSONObject(result.Text);
				JSONObject info = json.GetField("name");
				if(info != null)
				{
					userName = info.str;
				}
			}

			if( onFinished != null )
			{
				onFinished();
			}
		});
	}

	static void updateFacebookUser()
	{
		RewardsHandling.Instance.GiveFacebookLikesRewards();
		Zenlatec.SetFacebookUserInfo(userName,FB.AccessToken,Zenlatec.LocalUserGUID);
		Zenlatec.SetFacebookInfo(FB.UserId,FB.AccessToken);
	}

	static void onInitEnd()
	{
		//auto send!
		if (FB.IsLoggedIn)
		{
			refreshUserName(delegate
			{
				// An empty name leads to a logout and a new fbInit, so onInitEnd runs again in the
				// logged-out state.
				if(userName != string.Empty)
				{
					updateFacebookUser();
				}
				else
				{
					FB.Logout();
					fbInit();
				}
			});
		}
		else
		{
			RewardsHandling.Instance.RemoveFacebookLikesRewards();
		}
	}

	static void onHidUnity(bool showing)
	{ }
}
