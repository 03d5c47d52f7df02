// Stand-in for the Unity engine (UnityEngine): WWW and WWWForm. Real HTTP through one HttpClient, run
// on a task; a coroutine that yields the WWW waits until the request ended. The setting GAME_HOST_MAP
// ("host=127.0.0.1:port;...", read on each request) sends those hosts to this machine; any other host
// that is not loopback is never contacted, and the request ends at once with an error. Textures are
// blank placeholders.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		List<KeyValuePair<string, byte[]>> binaries = new List<KeyValuePair<string, byte[]>>();

		public void AddField(string fieldName, string value)
		{
			fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
		}

		public void AddBinaryData(string fieldName, byte[] contents)
		{
			binaries.Add(new KeyValuePair<string, byte[]>(fieldName, contents ?? new byte[0]));
		}

		// URL-encoded fields, or multipart once binary data was added.
		internal HttpContent CreateContent()
		{
			if (binaries.Count == 0)
				return new FormUrlEncodedContent(fields);
			MultipartFormDataContent content = new MultipartFormDataContent();
			foreach (KeyValuePair<string, string> field in fields)
				content.Add(new StringContent(field.Value), field.Key);
			foreach (KeyValuePair<string, byte[]> binary in binaries)
			{
				ByteArrayContent part = new ByteArrayContent(binary.Value);
				part.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/octet-stream");
				content.Add(part, binary.Key, "file.dat");
			}
			return content;
		}
	}

	public class WWW : YieldInstruction
	{
		static HttpClient client = new HttpClient();

		volatile bool done;
		string responseText;
		string responseError;
		Texture2D responseTexture;

		public WWW(string url)
		{
			Begin(url, null);
		}

		public WWW(string url, WWWForm form)
		{
			Begin(url, form);
		}

		public bool isDone
		{
			get { return done; }
		}

		public string error
		{
			get { return done ? responseError : null; }
		}

		public string text
		{
			get { return done && responseText != null ? responseText : string.Empty; }
		}

		public Texture2D texture
		{
			get
			{
				if (responseTexture == null)
					responseTexture = new Texture2D(1, 1);
				return responseTexture;
			}
		}

		internal override bool KeepWaiting
		{
			get { return !done; }
		}

		void Begin(string url, WWWForm form)
		{
			// The game's packaged files (file:, jar:file:) are art that is not here: it comes back blank, no error.
			if (url.StartsWith("file:") || url.StartsWith("jar:file:"))
			{
				done = true;
				return;
			}
			string target = Resolve(url);
			if (target == null)
			{
				done = true;
				return;
			}
			HttpRequestMessage request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, target);
			if (form != null)
				request.Content = form.CreateContent();
			Task.Run(() => Send(request));
		}

		async Task Send(HttpRequestMessage request)
		{
			try
			{
				using (HttpResponseMessage response = await client.SendAsync(request))
				{
					responseText = await response.Content.ReadAsStringAsync();
					if (!response.IsSuccessStatusCode)
						responseError = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				responseError = e.Message;
			}
			finally
			{
				request.Dispose();
				done = true;
			}
		}

		// The address to send to, or null (with the error set) when the URL may not be contacted.
		string Resolve(string url)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps))
			{
				responseError = "Unsupported URL";
				return null;
			}
			string mapped;
			if (HostMap.TryGetValue(uri.Host, out mapped))
				return "http://" + mapped + uri.PathAndQuery;
			if (uri.IsLoopback)
				return uri.AbsoluteUri;
			responseError = "Cannot resolve destination host";
			return null;
		}

		// Read on every request, so a test may point the hosts at a new server.
		static Dictionary<string, string> HostMap
		{
			get
			{
				Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				string setting = Environment.GetEnvironmentVariable("GAME_HOST_MAP");
				if (setting != null)
				{
					foreach (string entry in setting.Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
					{
						int equals = entry.IndexOf('=');
						if (equals > 0)
							map[entry.Substring(0, equals).Trim()] = entry.Substring(equals + 1).Trim();
					}
				}
				return map;
			}
		}
	}
}
