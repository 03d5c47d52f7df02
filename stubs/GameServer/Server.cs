// Stands in for the game's server: a small HTTP server on 127.0.0.1 that answers the calls the game
// makes (gameapi/user, userdata, highscore, challenge, multiplayer/config, verifyreceipt, and flurry/)
// in the reply shape the game parses: {"success":..,"message":..,"data":..}. It keeps users, their
// tokens, saved data, highscores, challenges and login days in a file in the game's data folder
// (GAME_DATA_DIR/server.json), read when it starts and written when a call changes it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
	public class Server : IDisposable
	{
		// The salt the game mixes into a highscore's key (Zenlatec.HIGHSCORE_SALT).
		const string HighscoreSalt = "<highscore-salt>";
		// Cash for one watched rewarded video.
		const int AdRewardAmount = 100;
		// Rows in a highscore list; the asking user's own row is added below them when it is lower.
		const int TopListLength = 50;
		const string DateFormat = "yyyy-MM-dd HH:mm:ss";

		static JsonSerializerOptions jsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		class User
		{
			public int id;
			public string guid;
			public string token;
			public string name;
			public string facebookId;
			public DateTime lastLogin;
			public int loginDays;
			public int reward = -1;
			public Dictionary<string, SavedData> data = new Dictionary<string, SavedData>();
		}

		class SavedData
		{
			public long fileVersion;
			public long synchVersion;
			public byte[] blob;
		}

		class Highscore
		{
			public int id;
			public User user;
			public int table;
			public int score;
			public byte[] meta;
			public DateTime created;
		}

		class Challenge
		{
			public int id;
			public string senderId;
			public int table;
			public int score;
			public DateTime created;
			public HashSet<string> completedBy = new HashSet<string>();
		}

		// All the server keeps, as its file holds it.
		class State
		{
			public Dictionary<string, User> users = new Dictionary<string, User>();
			public List<Highscore> highscores = new List<Highscore>();
			public List<Challenge> challenges = new List<Challenge>();
			public int lastUserId;
			public int lastHighscoreId;
			public int lastChallengeId;
		}

		// A highscore keeps its user as a reference to the same object as in the users.
		static JsonSerializerOptions fileOptions = new JsonSerializerOptions { IncludeFields = true, ReferenceHandler = ReferenceHandler.Preserve };

		HttpListener listener;
		Thread thread;
		State state = new State();
		string file;
		string saved;

		public int Port { get; private set; }

		// The paths answered so far, in order (for tests).
		public List<string> Calls { get; } = new List<string>();

		// The server's clock (UTC); daily logins are counted by its dates.
		public Func<DateTime> Clock { get; set; }

		public Server()
		{
			Clock = () => DateTime.UtcNow;
		}

		// Reads its file and listens on http://127.0.0.1:port/; port 0 picks a free one.
		public void Start(int port)
		{
			file = Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "server.json");
			if (File.Exists(file))
			{
				saved = File.ReadAllText(file);
				state = JsonSerializer.Deserialize<State>(saved, fileOptions);
			}
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Port = port;
			thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Start();
		}

		public void Dispose()
		{
			if (listener != null)
			{
				listener.Close();
				listener = null;
				// A call being answered still writes the file before the next server reads it.
				thread.Join();
			}
		}

		// One request at a time, so the state needs no locks.
		void Serve()
		{
			HttpListener current = listener;
			while (true)
			{
				HttpListenerContext context;
				try
				{
					// A Close just after the wait began can leave it unanswered: the wait ends once the
					// listener has stopped.
					IAsyncResult pending = current.BeginGetContext(null, null);
					while (!pending.AsyncWaitHandle.WaitOne(100))
						if (!current.IsListening)
							return;
					context = current.EndGetContext(pending);
				}
				catch (Exception)
				{
					return;
				}
				Respond(context);
			}
		}

		void Respond(HttpListenerContext context)
		{
			int status = 200;
			JsonObject reply;
			try
			{
				Dictionary<string, byte[]> form = ReadForm(context.Request);
				string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).Trim('/');
				Calls.Add(path);
				reply = Answer(path, form, context.Request);
				string text = JsonSerializer.Serialize(state, fileOptions);
				if (text != saved)
				{
					Directory.CreateDirectory(Path.GetDirectoryName(file));
					File.WriteAllText(file, text);
					saved = text;
				}
				if (reply == null)
				{
					status = 404;
					reply = Reply(false, "unknown call " + path, null);
				}
			}
			catch (Exception e)
			{
				status = 500;
				reply = Reply(false, e.Message, null);
			}
			byte[] body = Encoding.UTF8.GetBytes(reply.ToJsonString(jsonOptions));
			try
			{
				context.Response.StatusCode = status;
				context.Response.ContentType = "application/json; charset=utf-8";
				context.Response.ContentLength64 = body.Length;
				context.Response.OutputStream.Write(body, 0, body.Length);
				context.Response.Close();
			}
			catch (Exception)
			{
				// The caller went away.
			}
		}

		JsonObject Answer(string path, Dictionary<string, byte[]> form, HttpListenerRequest request)
		{
			switch (path)
			{
				case "gameapi/user/register": return Register(form);
				case "gameapi/user/auth": return Authenticate(form);
				case "gameapi/user/ping": return Ping(form);
				case "gameapi/user/setusername": return SetUserName(form);
				case "gameapi/user/getadreward": return GetAdReward(form);
				case "gameapi/highscore/save": return SaveHighscore(form);
				case "gameapi/highscore/usertoplist": return HighscoreList(form);
				case "gameapi/challenge/post": return PostChallenge(form);
				case "gameapi/challenge/get": return GetChallenges(form);
				case "gameapi/challenge/complete": return CompleteChallenge(form);
				case "gameapi/multiplayer/config": return MultiplayerConfig(request);
				case "gameapi/verifyreceipt/android": return Reply(false, "receipt not verified", null);
				case "flurry": return LogEvent(form);
			}
			if (path.StartsWith("gameapi/userdata/", StringComparison.Ordinal))
				return UserData(path.Substring("gameapi/userdata/".Length), form);
			return null;
		}

		#region Users
		JsonObject Register(Dictionary<string, byte[]> form)
		{
			User user = NewUser(Guid.NewGuid().ToString());
			string name = Field(form, "username");
			if (name != string.Empty)
				user.name = name;
			CountLogin(user);
			return Reply(true, string.Empty, UserJson(user));
		}

		// A user this server does not know is taken on with its GUID.
		JsonObject Authenticate(Dictionary<string, byte[]> form)
		{
			string guid = Field(form, "user_guid");
			if (guid == string.Empty)
				return Reply(false, "user_guid missing", null);
			User user;
			if (!state.users.TryGetValue(guid, out user))
				user = NewUser(guid);
			user.token = NewToken();
			CountLogin(user);
			return Reply(true, string.Empty, UserJson(user));
		}

		JsonObject Ping(Dictionary<string, byte[]> form)
		{
			User user;
			if (!state.users.TryGetValue(Field(form, "user_guid"), out user))
				return Reply(false, "unknown user", null);
			return Reply(true, string.Empty, UserJson(user));
		}

		JsonObject SetUserName(Dictionary<string, byte[]> form)
		{
			User user = Authorized(form);
			if (user == null)
				return Refused();
			string name = Field(form, "username");
			if (name == string.Empty)
				return Reply(false, "username missing", null);
			user.name = name;
			return Reply(true, string.Empty, UserJson(user));
		}

		JsonObject GetAdReward(Dictionary<string, byte[]> form)
		{
			User user = Authorized(form);
			if (user == null)
				return Refused();
			JsonObject reward = new JsonObject();
			reward["amount"] = AdRewardAmount;
			return Reply(true, string.Empty, reward);
		}

		User NewUser(string guid)
		{
			User user = new User();
			user.id = ++state.lastUserId;
			user.guid = guid;
			user.token = NewToken();
			user.name = "Guest" + user.id;
			state.users[guid] = user;
			return user;
		}

		static string NewToken()
		{
			return Guid.NewGuid().ToString("N");
		}

		// The first login of a day continues the run of days when the last login was the day before,
		// else starts a new run; its reward is the day in the run counted from 0. Later logins on the
		// same day have no reward (-1).
		void CountLogin(User user)
		{
			DateTime now = Clock();
			if (user.loginDays == 0 || now.Date > user.lastLogin.Date)
			{
				if (user.loginDays > 0 && now.Date == user.lastLogin.Date.AddDays(1))
					user.loginDays++;
				else
					user.loginDays = 1;
				user.reward = user.loginDays - 1;
			}
			else
			{
				user.reward = -1;
			}
			user.lastLogin = now;
		}

		User Authorized(Dictionary<string, byte[]> form)
		{
			User user;
			if (!state.users.TryGetValue(Field(form, "user_guid"), out user) || user.token != Field(form, "access_token"))
				return null;
			return user;
		}

		static JsonObject Refused()
		{
			return Reply(false, "invalid access token", null);
		}

		static JsonObject UserJson(User user)
		{
			JsonObject json = new JsonObject();
			json["access_token"] = user.token;
			json["user_guid"] = user.guid;
			json["username"] = user.name;
			json["user_id"] = user.id.ToString(CultureInfo.InvariantCulture);
			json["recurring_count"] = user.loginDays.ToString(CultureInfo.InvariantCulture);
			json["recurring_reward"] = user.reward;
			json["last_login"] = user.lastLogin.ToString(DateFormat, CultureInfo.InvariantCulture);
			json["fb_connected"] = user.facebookId != null;
			json["likes_pages"] = new JsonObject();
			return json;
		}
		#endregion

		#region User data
		// action "get" returns the stored copy; "set" stores unless the stored copy is newer (a higher
		// file version); "override" always stores.
		JsonObject UserData(string key, Dictionary<string, byte[]> form)
		{
			User user = Authorized(form);
			if (user == null)
				return Refused();
			string action = Field(form, "action");
			SavedData saved;
			user.data.TryGetValue(key, out saved);
			if (action == "get")
			{
				if (saved == null)
					return Reply(false, "no data stored for " + key, null);
				JsonObject json = new JsonObject();
				json["data_name"] = key;
				json["file_version"] = saved.fileVersion;
				json["synch_version"] = saved.synchVersion;
				json["data_blob"] = Convert.ToBase64String(saved.blob);
				return Reply(true, string.Empty, json);
			}
			if (action != "set" && action != "override")
				return Reply(false, "unknown action " + action, null);
			byte[] blob;
			long fileVersion;
			long synchVersion;
			if (!form.TryGetValue("data_blob", out blob)
				|| !long.TryParse(Field(form, "file_version"), NumberStyles.Integer, CultureInfo.InvariantCulture, out fileVersion)
				|| !long.TryParse(Field(form, "synch_version"), NumberStyles.Integer, CultureInfo.InvariantCulture, out synchVersion))
				return Reply(false, "data_blob, file_version and synch_version are needed", null);
			if (action == "set" && saved != null && saved.fileVersion > fileVersion)
				return Reply(false, "the stored " + key + " is newer", null);
			saved = new SavedData();
			saved.fileVersion = fileVersion;
			saved.synchVersion = synchVersion;
			saved.blob = blob;
			user.data[key] = saved;
			return Reply(true, string.Empty, null);
		}
		#endregion

		#region Highscores
		// Keeps each user's best score per table. The key must be the SHA-1 (hex) of the salt, the
		// user's GUID, the score and the table, as the game sends it.
		JsonObject SaveHighscore(Dictionary<string, byte[]> form)
		{
			User user = Authorized(form);
			if (user == null)
				return Refused();
			int score;
			int table;
			if (!int.TryParse(Field(form, "score_value"), NumberStyles.Integer, CultureInfo.InvariantCulture, out score)
				|| !int.TryParse(Field(form, "table_id"), NumberStyles.Integer, CultureInfo.InvariantCulture, out table))
				return Reply(false, "score_value and table_id are needed", null);
			string key = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(HighscoreSalt + user.guid + Field(form, "score_value") + Field(form, "table_id"))));
			if (!string.Equals(key, Field(form, "key"), StringComparison.OrdinalIgnoreCase))
				return Reply(false, "wrong key", null);
			Highscore entry = state.highscores.Find(h => h.user == user && h.table == table);
			if (entry == null)
			{
				entry = new Highscore();
				entry.id = ++state.lastHighscoreId;
				entry.user = user;
				entry.table = table;
				entry.score = int.MinValue;
				state.highscores.Add(entry);
			}
			if (score > entry.score)
			{
				entry.score = score;
				byte[] meta;
				form.TryGetValue("meta_data", out meta);
				entry.meta = meta;
				entry.created = Clock();
			}
			List<Highscore> ranked = Ranked(table);
			return Reply(true, string.Empty, HighscoreJson(entry, ranked.IndexOf(entry) + 1, user));
		}

		// The top of the table, and the asking user's row with its rank when it is below them.
		JsonObject HighscoreList(Dictionary<string, byte[]> form)
		{
			User user = Authorized(form);
			if (user == null)
				return Refused();
			int table;
			if (!int.TryParse(Field(form, "table_id"), NumberStyles.Integer, CultureInfo.InvariantCulture, out table))
				return Reply(false, "table_id is needed", null);
			List<Highscore> ranked = Ranked(table);
			JsonArray rows = new JsonArray();
			for (int i = 0; i < ranked.Count; i++)
			{
				if (i < TopListLength || ranked[i].user == user)
					rows.Add(HighscoreJson(ranked[i], i + 1, user));
			}
			return Reply(true, string.Empty, rows);
		}

		List<Highscore> Ranked(int table)
		{
			return state.highscores.Where(h => h.table == table).OrderByDescending(h => h.score).ThenBy(h => h.created).ThenBy(h => h.id).ToList();
		}

		static JsonObject HighscoreJson(Highscore entry, int rank, User asking)
		{
			JsonObject json = new JsonObject();
			json["highscore_id"] = entry.id.ToString(CultureInfo.InvariantCulture);
			json["username"] = entry.user.name;
			json["user_id"] = entry.user.id.ToString(CultureInfo.InvariantCulture);
			json["table_id"] = entry.table.ToString(CultureInfo.InvariantCulture);
			json["rank"] = rank.ToString(CultureInfo.InvariantCulture);
			json["score_value"] = entry.score.ToString(CultureInfo.InvariantCulture);
			json["meta_data"] = entry.meta != null ? Convert.ToBase64String(entry.meta) : string.Empty;
			json["create_date"] = entry.created.ToString(DateFormat, CultureInfo.InvariantCulture);
			json["is_user_row"] = entry.user == asking ? "1" : "0";
			return json;
		}
		#endregion

		#region Challenges
		// Facebook's friend lists cannot be asked here, so a challenge is open to every other player.
		JsonObject PostChallenge(Dictionary<string, byte[]> form)
		{
			User user = Authorized(form);
			if (user == null)
				return Refused();
			string facebookId = Field(form, "user_fbid");
			int score;
			int table;
			if (facebookId == string.Empty
				|| !int.TryParse(Field(form, "score_value"), NumberStyles.Integer, CultureInfo.InvariantCulture, out score)
				|| !int.TryParse(Field(form, "table_id"), NumberStyles.Integer, CultureInfo.InvariantCulture, out table))
				return Reply(false, "user_fbid, score_value and table_id are needed", null);
			user.facebookId = facebookId;
			Challenge challenge = new Challenge();
			challenge.id = ++state.lastChallengeId;
			challenge.senderId = facebookId;
			challenge.table = table;
			challenge.score = score;
			challenge.created = Clock();
			state.challenges.Add(challenge);
			return Reply(true, string.Empty, ChallengeJson(challenge, string.Empty));
		}

		// The open challenges of others for this player; the game reads an empty list as [null].
		JsonObject GetChallenges(Dictionary<string, byte[]> form)
		{
			User user = Authorized(form);
			if (user == null)
				return Refused();
			string facebookId = Field(form, "user_fbid");
			if (facebookId == string.Empty)
				return Reply(false, "user_fbid is needed", null);
			user.facebookId = facebookId;
			JsonArray rows = new JsonArray();
			foreach (Challenge challenge in state.challenges)
			{
				if (challenge.senderId != facebookId && !challenge.completedBy.Contains(facebookId))
					rows.Add(ChallengeJson(challenge, facebookId));
			}
			if (rows.Count == 0)
				rows.Add(null);
			return Reply(true, string.Empty, rows);
		}

		JsonObject CompleteChallenge(Dictionary<string, byte[]> form)
		{
			User user = Authorized(form);
			if (user == null)
				return Refused();
			string facebookId = Field(form, "user_fbid");
			int id;
			int.TryParse(Field(form, "challenge_id"), NumberStyles.Integer, CultureInfo.InvariantCulture, out id);
			Challenge challenge = state.challenges.Find(c => c.id == id);
			if (challenge == null || facebookId == string.Empty)
				return Reply(false, "no such challenge", null);
			challenge.completedBy.Add(facebookId);
			return Reply(true, string.Empty, ChallengeJson(challenge, facebookId));
		}

		static JsonObject ChallengeJson(Challenge challenge, string challengerId)
		{
			JsonObject json = new JsonObject();
			json["challenge_id"] = challenge.id.ToString(CultureInfo.InvariantCulture);
			json["challenger_id"] = challengerId;
			json["sender_id"] = challenge.senderId;
			json["table_id"] = challenge.table.ToString(CultureInfo.InvariantCulture);
			json["score_value"] = challenge.score.ToString(CultureInfo.InvariantCulture);
			json["create_date"] = challenge.created.ToString(DateFormat, CultureInfo.InvariantCulture);
			json["is_complete"] = challenge.completedBy.Contains(challengerId) ? "1" : "0";
			return json;
		}
		#endregion

		#region Multiplayer and analytics
		// The master server and NAT facilitator of the game's legacy networking: this server's own
		// address (the engine stand-in keeps its host list in the game's process).
		JsonObject MultiplayerConfig(HttpListenerRequest request)
		{
			string address = request.LocalEndPoint.Address.ToString();
			string port = Port.ToString(CultureInfo.InvariantCulture);
			JsonObject json = new JsonObject();
			json["masterServer"] = address;
			json["masterServerPort"] = port;
			json["natFacilitator"] = address;
			json["natFacilitatorPort"] = port;
			return Reply(true, string.Empty, json);
		}

		JsonObject LogEvent(Dictionary<string, byte[]> form)
		{
			if (Field(form, "event") == string.Empty)
				return Reply(false, "event missing", null);
			return Reply(true, string.Empty, null);
		}
		#endregion

		#region Requests and replies
		static JsonObject Reply(bool success, string message, JsonNode data)
		{
			JsonObject json = new JsonObject();
			json["success"] = success;
			json["message"] = message;
			json["data"] = data;
			return json;
		}

		static string Field(Dictionary<string, byte[]> form, string name)
		{
			byte[] value;
			return form.TryGetValue(name, out value) ? Encoding.UTF8.GetString(value) : string.Empty;
		}

		// The query's fields and the body's, URL-encoded or multipart.
		static Dictionary<string, byte[]> ReadForm(HttpListenerRequest request)
		{
			Dictionary<string, byte[]> form = new Dictionary<string, byte[]>();
			ReadUrlEncoded(request.Url.Query.TrimStart('?'), form);
			byte[] body;
			using (MemoryStream stream = new MemoryStream())
			{
				request.InputStream.CopyTo(stream);
				body = stream.ToArray();
			}
			string type = request.ContentType ?? string.Empty;
			Match boundary = Regex.Match(type, "boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
			if (type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && boundary.Success)
				ReadMultipart(body, boundary.Groups[1].Value, form);
			else
				ReadUrlEncoded(Encoding.UTF8.GetString(body), form);
			return form;
		}

		static void ReadUrlEncoded(string text, Dictionary<string, byte[]> form)
		{
			foreach (string pair in text.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int equals = pair.IndexOf('=');
				string name = WebUtility.UrlDecode(equals < 0 ? pair : pair.Substring(0, equals));
				string value = equals < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(equals + 1));
				form[name] = Encoding.UTF8.GetBytes(value);
			}
		}

		static void ReadMultipart(byte[] body, string boundary, Dictionary<string, byte[]> form)
		{
			byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
			byte[] headerEnd = Encoding.ASCII.GetBytes("\r\n\r\n");
			int position = IndexOf(body, delimiter, 0);
			while (position >= 0)
			{
				int start = position + delimiter.Length;
				// "--" after the delimiter closes the body.
				if (start + 1 >= body.Length || (body[start] == '-' && body[start + 1] == '-'))
					return;
				start += 2;
				int next = IndexOf(body, delimiter, start);
				int headersEnd = IndexOf(body, headerEnd, start);
				if (next < 0 || headersEnd < 0 || headersEnd > next)
					return;
				string headers = Encoding.UTF8.GetString(body, start, headersEnd - start);
				Match name = Regex.Match(headers, ";\\s*name=\"?([^\";\\r\\n]*)\"?", RegexOptions.IgnoreCase);
				int dataStart = headersEnd + headerEnd.Length;
				// The CRLF before the next delimiter belongs to the delimiter.
				int dataEnd = next - 2;
				if (name.Success && dataEnd >= dataStart)
					form[name.Groups[1].Value] = body.AsSpan(dataStart, dataEnd - dataStart).ToArray();
				position = next;
			}
		}

		static int IndexOf(byte[] data, byte[] pattern, int from)
		{
			int found = data.AsSpan(from).IndexOf(pattern);
			return found < 0 ? -1 : from + found;
		}
		#endregion
	}
}
