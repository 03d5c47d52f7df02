/*
 * A persistent singleton connects the game to a remote game API. On its first wake it registers a
 * new guest or authenticates the stored user GUID, sends periodic pings to keep the session alive,
 * and then runs a data-synch prompt. Public static wrappers check the shared connection flag and
 * pass the call to instance methods, which build a WWWForm and start a coroutine. Every response
 * goes through GotResponse, which picks a parser by the request's identification string and hands
 * the parsed object to the caller's APICallback. Session state lives in static fields, so only the
 * first instance survives scene loads.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Zenlatec : MonoBehaviour {

	//consts
	const string LOCAL_USER_GUID = "localUserGuidProd";
	const int SYNCH_OFFSET = 300;
	const string GAME_SECRET = "<game-secret>";
	const string HIGHSCORE_SALT = "<highscore-salt>";

	/// <summary>
	/// Receives whatever GotResponse produced: a parsed object, a bool, null, or the "finished
	/// call" string when no parser assigned a result.
	/// </summary>
	public delegate void APICallback(object responseData);
	public delegate void SessionBuffResult(GlobalBuffs buffs);
	public delegate void UserChanged(User user);

	const float sessionRefreshRate = 900; //15 minutes
	const float facebookRefreshRate = 36000; //10 hours

	/// <summary>
	/// Only SetSessionToken sets this and nothing here clears it, so once it is true every static
	/// wrapper goes straight to the instance.
	/// </summary>
	static bool isConnectedToAPI;
	/// <summary>
	/// True while a register or auth request is in flight, set by RequestStarted and cleared by
	/// RequestEnded. Meanwhile Update skips pings and Login starts no new request.
	/// </summary>
	static bool authenticating;
	/// <summary>
	/// Set only when an auth or ping reply succeeds, so pings stay off after a bare registration
	/// until an authentication succeeds.
	/// </summary>
	static bool isAuthenticated;

	/// <summary>
	/// Deadline in realtimeSinceStartup seconds for the next ping. It starts at 0, so the deadline
	/// has already passed once authentication is done.
	/// </summary>
	static float refreshKeyTimer;

	static float facebookLoginTimer;

	static bool userCookiesSent;

	/// <summary>
	/// Earliest time in seconds since startup at which TestResynch may start another check.
	/// Starting at 300 blocks focus-triggered resynchs for the first five minutes.
	/// </summary>
	float lastDataSynch = 5 * 60;
	/// <summary>
	/// Set from outside through CanSynchData. CheckSynchState waits on it every frame and
	/// TestResynch does nothing while it is false.
	/// </summary>
	bool canSynchUserData;
	public bool CanSynchData{
		get{return canSynchUserData;}
		set{canSynchUserData = value;}
	}

	public static bool IsConnecting{
		get{return authenticating;}
	}

	//token string
	const string registerUserID = "REGISTER_USER";
	const string authenticateUserID = "AUTH_USER";
	const string authenticateUserPing = "AUTH_USER_PING";
	const string fb_authenticateUserID = "FB_AUTH_USER";
	const string fb_postChallenge = "FB_CHALLENGE";
	const string retrieveChallenges = "RETRIEVE_CHALLENGES";
	const string removeChallenge = "REMOVE_CHALLENG";
	const string recordHighscore = "SUBMIT_HIGHSCORE";
	const string retrieveHighscoreTable = "RETRIEVE_HIGHSCORE_TABLE";
	const string submitUserData = "SUBMIT_USER_DATA";
	const string retrieveUserData = "RETRIEVE_USER_DATA";
	const string getAdRewards = "GET_AD_REWARDS";
	const string analyticsLocal = "LOCAL_ANALYTICS";
	const string verifyReceipt = "VERIFY_RECEIPT";

	static string localUserGUID = string.Empty;
	public static string LocalUserGUID {
		// When the field is empty, TryGetLocalUser writes the PlayerPrefs value into it through
		// the out parameter. Both branches then return the field, so the result is the stored GUID
		// or empty.
		get{return localUserGUID == string.Empty && TryGetLocalUser(out localUserGUID) ? localUserGUID : localUserGUID;}
	}
	static string localUsername = string.Empty;
	public static string UserName {
		// The field starts empty, so "PENDING" appears only after a null is stored, for example
		// when ReadAuthObj copies a null userName.
		get{return localUsername != null ? localUsername : "PENDING";}
	}

	static string facebookUserId = string.Empty;
	static string facebookAccessToken = string.Empty;

	static Zenlatec instance;
	public static Zenlatec Instance{
		get{return instance;}
	}

	static User zenlatecUser;
	public static User ZenlatecUser{get{return zenlatecUser;}}
	// The login whose day's reward QueryInventory has handed out; a later resynch keeps the claim.
	static User rewardedUser;

	/// <summary>
	/// Raised by the register, auth and Facebook auth parsers. The listener Awake adds keeps
	/// zenlatecUser current.
	/// </summary>
	static UserChanged OnUserChangedEvent;
	public static void AddUserChangedListener(UserChanged listener) { OnUserChangedEvent += listener; }
	public static void RemoveUserChangedListener(UserChanged listener) { OnUserChangedEvent -= listener; }

	/// <summary>
	/// Budget for local analytics posts. Each call uses one, a successful reply refills it to 100,
	/// and a failed reply sets it to 0. Nothing else refills it, so after a failure every later
	/// call returns early.
	/// </summary>
	int allowAnalyticsCount = 100;

	#region Unity Lifecycle
	/// <summary>
	/// The listener is added before ApiLogin so the user from the first reply is captured.
	/// GotResponse and the offline path both call the callback, so SessionData.synch and the synch
	/// check run whether or not login succeeded.
	/// </summary>
	void Awake(){
		if(instance == null){
			instance = this;
			AddUserChangedListener((user)=>{zenlatecUser = user;});
			ApiLogin(delegate(object response) {
				SessionData.synch();
				StartCoroutine(CheckSynchState());
			});
			DontDestroyOnLoad(gameObject);
		}else{
			Destroy(gameObject);
		}
	}

	void Start(){
		FlurryApi.StartSession ();
		FlurryApi.InitializeAdsSetup ();
	}

	/// <summary>
	/// TryGetLocalUser also loads localUserGUID here. With no stored GUID a new user is registered;
	/// otherwise the stored one is authenticated.
	/// </summary>
	void ApiLogin(APICallback callback = null){
		if(!TryGetLocalUser(out localUserGUID)){
			RegisterUser(callback);
		}else{
			AuthenticateUser(callback);
		}

	}

	/// <summary>
	/// The deadline moves forward as soon as the ping is sent, so no ping is resent each frame
	/// while the reply is pending. Example: auth succeeds at t=10, the deadline becomes 910, and
	/// the first Update after 910 pings and sets it to about 1810.
	/// </summary>
	void RefreshSessionKey(){
		if (isConnectedToAPI){
			if(isAuthenticated && refreshKeyTimer < Time.realtimeSinceStartup){
				AuthenticationPing(null);
				refreshKeyTimer = Time.realtimeSinceStartup + sessionRefreshRate;
			}
		}
	}

	void Update(){
		if(authenticating)return;
		RefreshSessionKey();
	}
	
	bool synchInProgress;
	/// <summary>
	/// synchInProgress stops overlapping runs. After one fixed update the coroutine waits frame by
	/// frame for canSynchUserData. It then hands a two-button popup and a decision callback to
	/// PlayerProgress.CheckSynchState. The flag is cleared right after that hand-off, not when the
	/// player answers.
	/// </summary>
	IEnumerator CheckSynchState(){
		if(synchInProgress){
			yield break;
		}
		synchInProgress = true;
		yield return new WaitForFixedUpdate();

		while(!canSynchUserData){
			// Unity resumes on the next frame for a plain yielded value, so this polls once per
			// frame.
			yield return false;
		}

		// Button 0 (local) answers 1, which synchs with local data winning. Button 1 (remote)
		// answers 2, which synchs with local set to false. Any other answer does nothing.
		GenericPopupContent content = new GenericPopupContent(2);
		content.buttonsText[0] = MenuLocalized.Instance.Get(MenuLocalizedID.SynchData_Button_Local).ToUpper();
		content.buttonsResponses[0] = 1;
		content.buttonsText[1] = MenuLocalized.Instance.Get(MenuLocalizedID.SynchData_Button_Remote).ToUpper();
		content.buttonsResponses[1] = 2;
		content.caption = MenuLocalized.Instance.Get(MenuLocalizedID.SynchData_Caption).ToUpper();
		content.message = string.Empty;
		content.callback = delegate(int response) {
			if(response == 1){
				SynchUserData(true);
			} else if(response == 2){
				SynchUserData(false);
			}
		};

		// When PlayerProgress decides no synch is needed, only QueryInventory runs. Otherwise
		// QueryInventory runs as the completion callback of SynchUserData.
		PlayerProgress.CheckSynchState(content, delegate(bool doSynch, bool useLocal) {
			if(doSynch){
				SynchUserData(useLocal);
			}else{
				QueryInventory();
			}
		});

		synchInProgress = false;
	}

	/// <summary>
	/// Runs after every synch decision. The recurring reward is granted once per User object,
	/// compared by reference, so a new User from a later auth counts as a new login. Example:
	/// recurringReward 9 gives unclaimedDailyReward 2, and 7 gives 0.
	/// </summary>
	void QueryInventory(){
		if(RewardsHandling.Instance != null){
			RewardsHandling.Instance.GiveFirstDailyRewardIfShouldHave();
		}
		if(UniStore.s_instance != null)UniStore.s_instance.QueryInventory();
		if(ZenlatecUser != null && ZenlatecUser.recurringReward != -1 && ZenlatecUser != rewardedUser){
			rewardedUser = ZenlatecUser;
			PlayerProgress.Equipment.unclaimedDailyReward = ((int)ZenlatecUser.recurringReward % 7);
			PlayerProgress.SaveSettings(true, PlayerProgress.ProgressArea.Items);
		}

	}

	void SynchUserData(bool uselocal){
		PlayerProgress.SynchUserData(uselocal, QueryInventory);
	}

	/// <summary>
	/// On regaining focus this restarts the analytics session and reloads the local highscore. It
	/// submits that score only with LAN or carrier reachability, may start a resynch, and
	/// re-evaluates SessionData.
	/// </summary>
	void OnApplicationFocus(bool focus) {
		if (focus) {
			FlurryApi.StartSession ();
			FlurryApi.InitializeAdsSetup ();

			HighscoreHandler.LoadLocalHighscore();
			if(isInternetAvailable()){
				HighscoreHandler.SubmitLocalHighscore();
			}
			TestResynch();

			SessionData.reevaluate();
		}
	}

	/// <summary>
	/// Rate-limited to once per five minutes. Example: focus at t=400 passes the initial 300 limit,
	/// starts a check, and blocks further checks until t=700.
	/// </summary>
	void TestResynch(){
		if(!canSynchUserData)return;

		if(Time.realtimeSinceStartup > lastDataSynch){
			StartCoroutine(CheckSynchState());
			lastDataSynch = Time.realtimeSinceStartup + 5*60;
		}
	}

	void OnApplicationQuit() {
		FlurryApi.TearDownAdsSetup ();
		FlurryApi.EndSession ();
		HighscoreHandler.SaveLocalHighscore();
	}
	#endregion

	/// <summary>
	/// The message is ignored. The server reply is handled by ReadGetAdRewardObj, which grants the
	/// reward itself.
	/// </summary>
	public void AdCallback(string message){
		GetAdReward(null);
	}

	/// <summary>
	/// Sent at most once per run because the flag is static. ReadAuthObj calls this after storing
	/// the token and GUID, so the cookies carry the authenticated values. The registration path
	/// does not call it.
	/// </summary>
	public void SetFlurryCookies(){
		if(!userCookiesSent){
			FlurryApi.ClearUserCookies();
			FlurryApi.SetUserCookie("user_guid", localUserGUID);
			FlurryApi.SetUserCookie("game_secret", GAME_SECRET);
			FlurryApi.SetUserCookie("access_token", ZenvoVan.Config.sessionToken);
			FlurryApi.SendUserCookies();
			userCookiesSent = true;
		}
	}

	/// <summary>
	/// Saving under LOCAL_USER_GUID makes the next launch authenticate this GUID instead of
	/// registering again.
	/// </summary>
	void SetLocalUser(string guid, bool save){
		localUserGUID = guid;

		if(save){
			PlayerPrefs.SetString(LOCAL_USER_GUID, guid);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// A missing key and an empty stored string both count as no local user.
	/// </summary>
	static bool TryGetLocalUser(out string localUser){
		localUser = PlayerPrefs.GetString(LOCAL_USER_GUID, string.Empty);
		return localUser != string.Empty;
	}

	/// <summary>
	/// GetDefaultForm reads the token back from ZenvoVan.Config. Setting the flag opens all the
	/// static wrappers.
	/// </summary>
	void SetSessionToken(string sessionKey){
		ZenvoVan.Config.sessionToken = sessionKey;
		isConnectedToAPI = true;
	}

	#region Script Calls
	/// <summary>
	/// Returns true without calling the callback when already connected or a login is in flight.
	/// Returns false only when no instance exists yet.
	/// </summary>
	public static bool Login(APICallback callback = null){
		if(isConnectedToAPI || authenticating){
			return true;
		}
		if(instance != null){
			instance.ApiLogin(callback);
			return true;
		}else{
			return false;
		}
	}

	/// <summary>
	/// Ignored until a session token has been received.
	/// </summary>
	public static void SetFacebookInfo(string facebookId, string accessToken){
		if(!isConnectedToAPI){
			return;
		}
		facebookUserId = facebookId;
		facebookAccessToken = accessToken;
	}

	/// <summary>
	/// These wrappers return false without contacting the server when not connected. True means a
	/// request was started, or the offline path has already called the callback with an unparsed
	/// result.
	/// </summary>
	public static bool FbChallenge(string facebookID, string accessToken, int score, int table, APICallback callback = null){
		if(!isConnectedToAPI){
			return false;
		}
		instance.FacebookChallenge(facebookID, accessToken, score, table, callback);
		return true;
	}

	public static bool FbGetChallenges(string facebookID, APICallback callback = null){
		if(!isConnectedToAPI){
			return false;
		}
		instance.RetrieveChallengeTable(facebookID, callback);
		return true;
	}

	public static bool FbCompleteChallenge(string challengeID, string facebookID, APICallback callback = null){
		if(!isConnectedToAPI){
			return false;
		}
		instance.RemoveChallenge(facebookID, challengeID, callback);
		return true;
	}



	public static bool SubmitHighscore(int score, int table = 0, byte[] metaData = null, APICallback callback = null){
		if(!isConnectedToAPI){
			return false;
		}
		instance.SubmitHighscoreValue(score, table, metaData, callback);
		return true;
	}

	/// <summary>
	/// When offline this starts a login but does not retry the table request; the caller must ask
	/// again.
	/// </summary>
	public static bool GetHighscoreTable(int table = 0, APICallback callback = null){
		if(!isConnectedToAPI){
			Login();
			return false;
		}
		instance.RetrieveHighscoreTable(table, callback);
		return true;
	}



	/// <summary>
	/// Unlike the other wrappers, this one retries itself from the login callback once connected.
	/// If a login is already in flight, Login skips the callback, so no retry happens.
	/// </summary>
	public static bool SubmitUserInfo(string keyname, int fileVersion, int synchVersion, byte[] data, APICallback callback = null, bool overrideRemote = false){
		if(!isConnectedToAPI){
			Login(delegate(object userData) { 
				if(isConnectedToAPI){
					SubmitUserInfo(keyname, fileVersion, synchVersion, data, callback, overrideRemote);
				}
			});
			return false;
		}
		instance.SubmitUserData(keyname, fileVersion, synchVersion, data, callback, overrideRemote);
		return true;
	}

	public static bool RetrieveUserInfo(string keyname, APICallback callback = null){
		if(!isConnectedToAPI){
			Login();
			return false;
		}
		instance.RetrieveUserData(keyname, callback);
		return true;
	}

	public delegate void ComparePlayerData(byte[] localData, byte[] remoteData, string key);

	/// <summary>
	/// compareCallback gets a null remote array when the result is null or not a UserData, such as
	/// the "finished call" string. When RetrieveUserInfo returns false, compareCallback is never
	/// called.
	/// </summary>
	public static void SynchPlayerData(string key, byte[] localData, ComparePlayerData compareCallback){
		byte[] remoteData = null;

		RetrieveUserInfo(key, delegate(object userData) { 
			if(userData == null){
				compareCallback(localData, null, key);
				return;
			}
			UserData localUserData = userData as UserData;
			if(localUserData == null){
				compareCallback(localData, null, key);
				return;
			}
			remoteData = localUserData.data;
			compareCallback(localData, remoteData, key);
		}
		);
	}

	/// <summary>
	/// Computed locally and synchronously with no server call. rewardScale becomes 1.25 on Saturday
	/// or Sunday by the device's date; on other days GlobalBuffs keeps its default.
	/// </summary>
	public static void GetSessionBuffs(SessionBuffResult onSuccess){
		GlobalBuffs buffs = new GlobalBuffs();
		List<DayOfWeek> rewardScaleDays = new List<DayOfWeek>(){DayOfWeek.Saturday, DayOfWeek.Sunday};
		if(rewardScaleDays.Contains(DateTime.Today.DayOfWeek)){
			buffs.rewardScale = 1.25f;
		}
		if(onSuccess != null)onSuccess(buffs);
	}
	#endregion

	/// <summary>
	/// Pushes the next ping 15 minutes out and sends the analytics cookies if not sent yet. It
	/// needs instance to be set.
	/// </summary>
	public static void SetFacebookUserInfo(string userName, string accessToken, string userGUID){
		refreshKeyTimer = Time.realtimeSinceStartup + sessionRefreshRate;
		facebookLoginTimer = Time.realtimeSinceStartup + facebookRefreshRate;
		instance.SetFlurryCookies();
	}
	
	#region BILLING
	/// <summary>
	/// Returns false without a request when not connected. The callback sets response only when the
	/// parsed result is a bool true.
	/// </summary>
	public static bool TestVerifyReceipt(string receipt){
		if(!isConnectedToAPI){
			return false;
		}
		bool response = false;
		instance.VerifyReceipt(receipt, delegate(object responseData) { 
			response = responseData is bool && (bool)responseData;
		});
		return response;
	}
	#endregion
	
	#region API Coordinator
	/// <summary>
	/// Every request carries game_secret. Register, auth and ping pass false because they add
	/// user_guid themselves and send no token.
	/// </summary>
	private WWWForm GetDefaultForm(bool accessToken = true){
		WWWForm form = new WWWForm();
		form.AddField("game_secret", GAME_SECRET);
		if(accessToken){
			form.AddField("access_token", ZenvoVan.Config.sessionToken);
			form.AddField("user_guid", localUserGUID);
		}
		return form;
	}

	#region Make Calls
	/// <summary>
	/// Random.Range with ints excludes the maximum, so names run from Guest0 to Guest9999998. The
	/// name is set locally before the reply, and ReadRegisterObj replaces it only with a non-null
	/// server name.
	/// </summary>
	void RegisterUser(APICallback callback){
		string callString = "https://api.game-server.example/gameapi/user/register";
		WWWForm form = GetDefaultForm(false);
		int randomCode = UnityEngine.Random.Range(0, 9999999);
		localUsername = "Guest" + randomCode.ToString();
		form.AddField("username", localUsername);
		form.AddField("device_account_id", string.Empty);

		StartAssynchCall(callString, form, GotResponse, registerUserID, callback);
	}

	void AuthenticateUser(APICallback callback){
		string callString = "https://api.game-server.example/gameapi/user/auth";
		WWWForm form = GetDefaultForm(false);
		form.AddField("user_guid", localUserGUID);
		form.AddField("version", "2");
		StartAssynchCall(callString, form, GotResponse, authenticateUserID, callback);
	}
	/// <summary>
	/// Same form as authentication but a different endpoint and id. Its parser only confirms
	/// authentication and keeps the existing token.
	/// </summary>
	void AuthenticationPing(APICallback callback){
		string callString = "https://api.game-server.example/gameapi/user/ping";
		WWWForm form = GetDefaultForm(false);
		form.AddField("user_guid", localUserGUID);
		form.AddField("version", "2");
		StartAssynchCall(callString, form, GotResponse, authenticateUserPing, callback);
	}

	void FacebookChallenge(string facebookID, string accessToken, int score, int tableID, APICallback callback){
		string callString = "https://api.game-server.example/gameapi/challenge/post";
		WWWForm form = GetDefaultForm();
		form.AddField("user_fbid", facebookID);
		form.AddField("facebook_token", accessToken);
		form.AddField("score_value", score);
		form.AddField("table_id", tableID);
		StartAssynchCall(callString, form, GotResponse, fb_postChallenge, callback);
	}

	void RetrieveChallengeTable(string facebookID, APICallback callback){
		string callString = "https://api.game-server.example/gameapi/challenge/get";
		WWWForm form = GetDefaultForm();
		form.AddField("user_fbid", facebookID);
		StartAssynchCall(callString, form, GotResponse, retrieveChallenges, callback);
	}

	void RemoveChallenge(string facebookID, string challengeID, APICallback callback){
		string callString = "https://api.game-server.example/gameapi/challenge/complete";
		WWWForm form = GetDefaultForm();
		form.AddField("user_fbid", facebookID);
		form.AddField("challenge_id", challengeID);
		StartAssynchCall(callString, form, GotResponse, removeChallenge, callback);
	}

	void SubmitHighscoreValue(int score, int tableID, byte[] metaData, APICallback callback){
		string callString = "https://api.game-server.example/gameapi/highscore/save";
		WWWForm form = GetDefaultForm();
		// The key is the lowercase hex SHA-1, 40 characters, of salt, GUID, score and table joined
		// without separators. Example: score 1200 on table 0 ends the input with "12000". The GUID
		// comes through LocalUserGUID, which may load it from PlayerPrefs.
		string preHash = HIGHSCORE_SALT + LocalUserGUID + (score).ToString() + (tableID).ToString();
		System.Security.Cryptography.SHA1 sha = System.Security.Cryptography.SHA1.Create();
		byte[] hash = sha.ComputeHash(System.Text.Encoding.Default.GetBytes(preHash));
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		foreach(byte b in hash){
			sb.Append(b.ToString("x2"));
		}
		string code = sb.ToString();
		
		form.AddField("score_value", score);
		form.AddField("table_id", tableID);
		form.AddField("key", code);
		form.AddBinaryData("meta_data", metaData);
		StartAssynchCall(callString, form, GotResponse, recordHighscore, callback);
	}
	void RetrieveHighscoreTable(int tableID, APICallback callback){
		string callString = "https://api.game-server.example/gameapi/highscore/usertoplist";
		WWWForm form = GetDefaultForm();
		form.AddField("table_id", tableID);
		StartAssynchCall(callString, form, GotResponse, retrieveHighscoreTable, callback);
	}
	void SubmitUserData(string key, int fileVersion, int synchVersion, byte[] data, APICallback callback, bool overrideRemote = false){
		// The storage key is placed in the URL path. The action field picks override or a normal
		// set.
		string callString = "https://api.game-server.example/gameapi/userdata/" + key;
		
		WWWForm form = GetDefaultForm();

		if(overrideRemote){
			form.AddField("action", "override");
		}else{
			form.AddField("action", "set");
		}
		form.AddField("file_version", fileVersion);
		form.AddField("synch_version", synchVersion);
		form.AddBinaryData("data_blob", data);
		StartAssynchCall(callString, form, GotResponse, submitUserData, callback);
	}

	void RetrieveUserData(string key, APICallback callback){
		string callString = "https://api.game-server.example/gameapi/userdata/" + key;
		WWWForm form = GetDefaultForm();
		form.AddField("action", "get");
		StartAssynchCall(callString, form, GotResponse, retrieveUserData, callback);
	}

	/// <summary>
	/// The local name changes at once whatever the server says. The fire-and-forget overload sends
	/// nothing offline and handles no reply.
	/// </summary>
	public void SetUserName(string newName){
		localUsername = newName;
		string callString = "https://api.game-server.example/gameapi/user/setusername";
		WWWForm form = GetDefaultForm();
		form.AddField("user_guid", localUserGUID);
		form.AddField("access_token", ZenvoVan.Config.sessionToken);
		form.AddField("username", newName);
		
		StartAssynchCall(callString, form, "SET_USER_NAME");
	}

	public void GetAdReward(APICallback callback){
		string callString = "https://api.game-server.example/gameapi/user/getadreward";
		WWWForm form = GetDefaultForm(false);
		form.AddField("user_guid", localUserGUID);
		form.AddField("access_token", ZenvoVan.Config.sessionToken);
		
		StartAssynchCall(callString, form, GotResponse, getAdRewards, callback);
	}
	
	public void LogEventWithParamsLocal(string eventId, Dictionary<string,string> kvps)
	{
		// The count is decremented before the check, so starting from 100 the first call leaves 99
		// and sends.
		if(--allowAnalyticsCount < 0){
			return;
		}

		string callString = "https://api.game-server.example/flurry/";
		WWWForm form = new WWWForm();
		
		// Make up a Game Key value for this data
		form.AddField("key", "zenlateckey");
		
		// 1. Event id
		form.AddField("event", eventId);
		
		// 2. Param key/value pairs as 'param-[kvp.Key]' and value supplied.
		foreach(var kvp in kvps)
		{
			form.AddField("param-" + kvp.Key, kvp.Value);
		}

		// The empty id makes RequestStarted and RequestEnded do nothing. The callback only adjusts
		// the send budget.
		StartAssynchCall(callString, form, delegate(ZenvoVan.Response response, APICallback callback) {
			if(response.responseCode != ZenvoVan.Response.successfullyCompleted){
				allowAnalyticsCount = 0;
			}else{
				allowAnalyticsCount = 100;
			}
		}, string.Empty, null);
	}

	void VerifyReceipt(string receipt, APICallback callback){
		string callString = "https://api.game-server.example/gameapi/verifyreceipt/android";
		WWWForm form = GetDefaultForm();
		form.AddField("receipt", receipt);
		StartAssynchCall(callString, form, GotResponse, verifyReceipt, callback);
	}
	#endregion
	#region Handle Responses
	/// <summary>
	/// Only a successful response code with a JSONObject payload reaches a parser. result starts as
	/// the "finished call" string, so failures, offline calls and the register, auth, ping and
	/// challenge-post replies all pass that string. The callback runs in every case when it is
	/// non-null.
	/// </summary>
	public void GotResponse(ZenvoVan.Response response, APICallback apiCallback = null){
		string loggString = string.Format("finished call {0}", response.identificationString);
		object result = loggString;
		if(response.responseCode == ZenvoVan.Response.successfullyCompleted){
			if(typeof(JSONObject) == response.response.GetType()){
				JSONObject jsonData = response.response as JSONObject;
				switch(response.identificationString){
				case registerUserID:
					ReadRegisterObj(jsonData);
					break;
				case authenticateUserID:
					ReadAuthObj(jsonData);
					break;
				case authenticateUserPing:
					ReadAuthPingObj(jsonData);
					break;
				case fb_authenticateUserID:
					result = ReadFBAuthObj(jsonData);
					break;
				case fb_postChallenge:
					break;
				case recordHighscore:
					result = ReadRecordObj(jsonData);
					break;
				case retrieveHighscoreTable:
					result = ReadRecordTableObj(jsonData);
					break;
				case submitUserData:
					result = ReadSubmitUserDataObj(jsonData);
					break;
				case retrieveUserData:
					result = ReadRetrieveUserDataObj(jsonData);
					break;
				case retrieveChallenges:
					result = ReadChallengesDataObj(jsonData);
					break;
				case removeChallenge:
					result = ReadRemoveChallengeDataObj(jsonData);
					break;
				case getAdRewards:
					result = ReadGetAdRewardObj(jsonData);
					break;
				case verifyReceipt:
					result = ReadVerifyReceiptObj(jsonData);
					break;
				default:
					break;
				}
			}
		}

		if(apiCallback != null){
			apiCallback(result);
		}
	}

	/// <summary>
	/// On success this stores the token, which marks the API as connected, persists the GUID and
	/// notifies listeners. It does not set isAuthenticated or the ping deadline, so no pings follow
	/// a registration alone.
	/// </summary>
	object ReadRegisterObj(JSONObject obj){
		AuthResponse authResponse = new AuthResponse(obj);
		if(!authResponse.success){
			return null;
		}
		SetSessionToken(authResponse.user.accessToken);
		SetLocalUser(authResponse.user.userGUID, true);
		if(authResponse.user.userName != null)
			localUsername = authResponse.user.userName;
		OnUserChangedEvent(authResponse.user);
		return null;
	}

	/// <summary>
	/// The name is copied even when null, which makes UserName report "PENDING". The first ping is
	/// scheduled 15 minutes out.
	/// </summary>
	object ReadAuthObj(JSONObject obj){
		AuthResponse authResponse = new AuthResponse(obj);
		if(!authResponse.success){
			return null;
		}
		SetSessionToken(authResponse.user.accessToken);
		SetLocalUser(authResponse.user.userGUID, true);
		localUsername = authResponse.user.userName;
		instance.SetFlurryCookies();
		isAuthenticated = true;
		refreshKeyTimer = Time.realtimeSinceStartup + sessionRefreshRate;
		OnUserChangedEvent(authResponse.user);
		return null;
	}
	object ReadAuthPingObj(JSONObject obj){
		AuthResponse authResponse = new AuthResponse(obj);
		if(!authResponse.success){
			return null;
		}
		isAuthenticated = true;
		return null;
	}

	/// <summary>
	/// Listeners are notified even when the returned GUID is empty. The raw JSON is returned only
	/// for a non-empty GUID.
	/// </summary>
	object ReadFBAuthObj(JSONObject obj){
		AuthResponse authResponse = new AuthResponse(obj);
		if(!authResponse.success){
			return null;
		}
		OnUserChangedEvent(authResponse.user);
		if(authResponse.user.userGUID == string.Empty){
			//not registered
			return null;
		}
		return (object)obj;
	}

	object ReadChallengesDataObj(JSONObject obj){
		ApiResponse response = new ApiResponse(obj);
		if(!response.success){
			return null;
		}
		ChallengeTable table = new ChallengeTable(response.data);
		if(table != null){
			return (object)(table);
		}
		return null;
	}

	/// <summary>
	/// Returns a boxed bool rather than null, so callers can tell success from failure.
	/// </summary>
	object ReadRemoveChallengeDataObj(JSONObject obj){
		ApiResponse response = new ApiResponse(obj);
		if(!response.success){
			return false;
		}
		return true;
	}

	/// <summary>
	/// A failure returns a string containing the raw JSON. A success builds the entry from the
	/// whole object, not from response.data.
	/// </summary>
	object ReadRecordObj(JSONObject obj){
		ApiResponse response = new ApiResponse(obj);
		
		if(!response.success){
			return ("failed to store: " + obj.ToString());
		}
		
		return new HighscoreEntry(obj);
	}

	object ReadRecordTableObj(JSONObject obj){
		ApiResponse response = new ApiResponse(obj);
		
		if(!response.success){
			return null;
		}
		
		HighscoreTable table = new HighscoreTable(response.data);
		if(table != null){
			return (object)(table);
		}
		return null;
	}

	object ReadSubmitUserDataObj(JSONObject obj){
		ApiResponse response = new ApiResponse(obj);
		if(!response.success){
			return false;
		}
		return true;
	}

	/// <summary>
	/// The UserData returned here is what SynchPlayerData unwraps into the remote byte array.
	/// </summary>
	object ReadRetrieveUserDataObj(JSONObject obj){
		ApiResponse response = new ApiResponse(obj);
		if(!response.success){
			return null;
		}
		UserData userData = new UserData(response.data);
		return (object)userData;
	}

	/// <summary>
	/// The reward is granted here directly and the caller always gets null. An amount of 0 grants
	/// nothing.
	/// </summary>
	object ReadGetAdRewardObj(JSONObject obj){
		ApiResponse response = new ApiResponse(obj);
		if(!response.success){
			return null;
		}
		AdReward reward = new AdReward(response.data);
		if(reward.amount == 0)return null;
		RewardsHandling.Instance.GiveAdReward(reward.amount);
		return null;
	}
	/// <summary>
	/// Returns the JSONObject's bool field, which TestVerifyReceipt tests with "is bool".
	/// </summary>
	object ReadVerifyReceiptObj(JSONObject obj){
		ApiResponse response = new ApiResponse(obj);
		if(!response.success){
			return null;
		}
		return (object)obj.b;
	}

	/// <summary>
	/// Calls to this method are compiled away unless DEBUG is defined.
	/// </summary>
	[System.Diagnostics.Conditional("DEBUG")]
	void UnityHelperWrite(JSONObject obj, string keyName = ""){//just for reminder here
		switch(obj.type){   
		case JSONObject.Type.OBJECT:
			for(int i = 0; i < obj.list.Count; i++){
				string key = (string)obj.keys[i];
				JSONObject j = (JSONObject)obj.list[i];
			}
			
			break;
		case JSONObject.Type.ARRAY:
			foreach(JSONObject j in obj.list){
			}
			break;
		case JSONObject.Type.STRING:
			break;
		case JSONObject.Type.NUMBER:
			break;
		case JSONObject.Type.BOOL:
			break;
		case JSONObject.Type.NULL:
			break;
		}
	}
	#endregion
	#region Generic API
	/// <summary>
	/// Offline, the callback runs synchronously with response code 0 and "no internet".
	/// RequestStarted is then never reached, so authenticating stays false.
	/// </summary>
	void StartAssynchCall(string requestString, ZenvoVan.NetComResponse callback, string idString = "", APICallback apiCallback = null){
		if(!isInternetAvailable()){
			callback(new ZenvoVan.Response(idString, 0, "no internet"), apiCallback);
			return;
		}
		StartCoroutine(AssynchCall(requestString, callback, idString, apiCallback));
	}
	
	void StartAssynchCall(string requestString, WWWForm form, ZenvoVan.NetComResponse callback, string idString = "", APICallback apiCallback = null){
		if(!isInternetAvailable()){
			callback(new ZenvoVan.Response(idString, 0, "no internet"), apiCallback);
			return;
		}
		StartCoroutine(AssynchCall(requestString, form, callback, idString, apiCallback));
	}

	/// <summary>
	/// Fire-and-forget overload: offline requests are dropped and no callback exists.
	/// </summary>
	void StartAssynchCall(string requestString, WWWForm form, string idString){
		if(!isInternetAvailable()){
			return;
		}
		StartCoroutine(AssynchCall(requestString, form, idString));
	}
	
	/// <summary>
	/// RequestStarted and RequestEnded bracket the request. The callback runs before RequestEnded,
	/// so authenticating is still true inside login callbacks.
	/// </summary>
	IEnumerator AssynchCall(string requestString, ZenvoVan.NetComResponse callback, string identidifer, APICallback apiCallback = null){
		RequestStarted(identidifer);
		
		WWW call = new WWW(requestString);
		
		yield return call;
		
		if(!string.IsNullOrEmpty(call.error)){
			callback(ZenvoVan.NetCom.getResponseFrom(call, ZenvoVan.Response.misformedResponse, identidifer), apiCallback);
		}else{
			ZenvoVan.Response callResponse = ZenvoVan.NetCom.getResponseFrom(call, ZenvoVan.Response.successfullyCompleted, identidifer);
			callback(callResponse, apiCallback);
		}
		
		RequestEnded(identidifer);
		yield return false;
	}

	IEnumerator AssynchCall(string requestString, WWWForm form, ZenvoVan.NetComResponse callback, string identidifer, APICallback apiCallback = null){
		//http://stackoverflow.com/questions/11810546/getting-asynchronous-network-help-when-using-a-different-wr-busy
		RequestStarted(identidifer);
		
		WWW call = new WWW(requestString, form);
		
		yield return call;
		
		// This overload tests only for a non-null error, while the form-less one also treats an
		// empty error string as success.
		if(call.error != null){
			callback(ZenvoVan.NetCom.getResponseFrom(call, ZenvoVan.Response.misformedResponse, identidifer), apiCallback);
		}else{
			ZenvoVan.Response callResponse = ZenvoVan.NetCom.getResponseFrom(call, ZenvoVan.Response.successfullyCompleted, identidifer);
			callback(callResponse, apiCallback);
		}
		
		RequestEnded(identidifer);
		yield return false;
	}

	IEnumerator AssynchCall(string requestString, WWWForm form, string identidifer){
		//http://stackoverflow.com/questions/11810546/getting-asynchronous-network-help-when-using-a-different-wr-busy
		RequestStarted(identidifer);
		
		WWW call = new WWW(requestString, form);
		
		yield return call;
		
		RequestEnded(identidifer);
		yield return false;
	}

	/// <summary>
	/// Only register and auth mark authenticating. A ping does not, so Update keeps running during
	/// a ping.
	/// </summary>
	void RequestStarted(string identificationString){
		switch(identificationString){
		case authenticateUserID:
		case registerUserID:
			authenticating = true;
			break;
		}
	}
	
	void RequestEnded(string identificationString){
		switch(identificationString){
		case authenticateUserID:
		case registerUserID:
			authenticating = false;
			break;
		}
	}
	#endregion
	#endregion
	
	#region INTERNET Helpers
	protected bool isConnectedToInternet;
	/// <summary>
	/// True only for LAN or carrier reachability. The field keeps the last result.
	/// </summary>
	public bool isInternetAvailable(){
		//http://forum.unity3d.com/threads/44285-iPhone-Tip-How-to-detect-Wi-Fi-availability-and-whether-the-connection-is-cellular-or-if-it-isn-t-available
		isConnectedToInternet = false;
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork){
			isConnectedToInternet = true;
		}else if (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork){
			isConnectedToInternet = true;
		}
		return isConnectedToInternet;
	}
	
	/// <summary>
	/// Tests the same reachability enum by excluding NotReachable.
	/// </summary>
	public static bool hasInternet(){
		return (Application.internetReachability != NetworkReachability.NotReachable);
	}
	#endregion

	#region STORE
	public enum AccountType{                            
		GameCenter, 
		GooglePlay, 
		GameCircle
	}
	#endregion
}
