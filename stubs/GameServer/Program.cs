// Stand-in for the game's HTTP server: listens on 127.0.0.1 and answers the endpoints of URL.cs and BillingService.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
	/// <summary>One request as the server received it.</summary>
	public class ReceivedRequest
	{
		public string Method;
		/// <summary>Everything after the host, without the query, e.g. "/LittleBirdWeb/rest/user/updateUserStatus".</summary>
		public string Path;
		/// <summary>The part after "/rest/" that selects the handler, e.g. "user/updateUserStatus".</summary>
		public string Route;
		/// <summary>Query and form fields (urlencoded or multipart).</summary>
		public Dictionary<string, string> Form;
		public int StatusCode;
		public string Response;
	}

	public class Server
	{
		/// <summary>The in-memory store; lock it when reading while requests may arrive.</summary>
		public readonly Store Store = new Store();
		/// <summary>Server-side settings from serverdata.json; a test may change them before a request.</summary>
		public readonly JsonObject Data;
		public int Port { get; private set; }

		readonly List<ReceivedRequest> requests = new List<ReceivedRequest>();
		readonly Handlers handlers;
		HttpListener listener;
		Task loop;

		static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		public Server(string dataPath = null) {
			Data = JsonNode.Parse(File.ReadAllText(dataPath ?? FindData())).AsObject();
			handlers = new Handlers(Store, Data);
		}

		/// <summary>A copy of the requests received so far, oldest first.</summary>
		public List<ReceivedRequest> Requests {
			get { lock(requests) { return new List<ReceivedRequest>(requests); } }
		}

		/// <summary>Starts listening on 127.0.0.1; port 0 picks a free one. Returns the bound port.</summary>
		public int Start(int port = 0) {
			if(port == 0) {
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			listener = new HttpListener();
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
			listener.Start();
			Port = port;
			loop = Task.Run(Loop);
			return port;
		}

		public void Stop() {
			if(listener == null) { return; }
			listener.Close();
			listener = null;
			try { loop.Wait(2000); } catch(AggregateException) { }
		}

		async Task Loop() {
			HttpListener current = listener;
			while(current.IsListening) {
				HttpListenerContext context;
				try { context = await current.GetContextAsync(); }
				catch(Exception) { return; }
				try { Answer(context); }
				catch(Exception e) { Console.Error.WriteLine(e); }
			}
		}

		void Answer(HttpListenerContext context) {
			ReceivedRequest request = new ReceivedRequest {
				Method = context.Request.HttpMethod,
				Path = context.Request.Url.AbsolutePath,
				Form = ReadForm(context.Request)
			};
			int rest = request.Path.LastIndexOf("/rest/", StringComparison.Ordinal);
			request.Route = rest >= 0 ? request.Path.Substring(rest + 6) : request.Path.TrimStart('/');

			object result;
			lock(Store) { result = handlers.Handle(request.Route, request.Form); }

			if(result == null) {
				request.StatusCode = 404;
				request.Response = "not found: " + request.Path;
			}
			else if(result is Refused) {
				request.StatusCode = 400;
				request.Response = ((Refused)result).Reason;
			}
			else {
				request.StatusCode = 200;
				request.Response = JsonSerializer.Serialize(result, JsonOptions);
			}
			lock(requests) { requests.Add(request); }

			byte[] body = Encoding.UTF8.GetBytes(request.Response);
			context.Response.StatusCode = request.StatusCode;
			context.Response.ContentType = request.StatusCode == 200 ? "application/json; charset=utf-8" : "text/plain; charset=utf-8";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		/// <summary>Fields from the query string and from a urlencoded or multipart body; later ones win.</summary>
		static Dictionary<string, string> ReadForm(HttpListenerRequest request) {
			Dictionary<string, string> form = new Dictionary<string, string>();
			var query = HttpUtility.ParseQueryString(request.Url.Query);
			foreach(string key in query.AllKeys) {
				if(key != null) { form[key] = query[key]; }
			}
			if(!request.HasEntityBody) { return form; }

			string body;
			using(StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) {
				body = reader.ReadToEnd();
			}
			string type = request.ContentType ?? string.Empty;
			if(type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase)) {
				ReadMultipart(body, type, form);
			}
			else {
				var fields = HttpUtility.ParseQueryString(body);
				foreach(string key in fields.AllKeys) {
					if(key != null) { form[key] = fields[key]; }
				}
			}
			return form;
		}

		static void ReadMultipart(string body, string contentType, Dictionary<string, string> form) {
			int at = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
			if(at < 0) { return; }
			string boundary = "--" + contentType.Substring(at + 9).Trim('"', ' ');
			foreach(string part in body.Split(boundary)) {
				int headerEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
				if(headerEnd < 0) { continue; }
				string headers = part.Substring(0, headerEnd);
				int nameAt = headers.IndexOf("name=\"", StringComparison.OrdinalIgnoreCase);
				if(nameAt < 0) { continue; }
				nameAt += 6;
				string name = headers.Substring(nameAt, headers.IndexOf('"', nameAt) - nameAt);
				string value = part.Substring(headerEnd + 4);
				if(value.EndsWith("\r\n", StringComparison.Ordinal)) { value = value.Substring(0, value.Length - 2); }
				form[name] = value;
			}
		}

		/// <summary>serverdata.json beside the binary, else in the source folder.</summary>
		static string FindData() {
			string path = Path.Combine(AppContext.BaseDirectory, "serverdata.json");
			return File.Exists(path) ? path : Path.Combine(SourceFolder(), "serverdata.json");
		}

		static string SourceFolder([CallerFilePath] string file = "") {
			return Path.GetDirectoryName(file);
		}
	}

	public static class Program
	{
		public static int Main(string[] args) {
			int port = 5080;
			string env = Environment.GetEnvironmentVariable("PORT");
			if(!string.IsNullOrEmpty(env)) { port = int.Parse(env); }
			for(int i = 0; i + 1 < args.Length; i++) {
				if(args[i] == "--port") { port = int.Parse(args[i + 1]); }
			}

			Server server = new Server();
			port = server.Start(port);
			Console.WriteLine("GameServer listening on http://127.0.0.1:" + port);

			ManualResetEventSlim quit = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => quit.Set();
			quit.Wait();
			server.Stop();
			return 0;
		}
	}
}
