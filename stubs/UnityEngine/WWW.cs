// Stand-in for Unity's WWW: file:// read and http(s) fetched for real (host mapped by StandIn.Settings); done within the frame that asks.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly Task<byte[]> task;
		byte[] data;
		string errorText;
		bool finished;
		Texture2D textureValue;

		public WWW(string url)
		{
			this.url = url;
			Uri uri;
			if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(url, UriKind.Absolute, out uri))
			{
				string path = uri.LocalPath;
				task = Task.Run(() => File.ReadAllBytes(path));
			}
			else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				string target = Settings.MapUrl(url);
				task = Task.Run(async () =>
				{
					using (HttpResponseMessage response = await client.GetAsync(target))
					{
						byte[] body = await response.Content.ReadAsByteArrayAsync();
						if (!response.IsSuccessStatusCode)
						{
							throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
						}
						return body;
					}
				});
			}
			else
			{
				task = Task.FromException<byte[]>(new ArgumentException("unsupported URL: " + url));
			}
		}

		public string url { get; private set; }

		// A download is observed as finished within the frame that first asks, so runs do not depend on timing.
		public string error { get { Finish(); return errorText; } }
		public string text { get { Finish(); return data == null ? "" : System.Text.Encoding.UTF8.GetString(data); } }

		public Texture2D texture
		{
			get
			{
				Finish();
				if (textureValue == null)
				{
					// Nothing is decoded in this stub: only a PNG's width and height are read from
					// its header, and any other data gives an 8x8 texture, while Unity decodes PNG
					// and JPEG images.
					bool png = data != null && data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
					textureValue = png ? new Texture2D(ReadInt(data, 16), ReadInt(data, 20)) : new Texture2D(8, 8);
				}
				return textureValue;
			}
		}

		static int ReadInt(byte[] b, int at) { return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3]; }

		void Finish()
		{
			if (finished)
			{
				return;
			}
			finished = true;
			try
			{
				data = task.GetAwaiter().GetResult();
			}
			catch (Exception e)
			{
				errorText = e is TaskCanceledException ? "Request timeout" : e.Message;
				Debug.LogWarning("WWW " + url + ": " + errorText);
			}
		}

		/// <summary>
		/// Does nothing in this stub, unlike Unity, whose Dispose releases the download.
		/// </summary>
		public void Dispose() { }
	}
}
