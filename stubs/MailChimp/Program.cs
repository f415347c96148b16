// Stand-in for the MailChimp 2.0 API: POST 2.0/lists/subscribe.json on loopback, with its subscribers kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;

namespace MailChimpStandIn
{
	public static class Program
	{
		public const int DefaultPort = 5080;

		// Arguments: [port] [api key] [list id]; the key and list default to the ones the game sends.
		public static int Main(string[] args)
		{
			int port = DefaultPort;
			if (args.Length > 0 && (!int.TryParse(args[0], out port) || port < 1 || port > 65535))
			{
				Console.Error.WriteLine("Port '" + args[0] + "' is not a port number (1 to 65535).");
				return 2;
			}
			var server = new MailChimpServer(args.Length > 1 ? args[1] : MailChimpServer.GameApiKey, args.Length > 2 ? args[2] : MailChimpServer.GameListId);
			server.Start(port);
			Console.WriteLine("MailChimp stand-in listening on " + server.Url);
			Console.WriteLine("Point the game at it: UNITY_WWW_MAP=https://us8.api.mailchimp.com/=" + server.Url);
			var stop = new ManualResetEvent(false);
			Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
			stop.WaitOne();
			server.Stop();
			return 0;
		}
	}

	/// <summary>
	/// Answers POST 2.0/lists/subscribe.json as the MailChimp 2.0 API does: 200 with the member for a
	/// new address; 500 with an error body and the X-MailChimp-API-Error-Code header otherwise (214 for
	/// an address already on the list, 104 a wrong api key, 200 an unknown list, -100 a bad request).
	/// </summary>
	public sealed class MailChimpServer
	{
		public const string GameApiKey = "YOUR_MAILCHIMP_API_KEY", GameListId = "YOUR_MAILCHIMP_LIST_ID";
		static readonly Regex Email = new Regex(@"^[^@\s]+@[^@\s]+\.[a-z]{2,}$", RegexOptions.IgnoreCase);
		readonly string apiKey, listId;
		readonly HashSet<string> subscribers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		HttpListener listener;

		public MailChimpServer(string apiKey, string listId)
		{
			this.apiKey = apiKey;
			this.listId = listId;
		}

		public string Url { get; private set; }

		public ICollection<string> Subscribers
		{
			get { lock (subscribers) return new List<string>(subscribers); }
		}

		// Listens on http://127.0.0.1:port/; port 0 takes a free one.
		public void Start(int port = 0)
		{
			if (port == 0)
			{
				var probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			Url = "http://127.0.0.1:" + port + "/";
			listener = new HttpListener();
			listener.Prefixes.Add(Url);
			listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Stop()
		{
			listener.Close();
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				string body;
				using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
				int status = 200, code = 0;
				string answer = context.Request.HttpMethod != "POST" || context.Request.Url.AbsolutePath != "/2.0/lists/subscribe.json"
					? Error(out status, out code, 404, -1, "Invalid_Method", "Unknown method " + context.Request.Url.AbsolutePath)
					: Subscribe(body, out status, out code);
				Console.WriteLine("subscribe: " + status + (code != 0 ? " error " + code : ""));
				byte[] bytes = Encoding.UTF8.GetBytes(answer);
				context.Response.StatusCode = status;
				context.Response.ContentType = "application/json";
				if (code != 0) context.Response.AddHeader("X-MailChimp-API-Error-Code", code.ToString());
				context.Response.OutputStream.Write(bytes, 0, bytes.Length);
				context.Response.Close();
			}
		}

		string Subscribe(string body, out int status, out int code)
		{
			string key = null, list = null, email = null;
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(body))
				{
					JsonElement root = doc.RootElement, e;
					if (root.TryGetProperty("apikey", out e) && e.ValueKind == JsonValueKind.String) key = e.GetString();
					if (root.TryGetProperty("id", out e) && e.ValueKind == JsonValueKind.String) list = e.GetString();
					if (root.TryGetProperty("email", out e) && e.ValueKind == JsonValueKind.Object && e.TryGetProperty("email", out e) && e.ValueKind == JsonValueKind.String)
						email = e.GetString();
				}
			}
			catch (JsonException)
			{
				return Error(out status, out code, 500, -100, "ValidationError", "The request body is not JSON");
			}
			if (key != apiKey) return Error(out status, out code, 500, 104, "Invalid_ApiKey", "Invalid MailChimp API key: " + key);
			if (list != listId) return Error(out status, out code, 500, 200, "List_DoesNotExist", "Invalid MailChimp List ID: " + list);
			if (email == null || !Email.IsMatch(email)) return Error(out status, out code, 500, -100, "ValidationError", "An email address must contain a single @");
			lock (subscribers)
			{
				if (!subscribers.Add(email)) return Error(out status, out code, 500, 214, "List_AlreadySubscribed", email + " is already subscribed to the list.");
			}
			status = 200;
			code = 0;
			// Both ids are one hash of the lowercased address, and .NET randomizes string hashes
			// per process, so the same address gets other ids after a restart, unlike the fixed
			// ids the service gives a member.
			string id = ((uint)email.ToLowerInvariant().GetHashCode()).ToString("x8");
			return JsonSerializer.Serialize(new Dictionary<string, string> { { "email", email }, { "euid", id }, { "leid", id } });
		}

		static string Error(out int status, out int code, int httpStatus, int apiCode, string name, string message)
		{
			status = httpStatus;
			code = apiCode;
			return JsonSerializer.Serialize(new Dictionary<string, object> { { "status", "error" }, { "code", apiCode }, { "name", name }, { "error", message } });
		}
	}
}
