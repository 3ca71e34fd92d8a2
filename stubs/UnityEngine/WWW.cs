// Stand-in for UnityEngine.WWW (Unity engine): a real HTTP request run as a Task with HttpClient.
// Every URL goes through EngineHost.MapUrl (setting GAME_HOSTS): a host that is not mapped, or
// EngineHost.Offline, fails at once with "Could not resolve host: NAME", so nothing leaves this
// machine. isDone turns true when the task ends; a coroutine that yields the WWW waits for the next
// frame, then a short while per frame in keepWaiting. Bundles are kept in a cache (LoadFromCacheOrDownload).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient Client = new HttpClient(new SocketsHttpHandler { UseProxy = false, AllowAutoRedirect = false })
		{
			Timeout = TimeSpan.FromSeconds(30)
		};

		readonly string _url;
		readonly Task<(byte[] bytes, string error)> _task;
		readonly CancellationTokenSource _cancel = new CancellationTokenSource();
		readonly int _frame = Time.frameCount;
		Texture2D _texture;
		AssetBundle _assetBundle;

		public WWW(string url) : this(url, (byte[])null, null) { }

		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

		WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			_url = url;
			string mapped = EngineHost.MapUrl(url);
			if (mapped == null)
			{
				string host = Uri.TryCreate(url, UriKind.Absolute, out Uri u) ? u.Host : url;
				_task = Task.FromResult((new byte[0], "Could not resolve host: " + host));
				return;
			}
			var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, mapped);
			if (postData != null)
				request.Content = new ByteArrayContent(postData);
			if (headers != null)
				foreach (KeyValuePair<string, string> h in headers)
					if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
						request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
			_task = Send(request, _cancel.Token);
		}

		static async Task<(byte[], string)> Send(HttpRequestMessage request, CancellationToken token)
		{
			try
			{
				using HttpResponseMessage response = await Client.SendAsync(request, token).ConfigureAwait(false);
				byte[] body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
				return (body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
			}
			catch (OperationCanceledException) when (!token.IsCancellationRequested)
			{
				return (new byte[0], "Request timeout");
			}
			catch (OperationCanceledException)
			{
				return (new byte[0], "Aborted");
			}
			catch (Exception e)
			{
				return (new byte[0], "Cannot connect to destination host (" + e.Message + ")");
			}
		}

		public string url => _url;

		public bool isDone => _task.IsCompleted;

		public float progress => isDone ? 1f : 0f;

		public override bool keepWaiting
		{
			get
			{
				// As over a network, the answer comes in a later frame than the request; then a short, bounded
				// wait so a loopback answer usually arrives within the frame.
				if (Time.frameCount == _frame)
					return true;
				if (!_task.IsCompleted)
					((IAsyncResult)_task).AsyncWaitHandle.WaitOne(100);
				return !_task.IsCompleted;
			}
		}

		public string error => isDone ? _task.Result.error : null;

		public byte[] bytes => isDone ? _task.Result.bytes : new byte[0];

		public string text => Encoding.UTF8.GetString(bytes);

		/// <summary>The downloaded image as a texture of its size (pixels are not decoded); null until done or on error.</summary>
		public Texture2D texture
		{
			get
			{
				if (_texture != null || !isDone || error != null)
					return _texture;
				(int w, int h) = ImageSize(bytes);
				return _texture = new Texture2D(w, h);
			}
		}

		/// <summary>The bundle named by the URL's last path segment, served from Resources/AssetBundles/; null until done or on error.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (_assetBundle == null && isDone && error == null)
					_assetBundle = new AssetBundle(new Uri(_url).Segments[^1].Trim('/'));
				return _assetBundle;
			}
		}

		public void Dispose() => _cancel.Cancel();

		public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

		// The engine's bundle cache: a bundle downloaded at a version is kept (a marker file in the save folder's
		// BundleCache) and later loads from the cache with no request, offline too.
		public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
		{
			string marker = Path.Combine(Application.persistentDataPath, "BundleCache", Uri.EscapeDataString(url) + "." + hash);
			if (File.Exists(marker))
				return new WWW(url, Task.FromResult((new byte[0], (string)null)));
			var www = new WWW(url);
			www._task.ContinueWith(t =>
			{
				if (t.Result.error != null) return;
				Directory.CreateDirectory(Path.GetDirectoryName(marker));
				File.WriteAllText(marker, "");
			});
			return www;
		}

		WWW(string url, Task<(byte[] bytes, string error)> cached)
		{
			_url = url;
			_task = cached;
		}


		// Width and height from a PNG or JPEG header; 8x8 (Unity's "?" image) for anything else.
		static (int, int) ImageSize(byte[] b)
		{
			if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
				return (b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
			if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
			{
				for (int i = 2; i + 8 < b.Length && b[i] == 0xFF;)
				{
					int marker = b[i + 1], len = b[i + 2] << 8 | b[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
						return (b[i + 7] << 8 | b[i + 8], b[i + 5] << 8 | b[i + 6]);
					i += 2 + len;
				}
			}
			return (8, 8);
		}
	}
}
