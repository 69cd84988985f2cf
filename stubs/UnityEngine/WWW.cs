// Stand-in for UnityEngine.WWW and WWWForm (engine): real HTTP with System.Net.Http on a background task, polled by isDone;
// with EngineHost.GameServer set (env GAME_SERVER), every request goes to that scheme://host:port keeping path and query.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly string m_Url;
		volatile bool m_Done;
		byte[] m_Bytes = Array.Empty<byte>();
		string m_Error;

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			m_Url = url;
			Task task = Task.Run(() => Send(url, postData, headers));
			lock (s_InFlight) s_InFlight.Add(task);
		}

		static readonly List<Task> s_InFlight = new List<Task>();

		// Called by the frame loop: while requests are in flight a frame lasts up to its own length in real time,
		// so that the game's timeouts (counted in frames) run no faster than the network.
		internal static void WaitForNetwork(float seconds)
		{
			Task[] tasks;
			lock (s_InFlight)
			{
				s_InFlight.RemoveAll(t => t.IsCompleted);
				tasks = s_InFlight.ToArray();
			}
			if (tasks.Length > 0) Task.WaitAny(tasks, TimeSpan.FromSeconds(seconds));
		}

		async Task Send(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Redirect(url));
				string contentType = "application/x-www-form-urlencoded";
				if (headers != null)
				{
					foreach (var h in headers)
					{
						if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
						else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
					}
				}
				if (postData != null)
				{
					request.Content = new ByteArrayContent(postData);
					request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				}
				using (HttpResponseMessage response = await s_Client.SendAsync(request).ConfigureAwait(false))
				{
					m_Bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				m_Error = e.InnerException?.Message ?? e.Message;
			}
			finally
			{
				m_Done = true;
			}
		}

		// The URL's own host replaced by EngineHost.GameServer when that is set.
		internal static string Redirect(string url)
		{
			string server = EngineHost.GameServer;
			if (string.IsNullOrEmpty(server)) return url;
			var target = new Uri(server);
			var b = new UriBuilder(new Uri(url)) { Scheme = target.Scheme, Host = target.Host, Port = target.Port };
			return b.Uri.AbsoluteUri;
		}

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Done; } }
		public override bool keepWaiting { get { return !m_Done; } }
		public string error { get { return m_Done ? m_Error : null; } }

		public string text
		{
			get
			{
				if (!m_Done) return "";
				int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
			}
		}

		public void Dispose() { }

		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	// Fields posted as application/x-www-form-urlencoded (the files add no binary data).
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" }; }
		}

		public byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (var f in m_Fields)
				{
					if (sb.Length > 0) sb.Append('&');
					sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
				}
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}
}
