// Stand-in of the game's server (the real one is not rebuilt). It listens on a loopback address only,
// decrypts each POST the way the client encrypts it, logs it, and answers what the tester gave it:
// a response object a path, else {}. It grants nothing of its own.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using CaGameLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
	/// <summary>
	/// The server stand-in, in process. Requests are served one at a time on a thread of its own.
	/// A request is recorded before it is answered; Requests() gives a copy of those recorded so far.
	/// </summary>
	public class GameServerHost : IDisposable
	{
		const string FILE_ACTDATA = "file/actdata";
		const string FILE_ACTDATAS = "file/actdatas";

		readonly List<(string path, JObject query, Dictionary<string, string> headers)> _requests = new List<(string path, JObject query, Dictionary<string, string> headers)>();
		public string url { get; private set; }

		public (string path, JObject query, Dictionary<string, string> headers)[] Requests()
		{
			lock(_requests) return _requests.ToArray();
		}

		readonly Dictionary<string, JObject> _responses = new Dictionary<string, JObject>();
		readonly string _actDataFolder;
		readonly string _basePath;
		readonly HttpListener _listener = new HttpListener();
		readonly Thread _thread;
		readonly Encryptor _enc = new Encryptor();

		/// <param name="url">loopback prefix, e.g. http://127.0.0.1:PORT/</param>
		/// <param name="responsesJson">file of a JSON object: path (no leading slash) → response object; or null</param>
		/// <param name="actDataFolder">folder of the act data files; or null</param>
		public GameServerHost(string url, string responsesJson, string actDataFolder)
		{
			if(!url.EndsWith("/")) url += "/";
			var uri = new Uri(url);
			if(!uri.IsLoopback) throw new ArgumentException("the server stand-in listens on a loopback address only: " + url);
			this.url = url;
			_basePath = uri.AbsolutePath;
			_actDataFolder = actDataFolder == null ? null : Path.GetFullPath(actDataFolder);
			if(!string.IsNullOrEmpty(responsesJson))
			{
				foreach(KeyValuePair<string, JToken> kvp in JObject.Parse(File.ReadAllText(responsesJson)))
				{
					if(kvp.Value is not JObject) throw new InvalidDataException("response of \"" + kvp.Key + "\" is not an object");
					SetResponse(kvp.Key, (JObject)kvp.Value);
				}
			}
			_listener.Prefixes.Add(url);
			_listener.Start();
			_thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
			_thread.Start();
		}

		/// <summary>A loopback prefix on a port that was free a moment ago.</summary>
		public static string FreeLoopbackUrl()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			return string.Format("http://127.0.0.1:{0}/", port);
		}

		/// <summary>Answer `response` to `path` (leading and repeated slashes do not count) from now on.</summary>
		public void SetResponse(string path, JObject response)
		{
			lock(_responses) _responses[NormalPath(path)] = response;
		}

		public void Dispose()
		{
			if(!_listener.IsListening) return;
			_listener.Stop();
			_listener.Close();
			_thread.Join();
		}

		void Serve()
		{
			while(true)
			{
				HttpListenerContext ctx;
				try { ctx = _listener.GetContext(); }
				catch(Exception) { return; } // stopped
				try { Handle(ctx); }
				catch(Exception e)
				{
					Console.WriteLine("! " + e.Message);
					try { Answer(ctx, 500, Encoding.UTF8.GetBytes(e.Message)); } catch(Exception) { }
				}
			}
		}

		void Handle(HttpListenerContext ctx)
		{
			HttpListenerRequest rq = ctx.Request;
			string raw = rq.RawUrl ?? "/";
			int q = raw.IndexOf('?');
			string path = Regex.Replace(q < 0 ? raw : raw.Substring(0, q), "/{2,}", "/");
			path = path.StartsWith(_basePath) ? path.Substring(_basePath.Length) : path.TrimStart('/');

			var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
			foreach(string name in rq.Headers.AllKeys) headers[name] = rq.Headers[name];

			// CA-Auth "userId#token": the body is encrypted with key = token, iv = userId; "0"/"0" without it.
			string key = "0", iv = "0";
			string auth;
			if(headers.TryGetValue("CA-Auth", out auth))
			{
				int sharp = auth.IndexOf('#');
				iv = sharp < 0 ? auth : auth.Substring(0, sharp);
				key = sharp < 0 ? string.Empty : auth.Substring(sharp + 1);
			}

			string body;
			using(var reader = new StreamReader(rq.InputStream, Encoding.UTF8)) body = reader.ReadToEnd().Trim();
			JObject query = null;
			if(body != "{}" && body.Length > 0)
			{
				try { query = JObject.Parse(_enc.AESDecrypt128(JToken.Parse(body).Value<string>(), key, iv, CipherMode.CBC, PaddingMode.PKCS7, 128)); }
				catch(Exception e) when(e is JsonException || e is FormatException || e is CryptographicException || e is InvalidCastException)
				{
					Console.WriteLine(string.Format("POST /{0} ! body not readable: {1}", path, e.Message));
					Answer(ctx, 400, Encoding.UTF8.GetBytes("body not readable: " + e.Message));
					return;
				}
			}
			Console.WriteLine(string.Format("POST /{0} {1}", path, query == null ? "{}" : query.ToString(Formatting.None)));
			lock(_requests) _requests.Add((path, query, headers));

			if(path == FILE_ACTDATA || path == FILE_ACTDATAS)
			{
				AnswerActData(ctx, path == FILE_ACTDATAS, query, key);
				return;
			}

			string text;
			lock(_responses)
			{
				JObject response;
				text = _responses.TryGetValue(path, out response) ? response.ToString(Formatting.None) : "{}";
			}
			// The client decrypts with (token, userId) when it holds a token, else with ("0", "0").
			string rkey = string.IsNullOrEmpty(key) ? "0" : key, riv = string.IsNullOrEmpty(key) ? "0" : iv;
			var enc = new JObject { ["Enc"] = _enc.AESEncrypt128(text, rkey, riv, CipherMode.CBC, PaddingMode.PKCS7, 128) };
			Answer(ctx, 200, Encoding.UTF8.GetBytes(enc.ToString(Formatting.None)));
		}

		// gzip of EncryptFile / EncryptFiles with key MD5Hash(HolId) + token; a missing file is one character,
		// a missing folder an empty container.
		void AnswerActData(HttpListenerContext ctx, bool many, JObject query, string token)
		{
			string rel = query == null ? null : (string)query["path"];
			long holId = query == null ? 0 : (query.Value<long?>("HolId") ?? 0);
			string fkey = _enc.MD5Hash(holId) + token;
			string full = Resolve(rel);
			byte[] data;
			if(!many)
			{
				if(full == null || !File.Exists(full))
				{
					Answer(ctx, 200, Encoding.UTF8.GetBytes("-"));
					return;
				}
				data = _enc.EncryptFile(File.ReadAllText(full), fkey);
			}
			else
			{
				var files = new Dictionary<string, string>();
				if(full != null && Directory.Exists(full))
				{
					var names = new List<string>(Directory.GetFiles(full, "*", SearchOption.AllDirectories));
					names.Sort(StringComparer.Ordinal);
					foreach(string f in names) files[Path.GetRelativePath(full, f).Replace('\\', '/')] = File.ReadAllText(f);
				}
				data = _enc.EncryptFiles(files, fkey);
			}
			using(var ms = new MemoryStream())
			{
				using(var gz = new GZipStream(ms, CompressionLevel.Optimal, true)) gz.Write(data, 0, data.Length);
				Answer(ctx, 200, ms.ToArray(), "application/octet-stream");
			}
		}

		// Full path of rel under the act data folder; null when there is no folder or rel leaves it.
		string Resolve(string rel)
		{
			if(_actDataFolder == null || rel == null) return null;
			string full = Path.GetFullPath(Path.Combine(_actDataFolder, rel.TrimStart('/', '\\')));
			string root = _actDataFolder.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
			return full == _actDataFolder || full.StartsWith(root) ? full : null;
		}

		static void Answer(HttpListenerContext ctx, int status, byte[] body, string contentType = "application/json; charset=utf-8")
		{
			ctx.Response.StatusCode = status;
			ctx.Response.ContentType = contentType;
			ctx.Response.ContentLength64 = body.Length;
			ctx.Response.OutputStream.Write(body, 0, body.Length);
			ctx.Response.OutputStream.Close();
		}

		static string NormalPath(string path)
		{
			return Regex.Replace(path ?? string.Empty, "/{2,}", "/").TrimStart('/');
		}
	}
}
