// Stand-in for the Unity engine (UnityEngine): WWW (a real HTTP request; setting UNITY_WWW_MAP), WWWForm, NetworkReachability.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		volatile bool finished;
		byte[] body = new byte[0];
		string err;
		Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		public WWW(string url, byte[] postData) : this(url, postData, null) { }
		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = Map(url);
			Task.Run(() => Fetch(postData, headers));
		}
		/// <summary>
		/// The version is ignored and nothing is cached, so every call downloads again; Unity keeps
		/// downloaded asset bundles in its cache by version.
		/// </summary>
		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public string url { get; private set; }
		public bool isDone { get { return finished; } }
		/// <summary>
		/// Jumps from 0 to 1 when the request finishes; Unity reports the fraction downloaded so
		/// far.
		/// </summary>
		public float progress { get { return finished ? 1f : 0f; } }
		public string error { get { return finished ? err : null; } }
		public byte[] bytes { get { return finished ? body : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		// Names upper-cased as Unity gives them, plus "STATUS" with the status line.
		public Dictionary<string, string> responseHeaders { get { return finished ? headers : new Dictionary<string, string>(); } }
		public void Dispose() { }

		// UNITY_WWW_MAP "fromPrefix=toPrefix": a URL starting with fromPrefix goes to toPrefix + the rest.
		static string Map(string url)
		{
			string map = Environment.GetEnvironmentVariable("UNITY_WWW_MAP");
			int eq = map != null ? map.IndexOf('=') : -1;
			if (eq > 0 && url.StartsWith(map.Substring(0, eq), StringComparison.Ordinal))
				return map.Substring(eq + 1) + url.Substring(eq);
			return url;
		}

		async Task Fetch(byte[] postData, Dictionary<string, string> requestHeaders)
		{
			try
			{
				if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				{
					body = File.ReadAllBytes(new Uri(url).LocalPath);
					return;
				}
				var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
				if (postData != null) request.Content = new ByteArrayContent(postData);
				if (requestHeaders != null)
					foreach (var h in requestHeaders)
						if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						{
							request.Content.Headers.Remove(h.Key);
							request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
				using (HttpResponseMessage response = await client.SendAsync(request))
				{
					body = await response.Content.ReadAsByteArrayAsync();
					var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
					foreach (var h in response.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					foreach (var h in response.Content.Headers) hs[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
					hs["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
					headers = hs;
					if (!response.IsSuccessStatusCode) err = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				err = e.Message;
			}
			finally
			{
				finished = true;
			}
		}
	}

	public sealed class WWWForm
	{
		readonly StringBuilder fields = new StringBuilder();
		public void AddField(string fieldName, string value)
		{
			if (fields.Length > 0) fields.Append('&');
			fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}
		public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }
		public Dictionary<string, string> headers
		{
			get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
}
