// Stand-in for the engine's WWW: a real HTTP GET through one shared HttpClient. The request goes
// through the proxy named by the standard http_proxy variable (read per request), which is how the
// game's fixed hosts reach the stand-in web server.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		private static readonly HttpClient client = new HttpClient(new HttpClientHandler { Proxy = new EnvProxy(), UseProxy = true }) { Timeout = TimeSpan.FromSeconds(20) };

		private byte[] bytes;
		private string failure;

		// Completes when the response or the error is in; the coroutine scheduler waits on it.
		internal Task task;

		public WWW(string url)
		{
			task = Fetch(url);
		}

		private async Task Fetch(string url)
		{
			try
			{
				using (HttpResponseMessage response = await client.GetAsync(url).ConfigureAwait(false))
				{
					bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!response.IsSuccessStatusCode)
						failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				failure = e.Message;
			}
		}

		public bool isDone { get { return task.IsCompleted; } }

		public string error { get { return task.IsCompleted ? failure : null; } }

		public string text { get { return task.IsCompleted && bytes != null ? System.Text.Encoding.UTF8.GetString(bytes) : string.Empty; } }

		// Sets the texture to the PNG's size, read from its IHDR header; other data leaves it as is.
		public void LoadImageIntoTexture(Texture2D tex)
		{
			byte[] b = task.IsCompleted ? bytes : null;
			if (b == null || b.Length < 24 || b[0] != 0x89 || b[1] != (byte)'P' || b[2] != (byte)'N' || b[3] != (byte)'G'
				|| System.Text.Encoding.ASCII.GetString(b, 12, 4) != "IHDR")
				return;
			tex.Resize(BigEndian(b, 16), BigEndian(b, 20));
		}

		private static int BigEndian(byte[] b, int i)
		{
			return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
		}

		public static string EscapeURL(string s)
		{
			return System.Web.HttpUtility.UrlEncode(s);
		}

		// http_proxy (or HTTP_PROXY) at the time of each request; none means a direct connection.
		private class EnvProxy : IWebProxy
		{
			public ICredentials Credentials { get; set; }

			private static string Setting()
			{
				string p = Environment.GetEnvironmentVariable("http_proxy");
				return string.IsNullOrEmpty(p) ? Environment.GetEnvironmentVariable("HTTP_PROXY") : p;
			}

			public Uri GetProxy(Uri destination)
			{
				return new Uri(Setting());
			}

			public bool IsBypassed(Uri host)
			{
				return string.IsNullOrEmpty(Setting()) || host.Scheme != "http";
			}
		}
	}
}
